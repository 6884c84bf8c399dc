/*
 * Encrypts text with AES-GCM under a 32-byte key. Each key is derived from its password by
 * PBKDF2-SHA256 with 10000 iterations and kept per password, so the derivation runs once per
 * password. TryDecrypt returns false rather than throwing on bad Base64, input that is too short
 * or a tag that does not match.
 */
using System;
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES-GCM under a key drawn from the password (PBKDF2, once a password); the text is nonce, tag
/// and cipher in Base64. The tag makes a wrong password or altered text fail to decrypt.
/// </summary>
public class AesEncryption : IEncryption
{
    private const int NonceSize = 12, TagSize = 16, KeySize = 32, Iterations = 10000;

    private static readonly byte[] Salt = Encoding.UTF8.GetBytes("QUADETRA.SecurePlayerPrefs");

    private static readonly ConcurrentDictionary<string, byte[]> keys = new ConcurrentDictionary<string, byte[]>();

    public string Encrypt(string plainText, string password)
    {
        byte[] plain = Encoding.UTF8.GetBytes(plainText);
        // The buffer holds the nonce, the tag and a cipher as long as the UTF-8 text. For example,
        // "hi" is 2 bytes, giving 12+16+2 = 30 bytes and 40 Base64 characters.
        byte[] data = new byte[NonceSize + TagSize + plain.Length];
        // A fresh random nonce on every call means the same text encrypts to different output each
        // time.
        RandomNumberGenerator.Fill(data.AsSpan(0, NonceSize));
        using (AesGcm aes = new AesGcm(Key(password), TagSize))
        {
            // The cipher is written from byte 28 on, and the tag goes into bytes 12 to 27.
            aes.Encrypt(data.AsSpan(0, NonceSize), plain, data.AsSpan(NonceSize + TagSize), data.AsSpan(NonceSize, TagSize));
        }
        return Convert.ToBase64String(data);
    }

    public bool TryDecrypt(string cipherText, string password, out string plainText)
    {
        plainText = null;
        try
        {
            byte[] data = Convert.FromBase64String(cipherText);
            // Fewer than 28 bytes cannot hold a nonce and a tag; exactly 28 bytes decrypts to an
            // empty string.
            if (data.Length < NonceSize + TagSize)
                return false;
            byte[] plain = new byte[data.Length - NonceSize - TagSize];
            using (AesGcm aes = new AesGcm(Key(password), TagSize))
            {
                // A tag mismatch, from a wrong password or altered data, throws a
                // CryptographicException, which is caught below.
                aes.Decrypt(data.AsSpan(0, NonceSize), data.AsSpan(NonceSize + TagSize), data.AsSpan(NonceSize, TagSize), plain);
            }
            plainText = Encoding.UTF8.GetString(plain);
            return true;
        }
        catch (FormatException)
        {
            return false;
        }
        catch (CryptographicException)
        {
            return false;
        }
    }

    private static byte[] Key(string password)
    {
        // Under contention GetOrAdd may run the derivation more than once, but only one key is
        // stored.
        return keys.GetOrAdd(password, p => Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(p), Salt, Iterations, HashAlgorithmName.SHA256, KeySize));
    }
}
