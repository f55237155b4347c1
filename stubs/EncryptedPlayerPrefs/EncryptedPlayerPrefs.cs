// Replacement for EncryptedPlayerPrefs: each value is kept in PlayerPrefs beside a check made from it and the keys
// in force; a value whose check fails reads as the default.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class EncryptedPlayerPrefs
{
    public static string[] keys;

    public static int GetInt(string key, int defaultValue = 0)
    {
        string value = Get(key);
        return value == null ? defaultValue : int.Parse(value);
    }

    public static void SetInt(string key, int value) => SetString(key, value.ToString());

    public static string GetString(string key, string defaultValue = "") => Get(key) ?? defaultValue;

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.SetString(key + "#check", Check(value));
    }

    static string Get(string key)
    {
        string value = PlayerPrefs.GetString(key, null);
        return value != null && PlayerPrefs.GetString(key + "#check", null) == Check(value) ? value : null;
    }

    static string Check(string value) =>
        Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(value + "|" + string.Join("|", keys ?? new string[0]))));
}
