/*
 * Shared MQTT filters in which '+' matches any single topic level. One subscription therefore
 * covers the up/data/response or up/data/sync topic of every device. The file also holds the test
 * ping topic name.
 */
using MQTTnet;
using MQTTnet.Packets;

namespace Siemens.Welrator.Hmi.RDA.RDACore
{
    internal class SimicasMqttTopicCommonRules
    {
        public const string TEST_PING_TOPIC = "RDA-TEST-PING";

        private static string COMMON_RESPONSE_TAG = "/vpn/+/up/data/response";
        private static string COMMON_SYNC_TAG = "/vpn/+/up/data/sync";

        public static MqttTopicFilter COMMON_RESPONSE_TAG_TOPIC = new MqttTopicFilterBuilder().WithTopic(COMMON_RESPONSE_TAG).Build();

        public static MqttTopicFilter COMMON_SYNC_TAG_TOPIC = new MqttTopicFilterBuilder().WithTopic(COMMON_SYNC_TAG).Build();
    }
}
