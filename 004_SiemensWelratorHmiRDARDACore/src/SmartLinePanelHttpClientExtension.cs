/*
 * Tests whether a panel is reachable, either with a tracert followed by a ping or with an HTTPS
 * request to its device-info endpoint. Both methods log any exception and return false instead of
 * throwing.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Siemens.Welrator.Hmi.RDA.RDACommon;
using Siemens.Welrator.Hmi.RDA.RDACore.Transfer;

namespace Siemens.Welrator.Hmi.RDA.RDACore
{
    internal static class SmartLinePanelHttpClientExtension
    {
        /// <summary>
        /// The handler and client are static and shared by every call. Server certificates are
        /// checked by TransferClient's callback, and a request may wait up to 180 seconds.
        /// </summary>
        private static readonly HttpClientHandler defaultHandler = new HttpClientHandler()
        {
            //解决自定义证书问题
            ServerCertificateCustomValidationCallback = TransferClient.ServerCertificateValidationCallbackHandle
        };
        private static readonly HttpClient smartLinePanelHttpClient = new HttpClient(defaultHandler)
        {
            Timeout = TimeSpan.FromSeconds(180)
        };

        public static async Task<bool> IsPanelConnectionValid(this string panelIp)
        {
            try
            {
                if (!IPAddress.TryParse(panelIp, out var panelAddress))
                {
                    return false;
                }
                // Only a string that is not an IP address is rejected before tracert runs, and
                // tracert may take up to 120 seconds. If tracert fails or times out, the check
                // ends with false before the ping is sent.
                if(!await CommandHelper.ExecuteCommandNoExceptionTimeOut($"tracert {panelAddress}", TimeSpan.FromSeconds(120)))
                {
                    return false;
                }
                using var pingSender = new System.Net.NetworkInformation.Ping();
                PingOptions options = new PingOptions
                {
                    DontFragment = true
                };
                byte[] buffer = new byte[32];
                int timeout = 12000;
                // Sends one 32-byte ping with a 12-second timeout and don't-fragment set; any
                // status other than Success gives false.
                var reply = await pingSender.SendPingAsync(panelIp, timeout, buffer, options);
                return reply.Status == IPStatus.Success;
            }
            catch (Exception e)
            {
                LogFileHelper.Instance.WriteRemoteUserLog(LogTypeEnum.Error, $"Ping {panelIp} failed: {e.Message} {e.StackTrace}");
                return false;
            }
        }

        public static async Task<bool> IsIpConnectionValid(this string panelIp)
        {
            try
            {
                var testUrl = $"https://{panelIp}:5001/deviceinfo";
                var response = await smartLinePanelHttpClient.GetAsync(testUrl);
                var content = await response.Content.ReadAsStringAsync();
                // Any non-empty response body counts as reachable, whatever the status code.
                return !string.IsNullOrEmpty(content);
            }
            catch (Exception e)
            {
                LogFileHelper.Instance.WriteRemoteUserLog(LogTypeEnum.Error, $"Ip {panelIp} connected failed: {e.Message} {e.StackTrace}");
                return false;
            }
        }
    }
}
