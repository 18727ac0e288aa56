/*
 * Builds and parses a binary frame laid out as 0x97, address length, address, 0x97, control byte,
 * info area, payload length, payload, checksum and 0xE9. The byte-array constructor passes a
 * received frame to AnalysisReceiveData, which reads it field by field and hands the info area
 * bytes to InfoArea. InfoArea turns the signal quality bytes into enum values and, for one info
 * type, a SignalInfo. The other constructor stores the parts and, if an address is given, lays
 * them out with CreatFrame. Building writes the reverse of the caller's address, and parsing
 * reverses the wire bytes again, so a parsed frame returns the address the builder was given.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Model
{
    public class Entity97
    {
        // 数据域
        private byte[] data;
        // 报文方向
        private bool direction;
        // 数据格式是否正确
        private bool isRightPacket;
        // 通讯地址
        private byte[] address;
        //---------数据标识-------
        // 控制类型
        private TypeOf97 type;
        // 信息域
        private InfoArea info;
        // 应用数据
        private byte[] payload;
        // CO校验码
        private byte checkSum;

        public Entity97(byte[] _data)
        {
            // Parsing never throws to the caller. Success is reported only through IsRightPacket,
            // and Data stays null when parsing fails.
            AnalysisReceiveData(_data);
        }

        public Entity97(TypeOf97 _type, byte[] _address, object _payload, InfoArea _info = null, bool _direction = false, byte _checkSum = 0)
        {
            type = _type;
            info = _info;
            // The caller's address is stored reversed, so {0x01,0x02,0x03} becomes
            // {0x03,0x02,0x01}, and CreatFrame writes it in that stored order. A null address
            // stays null.
            address = LittleEndianBigEndianExchange(_address);
            // A non-null info area makes the supplied payload ignored, so such frames carry an
            // empty payload and a payload length byte of zero.
            if (info != null)
            {
                _payload = null;
            }
            if (_payload == null)
            {
                payload = new byte[0];
            }
            else
            {
                // A byte array is used as is. Any other value is converted to a count n and
                // replaced by the sequence n,0,1,...,n-1, so 3 yields {3,0,1,2}. Convert.ToByte
                // throws for values outside 0..255.
                if (_payload is byte[])
                {
                    payload = (byte[])_payload;
                }
                else
                {
                    payload = CreatSerialByteArray(Convert.ToByte(_payload));
                }
            }
            direction = _direction;
            checkSum = _checkSum;
            // Without an address no frame is built and Data stays null, because CreatFrame reads
            // address.Length.
            if (address != null)
            {
                data = CreatFrame();
            }
        }
        

        // 数据格式是否正确
        public bool IsRightPacket
        {
            get{
                return isRightPacket;
            }
        }

        // 通讯地址
        public byte[] Address
        {
            get
            {
                return address;
            }
        }

        // 数据域
        public byte[] Data
        {
            get
            {
                return data;
            }
        }

        // 报文方向
        public bool Direction
        {
            get
            {
                return direction;
            }
        }

        // 控制类型
        public TypeOf97 Type
        {
            get
            {
                return type;
            }
        }

        // 信息域
        public InfoArea Info
        {
            get
            {
                return info;
            }
        }

        // 应用数据
        public byte[] Payload
        {
            get
            {
                return payload;
            }
        }

        // 校验CO
        public byte CheckSum
        {
            get
            {
                return checkSum;
            }
        }

        public enum TypeOf97
        {
            // 上行返回报文
            Return = 0,
            // 下行透明传输采集板返回报文
            PassThrough = 1,
            // 下行 信标数据请求
            repeatReturn = 8,
            // 上行 信标透明数据
            repeatPassThrough = 9,
            // 未知类型
            Unknown = 10,
        }

        /// <summary>
        /// Holds an info area: a length byte followed by that many bytes. It is either decoded from
        /// received bytes or created as a small area that carries only a type.
        /// </summary>
        public class InfoArea
        {
            private byte[] data;
            public InfoType type;

            // 数据长度
            private byte length;
            // 接收信噪比 接收信噪比,实际有效的高7位,低1位无效 6个声道共用这个值
            private byte rxSNR;
            // 接收RSSI 接收 RSSI ,8 个声道分别有 RSSI 值,同 DI2 选择电力/无电 1/0
            private byte rxRSSI;
            // 保留 B4 = 0, B5 = 0, B3-B1 表示网络链路 B3-B1 = 0, 无维护链路
            // B3-B1 = 1, 对Ch1 CH2进行维护B3-B1 = 2, 对CH3 CH4进行维护B3-B1 = 3, 对CH5 CH6进行维护
            // B3-B1 = 4, 对CH1 CH2进行维护 对CH3 CH4进行维护B3-B1 =5, 对Ch1 CH2进行维护对CH5 CH6进行维护
            // B3-B1 = 6, 对CH3 CH4进行维护 对CH5 CH6进行维护B3-B1 = 7, 对CH1-CH6进行维护
            private byte rxRsv;
            // 接收通道标记
            private ChannelType rxChannel;
            // 运载数据
            private object payload;

            /// <summary>
            /// _data must start with the length byte, as AnalysisReceiveData copies it. Reading
            /// past the array throws IndexOutOfRangeException, which the frame parser turns into
            /// IsRightPacket false.
            /// </summary>
            public InfoArea(byte[] _data)
            {
                data = _data;
                int pos = 0;
                length = _data[pos];
                pos++;
                // A length of 0 or 1 leaves every receive field at its default. Any length above 1
                // reads four bytes (SNR, RSSI, channel, reserved), so lengths 2 to 4 still need
                // four bytes after the length byte.
                if (length > 1)
                {
                    // Shifting right by one drops the invalid low bit, for example 0x65 becomes
                    // 0x32.
                    rxSNR = (byte)(_data[pos] >> 1);
                    pos++;
                    rxRSSI = _data[pos];
                    pos++;
                    try
                    {
                        // Byte values not declared in ChannelType, such as 3, map to Unknown
                        // instead of becoming an undeclared enum value.
                        rxChannel = Enum.IsDefined(typeof(ChannelType), (int)_data[pos]) ? (ChannelType)_data[pos] : ChannelType.Unknown;
                    }
                    catch
                    {
                        rxChannel = ChannelType.Unknown;
                    }
                    pos++;
                    rxRsv = _data[pos];
                    pos++;
                    // The type byte is read only when the length is above 4. Otherwise type keeps
                    // its default value 0, which is signalInfo, while Payload stays null.
                    if (length > 4)
                    {
                        try
                        {
                            type = Enum.IsDefined(typeof(InfoType), (int)_data[pos]) ? (InfoType)_data[pos] : InfoType.Unknown;
                        }
                        catch
                        {
                            type = InfoType.Unknown;
                        }
                        pos++;

                        // Only signalInfo has its content decoded: four more bytes laid out like
                        // the receive fields. For the other types Payload stays null and any
                        // further bytes are not read.
                        switch (type)
                        {
                            case InfoType.signalInfo:
                                SignalInfo signal = new SignalInfo();
                                signal.TxSNR = (byte)(_data[pos] >> 1);
                                pos++;
                                signal.TxRSSI = _data[pos];
                                pos++;
                                try
                                {
                                    signal.TxChannel = Enum.IsDefined(typeof(ChannelType), (int)_data[pos]) ? (ChannelType)_data[pos] : ChannelType.Unknown;
                                }
                                catch
                                {
                                    signal.TxChannel = ChannelType.Unknown;
                                }
                                pos++;
                                signal.TxRsv = _data[pos];
                                pos++;
                                payload = signal;
                                break;
                            case InfoType.maintain:
                                break;
                            case InfoType.neighbourInfo:
                                break;
                            case InfoType.Unknown:
                                break;
                        }
                    }
                }
            }

            /// <summary>
            /// Builds an area for sending. Unknown gives the single byte {0}, the same byte
            /// CreatFrame writes when no info area is given, and any other type gives {1, type}.
            /// </summary>
            public InfoArea(InfoType _type = InfoType.Unknown)
            {
                type = _type;
                if (_type == InfoType.Unknown)
                {
                    data = new byte[1];
                    data[0] = 0;
                }
                else
                {
                    data = new byte[2];
                    data[0] = 1;
                    length = 1;
                    data[1] = (byte)_type;
                }
            }

            public byte[] Data
            {
                get
                {
                    return data;
                }
            }

            public byte Length
            {
                get
                {
                    return length;
                }
            }

            public byte RxSNR
            {
                get
                {
                    return rxSNR;
                }
            }

            public byte RxRSSI
            {
                get
                {
                    return rxRSSI;
                }
            }

            public byte RxRsv
            {
                get
                {
                    return rxRsv;
                }
            }

            public ChannelType RxChannel
            {
                get
                {
                    return rxChannel;
                }
            }

            public object Payload
            {
                get
                {
                    return payload;
                }
            }
        }

        public enum InfoType
        {
            // 信息1: Meterbus 信源质量数据(每隔5秒发送)
            signalInfo = 0,
            // 信息2: 维护链路质量数据(单次，周期广播定时发送)
            maintain = 1,
            // 信息3: 邻居节点信息(1分钟发送)
            neighbourInfo = 2,
            // 未知类型
            Unknown = 3,
        }

        public struct SignalInfo
        {
            // 发送信噪比
            private byte txSNR;
            // 发送置 RSSI
            private byte txRSSI;
            // 发送信道标记
            private ChannelType txChannel;
            // 保留
            private byte txRsv;

            public byte TxSNR
            {
                get
                {
                    return txSNR;
                }
                set
                {
                    txSNR = value;
                }
            }

            public byte TxRSSI
            {
                get
                {
                    return txRSSI;
                }
                set
                {
                    txRSSI = value;
                }
            }

            public ChannelType TxChannel
            {
                get
                {
                    return txChannel;
                }
                set
                {
                    txChannel = value;
                }
            }

            public byte TxRsv
            {
                get
                {
                    return txRsv;
                }
                set
                {
                    txRsv = value;
                }
            }
        }

        public enum ChannelType
        {
            NPLC1 = 0,
            NPLC2 = 1,
            WL = 2,
            BPLC = 4,
            Unknown = 5,
        }

        /// <summary>
        /// With address {0x05}, type Return, direction false, no info area and an empty payload,
        /// the result is 97 01 05 97 00 00 00 34 E9. Here 0x34 is 0x97+0x01+0x05+0x97 = 308 taken
        /// modulo 256.
        /// </summary>
        private byte[] CreatFrame()
        {
            List<byte> data = new List<byte>();
            data.Add(0x97);
            // The length is cast to a byte, so only its low 8 bits are written.
            data.Add((byte)address.Length);
            for (int i = 0; i < address.Length; i++)
            {
                data.Add(address[i]);
            }
            data.Add(0x97);
            // The high bit of the control byte marks direction, so PassThrough is written as 0x01,
            // or 0x81 with direction set. AnalysisReceiveData splits the byte back the same way.
            if (direction)
            {
                data.Add((byte)((byte)type | 0x80));
            }
            else
            {
                data.Add((byte)type);
            }
            // A missing info area is written as a single zero length byte.
            if (info == null)
            {
                data.Add(0);
            }
            else
            {
                for (int i = 0; i < info.Data.Length; i++)
                {
                    data.Add(info.Data[i]);
                }
            }
            // The length byte counts the whole payload array, so the generated {3,0,1,2} is
            // written as 04 03 00 01 02.
            data.Add((byte)payload.Length);
            for (int i = 0; i < payload.Length; i++)
            {
                data.Add(payload[i]);
            }
            // A preset checksum of 255 is written unchanged. Any other value, including the
            // default 0, is replaced by the byte sum.
            if (checkSum == 255)
            {
            }
            else
            {
                // The sum covers every byte from the leading 0x97 through the last payload byte
                // and wraps modulo 256, since byte addition is unchecked by default.
                checkSum = 0;
                for (int i = 0; i < data.Count; i++)
                {
                    checkSum += data[i];
                }
            }
            data.Add(checkSum);
            data.Add(0xE9);
            return data.ToArray();
        }

        /// <summary>
        /// Returns len+1 bytes: the count itself followed by 0 to len-1, so len 0 gives {0}.
        /// </summary>
        private byte[] CreatSerialByteArray(byte len)
        {
            byte[] data = new byte[len + 1];
            data[0] = len;
            for (int i = 0; i < len; i++)
            {
                data[i + 1] = (byte)i;
            }
            return data;
        }

        private void AnalysisReceiveData(byte[] _data)
        {
            try
            {
                // Index 0 is never read, and index 1 holds the address length.
                int pos = 1;
                byte[] field = new byte[_data[pos]];
                pos++;
                for (int i = 0; i < field.Length; i++)
                {
                    field[i] = _data[pos];
                    pos++;
                }
                address = LittleEndianBigEndianExchange(field);
                // Skips the byte after the address, the second 0x97 in the layout, without reading
                // it.
                pos++;
                try
                {
                    // The low seven bits select the type. Undeclared values such as 2 become
                    // Unknown.
                    type = Enum.IsDefined(typeof(TypeOf97), _data[pos] & 0x7F) ? (TypeOf97)(_data[pos] & 0x7F) : TypeOf97.Unknown;
                }
                catch
                {
                    type = TypeOf97.Unknown;
                }
                // The high bit gives the direction, so 0x89 parses as repeatPassThrough with
                // direction true.
                direction = (_data[pos] & 0x80) == 0x80;
                pos++;
                // The info area is copied with its length byte, length+1 bytes in all, because
                // InfoArea reads the length from index 0.
                field = new byte[_data[pos] + 1];
                for (int i = 0; i < field.Length; i++)
                {
                    field[i] = _data[pos];
                    pos++;
                }
                // Parsed frames always get an InfoArea object, even when its length byte is 0.
                info = new InfoArea(field);
                payload = new byte[_data[pos]];
                pos++;
                for (int i = 0; i < payload.Length; i++)
                {
                    payload[i] = _data[pos];
                    pos++;
                }
                // The checksum byte is stored as received. No sum is computed here, and the
                // trailing byte is not read.
                checkSum = _data[pos];
                data = _data;
                // Reaching this point shows only that every length-prefixed field fit inside the
                // array. Data refers to the caller's array itself.
                isRightPacket = true;
            }
            catch
            {
                // Any exception, such as an index past the end of a truncated frame, ends here.
                // Fields assigned before the failure keep their values.
                isRightPacket = false;
            }
        }

        /// <summary>
        /// Returns a new array holding the bytes in reverse order and leaves the input unchanged.
        /// Null gives null.
        /// </summary>
        private static byte[] LittleEndianBigEndianExchange(byte[] data)
        {
            if (data != null)
            {
                byte[] r = new byte[data.Length];
                for (int i = 0; i < r.Length; i++)
                {
                    r[i] = data[r.Length - 1 - i];
                }
                return r;
            }
            return null;
        }
    }
}
