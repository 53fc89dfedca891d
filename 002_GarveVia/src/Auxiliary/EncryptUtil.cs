/*
 * Encrypts strings with AES under a key written in the code, and computes an MD5 hex digest.
 * EncryptAES puts a fresh random IV ahead of the ciphertext and Base64-encodes both. DecryptAES
 * reads that same layout back, so each only round-trips with the other when both use the same key
 * string.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace GarveVia.Auxiliary
{
    public class EncryptUtil
    {
        public static string EncryptAES(string plainText)
        {
            if (string.IsNullOrEmpty(plainText))
                return plainText;

            // Setting Key below throws unless this string's UTF-8 bytes number 16, 24 or 32, and
            // DecryptAES must use the same string.
            string key = "PLACEHOLDER_KEY!";

            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = Encoding.UTF8.GetBytes(key);
                // A new IV on each call makes equal plaintexts encrypt differently, so decryption
                // can only recover the IV from the stored prefix.
                aesAlg.GenerateIV();

                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    // IV'yi şifreli verinin başına ekle
                    msEncrypt.Write(aesAlg.IV, 0, aesAlg.IV.Length);

                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, aesAlg.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] plainBytes = Encoding.UTF8.GetBytes(plainText);
                        csEncrypt.Write(plainBytes, 0, plainBytes.Length);
                        csEncrypt.FlushFinalBlock();
                    }

                    // With the default CBC mode and PKCS7 padding, "abc" gives a 16-byte IV plus
                    // one 16-byte block, 32 bytes in all, which Base64 turns into 44 characters.
                    // ToArray still works after the disposed CryptoStream has closed the
                    // MemoryStream.
                    return Convert.ToBase64String(msEncrypt.ToArray());
                }
            }
        }

        public static string DecryptAES(string encryptedText)
        {
            // Empty input throws here, while EncryptAES hands empty input back unchanged, so an
            // empty string does not round-trip.
            if (string.IsNullOrEmpty(encryptedText))
                throw new ArgumentException("Encrypted text cannot be null or empty.");

            string key = "PLACEHOLDER_KEY!";

            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = Encoding.UTF8.GetBytes(key);

                // Base64 dizesini byte dizisine dönüştür
                byte[] fullCipherBytes = Convert.FromBase64String(encryptedText);

                // IV'nin uzunluğunu belirle
                byte[] iv = new byte[aesAlg.BlockSize / 8];
                // An input shorter than 16 bytes makes this copy throw ArgumentException. A
                // ciphertext whose length is not a multiple of 16, or whose padding does not
                // check, fails at FlushFinalBlock with CryptographicException.
                Array.Copy(fullCipherBytes, 0, iv, 0, iv.Length);

                // IV'yi AES algoritmasına atama
                aesAlg.IV = iv;

                // Şifreli verinin başlangıcını belirle (IV'den sonra)
                int cipherStart = iv.Length;
                int cipherLength = fullCipherBytes.Length - cipherStart;

                // Şifreli veriyi byte dizisi olarak al
                byte[] cipherText = new byte[cipherLength];
                Array.Copy(fullCipherBytes, cipherStart, cipherText, 0, cipherLength);

                // Şifre çözme işlemi
                using (MemoryStream msDecrypt = new MemoryStream())
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, aesAlg.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        csDecrypt.Write(cipherText, 0, cipherText.Length);

                        csDecrypt.FlushFinalBlock();
                    }

                    // Byte dizisini string'e dönüştür
                    return Encoding.UTF8.GetString(msDecrypt.ToArray());
                }
            }
        }

        public static string HashMD5(string plainText)
        {
            using(MD5 md5 = MD5.Create())
            {
                // Null input throws here, and non-ASCII characters are encoded as '?' before
                // hashing. The 16-byte digest becomes 32 lowercase hex characters.
                byte[] originalBytes = Encoding.ASCII.GetBytes(plainText);
                byte[] hashBytes = md5.ComputeHash(originalBytes);

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hashBytes.Length; i++)
                {
                    sb.Append(hashBytes[i].ToString("x2"));
                }

                return sb.ToString();
            }
            
        }

    }
}
