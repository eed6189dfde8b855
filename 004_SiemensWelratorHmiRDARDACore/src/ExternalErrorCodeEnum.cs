namespace Siemens.Welrator.Hmi.RDA.RDACore
{
    /// <summary>
    /// Codes from outside, numbered from 1001 so they stay apart from OperationCode values.
    /// </summary>
    public enum ExternalErrorCodeEnum
    {
        /// <summary> Token invalid or expired! </summary>
        TokenInvalidOrExpired = 1001,
        /// <summary> Account login by other client! </summary>
        AccountLoginByOtherClient = 1002,
        /// <summary> User cancel login </summary>
        UserCancelLogin = 1003
    }
}
