using System.Collections.Generic;

/// <summary>
/// 日志: a bool first argument switches the line on or off; the rest is joined by spaces.
/// </summary>
public static class debug
{
    public static void log(params object[] args)
    {
        if (args == null || args.Length == 0)
        {
            return;
        }
        int start = 0;
        if (args[0] is bool)
        {
            if (!(bool)args[0])
            {
                return;
            }
            start = 1;
        }
        var parts = new List<string>();
        for (int i = start; i < args.Length; i++)
        {
            // An array passed as one argument is logged item by item.
            var arr = args[i] as object[];
            if (arr != null)
            {
                foreach (var item in arr)
                {
                    parts.Add(item == null ? "null" : item.ToString());
                }
            }
            else
            {
                parts.Add(args[i] == null ? "null" : args[i].ToString());
            }
        }
        UnityEngine.Debug.Log(string.Join(" ", parts));
    }
}
