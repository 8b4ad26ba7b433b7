/*
 * Reversible character-shift encoding. Encrypt adds the code of a repeating key character to each
 * input character and wraps the result in 8 random characters on each side. Decrypt strips those
 * 16 characters and subtracts the same key. The output is always 16 characters longer than the
 * input, and its middle is the same for equal inputs.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;


public class Security
{
    private static int iterations = 1000;
    public Security()
    {

    }
    public static string Encrypt(string clearText)
    {
        string EncryptionKey = "YOUR_ENCRYPTION_KEY";

        string result = string.Empty;
        for (int i = 0; i < 8; i++)
            result += (char)UnityEngine.Random.Range(48, 125);

        for (int i = 0; i < clearText.Length; i++)
        {
            // The key index wraps with i % key length, so inputs longer than the key reuse it from
            // the start.
            result += (char)(clearText[i] + EncryptionKey[i % EncryptionKey.Length]);
        }
        int curLength = result.Length;
        for (int i = curLength; i < curLength + 8; i++)
            result += (char)UnityEngine.Random.Range(48, 125);
        return result;
    }

    public static string Decrypt(string encryptedText)
    {
        // The input must be at least 16 characters long, or Substring throws.
        string shiftedText = encryptedText.Substring(8, encryptedText.Length - 16);
        string EncryptionKey = "YOUR_ENCRYPTION_KEY";
        string result = string.Empty;
        for (int i = 0; i < shiftedText.Length; i++)
        {
            result += (char)(shiftedText[i] - EncryptionKey[i % EncryptionKey.Length]);
        }
        return result;
    }
}
