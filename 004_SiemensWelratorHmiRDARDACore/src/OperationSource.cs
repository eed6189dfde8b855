/*
 * Tags which feature produced an OperationResult: VNC or Passthrough.
 */
namespace Siemens.Welrator.Hmi.RDA.RDACore
{
    public enum OperationSource
    {
        VNC = 1,
        Passthrough = 2
    }
}
