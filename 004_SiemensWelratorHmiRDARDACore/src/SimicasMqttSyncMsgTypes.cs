/*
 * Last topic segments that IsInValidNoControlMsg and IsNotSyncMsg compare against when classifying
 * incoming messages.
 */
namespace Siemens.Welrator.Hmi.RDA.RDACore
{
    internal class SimicasMqttSyncMsgTypes
    {
        public const string DEVICE_STATE = "broadcast";

        public const string SYNC_DEVICE_DATA = "sync";

        public const string KICK_BY_OTHER = "kicked";
    }
}
