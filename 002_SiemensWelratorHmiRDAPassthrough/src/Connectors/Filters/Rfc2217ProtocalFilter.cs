/*
 * Converts between plain serial data and a Telnet stream that carries RFC 2217 com-port control,
 * as one link in a filter chain. On the read side a byte-by-byte state machine strips Telnet
 * commands from incoming data and turns each doubled 0xFF back into one data byte. Each finished
 * subnegotiation goes to the next filter as a ComServerControl message, and the remaining data is
 * passed on. The parser state and any unfinished command are kept in fields between calls, so
 * calls for one connection must come in order, one at a time. On the send side, serial settings
 * become IAC SB 44 … IAC SE frames, a setting equal to the last one sent is skipped, and every
 * 0xFF in outgoing data is doubled.
 */
using Siemens.Welrator.Hmi.RDA.Passthrough.Library.Enums;
using Siemens.Welrator.Hmi.RDA.Passthrough.Library.Models;
using Siemens.Welrator.Hmi.RDA.RDACommon;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Siemens.Welrator.Hmi.RDA.Passthrough.Library.Connectors.Filters
{
    /// <summary>
    /// Data that is read or sent is handed on through the base class methods, while extracted
    /// commands go straight to NextFilter.ProcessReadMessageAsync instead.
    /// </summary>
    public class Rfc2217ProtocalFilter : BaseChainFilter
    {
        #region constant

        // Sub-Command
        private enum Command
        {
            /// <summary>
            /// Each member's value is the sub-command byte written after option 44, so SIGNATURE is
            /// 0 and SET_BAUDRATE is 1; reordering the members changes the bytes that are sent.
            /// </summary>
            SIGNATURE = 0,          
            SET_BAUDRATE,
            SET_DATASIZE,
            SET_PARITY,
            SET_STOPSIZE,
            SET_CONTROL,
            NOTIFY_LINESTATE,
            NOTIFY_MODEMSTATE,
            FLOWCONTROL_SUSPEND,
            FLOWCONTROL_RESUME,
            SET_LINESTATE_MASK,
            SET_MODEMSTATE_MASK,
            PURGE_DATA
        }

        // Sub-option of SET_PORT
        private enum StopBits
        {
            /// <summary>
            /// Values are the payload bytes of SET_STOPSIZE; Request is only the starting value
            /// before GetMsgToSetStopBits chooses a setting.
            /// </summary>
            Request = 0x0,
            One = 0x01,
            Two = 0x02,
            OnePointFive = 0x03
        }

        // Sub-option of SET_PORT
        private enum Parity
        {
            /// <summary>
            /// Values are the payload bytes of SET_PARITY and sit one above ParityType, so
            /// ParityType.None (0) is sent as 1.
            /// </summary>
            Request = 0x0,
            None = 0x01,
            Odd = 0x02,
            Even = 0x03,
            Mark = 0x04,
            Space = 0x05
        }

        // Telnet command
        private enum TelnetCommand : byte
        {
            /// <summary>
            /// The read parser casts each byte that follows an IAC to this enum to classify it; a
            /// byte below 240 matches no name and falls to that switch's default branch.
            /// </summary>
            SE = 240,                    // End of subnegotiation parameters
            NOP = 241,                   // No operation
            DataMark = 242,              // The data stream portion of a Synch
            Break = 243,                 // NVT character Break
            InterruptProcess = 244,      // The function IP
            AbortOutput = 245,           // The function AO
            AreYouThere = 246,           // The function AYT
            EraseCharacter = 247,        // The function EC
            EraseLine = 248,             // The function EL
            GoAhead = 249,               // The function GA
            SB = 250,                    // Indicates that what follows is subnegotiation of the indicated option
            WILL = 251,                  // Indicates the desire to begin performing, or confirmation that it is now being performed, by the sender
            WONT = 252,                  // Indicates the refusal to perform, or continue performing, the indicated option
            DO = 253,                    // Indicates the request that the other party perform, or confirmation of the fact that the sender expects the other party to now perform, the indicated option
            DONT = 254,                  // Indicates the demand that the other party stop performing, or confirmation that the sender is no longer expecting the other party to perform, the indicated option
            IAC = 255                    // IAC
        }

        // Parsing Telnet option
        private enum TelnetState
        {
            /// <summary>
            /// Parser state is kept across calls, so a command split across two received messages
            /// is joined up.
            /// </summary>
            Normal,
            IAC,
            WILL,
            WONT,
            DO,
            DONT,
            SB,
            SB_IGNORE,
            SB_IGNORE_IAC,
            /// <summary>
            /// The byte after SB is the option code and moves SB to SB_OPTION; the byte after that
            /// moves on to SB_IGNORE, so neither of those two bytes can be taken as an IAC.
            /// </summary>
            SB_OPTION
        }
        #endregion

        #region MyRegion

        /// <summary>
        /// 获取 设置的预设波特率
        /// </summary>
        public uint? CurBaudRate { get; private set; }

        /// <summary>
        /// 获取 设置的预设数据位
        /// </summary>
        public uint? CurDatabit { get; private set; }

        /// <summary>
        /// 获取 设置的预设停止位
        /// </summary>
        public StopBitsType? CurStopbits { get; private set; }

        /// <summary>
        /// 计算机与远端系统通信时使用的奇偶检验
        /// </summary>
        public ParityType? CurParity { get; private set; }

        #endregion

        /// <summary>
        /// Parser state and the bytes of a command not yet finished, kept for the next received
        /// message.
        /// </summary>
        private TelnetState _telnetState = TelnetState.Normal;
        /// <summary>
        /// Holds the bytes from the IAC that opened an unfinished command up to the end of the last
        /// message; it is empty whenever the parser ended in Normal.
        /// </summary>
        private byte[] _commandHead = Array.Empty<byte>();

        public Rfc2217ProtocalFilter(IConnectorFilter nextFilter = null) : base(nextFilter)
        {
        }

        /// <summary>
        /// Example: received bytes 41 FF FF 42 FF FA 2C 01 00 FF F0 43 leave data 41 FF 42 43 and
        /// one ComServerControl message holding FF FA 2C 01 00 FF.
        /// </summary>
        public override async Task<ActionResult> ProcessReadMessageAsync(PassthroughMsg receivedMsg)
        {
            // Messages that are not data carry no stream bytes, so they go on untouched.
            if (receivedMsg is not PassthroughDataMsg receivedData)
            {
                return await base.ProcessReadMessageAsync(receivedMsg);
            }

            List<byte> rxData = new List<byte>();
            // The unfinished command of the previous message goes before this message's bytes, so
            // the command is extracted whole.
            byte[] source = [.. _commandHead, .. receivedData.Source.Skip(receivedData.StartIndex).Take(receivedData.Length)];
            // This is 0 when a command carries over, because _commandHead sits at the start of
            // source; otherwise it is -1 until an IAC is seen.
            int commandStartIndex = _commandHead.Length > 0 ? 0 : -1;
            TelnetState telnetState = _telnetState;
            // Starting after the carried bytes resumes parsing where the last message stopped,
            // rather than parsing the head a second time.
            for (int i = _commandHead.Length; i < source.Length; i++)
            {
                byte currentByte = source[i];
                switch (telnetState)
                {
                    case TelnetState.Normal:
                        if (currentByte == (byte)TelnetCommand.IAC)
                        {
                            telnetState = TelnetState.IAC;
                            commandStartIndex = i;
                            continue;
                        }

                        rxData.Add(currentByte);

                        break;
                    case TelnetState.IAC:
                        switch ((TelnetCommand)currentByte)
                        {
                            case TelnetCommand.NOP:
                            case TelnetCommand.DataMark:
                            case TelnetCommand.Break:
                            case TelnetCommand.InterruptProcess:
                            case TelnetCommand.AbortOutput:
                            case TelnetCommand.AreYouThere:
                            case TelnetCommand.EraseCharacter:
                            case TelnetCommand.EraseLine:
                            case TelnetCommand.GoAhead:
                                // Single-byte commands are dropped and the next byte is read as
                                // data again.
                                telnetState = TelnetState.Normal;
                                break;

                            case TelnetCommand.SB:
                                telnetState = TelnetState.SB;
                                break;

                            case TelnetCommand.WILL:
                                telnetState = TelnetState.WILL;
                                break;

                            case TelnetCommand.WONT:
                                telnetState = TelnetState.WONT;
                                break;

                            case TelnetCommand.DO:
                                telnetState = TelnetState.DO;
                                break;

                            case TelnetCommand.DONT:
                                telnetState = TelnetState.DONT;
                                break;

                            // An SE straight after IAC closes a command that has no body; as with
                            // every extracted command, the slice handed on stops before the SE
                            // byte.
                            case TelnetCommand.SE:
                                await ExtractTelnetCommandAsync(source, commandStartIndex, i);
                                telnetState = TelnetState.Normal;
                                commandStartIndex = -1;
                                break;

                            // IAC IAC is an escaped 0xFF, so a single 255 is kept as data; after
                            // IAC, any other byte with no named command is kept as data and the
                            // IAC is dropped.
                            case TelnetCommand.IAC:
                            default:
                                rxData.Add(currentByte);
                                telnetState = TelnetState.Normal;
                                break;
                        }
                        break;

                    // The byte after WILL, WONT, DO or DONT is the option code; it is dropped
                    // together with the command, and no reply is sent.
                    case TelnetState.WILL:
                    case TelnetState.WONT:
                    case TelnetState.DO:
                    case TelnetState.DONT:
                        telnetState = TelnetState.Normal;
                        break;

                    case TelnetState.SB:
                        telnetState = TelnetState.SB_OPTION;
                        break;

                    case TelnetState.SB_IGNORE:
                        // Inside a subnegotiation every byte is skipped until IAC SE; an IAC moves
                        // on to SB_IGNORE_IAC, which checks the byte after it.
                        if (currentByte == (byte)TelnetCommand.IAC)
                        {
                            telnetState = TelnetState.SB_IGNORE_IAC;
                        }
                        break;

                    case TelnetState.SB_OPTION:
                        telnetState = TelnetState.SB_IGNORE;
                        break;

                    case TelnetState.SB_IGNORE_IAC:
                        // Only SE after the IAC ends the subnegotiation; any other byte, such as
                        // the second 255 of an escaped IAC IAC, is payload.
                        if (currentByte == (byte)TelnetCommand.SE)
                        {
                            // Because the call is awaited, the command reaches the next filter
                            // before the later data bytes of the same message are forwarded.
                            await ExtractTelnetCommandAsync(source, commandStartIndex, i);
                            telnetState = TelnetState.Normal;
                            commandStartIndex = -1;
                        }
                        else
                        {
                            telnetState = TelnetState.SB_IGNORE;
                        }
                        break;

                    default:
                        rxData.Add(currentByte);
                        telnetState = TelnetState.Normal;
                        break;
                }
            }
            _telnetState = telnetState;
            // Example: a message ending in FF FA 2C leaves the state as SB_OPTION and keeps those
            // three bytes, which the next call puts in front of its own bytes.
            _commandHead = telnetState == TelnetState.Normal ? Array.Empty<byte>() : source[commandStartIndex..];
            // A message made only of commands leaves no data, so it stops here as a success and is
            // not passed further.
            if (rxData.Count == 0)
            {
                return ActionResult.Success();
            }

            // A different count means bytes were removed, so a new message is built over just the
            // kept bytes; an equal count forwards the received message as it is.
            if (rxData.Count != receivedData.Length)
            {
                var data = rxData.ToArray();
                receivedData = new PassthroughDataMsg(ref data, 0, rxData.Count);
                return await base.ProcessReadMessageAsync(receivedData);
            }

            return await base.ProcessReadMessageAsync(receivedData);
        }

        public override async Task<ActionResult> ProcessSendMessageAsync(PassthroughMsg sendMsg)
        {
            PassthroughMsg dataMsg;
            switch (sendMsg.MsgType)
            {
                case PassthroughMsgType.ComBaudRateControl:
                    // The value is read in the host's byte order from the first four bytes of
                    // Source; if Source has fewer than four bytes, BitConverter throws.
                    var baudRate = BitConverter.ToUInt32(sendMsg.Source);
                    if (CurBaudRate == baudRate)
                    {
                        return ActionResult.Success();
                    }

                    // The cached value is updated before the frame is built, and later requests
                    // for the same value are answered with Success without sending.
                    CurBaudRate = baudRate;
                    dataMsg = GetMsgToSetBaudRate(baudRate);
                    break;
                case PassthroughMsgType.ComDataBitsControl:
                    var dataBits = BitConverter.ToInt32(sendMsg.Source);
                    if (CurDatabit == dataBits)
                    {
                        return ActionResult.Success();
                    }

                    CurDatabit = (uint)dataBits;
                    dataMsg = GetMsgToSetDataSize(dataBits);
                    break;
                case PassthroughMsgType.ComParityControl:
                    var parity = (ParityType)BitConverter.ToInt32(sendMsg.Source);
                    if (CurParity == parity)
                    {
                        return ActionResult.Success();
                    }

                    CurParity = parity;
                    dataMsg = GetMsgToSetParity(parity);
                    break;
                case PassthroughMsgType.ComStopBitsControl:
                    // The incoming value is shifted by one before the cast: 0 becomes One, 1 Two
                    // and 2 OnePointFive, while -1 becomes None, which has no frame and ends in
                    // the InvalidParameter failure below.
                    var stopBits = (StopBitsType)BitConverter.ToInt32(sendMsg.Source) + 1;
                    if (CurStopbits == stopBits)
                    {
                        return ActionResult.Success();
                    }

                    CurStopbits = stopBits;
                    dataMsg = GetMsgToSetStopBits(stopBits);

                    break;

                // 这个很重要 如果不转义数据会变成一个个命令 没有办法发出去
                case PassthroughMsgType.Data:
                    // Example: data 01 FF 02 is sent as 01 FF FF 02, and the peer reads the
                    // doubled byte as a single 0xFF of data.
                    if (sendMsg is PassthroughDataMsg data)
                    {
                        List<byte> bytes = new List<byte>(data.Length);
                        for (int i = data.StartIndex; i < data.StartIndex + data.Length; i++)
                        {
                            byte currentChar = data.Source[i];
                            bytes.Add(currentChar);
                            if (currentChar == (byte)TelnetCommand.IAC)
                            {
                                bytes.Add((byte)TelnetCommand.IAC);
                            }
                        }

                        var srcData = bytes.ToArray();
                        dataMsg = new PassthroughDataMsg(ref srcData);
                    }
                    else
                    {
                        dataMsg = sendMsg;
                    }
                    break;
                default:
                    dataMsg = sendMsg;
                    break;
            }

            // A null here comes from GetMsgToSetParity or GetMsgToSetStopBits when the value has
            // no RFC 2217 code.
            if (dataMsg == null)
            {
                return ActionResult.Fail(ActionErrorCode.InvalidParameter, "Invalid command message");
            }

            return await base.ProcessSendMessageAsync(dataMsg);
        }

        /// <summary>
        /// 处理从网络接收的Rfc2217的命令字节数据
        /// </summary>
        /// <param name="sourceData">源数据，可能包含有效的RFC2217命令</param>
        /// <param name="commandStartIndex">RFC2217协议命令开始的索引</param>
        /// <param name="commandEndIndex">RFC2217协议命令结束的索引</param>
        /// <returns></returns>
        private async Task ExtractTelnetCommandAsync(byte[] sourceData, int commandStartIndex, int commandEndIndex)
        {
            try
            {
                // Copies the bytes from commandStartIndex up to but not including commandEndIndex,
                // so the closing SE is left out.
                var msgData = sourceData.Skip(commandStartIndex).Take(commandEndIndex - commandStartIndex).ToArray();
                if (NextFilter != null)
                {
                    await NextFilter.ProcessReadMessageAsync(new PassthroughMsg(PassthroughMsgType.ComServerControl, ref msgData));
                }
            }
            catch (Exception ex)
            {
                // An exception from the next filter is logged and swallowed, so parsing of the
                // rest of the received message carries on.
                LogFileHelper.Instance.WriteApplicationLog(ex);
            }
        }

        /// <summary>
        /// 获取设置波特率的Rfc2217消息体
        /// </summary>
        /// <param name="baudRate"></param>
        /// <returns></returns>
        private PassthroughDataMsg GetMsgToSetBaudRate(uint baudRate)
        {
            // Example: 9600 is 0x00002580, so on a little-endian host the payload becomes 00 00 25
            // 80 and the frame is FF FA 2C 01 00 00 25 80 FF F0.
            var bytes = BitConverter.GetBytes(baudRate);
            Array.Reverse(bytes);// Big-endian
            return SetSerialPortConfig(Command.SET_BAUDRATE, bytes);
        }

        /// <summary>
        /// 获取设置数据位数的Rfc2217消息体
        /// </summary>
        /// <param name="dataSize"></param>
        /// <returns></returns>
        private PassthroughDataMsg GetMsgToSetDataSize(int dataSize)
        {
            // Convert.ToByte throws for values below 0 or above 255; a value of 8 gives the frame
            // FF FA 2C 02 08 FF F0.
            byte dataSizeFlag = Convert.ToByte(dataSize);
            return SetSerialPortConfig(Command.SET_DATASIZE, new[] { dataSizeFlag });
        }

        /// <summary>
        /// 获取设置校验位的Rfc2217消息体
        /// </summary>
        /// <param name="parityType"></param>
        /// <returns></returns>
        private PassthroughDataMsg GetMsgToSetParity(ParityType parityType)
        {
            // Each listed case overwrites Request, and any value outside them returns null instead
            // of a frame.
            Parity paritySettingValue = Parity.Request;
            switch (parityType)
            {
                case ParityType.None:
                    paritySettingValue = Parity.None;
                    break;

                case ParityType.Odd:
                    paritySettingValue = Parity.Odd;
                    break;

                case ParityType.Even:
                    paritySettingValue = Parity.Even;
                    break;

                case ParityType.Mark:
                    paritySettingValue = Parity.Mark;
                    break;

                case ParityType.Space:
                    paritySettingValue = Parity.Space;
                    break;
                default:
                    return null;
            }

            byte paritySettingFlag = Convert.ToByte(paritySettingValue);
            return SetSerialPortConfig(Command.SET_PARITY, new[] { paritySettingFlag });
        }

        /// <summary>
        /// 获取设置停止位的Rfc2217消息体
        /// </summary>
        /// <param name="stopbitsType"></param>
        /// <returns></returns>
        private PassthroughDataMsg GetMsgToSetStopBits(StopBitsType stopbitsType)
        {
            StopBits stopBitSettingValue = StopBits.Request;
            switch (stopbitsType)
            {
                case StopBitsType.One:
                    stopBitSettingValue = StopBits.One;
                    break;

                case StopBitsType.Two:
                    stopBitSettingValue = StopBits.Two;
                    break;

                case StopBitsType.OnePointFive:
                    stopBitSettingValue = StopBits.OnePointFive;
                    break;

                default:
                    return null;
            }

            byte stopBitsSettingFlag = Convert.ToByte(stopBitSettingValue);
            return SetSerialPortConfig(Command.SET_STOPSIZE, new[] { stopBitsSettingFlag });
        }

        /// <summary>
        /// 获取清空Rfc2217缓存的消息体
        /// </summary>
        /// <returns></returns>
        private PassthroughDataMsg GetMsgToPurgeData()
        {
            byte dataBuffType = 3; // Purge both receive and transmit buffer
            return SetSerialPortConfig(Command.PURGE_DATA, new[] { dataBuffType });
        }

        /// <summary>
        /// 根据Rfc2217配置获取对应的Rfc2217消息体
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private PassthroughDataMsg SetSerialPortConfig(Command cmd, byte[] data)
        {
            // The frame is laid out as IAC SB 44, the sub-command, the payload, then IAC SE, so it
            // is six bytes longer than the payload.
            List<byte> frame = new List<byte>
            {
                (byte)TelnetCommand.IAC, // IAC (telnet command)
                (byte)TelnetCommand.SB, // SB (subnegotiation begin)
                44, // RFC2217 protocol
                (byte)cmd
            };

            frame.AddRange(data);

            frame.Add((byte)TelnetCommand.IAC);
            frame.Add((byte)TelnetCommand.SE);

            byte[] bytes = frame.ToArray();
            return new PassthroughDataMsg(ref bytes,0, frame.Count);
        }

    }
}
