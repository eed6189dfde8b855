/*
 * Adapts the static DriverDeviceManager to IVirtualPortAPI through a singleton with a private
 * constructor. Listing passes the driver's list straight through. Add and remove turn the driver's
 * EnumResult.Fail into a logged Failed result tagged Passthrough, and the driver's message appears
 * only in the log, not in the returned result.
 */
using Siemens.Welrator.Hmi.RDA.Passthrough.Library.Driver;
using Siemens.Welrator.Hmi.RDA.Passthrough.Library.Models;
using Siemens.Welrator.Hmi.RDA.RDACommon;

namespace Siemens.Welrator.Hmi.RDA.RDACore.Passthrough.API
{
    public class WindowsVirtualPortAPI : IVirtualPortAPI
    {
        private WindowsVirtualPortAPI()
        {

        }

        public List<VirtualPort> GetVirtualPorts()
        {
            return DriverDeviceManager.GetVirtualPorts();
        }

        public OperationResult AddVirtualDevice(string deviceName)
        {
            var result = DriverDeviceManager.AddVirtualDevice(deviceName);
            // Only Fail is tested, so any other driver status counts as success.
            if (result.Status == EnumResult.Fail)
            {
                LogFileHelper.Instance.WriteApplicationLog(LogTypeEnum.Error, $"Add virtual device failed: {result.Message}");
                return OperationResult.Fail(OperationSource.Passthrough, OperationCode.Failed);
            }
            return OperationResult.Success(OperationSource.Passthrough);
        }

        public OperationResult RemoveVirtualDevice(VirtualPort virtualPort)
        {
            var result = DriverDeviceManager.RemoveVirtualDevice(virtualPort);
            if (result.Status == EnumResult.Fail)
            {
                LogFileHelper.Instance.WriteApplicationLog(LogTypeEnum.Error, $"Remove virtual device failed: {result.Message}");
                return OperationResult.Fail(OperationSource.Passthrough, OperationCode.Failed);
            }
            return OperationResult.Success(OperationSource.Passthrough);
        }

        public static WindowsVirtualPortAPI Instance { get; } = new WindowsVirtualPortAPI();
    }
}
