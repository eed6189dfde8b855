/*
 * Contract for listing virtual ports and adding or removing a virtual device; add and remove
 * return an OperationResult.
 */
using Siemens.Welrator.Hmi.RDA.Passthrough.Library.Models;

namespace Siemens.Welrator.Hmi.RDA.RDACore.Passthrough.API
{
    public interface IVirtualPortAPI
    {
        List<VirtualPort> GetVirtualPorts();
        OperationResult AddVirtualDevice(string deviceName);
        OperationResult RemoveVirtualDevice(VirtualPort virtualPort);
    }
}
