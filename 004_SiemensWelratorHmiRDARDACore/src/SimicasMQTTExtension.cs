/*
 * Builds MQTT topic strings and MQTTnet topic filters for per-device and per-user channels, and
 * classifies received messages by the last segment of their topic. Each subscribe helper has an
 * unsubscribe counterpart that produces the same topic text, so the pair can be used to add and
 * remove the same subscription. The classifiers treat a missing message or an empty topic as not
 * matching.
 */
using MQTTnet;
using MQTTnet.Packets;
using MQTTnet.Protocol;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Reflection.Emit;

namespace Siemens.Welrator.Hmi.RDA.RDACore
{
    internal static class SimicasMQTTExtension
    {
        /// <summary>
        /// Device code D1 gives "/vpn/D1/down/request". The code is inserted as is, so a code
        /// containing '/', '+' or '#' changes the topic levels.
        /// </summary>
        public static string GenerateSimicasPublishTopic(this string deviceCode)
        {
            return "/vpn/" + deviceCode + "/down/request";
        }

        /// <summary>
        /// Sync and response filters use the builder's default QoS, while the device-state and
        /// kicked filters request at-least-once delivery.
        /// </summary>
        public static List<MqttTopicFilter> GenerateSimicasSyncSubscribeTopic(this List<string> deviceCodes)
        {
            return deviceCodes.Select(code =>
            {
                var topic = "/vpn/" + code + "/up/data/sync";
                return new MqttTopicFilterBuilder().WithTopic(topic).Build();
            }).ToList();
        }

        public static List<MqttTopicFilter> GenerateSimicasResponseSubscribeTopic(this List<string> deviceCodes)
        {
            return deviceCodes.Select(code =>
            {
                var topic = "/vpn/" + code + "/down/response";
                return new MqttTopicFilterBuilder().WithTopic(topic).Build();
            }).ToList();
        }

        public static List<MqttTopicFilter> GenerateSimicasDeviceStateSubscribeTopic(this List<string> deviceCodes)
        {
            return deviceCodes.Select(code =>
            {
                var topic = "/vpn/" + code + "/state/broadcast";
                return new MqttTopicFilterBuilder().WithTopic(topic).WithAtLeastOnceQoS().Build();
            }).ToList();
        }

        /// <summary>
        /// User name u1 gives "/vpn/user/u1/kicked".
        /// </summary>
        public static MqttTopicFilter GenerateSimicasAccountKickedSubscribeTopic(this string userName)
        {
            var topic = "/vpn/user/" + userName + "/kicked";
            return new MqttTopicFilterBuilder().WithTopic(topic).WithAtLeastOnceQoS().Build();
        }

        /// <summary>
        /// Produces "TEST-PING-" followed by the Guid in its default hyphenated form.
        /// </summary>
        public static string GenerateSimicasMqttTestPingMsg(this Guid id)
        {
            return "TEST-PING-" + id.ToString();
        }

        public static List<string> GenerateSimicasSyncUnSubscribeTopic(this List<string> deviceCodes)
        {
            return deviceCodes.Select(code =>
            {
                return "/vpn/" + code + "/up/data/sync";
            }).ToList();
        }

        public static List<string> GenerateSimicasResponseUnSubscribeTopic(this List<string> deviceCodes)
        {
            return deviceCodes.Select(code =>
            {
                return "/vpn/" + code + "/down/response";
            }).ToList();
        }

        public static List<string> GenerateSimicasDeviceStateUnSubscribeTopic(this List<string> deviceCodes)
        {
            return deviceCodes.Select(code =>
            {
                return "/vpn/" + code + "/state/broadcast";
            }).ToList();
        }

        public static string GenerateSimicasAccountKickedUnSubscribeTopic(this string userName)
        {
            return "/vpn/user/" + userName + "/kicked";
        }

        /// <summary>
        /// Returns false only for topics ending in "broadcast", "sync" or "kicked", such as
        /// "/vpn/D1/state/broadcast". A topic ending in "response" is rejected here; it is the one
        /// case IsInValidControlMsg accepts.
        /// </summary>
        public static bool IsInValidNoControlMsg(this MQTTnet.Client.MqttApplicationMessageReceivedEventArgs arg)
        {
            var topic = arg?.ApplicationMessage?.Topic;
            if (string.IsNullOrEmpty(topic))
            {
                return true;
            }
            // Split always returns at least one element, so the last part exists. A topic that
            // ends with '/' gives an empty last part, which matches no category.
            var parts = topic.Split("/");
            var category = parts[parts.Length - 1];
            if (SimicasMqttSyncMsgTypes.DEVICE_STATE.Equals(category) ||
                SimicasMqttSyncMsgTypes.SYNC_DEVICE_DATA.Equals(category) ||
                SimicasMqttSyncMsgTypes.KICK_BY_OTHER.Equals(category))
            {
                return false;
            }
            return true;
        }

        public static bool IsInValidControlMsg(this MQTTnet.Client.MqttApplicationMessageReceivedEventArgs arg)
        {
            var topic = arg?.ApplicationMessage?.Topic;
            if (string.IsNullOrEmpty(topic))
            {
                return true;
            }
            var parts = topic.Split("/");
            var category = parts[parts.Length - 1];
            if ("response".Equals(category))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false only for topics ending in "sync"; a missing or empty topic returns true.
        /// </summary>
        public static bool IsNotSyncMsg(this MQTTnet.Client.MqttApplicationMessageReceivedEventArgs arg)
        {
            var topic = arg?.ApplicationMessage?.Topic;
            if (string.IsNullOrEmpty(topic))
            {
                return true;
            }
            var parts = topic.Split("/");
            var category = parts[parts.Length - 1];
            return !SimicasMqttSyncMsgTypes.SYNC_DEVICE_DATA.Equals(category);
        }

        /// <summary>
        /// Returns the same segment the classifiers compare, for example "kicked" for
        /// "/vpn/user/u1/kicked", or an empty string when there is no topic.
        /// </summary>
        public static string TopicLastPart(this MQTTnet.Client.MqttApplicationMessageReceivedEventArgs arg)
        {
            var topic = arg?.ApplicationMessage?.Topic;
            if (string.IsNullOrEmpty(topic))
            {
                return String.Empty;
            }
            var parts = topic.Split("/");
            return parts[parts.Length - 1];
        }


    }
}
