/*
 * Splits a received byte block into a device time taken from its first four bytes, a skipped
 * four-byte field, and a payload of every byte from index 8 onward. The version byte passed by the
 * caller is stored alongside them.
 */
using System;

namespace Model
{
    public class JkqPacket
    {
        public JkqPacket(byte[] _data, byte _ver)
        {
            Version = _ver;
            //00下行 01上行
            int idx = 0;
            // 累加权 秒
            DevTime = _data[idx + 3];
            // Bytes 0 to 3 are little-endian, so 10 20 30 40 gives 0x40302010. Int64 keeps every
            // 32-bit value positive.
            DevTime = DevTime << 8;
            DevTime += _data[idx + 2];
            DevTime = DevTime << 8;
            DevTime += _data[idx + 1];
            DevTime = DevTime << 8;
            DevTime += _data[idx];
            idx += 4;
            //设备累加秒（4字节），统一按照1970年1月1日00:00:00 UTC开始的累计值
            idx += 4;
            //实际数据域长度
            Payload = new byte[_data.Length - idx];
            Array.Copy(_data, idx, Payload, 0, Payload.Length);
            idx += Payload.Length;

        }
        //数据域
        public byte[] Data
        {
            get;
            private set;
        }
        //协议标志
        public byte Version
        {
            get;
            private set;
        }
        //累加秒
        public Int64 DevTime
        {
            get;
            private set;
        }

        public byte[] Payload
        {
            get;
            private set;
        }
    }
}
