// Stand-in for the "ZPlayerPrefs" add-on: PlayerPrefs whose keys and values are stored AES-encrypted under a password and salt.
using System;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class ZPlayerPrefs
{
    // Until Initialize is called (Boot does it in Start), this default password and salt are used,
    // so prefs written before that live under other stored names than those written after it.
    const string DefaultPassword = "ZPlayerPrefs";
    const string DefaultSalt = "ZPlayerPrefsSalt";
    const int Iterations = 1000;

    static Aes aes = CreateAes(DefaultPassword, DefaultSalt);

    public static void Initialize(string newPassword, string newSalt)
    {
        aes = CreateAes(newPassword, newSalt);
    }

    // Key and a fixed IV from one derivation: the same plain key always gives the same stored name.
    static Aes CreateAes(string password, string salt)
    {
        byte[] bytes = new Rfc2898DeriveBytes(password, Encoding.UTF8.GetBytes(salt), Iterations).GetBytes(48);
        Aes result = Aes.Create();
        result.Key = bytes.Take(32).ToArray();
        result.IV = bytes.Skip(32).ToArray();
        return result;
    }

    static string Encrypt(string text)
    {
        byte[] plain = Encoding.UTF8.GetBytes(text);
        using (ICryptoTransform t = aes.CreateEncryptor())
            return Convert.ToBase64String(t.TransformFinalBlock(plain, 0, plain.Length));
    }

    static string Decrypt(string text)
    {
        byte[] cipher = Convert.FromBase64String(text);
        using (ICryptoTransform t = aes.CreateDecryptor())
            return Encoding.UTF8.GetString(t.TransformFinalBlock(cipher, 0, cipher.Length));
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(Encrypt(key));
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(Encrypt(key));
    }

    public static void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(Encrypt(key), Encrypt(value));
    }

    public static void SetInt(string key, int value)
    {
        SetString(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public static void SetFloat(string key, float value)
    {
        SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
    }

    public static string GetString(string key)
    {
        return GetString(key, "");
    }

    public static string GetString(string key, string defaultValue)
    {
        string name = Encrypt(key);
        return PlayerPrefs.HasKey(name) ? Decrypt(PlayerPrefs.GetString(name)) : defaultValue;
    }

    // As the add-on does, a value that does not parse as the asked type reads as the default.
    public static int GetInt(string key)
    {
        return GetInt(key, 0);
    }

    public static int GetInt(string key, int defaultValue)
    {
        int value;
        return int.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }

    public static float GetFloat(string key)
    {
        float value;
        return float.TryParse(GetString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
    }
}
