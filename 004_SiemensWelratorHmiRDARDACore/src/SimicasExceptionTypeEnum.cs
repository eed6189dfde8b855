namespace Siemens.Welrator.Hmi.RDA.RDACore
{
    public enum SimicasExceptionTypeEnum
    {
        OtherError = 0,
        //  Cert is invalid.
        InvalidSimicasCert = 1,
        //  Cert is time expire or not valid.
        SimicasCertDateInvalid = 2,
        //  Get mqtt topic and vpn info failed.
        GetMqttInfoFail = 3,
        //  Get vpn openVpn info failed.
        GetVpnInfoFail = 4,
        //  OpenVpn Error.
        VpnOpenFail = 5,
        //  OpenVpn Error.
        VpnOpenFailDueToInvalidConfig = 6,
        //  OpenVpn Error.
        VpnOpenFailDueToStartProcessFail = 7,
        //  Device can not use vpn as device is not authorized.
        DeviceCanNotUseVpn = 8,
        //  Mqtt server can not connect or connect failed.
        MqttServerFail = 9,
        //  Mqtt host can not resolve by dns server
        MqttHostAnalysisFail = 10,
        //  Mqtt message not correct format
        MqttMsgInvalid = 11,
        //  Mqtt message process error. Mqtt message format fail or get gactrl command fail
        MqttMsgProcessFail = 12,
        //  The device state is offline or it is not in mqtt's acl list
        DeviceOfflineOrNoMqttAcl = 13,
        // Vpn client is not install on pc
        OpenVpnNotInstall = 14,
        // Vpn config can't be open.
        OpenVpnCertInvalid = 15,
        //  The vpn client subscribe fail.
        MqttSubscribeFail = 16,
        //  Get device state value from simicas server fail
        GetDeviceStatusFail = 17,
        // Simicas responses invalid message
        SimicasResponseInvalid = 18,
        /// <summary>
        /// Codes from here on have no description; only the name gives their meaning.
        /// </summary>
        UserCancelLogin = 19,
        AesEncryptFailWithInvalidKey = 20,
        AesDecryptFailWithInvalidKey = 21,
        AesEncryptFailWithInvalidVector = 22,
        AesDecryptFailWithInvalidVector = 23,
        AesEncryptFailWithInvalidInput = 24,
        AesDecryptFailWithInvalidInput = 25,
        //  Network error
        NetworkError = 26,
        //  Request http api error
        HttpApiError = 27,
        /// <summary>
        /// Last value; new entries continue from 29.
        /// </summary>
        NetWorkTapWindowsError = 28
    }
}
