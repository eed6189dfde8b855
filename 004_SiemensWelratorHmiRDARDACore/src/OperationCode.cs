/*
 * Result codes grouped by hundreds: 0 is success, 100 to 108 are failure kinds with 100 the
 * generic one, and 200 to 202 are disconnect kinds.
 */
namespace Siemens.Welrator.Hmi.RDA.RDACore
{
	public enum OperationCode
    {
        Success = 0,
        
        Failed = 100,
        Failed_Passthroguh = 101,
        // Network and transfer not open error
        Failed_NetworkBlockOrTransferNotOpen = 102,
        // Login and get token error
        Failed_LoginError = 103,
        Failed_Timeout = 104,
        Failed_CertInvalid = 105,
        Failed_Connect = 106,
        Failed_UserCancelled = 107,
        Failed_PassthroughDisabled = 108,
        
        Disconnect = 200,
        Disconnect_Manual = 201,
        Disconnect_Auto = 202,
    }
}
