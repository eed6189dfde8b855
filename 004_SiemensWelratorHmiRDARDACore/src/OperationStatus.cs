/*
 * Two-state outcome: Success is zero and Failed is one.
 */
namespace Siemens.Welrator.Hmi.RDA.RDACore
{
    public enum OperationStatus
    {
        Success = 0,
        Failed = 1
    }
}
