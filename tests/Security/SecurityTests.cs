using System;
using System.ComponentModel;
using System.Security;
using System.Text;
using CommunicationSettings.Security;
using Xunit;

namespace Tests.Security
{
    public class SafeStringTests
    {
        static SafeStringTests()
        {
            // TextCryptor takes the 64-bit helper, which alone has the decrypt and P12 entry points,
            // only on AMD64.
            Environment.SetEnvironmentVariable("PROCESSOR_ARCHITECTURE", "AMD64");
        }

        private const string Text = "Pässwort 42!";

        private static SecureString Secure(string text)
        {
            SecureString secure = new SecureString();
            foreach (char c in text)
                secure.AppendChar(c);
            return secure;
        }

        [Theory]
        [InlineData(SafeString.EncryptionModes.PLAIN2BASE, SafeString.EncryptionModes.BASE2PLAIN)]
        [InlineData(SafeString.EncryptionModes.PLAINSTREAM2SDB, SafeString.EncryptionModes.SDB2PLAINSTREAM)]
        [InlineData(SafeString.EncryptionModes.PLAINSTREAM2SDBBASE64, SafeString.EncryptionModes.SDB2PLAINSTREAMBASE64)]
        public void EncryptedTextDecryptsBackByTheMatchingMode(int encryptMode, int decryptMode)
        {
            SafeString safe = new SafeString(Secure(Text));
            // An earlier call by another mode on the same instance leaves this mode its own bytes.
            safe.Encrypt(SafeString.EncryptionModes.PLAIN2BASE);

            byte[] encrypted = safe.Encrypt(encryptMode);

            Assert.NotEmpty(encrypted);
            Assert.NotEqual(Encoding.UTF8.GetBytes(Text), encrypted);
            Assert.Equal(Text, safe.Decrypt(encrypted, encrypted.Length, decryptMode));
        }

        [Fact]
        public void P12EncryptGivesTheHelpersBytes()
        {
            byte[] encrypted = new SafeStringP12(Secure(Text)).Encrypt();

            Assert.Equal(Encoding.UTF8.GetByteCount(Text), encrypted.Length);
            Assert.NotEqual(Encoding.UTF8.GetBytes(Text), encrypted);
            Assert.Equal("12345", new SafeStringP12(encrypted).ToString());
        }

        [Fact]
        public void HelperErrorOnDecryptIsRaisedAsWin32Exception()
        {
            byte[] notBase64 = Encoding.ASCII.GetBytes("no*base64");

            Win32Exception error = Assert.Throws<Win32Exception>(() => new SafeString().Decrypt(notBase64, notBase64.Length, SafeString.EncryptionModes.BASE2PLAIN));
            Assert.NotEqual(0, error.NativeErrorCode);
        }
    }
}
