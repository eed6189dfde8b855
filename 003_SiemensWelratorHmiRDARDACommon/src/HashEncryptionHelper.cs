/*
 * Hashes text with SHA-512 and returns the digest as a lowercase hex string.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Siemens.Welrator.Hmi.RDA.RDACommon
{
    public class HashEncryptionHelper
    {
        public static string SHA_512(string originalText)
        {
            // An empty string is rejected with the same exception as null.
            if (string.IsNullOrEmpty(originalText))
            {
                throw new ArgumentNullException(nameof(originalText));
            }
            byte[] bytes = Encoding.UTF8.GetBytes(originalText);
            byte[] hash;
            using (SHA512 sha512 = SHA512.Create())
            {
                hash = sha512.ComputeHash(bytes);
            }
            // BitConverter gives pairs such as "0A-FF"; dropping the dashes and lowering gives
            // "0aff", so the 64-byte digest becomes 128 characters.
            return BitConverter.ToString(hash).Replace("-", "").ToLower();
        }

    }
}
