/*
 * Device connectivity state: VPN connected, VPN disconnected or offline, numbered 0 to 2.
 */
namespace Siemens.Welrator.Hmi.RDA.RDACore
{
    enum DeviceStateEnum
    {
        VpnConnected = 0,
        VpnDisconnect = 1,
        Offline = 2,
    }
}
