/*
 * Fixed values for running the OpenVPN client. They include the minimum accepted version, log and
 * temporary file names, and log text matched to detect an assigned IP, an inactivity restart or a
 * TAP device error. They also include the management-interface host and port and a retry count.
 */
using System;

namespace Siemens.Welrator.Hmi.RDA.RDACore
{
    internal class SimicasOpenVpnConsts
    {
        /// <summary>
        /// 最小的open vpn版本要求
        /// </summary>
        public static readonly Version MINIMUM_OPENVPN_VER = new Version("2.6.12.0");

        public const string OPEN_VPN_ERROR_LOG_FILE_NAME = "vpn_error.log";

        public const string OPEN_VPN_INFO_LOG_FILE_NAME = "vpn_info.log";

        public const string OPEN_VPN_REMAIN_FILE = "rdaVPNRemain";

        /// <summary>
        /// Text that precedes the address in the log line; the IP and netmask follow it on the same
        /// line.
        /// </summary>
        public const string OPEN_VPN_IP_ASSIGNED_LOG_PREFIX = "Notified TAP-Windows driver to set a DHCP IP/netmask of ";

        public const string OPEN_VPN_DISCONNECT_LOG_PREFIX = "Inactivity timeout (--ping-restart), restarting";

        public const string CROSS_THREAD_OPENVPN_THREAD_EXECUTE_SIGNAL_COMMAND_UNKNOWN_RESPONSE_TEXT = "ERROR: unknown command, enter 'help' for more options";

        /// <summary>
        /// This is a regular expression, not a literal prefix: \d+ matches the adapter number, as
        /// in "CreateFile failed on tap-windows6 device:".
        /// </summary>
        public const string OPEN_VPN_NETWORK_ERROR_LOG_PREFIX_PATTERN = @"CreateFile failed on tap-windows\d+ device:";

        public const string OPEN_VPN_UP_SCRIPT_FILE_NAME = "up.cmd";

        public static readonly byte[] EMPTY_CONF = Array.Empty<byte>();

        public const string EMPTY_WINDOWS_CMD_COMMAND = @":NoOp";

        public const string CROSS_THREAD_OPENVPN_THREAD_START_CONF_FILE_SUFFIX = "client.ovpn";

        public const string CROSS_THREAD_OPENVPN_THREAD_START_CONF_CREDENTIAL_AUTH_FILE_SUFFIX = "userPassword.txt";

        public const string CROSS_THREAD_OPENVPN_THREAD_START_CONF_MANAGEMENT_AUTH_FILE_SUFFIX = "mi.txt";

        public const string EMPTY_STRING_CONST_FOR_SIMICAS_VPN_CLIENT = "";

        public const string TMP_PATH_GUID = "A65C876A-C9B9-4D23-AB90-767845BCB611";

        public const string EMPTY_V4IP = "0.0.0.0";

        public const string MANAGEMENT_HOST = "127.0.0.1";

        /// <summary>
        /// Used together with the loopback MANAGEMENT_HOST above to reach the management interface.
        /// </summary>
        public const int MANAGEMENT_PORT = 17888;

        public const uint RETRY_COUNT = 8;
    }
}
