using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES-GCM with a key drawn from the password (PBKDF2, random salt); the text is salt, nonce, tag
/// and cipher in Base64. The tag makes a wrong password or altered text fail to decrypt.
/// </summary>
public class AesEncryption : IEncryption
{
    private const int SaltSize = 16, NonceSize = 12, TagSize = 16, KeySize = 32, Iterations = 10000;

    public string Encrypt(string plainText, string password)
    {
        byte[] plain = Encoding.UTF8.GetBytes(plainText);
        byte[] data = new byte[SaltSize + NonceSize + TagSize + plain.Length];
        Span<byte> salt = data.AsSpan(0, SaltSize);
        Span<byte> nonce = data.AsSpan(SaltSize, NonceSize);
        RandomNumberGenerator.Fill(salt);
        RandomNumberGenerator.Fill(nonce);
        using (AesGcm aes = new AesGcm(DeriveKey(password, salt), TagSize))
        {
            aes.Encrypt(nonce, plain, data.AsSpan(SaltSize + NonceSize + TagSize), data.AsSpan(SaltSize + NonceSize, TagSize));
        }
        return Convert.ToBase64String(data);
    }

    public bool TryDecrypt(string cipherText, string password, out string plainText)
    {
        plainText = null;
        try
        {
            byte[] data = Convert.FromBase64String(cipherText);
            if (data.Length < SaltSize + NonceSize + TagSize)
                return false;
            byte[] plain = new byte[data.Length - SaltSize - NonceSize - TagSize];
            using (AesGcm aes = new AesGcm(DeriveKey(password, data.AsSpan(0, SaltSize)), TagSize))
            {
                aes.Decrypt(data.AsSpan(SaltSize, NonceSize), data.AsSpan(SaltSize + NonceSize + TagSize), data.AsSpan(SaltSize + NonceSize, TagSize), plain);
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

    private static byte[] DeriveKey(string password, ReadOnlySpan<byte> salt)
    {
        return Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password), salt, Iterations, HashAlgorithmName.SHA256, KeySize);
    }
}
