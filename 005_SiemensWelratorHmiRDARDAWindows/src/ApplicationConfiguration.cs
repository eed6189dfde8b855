namespace Siemens.Welrator.Hmi.RDA.RDAWindows
{
    /// <summary>
    /// Settings of the installed application.
    /// </summary>
    public static class ApplicationConfiguration
    {
        /// <summary>
        /// HKLM subkey written by the installer; its "Version" and "Release" values take precedence
        /// over the assembly's versions in the About dialog.
        /// </summary>
        public const string RegistryKeyPathDebuggingAssistant = @"SOFTWARE\Siemens\DebuggingAssistant";
    }
}
