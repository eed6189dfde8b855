/*
 * Checks the certificates embedded in a VPN configuration. It also decides whether the VPN's TAP
 * address must be reassigned because it matches or falls outside the device's LAN subnet. Both
 * checks return false on bad input instead of throwing.
 */
using System;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Siemens.Welrator.Hmi.RDA.RDACommon;

namespace Siemens.Welrator.Hmi.RDA.RDACore
{
    internal static class SimicasVPNClientExtension
    {
        public static bool ValidateVPNCert(this string confStr)
        {
            bool ret = false;
            if (string.IsNullOrEmpty(confStr))
            {
                return false;
            }
            try
            {
                // Takes the first two PEM certificate blocks. If the text holds fewer than two,
                // the index fails, the exception is caught below and the method returns false.
                byte[] certificate1 = Convert.FromBase64String(confStr.Split("-----BEGIN CERTIFICATE-----")[1].Split("-----END CERTIFICATE-----")[0]);
                byte[] certificate2 = Convert.FromBase64String(confStr.Split("-----BEGIN CERTIFICATE-----")[2].Split("-----END CERTIFICATE-----")[0]);
                var cert1 = new X509Certificate2(certificate1);
                var cert2 = new X509Certificate2(certificate2);
                // A certificate counts as expired when its NotAfter is earlier than the local time
                // now; one expired certificate out of the two is enough.
                ret |= cert1.NotAfter < DateTime.Now || cert2.NotAfter < DateTime.Now;
                if (ret)
                {
                    throw SimicasClientException.SIMICAS_EXCEPTION.SimicasCertDateInvalid;
                }
            }
            catch (Exception e)
            {
                // Only the expiry case also sends a localized message to the user. Every failure,
                // including bad Base64 or certificate data, is logged and returns false.
                if (e is SimicasClientException && (e as SimicasClientException)!.ExceptionType == SimicasExceptionTypeEnum.SimicasCertDateInvalid)
                {
                    _ = LogMessageHelper.Instance.WriteRemoteUserMessage(
                        LogTypeEnum.Error,
                        RdaClient.SimicasClientExceptionResourceManager.GetString(SimicasExceptionTypeEnum.SimicasCertDateInvalid.ToString()),
                        "",
                        true);
                }
                var msg = "VPN client certificate date is invalid: " + e.Message + " " + e.StackTrace;
                LogFileHelper.Instance.WriteRemoteUserLog(LogTypeEnum.Error, msg);
                return false;
            }
            return true;
        }

        public static bool NeedReAllocateIp(this string tapIp, string lanIp, string deviceCode, string lanMask)
        {
            if (!OpenVPNClient.Instance.VpnOpen ||
                object.Equals(lanIp, SimicasOpenVpnConsts.EMPTY_V4IP) ||
                !object.Equals(OpenVPNClient.Instance.CurrentDeviceCode, deviceCode) ||
                OpenVPNClient.Instance.IsTapIpDefault)
            {
                return false;
            }
            // A missing TAP IP, or one equal to the LAN IP, always needs reassignment.
            if (string.IsNullOrEmpty(tapIp) || string.Equals(tapIp, lanIp))
            {
                return true;
            }
            return tapIp.IsIpNotInSameSubNet(lanIp, lanMask);
        }

        private static bool IsIpNotInSameSubNet(this string tapIp, string lanIp, string lanMask)
        {
            if (System.Net.IPAddress.TryParse(tapIp, out var tap) &&
                System.Net.IPAddress.TryParse(lanIp, out var lan) &&
                System.Net.IPAddress.TryParse(lanMask, out var mask))
            {
                byte[] tapBytes = tap.GetAddressBytes();
                byte[] lanBytes = lan.GetAddressBytes();
                byte[] maskBytes = mask.GetAddressBytes();
                for (int i = 0; i < tapBytes.Length; i++)
                {
                    if ((tapBytes[i] & maskBytes[i]) != (lanBytes[i] & maskBytes[i]))
                    {
                        return true;
                    }
                }
                return false;
            }
            return false;
        }
    }
}
