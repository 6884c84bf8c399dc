/// <summary>
/// Declares password-based string encryption and a decrypt that reports failure through its bool
/// result.
/// </summary>
public interface IEncryption
{
    string Encrypt(string plainText, string password);
    bool TryDecrypt(string cipherText, string password, out string plainText);
}
