/*
 * Turns strings into Base64 ciphertext and back through two independent pairs of methods: an AES
 * pair keyed by a caller's shared secret, and a DES pair keyed by fixed values fetched from
 * ResourceReader. The AES methods stretch the secret with PBKDF2 over a salt read once when the
 * type initializes, so text from EncryptStringAES decrypts only through DecryptStringAES with the
 * same secret. The DES methods rebuild their key and IV through ToBytes on every call. The salt,
 * the DES key and IV, and all argument-error parameter names come from ResourceReader.GetString,
 * so the first use of this class triggers loading of the embedded string table.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace PhotoshopCSApp
{
    public class Crypto
    {
        public const string company = "COMPANY_SECRET_PLACEHOLDER";

        public const string version = "VERSION_SECRET_PLACEHOLDER";

        public Crypto()
        {
        }

        /// <summary>
        /// Read once at type initialization; Rfc2898DeriveBytes rejects a salt shorter than eight
        /// bytes, so this resource string must be at least eight characters, and any non-ASCII
        /// character becomes '?'.
        /// </summary>
        private static byte[] salt = Encoding.ASCII.GetBytes(ResourceReader.GetString(210991982));

        public static string EncryptStringAES(string plainText, string sharedSecret)
        {
            // Null and empty both throw ArgumentNullException, so an empty string cannot be
            // encrypted.
            if (string.IsNullOrEmpty(plainText))
            {
                throw new ArgumentNullException(ResourceReader.GetString(210991932));
            }

            if (string.IsNullOrEmpty(sharedSecret))
            {
                throw new ArgumentNullException(ResourceReader.GetString(210991916));
            }

            string result = null;
            RijndaelManaged aes = null;
            try
            {
                // The same secret and salt always produce the same derived byte stream, which is
                // what lets DecryptStringAES rebuild an identical key and IV.
                Rfc2898DeriveBytes keyDerivation = new Rfc2898DeriveBytes(sharedSecret, salt);
                aes = new RijndaelManaged();
                // RijndaelManaged defaults to a 256-bit key and a 128-bit block, so this takes the
                // first 32 derived bytes for the key and the next 16 for the IV; both methods must
                // keep this call order.
                aes.Key = keyDerivation.GetBytes(aes.KeySize / 8);
                aes.IV = keyDerivation.GetBytes(aes.BlockSize / 8);
                ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                    {
                        using (StreamWriter writer = new StreamWriter(cryptoStream))
                        {
                            // Disposing the writer closes the CryptoStream, which pads and writes
                            // the final block, so ToArray must run only after both inner usings
                            // end.
                            writer.Write(plainText);
                        }
                    }

                    // ToArray still works after the CryptoStream has closed the MemoryStream.
                    result = Convert.ToBase64String(memoryStream.ToArray());
                }
            }
            finally
            {
                if (aes != null)
                {
                    // Runs even when encryption throws, so the key material is released on every
                    // path.
                    aes.Clear();
                }
            }

            return result;
        }

        public static string DecryptStringAES(string cipherText, string sharedSecret)
        {
            if (string.IsNullOrEmpty(cipherText))
            {
                throw new ArgumentNullException(ResourceReader.GetString(210991903));
            }

            if (string.IsNullOrEmpty(sharedSecret))
            {
                throw new ArgumentNullException(ResourceReader.GetString(210991916));
            }

            RijndaelManaged aes = null;
            string result = null;
            try
            {
                Rfc2898DeriveBytes keyDerivation = new Rfc2898DeriveBytes(sharedSecret, salt);
                aes = new RijndaelManaged();
                aes.Key = keyDerivation.GetBytes(aes.KeySize / 8);
                aes.IV = keyDerivation.GetBytes(aes.BlockSize / 8);
                ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);
                // Malformed Base64 throws FormatException here; a wrong secret generally fails
                // later, when padding is removed during ReadToEnd.
                byte[] cipherBytes = Convert.FromBase64String(cipherText);
                using (MemoryStream memoryStream = new MemoryStream(cipherBytes))
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader reader = new StreamReader(cryptoStream))
                        {
                            // StreamReader decodes UTF-8 by default, matching the StreamWriter
                            // default used in EncryptStringAES.
                            result = reader.ReadToEnd();
                        }
                    }
                }
            }
            finally
            {
                if (aes != null)
                {
                    aes.Clear();
                }
            }

            return result;
        }

        /// <summary>
        /// Reverses DESEncrypt: decodes the Base64 text, pushes the bytes through a DES decryptor
        /// into a MemoryStream, and reads the result as UTF-8.
        /// </summary>
        public static string DESDecrypt(string stringToDecrypt)
        {
            try
            {
                // DES needs an 8-byte key and IV, so each resource string must be eight
                // characters, each with a code below 256.
                byte[] key = ToBytes(ResourceReader.GetString(210991872));
                byte[] iv = ToBytes(ResourceReader.GetString(210991999));
                byte[] inputBytes = Convert.FromBase64String(stringToDecrypt);
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, des.CreateDecryptor(key, iv), CryptoStreamMode.Write);
                cryptoStream.Write(inputBytes, 0, inputBytes.Length);
                // Removes the padding and writes the last block; without it the output would lack
                // its final bytes.
                cryptoStream.FlushFinalBlock();
                return Encoding.UTF8.GetString(memoryStream.ToArray());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static string DESEncrypt(string stringToEncrypt)
        {
            try
            {
                byte[] key = ToBytes(ResourceReader.GetString(210991872));
                byte[] iv = ToBytes(ResourceReader.GetString(210991999));
                // The same key and IV as DESDecrypt are required for a round trip.
                byte[] inputBytes = Encoding.UTF8.GetBytes(stringToEncrypt);

                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, des.CreateEncryptor(key, iv), CryptoStreamMode.Write);
                cryptoStream.Write(inputBytes, 0, inputBytes.Length);
                cryptoStream.FlushFinalBlock();
                return Convert.ToBase64String(memoryStream.ToArray());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Maps each char to one byte by its code, so "AB" gives {65, 66}; a char above 255 makes
        /// Convert.ToByte throw OverflowException.
        /// </summary>
        private static byte[] ToBytes(string value)
        {
            int index;
            char[] chars = value.ToCharArray();
            byte[] bytes = new byte[chars.Length];
            for (index = 0; index <= bytes.Length - 1; index++)
            {
                bytes[index] = Convert.ToByte(chars[index]);
            }

            return bytes;
        }
    }
}
