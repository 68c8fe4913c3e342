using System;

/// <summary>
/// 字符串与数字转换; sub/setSub work on the decimal digits of an int, counted from the left from 0
/// (sprite id 110102: sub(id, 2, 2) = 1 is the type, sub(id, 4, 2) = 2 the level).
/// </summary>
public static class StringTool
{
    public static int toInt(string str)
    {
        int value;
        int.TryParse(str, out value);
        return value;
    }

    public static float toFloat(string str)
    {
        float value;
        float.TryParse(str, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
        return value;
    }

    public static string toString(this int value)
    {
        return value.ToString();
    }

    /// <summary>
    /// "1/2/3" to {1, 2, 3}; an empty string gives an empty array.
    /// </summary>
    public static int[] toIntArr(string str, char separator = '/')
    {
        if (string.IsNullOrEmpty(str))
        {
            return new int[0];
        }
        string[] parts = str.Split(separator);
        int[] result = new int[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            result[i] = toInt(parts[i]);
        }
        return result;
    }

    /// <summary>
    /// The len digits from position start: sub(110102, 4, 2) = 2.
    /// </summary>
    public static int sub(int value, int start, int len)
    {
        string str = value.ToString();
        if (start >= str.Length)
        {
            return 0;
        }
        return toInt(str.Substring(start, Math.Min(len, str.Length - start)));
    }

    /// <summary>
    /// Writes the digits of part over the digits from position start: setSub(110102, 5, 3) = 110103.
    /// </summary>
    public static int setSub(int value, int start, int part)
    {
        string str = value.ToString();
        string partStr = part.ToString();
        string head = str.Substring(0, Math.Min(start, str.Length)).PadRight(start, '0');
        int tailStart = start + partStr.Length;
        string tail = tailStart < str.Length ? str.Substring(tailStart) : string.Empty;
        return toInt(head + partStr + tail);
    }

    /// <summary>
    /// Number of decimal digits: Length(12) = 2.
    /// </summary>
    public static int Length(int value)
    {
        return Math.Abs(value).ToString().Length;
    }
}
