/*
 * Token-invalid reasons, each with an explicit code: 401 or 420.
 */
namespace Siemens.Welrator.Hmi.RDA.RDACore
{
    public enum TokenInvalidReasonEnum
    {
        Normal = 401,
        Ondemand = 420
    }
}
