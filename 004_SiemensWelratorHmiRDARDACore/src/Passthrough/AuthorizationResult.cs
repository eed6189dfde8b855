/*
 * Answer to an authorization request: Result is OK or CANCELED, plus the User and Password given.
 */
namespace Siemens.Welrator.Hmi.RDA.RDACore.Passthrough
{
    public class AuthorizationResult
    {
        public const int OK = 1;
        public const int CANCELED = 0;
        public int Result { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
    }
}
