/*
 * Strips an in-band escape protocol from received serial data: bytes pass through until
 * ESCAPE_CHAR, after which the next byte selects a code and its payload bytes are consumed by a
 * small state machine instead of being forwarded. ProcessReadMessageAsync walks each byte, hands
 * escaped bytes to DoCodeParseAsync, and passes the remaining bytes on as a new data message.
 * Control codes become separate control messages sent straight to NextFilter, and decoded values
 * are also reported as UTF-8 Info messages through PrintMessage. Parser state lives in fields, so
 * a sequence split across two reads resumes on the next call.
 */
using System.Text;
using Siemens.Welrator.Hmi.RDA.Passthrough.Library.Enums;
using Siemens.Welrator.Hmi.RDA.Passthrough.Library.Models;

namespace Siemens.Welrator.Hmi.RDA.Passthrough.Library.Connectors.Filters;

public class EscParseFilter : BaseChainFilter
{
    public const byte ESCAPE_CHAR = 0xAA;
    private const byte SERIAL_LSRMST_ESCAPE = 0x00;
    private const byte SERIAL_LSRMST_LSR_DATA = 0x01;
    private const byte SERIAL_LSRMST_LSR_NODATA = 0x02;
    private const byte SERIAL_LSRMST_MST = 0x03;
    private const int C0CE_INSERT_RBR = 0x10;
    private const int C0CE_INSERT_RLC = 0x11;

    /// <summary>
    /// _state is 0 for plain bytes, 1 right after ESCAPE_CHAR (the next byte is the code) and 2
    /// while the code's payload is consumed; _subState counts bytes within the current code,
    /// starting at 0 for the code byte itself.
    /// </summary>
    private int _state = 0;
    private int _subState = 0;
    private byte _code = 0;
    /// <summary>
    /// Holds the four payload bytes of C0CE_INSERT_RBR until the last one arrives.
    /// </summary>
    private byte[] _data = new byte[4];

    public EscParseFilter(IConnectorFilter? nextFilter = null) : base(nextFilter) { }

    public override async Task<ActionResult> ProcessReadMessageAsync(PassthroughMsg receivedMsg)
    {
        // ESC 過濾處理 + 異常訊息過濾
        if (receivedMsg is not PassthroughDataMsg receivedData)
        {
            // Only data messages are parsed; control, info and other messages pass through
            // unchanged.
            return await base.ProcessReadMessageAsync(receivedMsg);
        }
        List<byte> tempData = new List<byte>(receivedData.Length);
        // Length bytes are read starting from StartIndex.
        for (int i = 0; i < receivedData.Length; i++)
        {
            byte b = receivedData.Source[receivedData.StartIndex + i];
            switch (_state)
            {
                case 0:
                    if (b != ESCAPE_CHAR)
                    {
                        tempData.Add(b);
                    }
                    else
                    {
                        _state = 1; // 判斷下個 byte
                    }
                    break;

                case 1:
                    // The code byte goes to DoCodeParseAsync too: for the payload-carrying codes
                    // that call only moves _subState from 0 to 1, SERIAL_LSRMST_ESCAPE yields a
                    // literal ESCAPE_CHAR, and an unknown code is reported and dropped.
                    _code = b;
                    _state++;
                    if (!await DoCodeParseAsync(b))
                    {
                        // Example: input AA 00 gives a single AA byte in the output; the 00 itself
                        // is not kept.
                        tempData.Add(ESCAPE_CHAR);
                    }
                    break;

                case 2:
                    // State 2 holds until DoCodeParseAsync calls Reset after the code's last
                    // payload byte, so none of the bytes in between are forwarded.
                    if (!await DoCodeParseAsync(b))
                    {
                        tempData.Add(ESCAPE_CHAR);
                    }
                    break;

                default:
                    PrintMessage($"<state={_state}>");
                    Reset();
                    if (b != ESCAPE_CHAR)
                    {
                        tempData.Add(b);
                    }
                    else
                    {
                        _state = 1;
                    }
                    break;
            }
        }

        // 回傳過濾後的資料
        if (tempData.Count != receivedData.Length)
        {
            // If every byte belonged to an escape sequence, nothing is passed on and the read
            // still counts as a success.
            if (tempData.Count == 0)
            {
                // 全部解析並過濾
                return ActionResult.Success();
            }
            byte[] temp = [.. tempData];
            var filteredMsg = new PassthroughDataMsg(ref temp, 0, -1);
            return await base.ProcessReadMessageAsync(filteredMsg);
        }
        return await base.ProcessReadMessageAsync(receivedMsg);
    }

    private async Task<bool> DoCodeParseAsync(byte ch)
    {
        // Returns false only for SERIAL_LSRMST_ESCAPE, which tells the caller to emit a literal
        // ESCAPE_CHAR; every other path returns true, so the escape and payload bytes are dropped.
        switch (_code)
        {
            // Process ESCAPE_CHAR
            case SERIAL_LSRMST_ESCAPE:
                Reset();
                return false;

            // AA 01 x y takes two payload bytes, both only reported as Info, then resets.
            case SERIAL_LSRMST_LSR_DATA:
                if (_subState == 0)
                {
                    _subState++;
                }
                else if (_subState == 1)
                {
                    PrintMessage($"<LSR=0x{ch & 0xff:X2}/");
                    _subState++;
                }
                else if (_subState == 2)
                {
                    PrintMessage($"<DATA=0x{ch & 0xff:X2}/");
                    Reset();
                }
                else
                {
                    PrintMessage($"<SERIAL_LSRMST_LSR_DATA subState={_subState}>");
                    Reset();
                }
                break;

            // AA 02 x, like AA 03 x below, takes a single payload byte, reports it as Info and
            // resets.
            case SERIAL_LSRMST_LSR_NODATA:
                if (_subState == 0)
                {
                    _subState++;
                }
                else if (_subState == 1)
                {
                    PrintMessage($"<LSR=0x{ch & 0xff:X2}/");
                    Reset();
                }
                else
                {
                    PrintMessage($"<SERIAL_LSRMST_LSR_NODATA subState={_subState}>");
                    Reset();
                }
                break;

            case SERIAL_LSRMST_MST:
                if (_subState == 0)
                {
                    _subState++;
                }
                else if (_subState == 1)
                {
                    PrintMessage($"<MST=0x{ch & 0xff:X2}>");
                    Reset();
                }
                else
                {
                    PrintMessage($"<SERIAL_LSRMST_MST subState={_subState}>");
                    Reset();
                }
                break;

            case C0CE_INSERT_RBR:
                // AA 10 XX XX XX XX = Change BaudRate
                if (_subState == 0)
                {
                    _subState++;
                }
                else if (_subState >= 1 && _subState < 5)
                {
                    // _subState 1 to 4 maps to _data[0] to _data[3]; for AA 10 b0 b1 b2 b3, b3
                    // arrives with _subState 4, fills the last slot and triggers the report and
                    // the control message.
                    _data[_subState - 1] = ch;
                    if (_subState < 4)
                    {
                        _subState++;
                    }
                    else
                    {
                        // 解析並回傳 _data
                        PrintMessage($"<BaudRate={BitConverter.ToUInt32(_data)}>");
                        Reset();
                        if (NextFilter != null)
                        {
                            // A copy is sent because _data is reused by the next baud-rate
                            // sequence; the control message is awaited, so it reaches the next
                            // filter before this read's filtered data.
                            byte[] temp = new byte[_data.Length];
                            _data.CopyTo(temp, 0);
                            PassthroughMsg controlMsg = new PassthroughMsg(PassthroughMsgType.ComBaudRateControl, ref temp);
                            await NextFilter.ProcessReadMessageAsync(controlMsg);
                        }
                    }
                }
                else
                {
                    PrintMessage($"<C0CE_INSERT_RBR subState={_subState}>");
                    Reset();
                }
                break;

            case C0CE_INSERT_RLC:
                // AA 11 XX XX XX = Change ByteSize or Parity or StopBits
                PassthroughMsgType? type = null;
                if (_subState == 0)
                {
                    _subState++;
                }
                else if (_subState == 1)
                {
                    PrintMessage($"<ByteSize={ch & 0xff:X2} ");
                    _subState++;
                    type = PassthroughMsgType.ComDataBitsControl;
                }
                else if (_subState == 2)
                {
                    PrintMessage($"Parity={ch & 0xff:X2} ");
                    _subState++;
                    type = PassthroughMsgType.ComParityControl;
                }
                else if (_subState == 3)
                {
                    PrintMessage($"StopBits={ch & 0xff:X2}>");
                    Reset();
                    type = PassthroughMsgType.ComStopBitsControl;
                }
                else
                {
                    PrintMessage($"<C0CE_INSERT_RLC subState={_subState}>");
                    Reset();
                }
                if (NextFilter != null && type != null)
                {
                    // Each of the three payload bytes becomes its own control message with the
                    // byte in data[0] and the rest zero, so AA 11 a b c sends three messages in
                    // turn.
                    byte[] data = new byte[4];
                    data[0] = ch;
                    PassthroughMsg controlMsg = new PassthroughMsg((PassthroughMsgType)type, ref data);
                    await NextFilter.ProcessReadMessageAsync(controlMsg);
                }
                break;

            default:
                // An unknown code is reported by its byte value and dropped together with its
                // ESCAPE_CHAR.
                PrintMessage($"<SERIAL_LSRMST_{ch & 0xff:X2} subState={_subState}>");
                Reset();
                break;
        }
        return true;
    }
    private void PrintMessage(string message)
    {
        if (NextFilter == null)
        {
            return;
        }
        byte[] temp = Encoding.UTF8.GetBytes(message);
        PassthroughMsg info = new PassthroughMsg(PassthroughMsgType.Info, ref temp);
        // Info messages are started on the thread pool and not awaited, so they can reach the next
        // filter after data or control messages produced later.
        _ = Task.Run(async () =>
        {
            return await NextFilter.ProcessReadMessageAsync(info);
        });
    }
    private void Reset()
    {
        // _code and _data are left as they are; the next sequence overwrites them before reading
        // them.
        _state = 0;
        _subState = 0;
    }
}
