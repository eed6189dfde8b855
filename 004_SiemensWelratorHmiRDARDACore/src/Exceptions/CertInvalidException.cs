/*
 * Exception for a rejected certificate; the parameterless constructor uses the fixed default
 * message, the other the caller's.
 */
namespace Siemens.Welrator.Hmi.RDA.RDACore.Exceptions
{
    public class CertInvalidException : Exception
    {
        private static readonly string Default_Message = "Cert is invalid!";
        public CertInvalidException() : base(Default_Message)
        {
        }

        public CertInvalidException(string message) : base(message)
        { 
        }
    }
}
