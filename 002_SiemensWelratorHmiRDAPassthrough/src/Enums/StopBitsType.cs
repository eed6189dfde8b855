/*
 * Stop-bit choices; if None is sent, the RFC 2217 filter returns an invalid-parameter failure.
 */
namespace Siemens.Welrator.Hmi.RDA.Passthrough.Library.Enums
{
    public enum StopBitsType
    {
        None = 0, 
        One,
        Two,
        OnePointFive
    }
}
