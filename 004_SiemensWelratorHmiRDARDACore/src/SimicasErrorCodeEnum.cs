namespace Siemens.Welrator.Hmi.RDA.RDACore
{
    /// <summary>
    /// Error codes from the Simicas service. Unknown is negative so it cannot clash with any
    /// service code.
    /// </summary>
    public enum SimicasErrorCodeEnum
    {
        Unknown = -101,

        // Service is abnormal
        /// <summary> Service is abnormal 
        SERVICE_IS_ABNORMAL = 10000,

        /// <summary> Internal exception occurs
        INTERNAL_EXCEPTION_OCCURS = 10001,

        //Verification failed
        VERIFICATION_FAILED = 10002,

        /// <summary> Invalid parameter
        INVALID_PARAMETER = 10003,

        // Login error
        /// <summary> (System) Login failed 
        LOGIN_FAILED = 22500,

        /// <summary> Username or password is incorrect
        USERNAME_OR_PASSWORD_IS_INCORRECT = 22501,

        /// <summary> Account locked 
        ACCOUNT_LOCKED = 22502,

        /// <summary> User logged in already 
        USER_LOGGED_IN_ALREADY = 22503,

        // Device status error
        /// <summary> Device not exist 
        DEVICE_NOT_EXIST = 41001,

        /// <summary> Device check code invalid
        DEVICE_CHECK_CODE_INVALID = 41009,

        /// <summary> Device has been frozen 
        DEVICE_HAS_BEEN_FROZEN = 41010,

        /// <summary> Device unauthorized
        DEVICE_UNAUTHORIZED = 41011,

        /// <summary> Device not active
        DEVICE_NOT_ACTIVE = 41012,

        /// <summary> No operate permission
        NO_OPERATE_PERMISSION = 41013,

        /// <summary> Device has expired 
        DEVICE_HAS_EXPIRED = 41014,

        // Open vpn error
        /// <summary> VPN device get failed
        VPN_DEVICE_GET_FAILED = 80002,

        /// <summary> VPN instance not exist 
        VPN_INSTANCE_NOT_EXIST = 80003,

        /// <summary> VPN instance not available
        VPN_INSTANCE_NOT_AVAILABLE = 80004,

        /// <summary> VPN certificate generation failed
        VPN_CERTIFICATE_GENERATION_FAILED = 80005,

        /// <summary> Too many invalid requests
        TOO_MANY_INVALID_REQUESTS = 80006
    }

}
