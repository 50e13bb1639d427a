/*
 * Encrypts and decrypts files and payloads through AesCrypto, using the key and iv that a subclass
 * fills in its constructor. WriteEncryptedFile writes ciphertext and ReadEncryptedFile reads it
 * back. Payloads arrive as quoted or bare Base64 and are decrypted with a copy of key into which
 * part of a 12-character device string has been written.
 */
using System;
using System.Collections.Generic;
using System.Text;
using VALBERIO.Common;
using VALBERIO.Model;
using System.IO;
using System.Linq;

abstract class SecureFileBase
{
    protected byte[] key;
    protected byte[] iv;

    protected SecureFileBase() { }

    #region Decryo File Info

    public string ReadEncryptedFile(string cipherFile)
    {
        // A missing file gives null rather than an exception, and only the first decrypted line is
        // returned.
        if (!System.IO.File.Exists(cipherFile))
            return null;

        byte[] cipherBytes = File_ReadAllBytes(cipherFile);
        return AesCrypto.DecryptLine(cipherBytes, key, iv);
    }

    #endregion

    #region Encrypt File Info

    public void WriteEncryptedFile(string fileName, string plainText)
    {
        WriteEncryptedFile(fileName, new List<string> { plainText });
    }

    void WriteEncryptedFile(string fileName, List<string> plainTextList)
    {
        if (plainTextList == null || plainTextList.Count == 0)
            throw new Exception(LocalizedText.Get(-650013350));

        // FileMode.Create replaces any existing file. Each string is encrypted separately, and the
        // public overload passes exactly one.
        using (SafeFileStream sfs = new SafeFileStream(fileName, System.IO.FileMode.Create))
        {
            foreach (string s in plainTextList)
            {
                byte[] data = AesCrypto.EncryptText(s, key, iv);
                sfs.Write(data, 0, data.Length);
            }
            sfs.Flush();
        }
    }

    #endregion

    #region De//Encrypt sn Number

    public string DecryptPayload(byte[] cipherBytes, string didString)
    {
        string cipherText = Encoding.UTF8.GetString(cipherBytes, 0, cipherBytes.Length);
        // Strips one pair of surrounding double quotes, as around a JSON string value. Example:
        // the text "QUJD" in quotes becomes QUJD before Base64 decoding.
        if (cipherText[0] == '"' && cipherText[cipherText.Length - 1] == '"')
            cipherText = cipherText.Substring(1, cipherText.Length - 2);

        cipherBytes = Convert.FromBase64String(cipherText);
        return DecryptWithDid(cipherBytes, didString);
    }

    string DecryptWithDid(byte[] cipherBytes, string didString)
    {
        didString = Pretreatment(didString);
        byte[] sebKey = GetSebKey(key, didString);
        return AesCrypto.DecryptText(cipherBytes, sebKey, iv);
    }

    string Pretreatment(string didString)
    {
        if (didString == null) throw new Exception(LocalizedText.Get(-650013321));

        StringBuilder sbNumberOnly = new StringBuilder(didString);
        // Walks from the end so that Remove does not shift characters that are still to be
        // checked. Example: 00:1A:2B:3C:4D:5E loses its five colons and leaves 001A2B3C4D5E, which
        // has the twelve characters required.
        for (int i = sbNumberOnly.Length - 1; i >= 0; i--)
        {
            if (!char.IsLetterOrDigit(sbNumberOnly[i])) sbNumberOnly.Remove(i, 1);
        }

        if (sbNumberOnly.Length != 12)
            throw new Exception(LocalizedText.Get(-650013287));

        return sbNumberOnly.ToString();
    }

    static byte[] GetSebKey(byte[] key, string did)
    {
        byte[] key2 = key.Cast<byte>().ToArray();

        // Works on a copy, so the shared key stays unchanged. With 12 characters, characters 6 to
        // 10 go to key positions 4 to 8, and the last character goes to the third-last position.
        // Example: for 001A2B3C4D5E, '3','C','4','D','5' fill positions 4 to 8 and 'E' fills
        // position 29 of a 32-byte key, each char cut to its low byte.
        for (var i = 6; i < did.Length - 1; i++)
            key2[i - 2] = (byte)did[i];

        key2[key2.Length - 3] = (byte)did[did.Length - 1];

        return key2;
    }

    #endregion

    #region local
    
    static byte[] File_ReadAllBytes(string fileName)
    {
        using (FileStream sfs2 = new FileStream(fileName, System.IO.FileMode.Open))
        {
            int Offset = 0;
            int BytesToRead = (int)sfs2.Length;
            byte[] Buffer = new byte[BytesToRead];

            // Read can return fewer bytes than requested, so the loop keeps reading until the
            // whole file length is filled.
            while (BytesToRead > 0)
            {
                int n = sfs2.Read(Buffer, Offset, BytesToRead);
                Offset += n;
                BytesToRead -= n;
            }

            return Buffer;
        }
    }
    #endregion
}
