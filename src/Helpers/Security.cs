using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MsgViewer
{
    public static class Security
    {
        public static string Encrypt(this string clearValue, string encryptionKey)
        { 
            using (var aes = Aes.Create())
            {
                aes.Key = CreateKey(encryptionKey);
                // The result is "<ciphertext Base64>;<IV Base64>". Base64 never contains ';', so
                // Decrypt can split at the first one. Aes.Create generates a new random IV each
                // call, so encrypting the same text twice gives different strings.
                return Convert.ToBase64String(AesEncryptStringToBytes(clearValue, aes.Key, aes.IV)) + ";" + Convert.ToBase64String(aes.IV);
            }
        }

         /// <summary>
         /// An empty plaintext is rejected, so an empty string can never be encrypted. StreamWriter
         /// writes the text as UTF-8 by default.
         /// </summary>
         public static byte[] AesEncryptStringToBytes(string plainText, byte[] key , byte[] iv )
         {
             // Check arguments. 
             if (plainText == null || plainText.Length <= 0)
                 throw new ArgumentNullException("plainText");
             if (key == null ||  key.Length == 0)
                 throw new ArgumentNullException("key");
             if (iv == null || iv .Length == 0)
                 throw new ArgumentNullException("iv");
             byte[] encrypted;
             // Create an Aes object 
             // with the specified key and IV. 
             using (var aesAlg = Aes.Create())
             {
                 aesAlg.Key = key;
                 aesAlg.IV = iv;

                 // Create the streams used for encryption. 
                 using (MemoryStream msEncrypt = new MemoryStream())
                 {
                     // Create an encryptor to perform the stream transform.
                     using (ICryptoTransform encryptor = aesAlg.CreateEncryptor())
                     {
                         using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                         {
                             using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                             {

                                 //Write all data to the stream.
                                 swEncrypt.Write(plainText);
                             }
                         }
                     }
                     // This is read only after the CryptoStream has been disposed, because
                     // disposing it writes the final padded block. Reading earlier would give
                     // truncated ciphertext.
                     encrypted = msEncrypt.ToArray();
                 }
             }


             // Return the encrypted bytes from the memory stream. 
             return encrypted;
        }

        /// <summary>
        /// The same password and salt always give the same key, which is how Encrypt and Decrypt
        /// agree without storing the key. The default of 32 bytes gives a 256-bit AES key.
        /// </summary>
        public static byte[] CreateKey(string password, int keyBytes = 32 )
        {
            const int Iterations = 300;
            var keyGenerator = new Rfc2898DeriveBytes(password, Salt , Iterations);
            return keyGenerator.GetBytes(keyBytes);
        }

        /// <summary>
        /// Changing these bytes changes every derived key, so values already stored could no longer
        /// be decrypted. Rfc2898DeriveBytes throws if the salt is shorter than 8 bytes.
        /// </summary>
        static byte[] Salt = new byte[] { 0x53, 0x41, 0x4C, 0x54, 0x50, 0x4C, 0x43, 0x48 };  //Must contain 8 characters or more

        public static  string Decrypt(this string encryptedValue, string encryptionKey)
        {
            // Text after the first ';' is the IV and text before it is the ciphertext. If there is
            // no ';', IndexOf returns -1: this line takes the whole string as the IV, and the next
            // line throws ArgumentOutOfRangeException.
            var encryptedStringAndIv = encryptedValue.Substring(encryptedValue.IndexOf(';') + 1,
                                                                 encryptedValue.Length - encryptedValue.IndexOf(';') - 1);
            encryptedValue = encryptedValue.Substring(0, encryptedValue.IndexOf(';'));
            return AesDecryptStringFromBytes(Convert.FromBase64String(encryptedValue), CreateKey(encryptionKey), Convert.FromBase64String(encryptedStringAndIv));
        }

        /// <summary>
        /// The key and IV must be the ones used to encrypt. With a wrong key, decryption normally
        /// fails on the padding check and throws rather than returning text.
        /// </summary>
        public static string AesDecryptStringFromBytes(byte[] cipherText, byte[] key, byte[] iv)
        {
            // Check arguments. 
            if (cipherText == null || cipherText.Length == 0)
                throw new ArgumentNullException("cipherText");
            if (key == null || key.Length == 0)
                throw new ArgumentNullException("key");
            if (iv == null || iv.Length == 0)
                throw new ArgumentNullException("iv");

            // Declare the string used to hold 
            // the decrypted text. 
            string plaintext = null;

            // Create an Aes object 
            // with the specified key and IV. 
            using (var aesAlg = Aes.Create())
            {
                aesAlg.Key = key;
                aesAlg.IV = iv;

                // Create the streams used for decryption. 
                using (MemoryStream msDecrypt = new MemoryStream(cipherText))
                {
                    // Create a decryptor to perform the stream transform.
                    using (ICryptoTransform decryptor = aesAlg.CreateDecryptor())
                    {
                        using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                        {
                            using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                            {

                                // Read the decrypted bytes from the decrypting stream 
                                // and place them in a string.
                                plaintext = srDecrypt.ReadToEnd();
                            }
                        }
                    }
                }
            }
            return plaintext;
        }
    }
}
