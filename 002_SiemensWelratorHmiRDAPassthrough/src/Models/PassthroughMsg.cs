/*
 * Messages that travel along the filter chain: the base message holds a type, a byte array and its
 * length, a data message adds a start index so it can cover part of an array, and an info message
 * carries text.
 */
using Siemens.Welrator.Hmi.RDA.Passthrough.Library.Enums;
using System;

namespace Siemens.Welrator.Hmi.RDA.Passthrough.Library.Models
{
    public class PassthroughMsg
    {
        public PassthroughMsg(PassthroughMsgType msgType)
        {
            MsgType = msgType;
        }

        /// <summary>
        /// The array reference itself is stored rather than copied, and Length covers the whole
        /// array.
        /// </summary>
        public PassthroughMsg(PassthroughMsgType msgType, ref byte[] source) : this(msgType)
        {
            Source = source;
            Length = source.Length;
        }

        public PassthroughMsgType MsgType { get; private set; }

        public byte[] Source { get; protected set; }

        public int Length { get; protected set; }
    }

    public class PassthroughDataMsg : PassthroughMsg
    {
        public PassthroughDataMsg(ref byte[] source, int startIndex = 0, int length = -1) : base(PassthroughMsgType.Data, ref source)
        {
            if (source == null)
            {
                Source = Array.Empty<byte>();
            }

            StartIndex = startIndex;
            // Any length of zero or less, not only the default -1, means the rest of the array;
            // for example, 10 bytes from startIndex 4 give a Length of 6.
            if (length > 0)
            {
                Length = length;
            }
            else
            {
                Length = source.Length - startIndex;
            }
        }

        /// <summary>
        /// 数据源起始索引
        /// </summary>
        public int StartIndex { get; }
    }

    public class PassthroughInfoMsg : PassthroughMsg
    {
        public PassthroughInfoMsg(string infoMsg) : base(PassthroughMsgType.Info)
        {
            InfoMsg = infoMsg;
        }

        public string InfoMsg { get; }
    }
}
