using System;
using System.IO;
using Siemens.Welrator.Hmi.RDA.RDACommon;

// Writes one line into the application log of 003 and prints the SHA-512 digest of a text.
class Program
{
    static void Main(string[] args)
    {
        string text = args.Length > 0 ? args[0] : "hello";
        LogFileHelper.Instance.WriteApplicationLog(LogTypeEnum.Info, "example: " + text);
        string logFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Siemens", "SMART LINE Assistant", "application.Log");
        Console.WriteLine("log file: " + logFile);
        string[] lines = File.ReadAllLines(logFile);
        Console.WriteLine("last line: " + lines[lines.Length - 1]);
        Console.WriteLine("SHA-512(" + text + "): " + HashEncryptionHelper.SHA_512(text));
    }
}
