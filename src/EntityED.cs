/*
 * Parses a received frame into header fields, application data and checksum, and keeps a private
 * copy of the whole frame. The constructor moves one index forward through fixed offsets: a
 * big-endian length, a big-endian protocol flag, a version byte, two reserved bytes, the payload
 * and one checksum byte. Start and End are constants, not values read from the frame.
 */
using System;
using System.Collections.Generic;

namespace Model
{
    public class EntityED
    {
        public EntityED(byte[] _data)
        {
            Data = new byte[_data.Length];
            _data.CopyTo(Data, 0);
            // The index starts at 1, so the start byte at offset 0 is neither read nor checked.
            int idx = 1;
            //包长度
            Length = _data[idx] << 8 | _data[idx + 1];
            idx += 2;
            // 协议标志 测略发调度模块发送的报文,选择通道在 M7-M11
            Config = _data[idx] << 8 | _data[idx + 1];
            idx += 2;
            // 版本号
            Version = _data[idx];
            idx++;
            // 保留
            Rsv = new byte[2];
            Array.Copy(_data, idx, Rsv, 0, Rsv.Length);
            idx += Rsv.Length;
            //  数据域
            int payloadLength = Length - Rsv.Length - 3;
            // Rejects a negative size, or one that would leave no byte for the checksum. With the
            // payload starting at offset 8, a Length of 10 needs a frame of at least 14 bytes.
            if (payloadLength < 0 || payloadLength > _data.Length - idx - 1)
            {
                throw new ArgumentException("Packet length field does not match the frame size.", "_data");
            }
            Payload = new byte[payloadLength];
            Array.Copy(_data, idx, Payload, 0, Payload.Length);
            idx += Payload.Length;
            // 校验CO
            CheckSum = _data[idx];
            idx += 2;
        }

        // 数据域
        public byte[] Data
        {
            get;
            private set;
        }

        // 包长度
        public int Length
        {
            get;
            private set;
        }

        // ED020000
        public int Config
        {
            get;
            private set;
        }

        // 起始符
        public byte Start
        {
            get { return 0xED; }
        }

        // 校验CO
        public byte CheckSum
        {
            get;
            private set;
        }

        // 结束符
        public byte End
        {
            get
            {
                return 0xEE;
            }
        }

        // 应用数据
        public byte[] Payload
        {
            get;
            private set;
        }

        // 保留
        public byte[] Rsv
        {
            get;
            private set;
        }

        // 协议标志
        public byte Version
        {
            get;
            private set;
        }
    }
}
