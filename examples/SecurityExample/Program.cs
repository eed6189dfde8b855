using System;
using System.Security;
using CommunicationSettings.Security;

// Encrypts a text with SafeString by an encryption mode and decrypts it back by the matching mode.
// TextCryptor takes the 64-bit helper only when PROCESSOR_ARCHITECTURE is AMD64.
class Program
{
    static void Main(string[] args)
    {
        string text = args.Length > 0 ? args[0] : "secret";
        int mode = args.Length > 1 ? int.Parse(args[1]) : SafeString.EncryptionModes.PLAIN2BASE;
        int back;
        if (mode == SafeString.EncryptionModes.PLAIN2BASE)
            back = SafeString.EncryptionModes.BASE2PLAIN;
        else if (mode == SafeString.EncryptionModes.PLAINSTREAM2SDB)
            back = SafeString.EncryptionModes.SDB2PLAINSTREAM;
        else if (mode == SafeString.EncryptionModes.PLAINSTREAM2SDBBASE64)
            back = SafeString.EncryptionModes.SDB2PLAINSTREAMBASE64;
        else
        {
            Console.WriteLine("usage: SecurityExample.exe [text] [6|10|12]  (encrypt modes that have a decrypt mode)");
            return;
        }

        SecureString secure = new SecureString();
        foreach (char c in text)
            secure.AppendChar(c);
        SafeString safe = new SafeString(secure);

        byte[] encrypted = safe.Encrypt(mode);
        Console.WriteLine("encrypted (mode " + mode + "): " + BitConverter.ToString(encrypted));
        Console.WriteLine("decrypted (mode " + back + "): " + safe.Decrypt(encrypted, encrypted.Length, back));
    }
}
