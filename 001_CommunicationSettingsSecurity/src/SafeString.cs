using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;

namespace CommunicationSettings.Security
{
    /// <summary>
    /// Holds a password either as a SecureString or as already-encrypted bytes; exactly one of the
    /// two fields is set by each constructor.
    /// </summary>
    public sealed class SafeString
    {
        private byte[]         m_Encrypted;
        private int            m_EncryptedMode;
        public readonly SecureString   m_SecureValue;

        #region Encryption modes
        /// <summary>
        /// Mode numbers passed through to TextCryptor; only 1, 6, 10 and 12 encrypt and only 8, 9
        /// and 11 decrypt there.
        /// </summary>
        public static class EncryptionModes
        {
            public const int PLAIN2LCC                 = 1; // Encrypt Bytes
            public const int LCC2SDB                   = 2; // Encrypt to SDB for use in services configuration editor
            public const int SDB2API                   = 3; // Encrypt for use on Application connections
            public const int PLAIN2LCCASYM             = 4; // Same as 1, to work on designer conn_manager (asymmetric)
            public const int LCC2SDBASYM               = 5; // Same as 2, convert User's LCC password to 256 SDB for use in designer conn_manager (asymmetric)
            public const int PLAIN2BASE                = 6; // User Plain text to User Encrypt BASE (symmetric)
            public const int PLAIN2BASEASYM            = 7;
            public const int BASE2PLAIN                = 8; // Decrypt User's BASE256 pass into plain UTF8
            public const int SDB2PLAINSTREAM           = 9;
            public const int PLAINSTREAM2SDB           = 10;
            public const int SDB2PLAINSTREAMBASE64     = 11;
            public const int PLAINSTREAM2SDBBASE64     = 12;
        }
        #endregion

        public SafeString()
        : this(new SecureString())
        {
        }

        public SafeString(SecureString secureString)
        {
            if (secureString == null)
                throw new ArgumentNullException("secureString");

            m_SecureValue = secureString;
        }

        /// <summary>
        /// Built from bytes, m_SecureValue stays null, so Encrypt returns these bytes unchanged
        /// whatever mode is given.
        /// </summary>
        public SafeString(byte[] encrypted)
        {
                if (encrypted == null)
                    throw new ArgumentNullException("encrypted");

            m_Encrypted = encrypted;
        }

        public int      Length               // The same from CSX
        {
            get
            {
                // Getting the Length of a SafeString before it is decrypted
                // it is used to check that user has provided a non-zero length
                // string for the password...

                // If the SecureString is defined and it's not empty, return a temporary 5-length. This is
                // because CSX checks if the length of the password is non zero.
                // The goal is to avoid unnecessary call to decrypt into a temporary byte*
                // and then return byte[].length
                if (m_SecureValue != null)
                {
                    // Returns 5 instead of the real length so that callers can tell empty from
                    // non-empty without decrypting.
                    return m_SecureValue.Length == 0 ? 0 : 5;
                }

                // If the encrypted val is non-null and has a valid value (not 0), return temporary 5-length
                // optimistically.  This  avoids the unnecessary call to the decrypt function
                // and to avoid data corruption
                return (m_Encrypted != null && m_Encrypted.Any() ? 5 : 0);
            }
        }

        public byte[]   Encrypt(int mode)
        {
            // The result is cached for its mode; a call with another mode encrypts anew. A null
            // result is not cached, so it is retried on the next call.
            if (m_SecureValue != null && mode != m_EncryptedMode)
            {
                m_Encrypted = null;
                m_EncryptedMode = mode;
            }
            return m_Encrypted ?? (m_Encrypted = EncryptCore(mode));
        }

        public override string ToString()
        {
            // Return an arbitrary 5 character designation if the password is not empty
            return (Length == 0 ? string.Empty : "12345");
        }

        // Called to encrypt SecureSting to encrypted byte array
        byte[] EncryptCore(int mode)
        {
            // The password exists as a managed string from here on and is not cleared once
            // encryption finishes.
            string value = ConvertToString(m_SecureValue);

            return TextCryptor.Encrypt(value, mode);
        }

        public static string ConvertToString(SecureString value)
        {
            IntPtr valuePtr = IntPtr.Zero;
            try
            {
                // A null SecureString throws ArgumentNullException here; valuePtr stays zero for
                // the finally block.
                valuePtr = Marshal.SecureStringToGlobalAllocUnicode(value);

                return Marshal.PtrToStringUni(valuePtr);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(valuePtr);
            }
        }

        public string   Decrypt(byte[] encryptedArray, int length, int mode)
        {
            return TextCryptor.Decrypt(encryptedArray, length, mode);
        }
    }
}
