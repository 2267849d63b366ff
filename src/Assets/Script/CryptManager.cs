/*
 * Encrypts and decrypts text with AES in CBC mode under one fixed key and IV, carrying the
 * ciphertext as Base64 so it can be stored as a string; Decrypt undoes Encrypt exactly.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public static class CryptManager
{
    /// <summary>
    /// These UTF-8 strings give 32 and 16 bytes, which makes AES-256 with a block-sized IV; a
    /// different length would make Key or the CBC calls throw.
    /// </summary>
    static readonly byte[] KEY = Encoding.UTF8.GetBytes("WAKGOOD_STORY_SAVE_DATA_KEY_2022");
    static readonly byte[] IV  = Encoding.UTF8.GetBytes("WAKGOOD_STORY_IV");

    static Aes CreateAes()
    {
        Aes aes = Aes.Create();
        aes.Key = KEY;
        return aes;
    }

    public static string Encrypt(string text)
    {
        using (Aes aes = CreateAes())
        {
            return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), IV));
        }
    }

    public static string Decrypt(string text)
    {
        using (Aes aes = CreateAes())
        {
            return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(text), IV));
        }
    }
}
