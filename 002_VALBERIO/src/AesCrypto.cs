/*
 * Symmetric Rijndael helpers that turn a string into ciphertext and back. EncryptText encodes the
 * text as UTF-16 little-endian before encrypting it. Both decrypt methods read the plaintext back
 * with the same encoding, so bytes from EncryptText round-trip through DecryptLine or DecryptText
 * only with the same key and IV. Each call builds its own RijndaelManaged with the library
 * defaults (CBC mode, PKCS7 padding, 128-bit block), so the calls share no state.
 */
#region Using directives

using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using VALBERIO.Common;
using System.Net.Sockets;

#endregion

internal static class AesCrypto
{
    public static byte[] EncryptText(string text, byte[] key, byte[] IV)
    {
        byte[] encrypted;

        // An empty string is rejected the same way as null, with ArgumentNullException, so empty
        // text can never be encrypted.
        if (text == null || text.Length <= 0)
            throw new ArgumentNullException(LocalizedText.Get(-650015231));
        if (key == null || key.Length <= 0)
            throw new ArgumentNullException(LocalizedText.Get(-650015183));
        if (IV == null || IV.Length <= 0)
            throw new ArgumentNullException(LocalizedText.Get(-650015193));

        UnicodeEncoding ue = new UnicodeEncoding();
        using (RijndaelManaged rijAlg = new RijndaelManaged())
        {
            // Assigning Key throws CryptographicException unless it is 16, 24 or 32 bytes long,
            // and IV must be exactly 16 bytes to match the block size.
            rijAlg.Key = key;
            rijAlg.IV = IV;

            ICryptoTransform encryptor = rijAlg.CreateEncryptor(key, IV);

            using (MemoryStream msEncrypt = new MemoryStream())
            {
                using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                {
                    byte[] unicodeString = ue.GetBytes(text);
                    csEncrypt.Write(unicodeString, 0, unicodeString.Length);
                }

                // ToArray runs only after the inner using has disposed the CryptoStream, which is
                // when the final padded block is written; reading earlier would lose that block.
                // Example: 10 characters become 20 bytes, which are padded to 32 bytes of
                // ciphertext.
                encrypted = msEncrypt.ToArray();
            }
        }

        return encrypted;
    }

    public static string DecryptLine(byte[] cipherText, byte[] Key, byte[] IV)
    {
        if (cipherText == null || cipherText.Length <= 0)
            throw new ArgumentNullException(LocalizedText.Get(-650015140));
        if (Key == null || Key.Length <= 0)
            throw new ArgumentNullException(LocalizedText.Get(-650015183));
        if (IV == null || IV.Length <= 0)
            throw new ArgumentNullException(LocalizedText.Get(-650015193));

        string plaintext = null;

        using (RijndaelManaged rijAlg = new RijndaelManaged())
        {
            rijAlg.Key = Key;
            rijAlg.IV = IV;

            ICryptoTransform decryptor = rijAlg.CreateDecryptor(rijAlg.Key, rijAlg.IV);

            using (MemoryStream msDecrypt = new MemoryStream(cipherText))
            {
                using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                {
                    using (StreamReader srDecrypt = new StreamReader(csDecrypt, Encoding.Unicode))
                    {
                        // Only the first line is returned: text after the first line break is
                        // discarded, and null is returned when the decrypted text is empty.
                        plaintext = srDecrypt.ReadLine();
                    }
                }
            }
        }

        return plaintext;
    }

    public static string DecryptText(byte[] cipherText, byte[] Key, byte[] IV)
    {
        if (cipherText == null || cipherText.Length <= 0)
            throw new ArgumentNullException(LocalizedText.Get(-650015140));
        if (Key == null || Key.Length <= 0)
            throw new ArgumentNullException(LocalizedText.Get(-650015183));
        if (IV == null || IV.Length <= 0)
            throw new ArgumentNullException(LocalizedText.Get(-650015193));

        string plaintext = null;

        using (RijndaelManaged rijAlg = new RijndaelManaged())
        {
            rijAlg.Key = Key;
            rijAlg.IV = IV;

            ICryptoTransform decryptor = rijAlg.CreateDecryptor(rijAlg.Key, rijAlg.IV);

            using (MemoryStream msDecrypt = new MemoryStream(cipherText))
            {
                using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                {
                    using (StreamReader srDecrypt = new StreamReader(csDecrypt, Encoding.Unicode))
                    {
                        // Unlike DecryptLine, this reads to the end and keeps line breaks, and
                        // empty plaintext gives an empty string.
                        plaintext = srDecrypt.ReadToEnd();
                    }
                }
            }
        }

        return plaintext;
    }
}
