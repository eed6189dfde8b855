using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Threading.Tasks;
using System.Web;
using Siemens.Welrator.Hmi.RDA.RDACommon;
using Siemens.Welrator.Hmi.RDA.Passthrough;

namespace Siemens.Welrator.Hmi.RDA.RDACore
{
    public class RdaClient
    {
        public static ResourceManager SimicasClientExceptionResourceManager;
        public static ResourceManager SimicasErrorCodeResourceManager;
        /// <summary>
        /// The resource managers are assigned before the instance is built, so every member can use
        /// them, including a constructor that might report errors.
        /// </summary>
        static RdaClient()
        {
            SimicasClientExceptionResourceManager = new ResourceManager(typeof(SimicasClientException).FullName, typeof(SimicasClientException).Assembly);
            SimicasErrorCodeResourceManager = new ResourceManager(typeof(SimicasErrorCodeEnum).FullName, typeof(SimicasErrorCodeEnum).Assembly);
            instance = new RdaClient();
        }
        private static readonly RdaClient instance;

        private const string UNKNOWN_ERR_MSG = "UnknownError";
        private const string SUGGEST_TIP = "SUGGEST_TIP";

        /// <summary>
        /// Any OpenVPN process left from an earlier run is killed once, when the singleton is first
        /// touched.
        /// </summary>
        private RdaClient()
        {
            OpenVPNClient.KillRemainProcessSync();
        }

        #region property

        public bool VpnOpen
        {
            get
            {
                return OpenVPNClient.Instance.VpnOpen;
            }
        }

        public bool IsTokenTimeout
        {
            get
            {
                return SimicasHttpClient.IsTokenTimeout;
            }
        }

        public static RdaClient Instance
        {
            get
            {
                return instance;
            }
        }

        public string Host
        {
            get
            {
                return SimicasHttpClient.Instance.Host;
            }
            set
            {
                // Null or empty selects the default service host.
                if (string.IsNullOrEmpty(value))
                {
                    SimicasHttpClient.Instance.Host = @"https://www.remote-service.example";
                }
                else
                {
                    SimicasHttpClient.Instance.Host = value;
                }
            }
        }

        public string Port
        {
            get
            {
                return SimicasHttpClient.Instance.Port;
            }
            set
            {
                // Anything that is not an integer from 1 to 65535 ("0", "65536", "abc", null)
                // falls back to "443". A valid value is stored as the string given.
                if (int.TryParse(value, out int port) && port >= 1 && port <= 65535)
                {
                    SimicasHttpClient.Instance.Port = value;
                }
                else
                {
                    SimicasHttpClient.Instance.Port = "443";
                }
            }
        }

        /// <summary>
        /// These events forward to static events on the underlying clients, so handlers stay
        /// attached to them rather than to this instance.
        /// </summary>
        public event EventsSignature.DeviceRefreshHandler RefreshEvent
        {
            add
            {
                SimicasMqttClient.DeviceRefreshEvent += value;
            }
            remove
            {
                SimicasMqttClient.DeviceRefreshEvent -= value;
            }
        }
        public event EventsSignature.VpnDisconnectHandler VpnDisconnectEvent
        {
            add
            {
                OpenVPNClient.OpenVpnDisconnectEvent += value;
            }
            remove
            {
                OpenVPNClient.OpenVpnDisconnectEvent -= value;
            }
        }

        public event EventsSignature.DeviceVpnOpDisable DeviceVpnOpStateEvent
        {
            add
            {
                OpenVPNClient.DeviceVpnOpStateEvent += value;
            }
            remove
            {
                OpenVPNClient.DeviceVpnOpStateEvent -= value;
            }
        }

        public event EventsSignature.VpnReconnectHandler VpnReconnectEvent
        {
            add
            {
                OpenVPNClient.OpenVpnReconnectEvent += value;
            }
            remove
            {
                OpenVPNClient.OpenVpnReconnectEvent -= value;
            }
        }

        public VpnInstance SelectedVpnServer
        {
            get
            {
                return SimicasHttpClient.Instance.CurrentVpn;
            }
            set
            {
                SimicasHttpClient.Instance.CurrentVpn = value;
            }
        }

        public event EventsSignature.ReLoginHandler ReLoginEvent
        {
            add
            {
                SimicasHttpClient.ReLoginEvent += value;
            }
            remove
            {
                SimicasHttpClient.ReLoginEvent -= value;
            }
        }

        /// <summary>
        /// Subscribing also kills the OpenVPN process, and it does so on every add, not just the
        /// first one.
        /// </summary>
        public event EventsSignature.ForceKillVPNEvent KillVPNEvent
        {
            add
            {
                OpenVPNClient.NeedKillVPNEvent += value;
                OpenVPNClient.KillOpenVPNProcessByUser();
            }
            remove
            {
                OpenVPNClient.NeedKillVPNEvent -= value;
            }
        }
        public bool ValidateHttpCert
        {
            set
            {
                SimicasHttpClient.Instance.ForceValidateCert = value;
            }
        }

        public event EventsSignature.AccountKicked AccountKickedEvent
        {
            add
            {
                SimicasHttpClient.AccountKickEvent += value;
            }
            remove
            {
                SimicasHttpClient.AccountKickEvent -= value;
            }
        }

        public event EventsSignature.NetworkQualityTest NetworkQualityEvent
        {
            add
            {
                SimicasHttpClient.NetworkQualityEvent += value;
            }
            remove
            {
                SimicasHttpClient.NetworkQualityEvent -= value;
            }
        }

        #endregion

        #region private method

        /// <summary>
        /// Maps a service result onto the public Result. Success comes only from
        /// HttpRequestSuccess, so a request that reached the service but carries an error code can
        /// still report Success = true. For example, ErrorCode 80005 gives "[80005]    " plus the
        /// localized text for that code plus the suggestion tip.
        /// </summary>
        private static Result<T> Convert<T>(SimicasHttpResult<T> source)
        {
            var result = new Result<T>() { Success = source.HttpRequestSuccess };
            if (source.ErrorCode != 0)
            {
                // The code in brackets is followed by four spaces and then the localized text.
                // Codes that SimicasErrorCodeEnum does not define fall back to the generic
                // UnknownError text.
                var message = $"[{source.ErrorCode}]    ";
                if (Enum.IsDefined(typeof(SimicasErrorCodeEnum), source.ErrorCode))
                {
                    message += SimicasErrorCodeResourceManager.GetString(((SimicasErrorCodeEnum)source.ErrorCode).ToString());
                }
                else
                {
                    message += SimicasClientExceptionResourceManager.GetString(UNKNOWN_ERR_MSG);
                }
                result.Message = message;
                //only error_code = 80005 gets SUGGEST_TIP appended
                if (source.ErrorCode == (int)SimicasErrorCodeEnum.VPN_CERTIFICATE_GENERATION_FAILED)
                {
                    result.Message += SimicasErrorCodeResourceManager.GetString(SUGGEST_TIP);
                }

                else if (Enum.IsDefined(typeof(SimicasExceptionTypeEnum), source.ErrorCode))
                {
                    result.Message = SimicasClientExceptionResourceManager.GetString(((SimicasExceptionTypeEnum)source.ErrorCode).ToString());
                }
            }
            else if (!string.IsNullOrEmpty(source.Message))
            {
                // Message is used as a resource key first; if no resource exists, the raw text is
                // shown.
                result.Message = SimicasClientExceptionResourceManager.GetString(source.Message) ?? source.Message;
            }

            // Only the first matching branch applies, so an HTTP 401 reports TokenInvalidOrExpired
            // even when ErrorCode is 1002.
            if (source.Status == System.Net.HttpStatusCode.Unauthorized)
            {
                result.ErrorCode = ExternalErrorCodeEnum.TokenInvalidOrExpired;
            }
            else if (source.ErrorCode == 1002)
            {
                result.ErrorCode = ExternalErrorCodeEnum.AccountLoginByOtherClient;
            }
            else if ("UserCancelLogin".Equals(source.Message))
            {
                result.ErrorCode = ExternalErrorCodeEnum.UserCancelLogin;
            }
            else if ("OpenVpnCertInvalid".Equals(source.Message))
            {
                // A certificate error keeps the ErrorCode that Result starts with and only gets
                // its message localized with the suggestion tip added.
                result.Message = (SimicasClientExceptionResourceManager.GetString(source.Message) ?? source.Message) + SimicasClientExceptionResourceManager.GetString(SUGGEST_TIP);
            }
            else if (Enum.IsDefined(typeof(SimicasExceptionTypeEnum), source.ErrorCode))
            {
                // Exception-type codes share numeric values with ExternalErrorCodeEnum, so the
                // cast keeps the number unchanged.
                result.ErrorCode = (ExternalErrorCodeEnum)source.ErrorCode;
            }
            else
            {
                result.ErrorCode = null; //by default
            }

            // Always set, even for 0 or for values the enum does not define; callers can read the
            // raw code from this field.
            result.SimicasErrorCode = (SimicasErrorCodeEnum)source.ErrorCode;

            result.Data = source.Embedded;

            return result;
        }

        /// <summary>
        /// Empty-argument failures are logged at trace level and return the localized InvalidParam
        /// text with Data left at its default.
        /// </summary>
        private static Result<T> InvalidParamResult<T>()
        {
            LogFileHelper.Instance.WriteRemoteDebugLog(LogTypeEnum.Info, $"Invoke Rdaclient with empty param");
            return new Result<T> { Success = false, Message = SimicasClientExceptionResourceManager.GetString("InvalidParam") };
        }

        /// <summary>
        /// The reason is a resource key. A key with no resource leaves Message null.
        /// </summary>
        private static Result<T> InvalidParamResult<T>(string reason)
        {
            return new Result<T> { Success = false, Message = SimicasClientExceptionResourceManager.GetString(reason) };
        }

        /// <summary>
        /// Builds the failure for a device lookup. When SimicasErrorCodeEnum defines the error
        /// code, the code comes first, as in "80005 text"; otherwise only the
        /// service message is used.
        /// </summary>
        private static Result<T> InvalidParamResult<T>(SimicasHttpResult<PageDevices> deviceResult)
        {
            var result = new Result<T>() { Success = false };
            if (Enum.TryParse(deviceResult.ErrorCode.ToString(), out SimicasErrorCodeEnum errCode) && Enum.IsDefined(typeof(SimicasErrorCodeEnum), errCode))
            {
                result.Message = $"{deviceResult.ErrorCode} {deviceResult.Message}";
            }
            else
            {
                result.Message = deviceResult.Message;
            }
            return result;
        }

        /// <summary>
        /// Does nothing when no tunnel is open. The service side is released for the current device
        /// before the local process is shut down, while the device code is still set. Shutdown runs
        /// on the thread pool so it does not block the caller.
        /// </summary>
        private async Task CloseLocalVpn()
        {
            if (OpenVPNClient.Instance.VpnOpen)//close old device then start new one directly
            {
                await OpenVPNClient.Instance.CloseDeviceVpn(OpenVPNClient.Instance.CurrentDeviceCode);
                await Task.Run(() => OpenVPNClient.Instance.Shutdown());
            }
        }
        #endregion

        #region public method

        /// <summary>
        /// Get VPN server list
        /// </summary>
        /// <returns>The Result DATA is a VpnInstance list</returns>
        public async Task<Result<List<VpnInstance>>> GetVPNList()
        {
            var vpn = await SimicasHttpClient.Instance.GetVPNList();
            return Convert(vpn);
        }

        /// <summary>
        /// Login account,

        /// </summary>

        /// <param name="userName">simicas account username</param>
        /// <param name="password">simicas account password</param>
        /// <param name="forceLogin">if true, it will kick the same account at other client, then login at this</param>
        /// <returns>If login success, Result DATA is true, and can get SECURITY TOKEN at HTTPCLIENT STATIC VALUE TOKEN</returns>
        public async Task<Result<bool>> Login(string userName, string password, bool forceLogin)
        {
            // Both fields are required before any request is sent.
            if (string.IsNullOrEmpty(password) || string.IsNullOrEmpty(userName))
            {
                return InvalidParamResult<bool>("Invalid userName or password");
            }

            var res = await SimicasHttpClient.Instance.Login(userName, password, forceLogin);
            return Convert(res);
        }

        /// <summary>
        /// Logout account
        /// </summary>
        /// <returns>If logout success, Result DATA is true, and can get SECURITY TOKEN of HTTPCLIENT TOKEN been clear</returns>
        public async Task<Result<bool>> Logout()
        {
            var response = await SimicasHttpClient.Instance.LogOut();
            return Convert(response);
        }

        /// <summary>
        /// Init mqtt info with refresh event and model type set before
        /// </summary>
        /// <returns>The Result DATA is "true" if init success</returns>
        public async Task<Result<bool>> InitMQTT()
        {
            var resp = await SimicasHttpClient.Instance.GetMqttInfo();
            return Convert(resp);
        }

        /// <summary>
        /// Get Devices list of CURRENT login account
        /// </summary>

        /// <param name="deviceCodeOrName"></param>
        /// <param name="customerId"></param>
        /// <param name="projectId"></param>
        /// <param name="page"></param>
        /// <param name="size"></param>
        /// <returns>If request success, Result DATA of SimicasHttpResult will be sample as the image shows
        /// ![Devices](devices.png)
        /// </returns>
        public async Task<Result<PageDevices>> GetDeviceList(string deviceCodeOrName, string customerId, string projectId, int page, int size)
        {
            var response = await SimicasHttpClient.Instance.GetDeviceList(deviceCodeOrName, customerId, projectId, page, size);
            return Convert(response);
        }

        /// <summary>
        /// Refresh device at mqtt refresh callback to get current ip and model type
        /// if refresh event(mqtt's callback) occur (means mqtt's subscribe success) and model type is plc S1200
        /// NOTICE:FAIL is MEANING REQUEST IS SUCCEQSS(but mqtt's subscribe maybe fail),AND WILL CONTAINS THE RefreshModel
        /// </summary>

        /// <param name="deviceCode"></param>
        /// <returns></returns>
        public async Task<Result<DeviceRefreshModel>> RequestState(string deviceCode)
        {
            // The PLC address lookup goes through the OpenVPN client instead of HTTP. Any
            // exception becomes a failed Result and is never rethrown.
            if (string.IsNullOrEmpty(deviceCode))
            {
                return InvalidParamResult<DeviceRefreshModel>();
            }

            var result = new Result<DeviceRefreshModel>();
            try
            {
                result.Data = await OpenVPNClient.Instance.GetDevicePLCIp(deviceCode);
                result.Success = true;
            }
            catch (Exception e)
            {
                LogFileHelper.Instance.WriteRemoteUserLog(e, "");
                // The exception message is tried as a resource key, then the generic unknown-error
                // text is used.
                result.Message = SimicasClientExceptionResourceManager.GetString(e.Message) ?? SimicasClientExceptionResourceManager.GetString(UNKNOWN_ERR_MSG);
                result.Success = false;
            }
            return result;
        }

        /// <summary>
        /// Start Vpn
        /// </summary>
        /// <param name="deviceCode">connect-disconnect two actions on the same device are avaliable once in same time.</param>
        /// <returns>SimicasHttpResult of CustomerUser containing VPN account and pwd and VpnServer info</returns>
        public async Task<Result<VpnCredential>> InitVpn(string deviceCode)
        {
            if (string.IsNullOrEmpty(deviceCode))
            {
                return InvalidParamResult<VpnCredential>();
            }

            // The device is looked up first, so an unknown or unreachable device fails before the
            // service is asked to start a tunnel.
            var deviceResult = await SimicasHttpClient.Instance.GetDeviceByCode(deviceCode);
            if (!deviceResult.HttpRequestSuccess)
            {
                return InvalidParamResult<VpnCredential>(deviceResult);
            }

            var result = await SimicasHttpClient.Instance.StartVpn(deviceCode);
            return Convert(result);
        }

        public async Task<Result<string>> FindAndSetTapIp(string lanIp, string lanMask, string lanGateWay, string plc1Ip, string plc2Ip, string plc3Ip, string plc4Ip)
        {
            // The LAN address, mask and gateway are required. The PLC addresses may be empty and
            // are passed on as given.
            if (string.IsNullOrEmpty(lanIp) || string.IsNullOrEmpty(lanMask) || string.IsNullOrEmpty(lanGateWay))
            {
                return InvalidParamResult<string>();
            }

            var result = new Result<string>();
            result.Data = await OpenVPNClient.Instance.FindAndSetTapIp(lanIp, lanMask, lanGateWay, plc1Ip, plc2Ip, plc3Ip, plc4Ip, true);
            // A null or empty address from the adapter setup counts as failure.
            result.Success = !string.IsNullOrEmpty(result.Data);
            if (!result.Success)
            {
                //disconnect with server and clear status
                await SimicasHttpClient.Instance.DisconnectVpn(OpenVPNClient.Instance.CurrentDeviceCode, SimicasHttpClient.Instance.CurrentVpn.InstanceId, true);
                OpenVPNClient.Instance.CurrentDeviceCode = string.Empty;
                result.Message = SimicasClientExceptionResourceManager.GetString("Change Ip Fail");
            }
            return result;
        }

        /// <summary>
        /// Get projects list
        /// </summary>
        /// <returns></returns>
        public async Task<Result<List<Customer>>> GetProjects()
        {
            var projects = await SimicasHttpClient.Instance.GetProjects();
            return Convert(projects);
        }

        /// <summary>
        /// Start VPN connection
        /// </summary>
        /// <param name="vpnuser">VPN credential used for starting</param>
        /// <returns>VPN startup is successful or not</returns>
        public async Task<Result<bool>> StartVPN(VpnCredential vpnuser)
        {
            // The null-conditional checks treat a null credential the same as an empty user name
            // or password.
            if (string.IsNullOrEmpty(vpnuser?.UserName) || string.IsNullOrEmpty(vpnuser?.Password))
            {
                return InvalidParamResult<bool>();
            }

            var result = new Result<bool>();
            try
            {
                result.Data = await OpenVPNClient.Instance.Start(vpnuser);
                result.Success = result.Data;
                // The same rollback as in FindAndSetTapIp: release the server session, clear the
                // device, and report the exception type that was recorded on the credential.
                if (!result.Success)
                {
                    //disconnect with server and clear status
                    await SimicasHttpClient.Instance.DisconnectVpn(OpenVPNClient.Instance.CurrentDeviceCode, SimicasHttpClient.Instance.CurrentVpn.InstanceId, true);
                    OpenVPNClient.Instance.CurrentDeviceCode = string.Empty;
                    result.Message = SimicasClientExceptionResourceManager.GetString(vpnuser.ExceptionType.ToString());
                }
            }
            catch (Exception e)
            {
                // Exceptions never escape. Data is forced to false, so Data and Success always
                // agree.
                LogFileHelper.Instance.WriteRemoteUserLog(e, "");
                result.Data = false;
                result.Message = SimicasClientExceptionResourceManager.GetString(e.Message) ?? SimicasClientExceptionResourceManager.GetString(UNKNOWN_ERR_MSG);
                result.Success = false;
            }
            return result;
        }

        /// <summary>
        /// Disconnect vpn
        /// </summary>

        /// <param name="deviceCode">which device you want to disconnect</param>
        /// <param name="instanceId">instance id get from RequestState</param>
        /// <param name="caller">the caller is who we call method, it's an extend param</param>
        /// <returns> true will success</returns>
        public async Task<Result<bool>> Disconnect(string deviceCode, string instanceId,
            [System.Runtime.CompilerServices.CallerMemberName] string caller = "")
        {
            if (string.IsNullOrEmpty(deviceCode) || string.IsNullOrEmpty(instanceId))
            {
                return InvalidParamResult<bool>();
            }

            var result = await SimicasHttpClient.Instance.DisconnectVpn(deviceCode, instanceId, caller.NeedIgnoreReloginEvent());
            return Convert(result);
        }

        /// <summary>
        /// Close vpn client when use OK and also close device module hotspot
        /// </summary>
        /// <returns></returns>
        public async Task DisconnectVpnAndMqtt()
        {
            // The local tunnel is closed before the MQTT client, matching the order in which they
            // were opened.
            await CloseLocalVpn();
            await SimicasMqttClient.CloseClient();
        }

        /// <summary>
        /// only close vpn locally
        /// </summary>
        /// <returns></returns>
        public async Task DisconnectLocalVpn()
        {
            await CloseLocalVpn();
        }

        /// <summary>
        /// Subscribe device mqtt, note replace old one if there has been a mqtt-connect at other place
        /// </summary>
        /// <returns>Result DATA type is bool, true if success</returns>
        public async Task<Result<bool>> SubscribeDevice(string deviceCode)
        {
            if (string.IsNullOrEmpty(deviceCode))
            {
                return InvalidParamResult<bool>();
            }

            var result = new Result<bool>();
            try
            {
                await SimicasMqttClient.ReplaceSubscribe(new List<string>(1) { deviceCode });
                result.Data = true;
                result.Success = true;
            }
            catch (Exception e)
            {
                LogFileHelper.Instance.WriteRemoteUserLog(e, "");
                result.Message = SimicasClientExceptionResourceManager.GetString(e.Message) ?? SimicasClientExceptionResourceManager.GetString(UNKNOWN_ERR_MSG);
                result.Success = false;
                result.Data = false;
            }
            return result;


        }

        /// <summary>
        /// Subscribe multi devices mqtt, note replace all those subscribe(even without vpn connected) if there has been a mqtt-connect at other place
        /// </summary>
        /// <param name="deviceCodes">Result DATA type is bool, true if success</param>
        /// <returns></returns>
        public async Task<Result<bool>> SubscribeDevice(List<string> deviceCodes)
        {
            // A null list, an empty list, or any null or empty code rejects the whole call, and
            // the current subscriptions are left unchanged.
            if (deviceCodes == null || deviceCodes.Count == 0 || deviceCodes.Any(string.IsNullOrEmpty))
            {
                return InvalidParamResult<bool>();
            }

            var result = new Result<bool>();
            try
            {
                await SimicasMqttClient.ReplaceSubscribe(deviceCodes);
                result.Data = true;
                result.Success = true;
            }
            catch (Exception e)
            {
                LogFileHelper.Instance.WriteRemoteUserLog(e, "");
                result.Message = SimicasClientExceptionResourceManager.GetString(e.Message) ?? SimicasClientExceptionResourceManager.GetString(UNKNOWN_ERR_MSG);
                result.Success = false;
                result.Data = false;
            }
            return result;
        }
        #endregion
    }
}
