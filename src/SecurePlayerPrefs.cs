using System.Globalization;
using UnityEngine;

/// <summary>
/// Ints kept in PlayerPrefs encrypted with a password; a missing value or a wrong password reads
/// the default.
/// </summary>
public static class SecurePlayerPrefs
{
    private const string KeyPrefix = "SecurePlayerPrefs.";

    private static readonly IEncryption encryption = new AesEncryption();

    public static int GetInt(string key, int defaultValue, string password)
    {
        string stored = PlayerPrefs.GetString(KeyPrefix + key, string.Empty);
        string plain;
        int value;
        if (stored.Length > 0 && encryption.TryDecrypt(stored, password, out plain) &&
            int.TryParse(plain, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            return value;
        return defaultValue;
    }

    public static void SetInt(string key, int value, string password)
    {
        PlayerPrefs.SetString(KeyPrefix + key, encryption.Encrypt(value.ToString(CultureInfo.InvariantCulture), password));
    }
}
