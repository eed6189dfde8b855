using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;

namespace CommunicationSettings.Security
{
    /// <summary>
    /// P12 variant of SafeString with a single encryption path and no decryption.
    /// </summary>
    public sealed class SafeStringP12
    {
        private byte[]         m_Encrypted;
        private readonly SecureString   m_SecureValue;

        public SafeStringP12()
        : this(new SecureString())
        {
        }

        public SafeStringP12(SecureString secureString)
        {
            if (secureString == null)
                throw new ArgumentNullException("secureString");

            m_SecureValue = secureString;
        }

        public SafeStringP12(byte[] encrypted)
        {
                if (encrypted == null)
                    throw new ArgumentNullException("encrypted");

            m_Encrypted = encrypted;
        }

        public int Length               // The same from CSX
        {
            get
            {
                // Getting the Length of a SafeString before it is decrypted
                // it is used to check that user has provided a non-zero length
                // string for the password...
                if (m_SecureValue != null)
                {
                    // Unlike SafeString, this returns the real character count.
                    return m_SecureValue.Length;
                }
                else
                    // Built from encrypted bytes: a temporary 5-length when they are not empty, as in SafeString.
                    return (m_Encrypted != null && m_Encrypted.Any() ? 5 : 0);
            }
        }

        public byte[] Encrypt()
        {
            // The result is cached after the first call; a SafeStringP12 built from bytes returns
            // them as is.
            return m_Encrypted ?? (m_Encrypted = EncryptCore());
        }

        public override string ToString()
        {
            // Return an arbitrary 5 character designation if the password is not empty
            return (Length == 0 ? string.Empty : "12345");
        }

        // Called to encrypt SecureSting to encrypted byte array
        byte[] EncryptCore()
        {
            string value = ConvertToString(m_SecureValue);

            return TextCryptor.EncryptP12(value);
        }

        static string ConvertToString(SecureString value)
        {
            var valuePtr = IntPtr.Zero;
            try
            {
                // Copies the secret into unmanaged memory; the finally block zeroes it before
                // freeing.
                valuePtr = Marshal.SecureStringToGlobalAllocUnicode(value);

                return Marshal.PtrToStringUni(valuePtr);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(valuePtr);
            }
        }
    }
}
