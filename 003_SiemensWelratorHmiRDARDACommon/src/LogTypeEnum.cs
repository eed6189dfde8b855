namespace Siemens.Welrator.Hmi.RDA.RDACommon
{
    /// <summary>
    /// WriteLog maps these to log4net Info, Warn and Error.
    /// </summary>
    public enum LogTypeEnum
    {
        /// <summary>
        /// Information
        /// </summary>
        Info,
        /// <summary>
        /// Warning
        /// </summary>
        Warning,
        /// <summary>
        /// Error
        /// </summary>
        Error
    }
}
