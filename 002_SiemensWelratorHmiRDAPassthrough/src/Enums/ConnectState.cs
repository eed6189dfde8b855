/*
 * Names the stage a connection is in, numbered from zero in declaration order.
 */
namespace Siemens.Welrator.Hmi.RDA.Passthrough.Library.Enums
{
    public enum ConnectState
    {
        Initial,
        Connecting,
        Connected,
        Disconnected
    }
}
