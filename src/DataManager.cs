/*
 * Wraps Unity PlayerPrefs to store strings, ints, floats, bools and JSON-serialised objects under
 * string keys. Bools are stored as the ints 1 and 0, and any other object type goes through
 * JsonUtility into a stored string, so a key written by one overload has to be read back with the
 * matching one.
 */
using UnityEngine;

/// <summary>
/// 原本 硬盘 内存 数据库
/// </summary>
public static class DataManager
{
    public static string GetKey(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(key,defaultValue);
    }
    public static int GetKey(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }
    public static float GetKey(string key, float defaultValue)
    {
        return PlayerPrefs.GetFloat(key, defaultValue);
    }
    /// <summary>
    /// Reads true only when the stored int is exactly 1, so a stored 2 reads as false.
    /// </summary>
    public static bool GetKey(string key, bool defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }
    /// <summary>
    /// When the key is missing this returns default(T), which is null for class types, so callers
    /// must check before using the result.
    /// </summary>
    public static T GetKey<T>(string key)
    {
        if (PlayerPrefs.HasKey(key))
            return JsonUtility.FromJson<T>(PlayerPrefs.GetString(key));
        return default(T);
    }

    public static void SetKey(string key, string value)
    {
        PlayerPrefs.SetString(key, value);

    }
    public static void SetKey(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }
    public static void SetKey(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }
    public static void SetKey(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
    public static void SetKey<T>(string key, T t)
    {
        SetKey(key, JsonUtility.ToJson(t));
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }
    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }
    public static void DeleteAllKeys()
    {
        PlayerPrefs.DeleteAll();
    }
    /// <summary>
    /// Clears every PlayerPrefs key through DeleteAllKeys, so any stored data goes with it.
    /// </summary>
    public static void DeleteAllData()
    {
        DeleteAllKeys();
    }
}
