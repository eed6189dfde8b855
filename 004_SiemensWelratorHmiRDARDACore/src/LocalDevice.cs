namespace Siemens.Welrator.Hmi.RDA.RDACore
{
    /// <summary>
    /// A device in the local network: found on an adapter by the S7DOS scan or entered by hand
    /// in the device dialog. Devices are told apart by their MAC address.
    /// </summary>
    public class LocalDevice
    {
        public string DeviceID { get; set; }

        public string IPAddress { get; set; }

        public string MACAddress { get; set; }

        public string DeviceType { get; set; }

        public string StationName { get; set; }

        public string StationType { get; set; }

        public string FWVersion { get; set; }

        public string HWVersion { get; set; }

        public string OrderNumber { get; set; }

        public string SerialNumber { get; set; }

        public string SubnetMask { get; set; }

        public string Gateway { get; set; }

        public string DNSAddress { get; set; }

        public string AdapterName { get; set; }

        public bool DhcpActive { get; set; }

        public bool VNCState { get; set; }
    }
}
