/*
 * Connection state of a VNC client; DisConnected is the default, value zero.
 */
namespace Siemens.Welrator.Hmi.RDA.RDACore.VNCClients
{
    public enum VNCClientState
    {
        DisConnected,
        Connected
    }
}
