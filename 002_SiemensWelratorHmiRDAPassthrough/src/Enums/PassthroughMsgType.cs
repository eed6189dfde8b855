/*
 * Message kinds; the control members count up from 100, and the RFC 2217 filter switches on them.
 */
namespace Siemens.Welrator.Hmi.RDA.Passthrough.Library.Enums
{
    public enum PassthroughMsgType
    {
        Unknown,
        Data,
        Info,
        ComServerControl = 0x64, // 100
        ComBaudRateControl,// 101
        ComDataBitsControl,// 102
        ComParityControl,// 103
        ComStopBitsControl//104
    }
}
