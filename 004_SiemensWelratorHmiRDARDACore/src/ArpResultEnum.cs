/*
 * Named numeric result codes: NO_ERROR is zero and every other member names a failure, so a zero
 * check separates success from error.
 */
using Siemens.Welrator.Hmi.RDA.RDACommon;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

namespace Siemens.Welrator.Hmi.RDA.RDACore
{
    enum ArpResultEnum
	{
        NO_ERROR = 0,
        ERROR_GEN_FAILURE = 31,
        ERROR_BAD_NET_NAME = 67,
        ERROR_INVALID_PARAMETER = 87,
        ERROR_BUFFER_OVERFLOW = 111,
        ERROR_NETWORK_UNREACHABLE = 1231,
        ERROR_INVALID_USER_BUFFER = 1784,
        ERROR_NOT_FOUND = 8470,
        ERROR_NOT_SUPPORTED = 8584,
    }
}
