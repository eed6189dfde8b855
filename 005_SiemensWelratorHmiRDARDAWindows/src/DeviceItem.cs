using Siemens.Welrator.Hmi.RDA.RDAWindows.Enums;

namespace Siemens.Welrator.Hmi.RDA.RDAWindows
{
    /// <summary>
    /// A row of the remote device grid. The grid reads the flags by field name to pick each row's
    /// buttons; the texts fill the details panel.
    /// </summary>
    public class DeviceItem
    {
        public string DeviceCode { get; set; }

        public string DeviceName { get; set; }

        public string CustomerName { get; set; }

        public string ProjectName { get; set; }

        public State DeviceState { get; set; }

        public string DeviceStateString { get; set; }

        /// <summary>
        /// True while the device's VPN connection is up.
        /// </summary>
        public bool VpnState { get; set; }

        public string VPNStateString { get; set; }

        /// <summary>
        /// True when the operation channel to the device is open; without it no action is offered.
        /// </summary>
        public bool VpnOpChannelState { get; set; }

        public bool VNCState { get; set; }

        public bool PassthroughState { get; set; }
    }
}
