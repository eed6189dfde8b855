/*
 * Produces JSON command payloads for devices over MQTT. Each read of a command property builds a
 * new object holding a random 32-bit commandId, the current Unix time in seconds, the numeric
 * commandType and the current SimicasHttpClient.SourceUser.
 */
using System;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace Siemens.Welrator.Hmi.RDA.RDACore
{
    internal class SimicasMqttCommands
    {
        private static readonly RandomNumberGenerator commandIdSeed = RandomNumberGenerator.Create();

        public static string VpnStatusCommand
        {
            get
            {
                var randomBytes = new byte[4];
                // Both properties share one cryptographic generator. Four random bytes read as a
                // uint give an id from 0 to 4294967295, and two commands can still draw the same
                // id.
                commandIdSeed.GetBytes(randomBytes);
                var commandId = BitConverter.ToUInt32(randomBytes);
                var timestamp = DateTimeOffset.Now.ToUnixTimeSeconds();
                // Parsing the type constant to int makes the JSON carry a number; VPN_STATUS_ID,
                // for example, gives "commandType":1. A constant that is not an integer would
                // throw FormatException here.
                var commandType = int.Parse(SimicasMqttCommandTypes.VPN_STATUS_ID);
                return JsonSerializer.Serialize(
                    new { commandId, timestamp, commandType, srcUser = SimicasHttpClient.SourceUser });
            }
        }
        public static string DeviceVpnCloseCommand
        {
            get
            {
                var randomBytes = new byte[4];
                commandIdSeed.GetBytes(randomBytes);
                var commandId = BitConverter.ToUInt32(randomBytes);
                var timestamp = DateTimeOffset.Now.ToUnixTimeSeconds();
                var commandType = int.Parse(SimicasMqttCommandTypes.DEVICE_VPN_CLOSE_ID);
                return JsonSerializer.Serialize(
                    new { commandId, timestamp, commandType, srcUser = SimicasHttpClient.SourceUser });
            }
        }
    }

    internal class SimicasMqttCommandTypes
    {
        public const string VPN_STATUS_ID = "1";

        public const string DEVICE_VPN_CLOSE_ID = "3";

        public const string REFRESH_DEVICE_ID = "";
    }
}
