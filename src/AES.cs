using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encrypts what the app sends in the clear otherwise (the new password of findback_pass):
/// AES-128 in ECB mode with PKCS7 padding, the key a constant of the app as HttpManager's
/// SECRET_KEY is, the UTF-8 text in and Base64 out.
/// </summary>
public static class AES
{
    /// <summary>The 16-byte key the server decrypts with.</summary>
    private const string KEY = "AES_PLACEHOLDER!";

    public static string Encrypt(string toEncrypt)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = Encoding.UTF8.GetBytes(KEY);
            byte[] plain = Encoding.UTF8.GetBytes(toEncrypt ?? "");
            byte[] cipher = aes.EncryptEcb(plain, PaddingMode.PKCS7);
            return Convert.ToBase64String(cipher);
        }
    }
}
