/*
 * Parity choices; the RFC 2217 filter sends each one as its value plus one.
 */
namespace Siemens.Welrator.Hmi.RDA.Passthrough.Library.Enums
{
    public enum ParityType
    {
        None, 
        Odd,
        Even,
        Mark,
        Space
    }
}
