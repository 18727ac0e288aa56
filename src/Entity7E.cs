/*
 * Builds and parses serial frames that are delimited by 0x7E. An outgoing frame has an eight-byte
 * selector prefix, a header with the type, the payload length and an optional six-byte address,
 * then the payload, a CRC-32 and a closing 0x7E, with 0x7E and 0x7D escaped between the
 * delimiters. Entity7E's building constructors put the frame into Data through ReturnData_V01 or
 * ReturnData_V02. Its byte[] constructor takes a received frame that starts at the opening 0x7E,
 * unescapes it with DataRestoreOf7E and decodes the header in SetData. The payload is a PIB: a
 * two-byte big-endian name code plus value bytes, which PIB.SetData hands to a parser class for
 * that name. The parsers' row lists are rendered as aligned text by ListStringUnion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UniversalProject;

namespace Model
{
    /// <summary>
    /// 7E数据帧对象（V01）
    /// </summary>
    public class Entity7E
    {
        /// <summary>
        /// Picks the frame layout. V01 packs the payload length and the type into two header bytes.
        /// V02 uses a three-byte header plus a separate little-endian 16-bit length. The building
        /// constructors default to V02, and SetData sets the version from the received header bits.
        /// </summary>
        public enum StandardVer
        {
            V01 = 0,
            V02 = 1
        }


        /// <summary>
        /// 7E的类型。
        /// </summary>
        public enum Type
        {
            /// <summary>
            /// Type codes sit in the low six bits of a header byte in both layouts, so every member
            /// must stay below 64. SetData assigns Unknown for a code with no member and Error when
            /// parsing fails.
            /// </summary>
            Read = 0,
            Read_back = 1,
            Write = 2,
            ResetStatisticsInfo = 3,
            RestChip = 4,
            IAP = 5,
            Uart_HIF = 16,
            Write_back = 0x11,
            ACK = 0x12,
            NACK = 0x13,
            JKQ = 24,
            Unknown = 25,
            Error = 26
        }

        /// <summary>
        /// 服务器端位置选取命令（V01）
        /// 本地：左模块485口 130, 3, 0, 159, 139, 129, 9, 1
        /// 远端：右模块485口 130, 3, 0, 159, 139, 129, 9, 2
        /// </summary>
        internal static byte[] farEndComSelect = new byte[] { 0x82, 0x03, 0x00, 0x9F, 0x8B, 0x81, 0x09, 0x02 };
        /// <summary>
        /// Eight raw bytes written before the opening 0x7E. V01 uses localComSelect when no address
        /// is set and farEndComSelect otherwise, while V02 always uses localComSelect. They lie
        /// before crcOffset, so they are neither covered by the CRC nor escaped.
        /// </summary>
        internal static byte[] localComSelect = new byte[] { 0x82, 0x03, 0x00, 0x9F, 0x8B, 0x81, 0x09, 0x01 };

        /// <summary>
        /// Frame state shared by the builders and the parser. The building constructors fill
        /// type7E, payload, address and sVer before calling ReturnData_V01/V02, which read them
        /// back; length and isRightPacket are set only by SetData.
        /// </summary>
        private Type type7E;
        private StandardVer sVer;
        private PIB payload;
        /// <summary>
        /// True only when the length derived from the header in SetData equals the byte count of
        /// the unescaped frame.
        /// </summary>
        private bool isRightPacket;
        /// <summary>
        /// Expected frame length, counted from the opening 0x7E through the closing 0x7E. It stays
        /// 0 for built frames and when SetData throws before the end.
        /// </summary>
        private int length;
        /// <summary>
        /// For a built frame this holds the caller's bytes reversed, which is also their order on
        /// the wire. SetData reverses the wire bytes back when storing them here. Example: caller
        /// 01 02 03 04 05 06 goes out as 06 05 04 03 02 01 and decodes back to 01 02 03 04 05 06.
        /// </summary>
        private byte[] address;

        #region Property
        /// <summary>
        /// 7E的类型。
        /// </summary>
        public Type Type7E
        {
            get { return type7E; }
            // Changing the type after construction does not rebuild Data; Data is assembled only
            // inside the constructors.
            set { type7E = value; }
        }

        /// <summary>
        /// 7E的Payload。对应类“PL”。
        /// </summary>
        public PIB Payload
        {
            get { return payload; }
        }

        /// <summary>
        /// 7E包是否正确。
        /// </summary>
        public bool IsRightPacket
        {
            get { return isRightPacket; }
        }

        /// <summary>
        /// 7E包长。
        /// </summary>
        public int Length
        {
            get
            {
                return length;
            }
        }

        /// <summary>
        /// 7E目标地址。
        /// </summary>
        public byte[] Address
        {
            set
            {
                // A null value stays null. ReturnData_V01/V02 read null as "no address" and then
                // write the local layout without an address block.
                address = LittleEndianBigEndianExchange(value);
            }
            get
            {
                return address;
            }
        }

        #endregion Property

        #region Method
        /// <summary>
        /// Returns a new array with the bytes in reverse order and leaves the input untouched.
        /// Example: 0A 0B 0C becomes 0C 0B 0A.
        /// </summary>
        private byte[] LittleEndianBigEndianExchange(byte[] data)
        {
            if (data != null)
            {
                byte[] temp = new byte[data.Length];
                for (int i = 0; i < temp.Length; ++i)
                {
                    temp[i] = data[temp.Length - 1 - i];
                }
                return temp;
            }
            else
            {
                return data;
            }
        }
        #endregion Method

        /// <summary>
        /// Per-instance CRC helper for both builders. It receives the unescaped frame and the
        /// offset of the first byte after the opening 0x7E.
        /// </summary>
        internal CRCclass crcClass = new CRCclass();

        /// <summary>
        /// 注册GB2312等代码页编码
        /// </summary>
        static Entity7E()
        {
            // Registers the code-page encodings so that Encoding.GetEncoding("GB2312") in the
            // padding helpers resolves on runtimes that do not include it. It runs once, before
            // Entity7E is first used.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /// <summary>
        /// Parses received bytes that must start at the opening 0x7E, as Return7E_Frame returns
        /// them. Data then holds the unescaped frame returned by SetData, not the bytes passed in.
        /// </summary>
        public Entity7E(byte[] _data)
        {
            // Inputs of two bytes or fewer are ignored. Data stays null, the type stays at its
            // default Read (0) and IsRightPacket stays false.
            if (_data != null && _data.Length > 2)
                data = SetData(_data);
        }
        /// <summary>
        /// 默认V2协议。
        /// </summary>
        public Entity7E(Type _type, PIB_Name _name, object _value = null, byte[] _address = null, StandardVer _sVer = StandardVer.V02)
        {
            type7E = _type;

            // Read and Read_back never carry a value, so the PIB encodes the name followed by one
            // 0x00. Example: arq (0x4214) gives 42 14 00, while Write with value 3 gives 42 14 03.
            if (_type == Type.Read || _type == Type.Read_back)
                payload = new PIB(_name, null);
            else
                payload = new PIB(_name, _value);

            // Goes through the Address setter, so the stored address is already reversed when the
            // builders write it.
            Address = _address;

            sVer = _sVer;
            // The builder runs only after type, payload and address are set, because
            // ReturnData_V01/V02 read those fields.
            if (sVer == StandardVer.V01)
                data = ReturnData_V01();
            else if (sVer == StandardVer.V02)
                data = ReturnData_V02();
        }

        /// <summary>
        /// 根据给出的数据返回完整的7E
        /// </summary>
        public Entity7E(Type _type, byte[] _name, object _value = null, byte[] _address = null, StandardVer _sVer = StandardVer.V02)
        {
            type7E = _type;

            // A null name builds no payload, so the frame carries a zero length and no data.
            // Unlike the PIB_Name constructor, a non-null value is appended even for Read and
            // Read_back, and only Read gets the extra 0x00.
            if (_name != null)
            payload = new PIB(_type, _name, _value);
            Address = _address;

            sVer = _sVer;
            if (sVer == StandardVer.V01)
                data = ReturnData_V01();
            else if (sVer == StandardVer.V02)
                data = ReturnData_V02();
        }

        /// <summary>
        /// 发送方数据格式全部唯一,便直接返回处理好的数据.(V01)
        /// </summary>
        public byte[] ReturnData_V01()
        {
            // V01 layout: selector, 0x7E, optional 0x01 plus address, two length/type bytes,
            // payload, four CRC bytes and a closing 0x7E. Everything from crcOffset onward is
            // escaped afterwards, except the closing delimiter.
            List<byte> bTemp = new List<byte>();
            byte[] temp = new byte[4];
            ulong tempCRC;
            int crcOffset;

            // With an address, the far-end selector is used, and the 0x01 marker plus the address
            // bytes come before the length bytes, inside both the CRC and the escape range.
            if (Address != null)
            {
                for (int i = 0; i < farEndComSelect.Length; ++i)
                    bTemp.Add(farEndComSelect[i]);

                bTemp.Add(0x7E);

                // crcOffset marks the first byte after the opening 0x7E. Both the CRC and the
                // escaping start here, so the selector and the opening delimiter stay raw.
                crcOffset = bTemp.Count;

                bTemp.Add(0x01);
                for (int i = 0; i < Address.Length; ++i)
                    bTemp.Add(Address[i]);
            }
            else
            {
                for (int i = 0; i < localComSelect.Length; ++i)
                    bTemp.Add(localComSelect[i]);

                bTemp.Add(0x7E);

                crcOffset = bTemp.Count;
            }

            if (payload != null && payload.Data != null)
            {
                // The upper bits of the payload count go into the first byte, and its low two bits
                // go into bits 6–7 of the second byte beside the six-bit type. Example: 10 bytes
                // with Write (2) give 02 82. The count must stay below 1024, since the byte cast
                // drops higher bits.
                bTemp.Add((byte)(payload.Data.Length >> 2));
                bTemp.Add((byte)(((payload.Data.Length & 0x03) << 6) + (int)Type7E));
                for (int j = 0; j < payload.Data.Length; ++j)
                    bTemp.Add(payload.Data[j]);
            }
            else
            {
                // Without a payload both bytes carry only the type, so SetData reads a zero
                // payload length.
                bTemp.Add(0);
                bTemp.Add((byte)Type7E);
            }

            // The CRC covers the unescaped bytes from crcOffset through the last payload byte. Its
            // low 32 bits are appended most significant byte first.
            tempCRC = crcClass.GetCRC32Byte(bTemp.ToArray(), crcOffset);
            temp[0] = Convert.ToByte((tempCRC >> 24) & 0xFF);
            temp[1] = Convert.ToByte((tempCRC >> 16) & 0xFF);
            temp[2] = Convert.ToByte((tempCRC >> 8) & 0xFF);
            temp[3] = Convert.ToByte(tempCRC & 0xFF);
            for (int k = 0; k < 4; ++k)
                bTemp.Add(temp[k]);
            bTemp.Add(0x7E);
            // Escaping runs last and spans crcOffset up to just before the closing 0x7E. CRC bytes
            // equal to 0x7E or 0x7D are therefore escaped too, while the selector and both
            // delimiters are left as they are.
            return DataChange7E(bTemp, crcOffset, bTemp.Count - 1);
        }

        /// <summary>
        /// 发送方数据格式全部唯一,便直接返回处理好的数据.(V02)
        /// </summary>
        public byte[] ReturnData_V02()
        {
            // V02 layout: selector, 0x7E, three header bytes, a two-byte length, an optional 0x01
            // plus six-byte address, payload, CRC and a closing 0x7E. It always uses the local
            // selector, whether or not an address is set.
            List<byte> bTemp = new List<byte>();
            byte[] temp = new byte[4];
            ulong tempCRC;
            int crcOffset;

            for (int i = 0; i < localComSelect.Length; ++i)
                bTemp.Add(localComSelect[i]);
            bTemp.Add(0x7E);

            // Equals bTemp.Count at this point: 8 selector bytes plus the 0x7E give offset 9.
            crcOffset = localComSelect.Length + 1;

            // The first two header bytes double as the fixed-header size that SetData reads back:
            // 03 1F decodes to 12 and 01 5F to 5. Their shared low six bits, 0x1F, mark the V02
            // layout, and bit 7 on the type byte flags the address block.
            if (Address != null)
            {
                bTemp.Add(0x03);
                bTemp.Add(0x1F);
                bTemp.Add((byte)((int)Type7E | 0x80));
            }
            else
            {
                bTemp.Add(0x01);
                bTemp.Add(0x5F);
                bTemp.Add((byte)Type7E);
            }

            if (Payload != null && Payload.Data != null)
            {
                // The payload length is 16-bit little-endian. Example: 300 bytes give 2C 01.
                bTemp.Add((byte)(Payload.Data.Length & 0xFF));
                bTemp.Add((byte)(Payload.Data.Length >> 8));
            }
            else
            {
                bTemp.Add(0);
                bTemp.Add(0);
            }

            // The address block is a 0x01 byte followed by the stored, already reversed address.
            // SetData skips the marker and always reads six address bytes, so the address must be
            // six bytes to parse back.
            if (Address != null)
            {
                bTemp.Add(0x01);
                for (int i = 0; i < Address.Length; ++i)
                    bTemp.Add(Address[i]);
            }

            if (Payload != null && Payload.Data != null)
            {
                for (int j = 0; j < Payload.Data.Length; ++j)
                    bTemp.Add(Payload.Data[j]);
            }

            // Counting from the opening 0x7E, the unescaped frame is 11 bytes plus the payload
            // without an address, and 18 plus the payload with a six-byte address.
            tempCRC = crcClass.GetCRC32Byte(bTemp.ToArray(), crcOffset);
            temp[0] = Convert.ToByte((tempCRC >> 24) & 0xFF);
            temp[1] = Convert.ToByte((tempCRC >> 16) & 0xFF);
            temp[2] = Convert.ToByte((tempCRC >> 8) & 0xFF);
            temp[3] = Convert.ToByte(tempCRC & 0xFF);
            for (int k = 0; k < 4; ++k)
                bTemp.Add(temp[k]);
            bTemp.Add(0x7E);
            return DataChange7E(bTemp, crcOffset, bTemp.Count - 1);
        }

        /// <summary>
        /// Built frames hold the escaped bytes, selector included. Parsed frames hold the unescaped
        /// frame from the opening 0x7E on.
        /// </summary>
        internal byte[] data;
        public byte[] Data { get { return data; } }

        /// <summary>
        /// 数据包标准版本；
        /// 默认为 V02.
        /// </summary>
        public StandardVer SVer
        {
            get { return sVer; }
        }
        
        /// <summary>
        /// 由标准的7E帧数据赋值,内含的值有type,payload,address等，
        /// 而原数据亦被保存.
        /// </summary>
        internal byte[] SetData(byte[] _data)
        {
            // Unescapes first, so every header offset below indexes the frame as it was before
            // escaping; index 0 is the opening 0x7E.
            byte[] tempData = DataRestoreOf7E(_data, _data.Length);
            try
            {
                int payloadLength; //数据域长度
                int t;              //包长
                int k = 1;

                // Bytes 1 and 2 are decoded with the V01 length rule in both layouts. In V02 this
                // yields the fixed-header size, 5 or 12, that the total below builds on.
                t = tempData[k] << 2;
                k++;
                t += tempData[k] >> 6;

                // Low six bits equal to 0x1F select the V02 layout; otherwise those bits are the
                // V01 type.
                if ((tempData[k] & 0x3F) == 0x1F)
                {
                    #region 7E V02
                    k++;
                    sVer = StandardVer.V02;
                    try
                    {
                        // In V02 the type byte is at index 3, and only its low six bits are the
                        // type.
                        type7E = Enum.IsDefined(typeof(Type), tempData[k] & 0x3F) ? (Type)(tempData[k] & 0x3F) : Type.Unknown;
                    }
                    catch
                    {
                        type7E = Type.Unknown;
                    }

                    // Bit 7 of the type byte flags the address block, matching the type | 0x80
                    // written by ReturnData_V02.
                    bool hasAddress = tempData[k] > 0x7F;//有目的地址
                    k++;

                    // The little-endian payload length sits at indices 4 and 5, so the next field
                    // starts at index 6.
                    payloadLength = tempData[k];
                    k++;
                    payloadLength += tempData[k] << 8;
                    k++;

                    if (hasAddress)
                    {
                        // Skips the 0x01 marker written before the address, then stores the six
                        // address bytes reversed. This undoes the reversal made by the Address
                        // setter on the sending side.
                        k++;
                        address = new byte[6];
                        for (int i = 0; i < 6; ++i)
                        {
                            address[5 - i] = tempData[k];
                            k++;
                        }
                    }

                    // Example without an address and with 4 payload bytes: t = 5 + 4 + 6 = 15.
                    // That matches 0x7E, 3 header bytes, 2 length bytes, 4 payload bytes, 4 CRC
                    // bytes and the closing 0x7E.
                    t += payloadLength + 6;
                    #endregion 7E V02
                }
                else
                {
                    #region 7E V01
                    // In V01 the decoded count is the payload length. The added 8 covers the
                    // opening 0x7E, two header bytes, four CRC bytes and the closing 0x7E.
                    // Example: header 02 82 gives a 10-byte payload and an 18-byte frame.
                    sVer = StandardVer.V01;
                    payloadLength = t;
                    t += 8;
                    try
                    {
                        type7E = Enum.IsDefined(typeof(Type), tempData[k] & 0x3F) ? (Type)(tempData[k] & 0x3F) : Type.Unknown;
                    }
                    catch
                    {
                        type7E = Type.Unknown;
                    }
                    // Moves past the second header byte, so the payload starts at index 3.
                    k++;
                    #endregion 7E V01
                }

                // The payload copy starts right after the header: index 3 in V01, 6 or 13 in V02.
                // A frame too short for its declared length throws here and ends as Type.Error.
                byte[] pibData = new byte[payloadLength];
                for (int i = 0; i < pibData.Length; ++i)
                {
                    pibData[i] = tempData[k];
                    k++;
                }

                // Only Read, Read_back, Write and Write_back get a parsed PIB. Every other type
                // leaves Payload null, even when payload bytes are present.
                switch (Type7E)
                {
                    case Type.ResetStatisticsInfo:
                    case Type.RestChip:
                    case Type.IAP:
                    case Type.Uart_HIF:
                    case Type.ACK:
                    case Type.NACK:
                    case Type.JKQ:
                    case Type.Unknown:
                    case Type.Error:
                        break;
                    default:
                        payload = new PIB(pibData, sVer);
                        break;
                }

                // The comparison uses the unescaped length, which includes both delimiters, so any
                // byte after the closing 0x7E or any missing byte makes the packet not right.
                length = t;
                if (length == tempData.Length)
                    isRightPacket = true;
                else
                    isRightPacket = false;
            }
            catch
            {
                // Any index error in the header or payload parse lands here. Length then stays 0,
                // IsRightPacket keeps its earlier value, and the unescaped bytes are still
                // returned as Data.
                type7E = Type.Error;
            }

            return tempData;
        }

        /// <summary>
        /// 去掉一些无用符号"7E，7D"并还原7D后面的特殊符
        /// </summary>
        public static byte[] DataRestoreOf7E(byte[] _data, int length)
        {
            // Only the first length bytes are read. 7D 5E becomes 7E, 7D 5D becomes 7D, and 7D
            // followed by any other byte drops both bytes. A 7D in the last position is copied as
            // is, and delimiters are kept. Example: 7E 01 7D 5E 7E gives 7E 01 7E 7E.
            ICollection<byte> temp = new LinkedList<byte>();
            for (int i = 0; i < length; ++i)
            {
                if (_data[i] == 0x7D && i + 1 < length)
                {
                    if (_data[i + 1] == 0x5E)
                        temp.Add(0x7E);
                    else if (_data[i + 1] == 0x5D)
                        temp.Add(0x7D);
                    i++;
                }
                else
                {
                    temp.Add(_data[i]);
                }
            }

            return temp.ToArray();
        }

        /// <summary>
        /// 消除链路层额外数据，返回完整的7E帧格式.
        /// </summary>
        /// <param name="_data"></param>
        /// <returns></returns>
        public static byte[] Return7E_Frame(byte[] _data)
        {
            // Copies from the first 0x7E through the next 0x7E inclusive and drops everything
            // before and after. Example: 82 03 7E 01 02 7E FF gives 7E 01 02 7E. With no closing
            // 0x7E the copy runs to the end of the input, and with no 0x7E at all the result is
            // empty.
            bool inFrame = false;
            List<byte> temp = new List<byte>();
            for (int i = 0; i < _data.Length; ++i)
            {
                if (_data[i] == 0x7E)
                {
                    if (inFrame == false)
                    {
                        inFrame = true;
                    }
                    else
                    {
                        // The closing delimiter is added here because the break skips the add
                        // below.
                        temp.Add(_data[i]);
                        break;
                    }
                }
                if (inFrame == true)
                    temp.Add(_data[i]);
            }

            return temp.ToArray();
        }

        /// <summary>
        /// 发送方数据添加处理.
        /// </summary>
        internal byte[] DataChange7E(List<byte> bTemp, int offset, int len)
        {
            // Bytes at positions offset through len - 1 are escaped: 7E becomes 7D 5E and 7D
            // becomes 7D 5D. Positions outside that range are copied unchanged, so each escaped
            // byte makes the frame one byte longer.
            List<byte> bf = new List<byte>();
            for (int i = 0; i < bTemp.Count; ++i)
            {
                if (i < offset || i >= len)
                    bf.Add(bTemp[i]);
                else
                {
                    if (bTemp[i] == 0x7E)
                    {
                        bf.Add(0x7D);
                        bf.Add(0x5E);
                    }
                    else if (bTemp[i] == 0x7D)
                    {
                        bf.Add(0x7D);
                        bf.Add(0x5D);
                    }
                    else
                        bf.Add(bTemp[i]);
                }
            }

            return bf.ToArray();
        }

        /// <summary>
        /// Renders rows of {name, value, note}. The name is right-aligned to 30 display columns,
        /// followed by ": " and the value. With a non-empty note, the value is padded to 100
        /// columns, or NULL is written when the value is empty, and "//note" is appended only when
        /// the note is longer than two characters. With an empty note, the value is written as is,
        /// or NULL when it is null. Every row ends with "\n", and a null list gives an empty
        /// string.
        /// </summary>
        private static string ListStringUnion(string title, List<string[]> _data)
        {
            List<string> strBuilder = new List<string>();
            if (_data != null)
            {
                string tempData;

                if (title != null)
                {
                    // Title line: 59 dashes, a space, the title, a space and another 59 dashes. It
                    // is written only when a title is given.
                    tempData = " ".PadLeft(60, '-') + title + " ".PadRight(60, '-');

                    strBuilder.Add(tempData);
                }

                for (int i = 0; i < _data.Count; ++i)
                {
                    tempData = PadLeftExtra_GB2312(_data[i][0],30,' ') + ": ";
                    if (_data[i][2].Length>0)
                    {
                        if (_data[i][1].Length > 0)
                            tempData += PadRightExtra_GB2312(_data[i][1], 100, ' ');
                        else
                            tempData += "NULL";
                        if (_data[i][2].Length>2)
                            tempData += "//" + _data[i][2];
                    }
                    else
                    {
                        if (_data[i][1] != null)
                            tempData += _data[i][1];
                        else
                            tempData +="NULL";
                    }
                    strBuilder.Add(tempData);
                }

                if (title != null)
                {
                    tempData = " ".PadLeft(60, '-') + title + " end".PadRight(57, '-');
                }
            }

            StringBuilder tempString = new StringBuilder();
            foreach (var s in strBuilder)
            {
                tempString.AppendFormat("{0}\n", s);
            }

            return tempString.ToString();
        }
        /// <summary>
        /// Counts each character that takes two bytes in GB2312 as two columns by lowering the pad
        /// width by one per such character. Example: a four-character Chinese label at width 30 is
        /// padded to 26 chars, 22 spaces plus four double-width characters, which fills 30 columns.
        /// A string already wider than the target comes back unpadded.
        /// </summary>
        private static string PadLeftExtra_GB2312(string s, int length, char c)
        {
            string returnString = null;
            Encoding en = Encoding.GetEncoding("GB2312");
            int sum = 0;
            foreach (char s1 in s.ToCharArray())
            {
                if (en.GetByteCount(s1.ToString()) == 2)
                    sum++;
            }
            returnString = s.PadLeft(length - sum, c);
            return returnString;
        }
        /// <summary>
        /// Same width rule as PadLeftExtra_GB2312, but pads on the right so that the following note
        /// lines up.
        /// </summary>
        private static string PadRightExtra_GB2312(string s, int length, char c)
        {
            string returnString = null;
            Encoding en = Encoding.GetEncoding("GB2312");
            int sum = 0;
            foreach (char s1 in s.ToCharArray())
            {
                if (en.GetByteCount(s1.ToString()) == 2)
                    sum++;
            }
            returnString = s.PadRight(length - sum, c);
            return returnString;
        }
        /// <summary>
        /// Writes each byte as two uppercase hex digits plus a trailing space. Example: 7E 01 gives
        /// "7E 01 ". A null or empty array gives "NULL".
        /// </summary>
        private static string ByteArrayToString(byte[] array)
        {
            if (array != null && array.Length != 0)
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < array.Length; ++i)
                {
                    sb.AppendFormat("{0} ", array[i].ToString("X2"));
                }
                return sb.ToString();
            }
            return "NULL";
        }

        /// <summary>
        /// One parameter item. Data is the wire form: a big-endian name code followed by the value
        /// bytes. Name is the code, and Payload is the decoded value or the value the caller
        /// supplied. The PIB_Name and Type/byte[] constructors encode an item for sending, and the
        /// byte[]/StandardVer constructor decodes a received one.
        /// </summary>
        public class PIB
        {
            private byte[] data;
            /// <summary>
            /// Set only by the decoding constructor. The encoding constructors leave it at V01 (0),
            /// and PhyInfo parsing and display read it.
            /// </summary>
            private StandardVer sVer;

            private PIB_Name name;
            private object payload;

            /// <summary>
            /// PIB对象构造函数.
            /// </summary>
            /// <param name="_name">PIB_Name 的二字节码名</param>
            /// <param name="_value">PIB里面的payload</param>
            public PIB(PIB_Name _name, object _value = null)
            {
                name = _name;
                data = GetPayload(_name, _value);
                // Payload keeps the caller's object as given. The byte casts in ToString need it
                // to be a boxed byte for the names that use them.
                payload = _value;
            }

            /// <summary>
            /// 解析接收的数据,返回各种数值.
            /// 该函数用于接收包PIB数据的解码.
            /// </summary>
            public PIB(byte[] _data, StandardVer _sVer)
            {
                sVer = _sVer;
                SetData(_data);
            }

            /// <summary>
            /// 用于返回7E包需要的PIB对象的构造函数.
            /// </summary>
            public PIB(Type _type,byte[] _name,object _value)
            {
                // The name field is not set here and stays at enum value 0. ToString therefore
                // falls to its default branch for such items.
                data = GetPayload(_type, _name, _value);
                payload = _value;
            }

            /// <summary>
            /// 原始二进制数据
            /// </summary>
            public byte[] Data
            {
                get { return data; }
            }

            /// <summary>
            /// PIB名
            /// </summary>
            public PIB_Name Name
            {
                get
                {
                    return name;
                }
            }

            /// <summary>
            /// 数值；
            /// 具体数值请参考“Entity7E” 类进行返回强制转换；
            /// </summary>
            public object Payload
            {
                get
                {
                    return payload;
                }
            }

            /// <summary>
            /// Reads the name code big-endian from bytes 0 and 1; for example, 20 02 gives 0x2002
            /// (UID). Each payload class then receives the whole array, name bytes included, which
            /// is why they all start reading at index 2. An input shorter than two bytes throws.
            /// </summary>
            private void SetData(byte[] _data)
            {
                data = _data;
                int i = 0;

                //获取字首 根据字首选择具体的解码方式
                int nameCode = data[i] << 8;
                i++;
                nameCode += data[i];
                i++;
                try
                {
                    name = (PIB_Name)nameCode;
                }
                catch
                {
                    name = PIB_Name.unknown;
                }

                // Codes with no case here, including numbers that are not PIB_Name members, take
                // the default branch.
                switch (name)
                {
                    case PIB_Name.UID:
                        UIDClass uidTemp = new UIDClass(data);
                        payload = uidTemp;
                        break;
                    // continueTx leaves Payload null; its bytes stay available only through Data.
                    case PIB_Name.continueTx:
                        break;
                    case PIB_Name.phyInfo:
                        PhyInfo phyInfo = new PhyInfo(data, sVer);
                        payload = phyInfo;
                        break;
                    case PIB_Name.captureBoard:
                        CaptureBoard capBrd = new CaptureBoard(data);
                        payload = capBrd;
                        break;
                    case PIB_Name.unknown:
                        payload = null;
                        break;
                    case PIB_Name.RegistryMeterInfo:
                        payload = new MeterInfoOfRegistry(data);
                        break;
                    case PIB_Name.PhySet:
                        payload = new PhyParamSet(data);
                        break;
                    case PIB_Name.tmi:
                        payload = new TMI(data);
                        break;
                    case PIB_Name.Product:
                        payload = new ProductTest(data);
                        break;
                    case PIB_Name.ClearCouter:
                        payload = new ClearCounter(data);
                        break;
                    case PIB_Name.txLevel:
                        payload = new PLC_TxLevel(data);
                        break;
                    case PIB_Name.sfoInfo:
                        payload = new SFO_Info(data);
                        break;
                    default:
                        // Two bytes give a null payload, three give one boxed byte, and more give
                        // a byte array of everything after the name. Example: 42 14 03 gives
                        // (byte)3, the form the byte casts in ToString expect.
                        if (data.Length - 2 == 0)
                            payload = null;
                        else
                            if (data.Length - 2 == 1)
                                payload = data[i];
                            else
                            {
                                byte[] valueTemp = new byte[data.Length - 2];
                                for (int j = 0; j < valueTemp.Length; ++j)
                                {
                                    valueTemp[j] = data[i + j];
                                }
                                payload = valueTemp;
                            }
                        break;
                }
            }

            /// <summary>
            /// 根据PIB的字符串反编码 type 及 value
            /// </summary>
            /// <returns>g_typv.value</returns>
            public byte[] GetPayload(PIB_Name name, object value)
            {
                // Writes the name code high byte first, then the value. A null value becomes one
                // 0x00, a byte[] is appended whole, and anything else goes through Convert.ToByte,
                // which throws outside 0–255. For unknown the code bytes are omitted, and unknown
                // with a null value returns null, so the builders then send a zero length.
                List<byte> temp = new List<byte>();
                int i;

                //获取字首 根据字首选择具体的解码方式
                if (name != PIB_Name.unknown)
                    i = (int)name;
                else
                    i = 0;

                if (i != 0)
                {
                    temp.Add((byte)(i >> 8));
                    temp.Add((byte)(i & 0xFF));
                }

                if (value == null)
                {
                    if (i != 0)
                        temp.Add((byte)0);
                    else
                        temp = null;
                }
                else
                {
                    if (value is byte[])
                    {

                        byte[] p = (byte[])value;
                        for (int j = 0; j < p.Length; ++j)
                            temp.Add(p[j]);
                    }
                    else
                    {
                        temp.Add(Convert.ToByte(value));
                    }
                }

                if (temp != null)
                {
                    return temp.ToArray();
                }
                return null;
            }

            /// <summary>
            /// 用于构造返回7E_V02的命令数据域。
            /// </summary>
            public byte[] GetPayload(Type _type,byte[] _name,object _value)
            {
                // The name bytes are copied as given, with no change of byte order. Read adds a
                // 0x00 before any value, while other types append only the value. AddRange throws
                // on a null name, which is why the Entity7E constructor checks it first.
                List<byte> temp = new List<byte>();
                temp.AddRange(_name);
                if (_type == Type.Read)
                {
                    temp.Add((byte)0);
                }
                if (_value != null)
                {
                    if (_value is byte[])
                    {
                        byte[] p = (byte[])_value;
                        for (int j = 0; j < p.Length; ++j)
                            temp.Add(p[j]);
                    }
                    else
                    {
                        temp.Add(Convert.ToByte(_value));
                    }
                }

                if (temp != null)
                    return temp.ToArray();
                return null;
            }

            /// <summary>
            /// Starts with a Payload row holding all the bytes, then adds rows by name. For UID,
            /// phyInfo, captureBoard, RegistryMeterInfo, PhySet and tmi the list is replaced by the
            /// payload class's own rows, so the Payload row is dropped for them. mainTitle stays
            /// null, so no title lines are printed.
            /// </summary>
            override public string ToString()
            {
                List<string[]> sb = new List<string[]>();
                string mainTitle = null;
                
                string[] dtemp = new string[] { "Payload", ByteArrayToString(data), string.Empty };
                sb.Add(dtemp);

                dtemp = new string[3];
                dtemp[0] = name.ToString();
                dtemp[2] = string.Empty;

                switch (name)
                {
                    // 0x4010
                    case PIB_Name.DeviceMode:
                        // Unboxing to byte requires Payload to hold a boxed byte, as SetData
                        // produces for a one-byte value. A zero selects the first label and any
                        // other byte the second.
                        if ((byte)payload == 0)
                            dtemp[1] = string.Format("抄控器 | {0}", payload.ToString());
                        else
                            dtemp[1] = string.Format("监控器 | {0}", payload);
                        sb.Add(dtemp);
                        break;
                    // 0x620E
                    case PIB_Name.routeType:
                        if ((byte)payload == 0x01)
                            dtemp[1] = "广播";
                        else
                            dtemp[1] = "单播";
                        sb.Add(dtemp);
                        break;
                    //0x4236
                    case PIB_Name.channel_HT8580:
                        // Only 1, 2 and 3 are mapped to channel labels; any other byte prints the
                        // unknown-data text.
                        switch ((byte)payload)
                        {
                            case 1:
                                dtemp[1] = string.Format("通道0 | {0}", payload);
                                break;
                            case 2:
                                dtemp[1] = string.Format("通道1 | {0}", payload);
                                break;
                            case 3:
                                dtemp[1] = string.Format("通道0和通道1 | {0}", payload);
                                break;
                            default:
                                dtemp[1] = "未知数据";
                                break;
                        }
                        dtemp[2] = "仅8550或者8580适用";
                        sb.Add(dtemp);
                        break;
                    #region HT4协议规定 OK
                    //0x2002
                    case PIB_Name.UID:
                        // UID is decoded again from the PIB bytes instead of being read from
                        // Payload.
                        UIDClass uidTemp = new UIDClass(data);
                        sb = uidTemp.ToString();
                        break;
                    //0x4220
                    case PIB_Name.autoModEn:
                        if ((byte)payload == 0x01)
                            dtemp[1] = "模式自动切换：打开";
                        else
                            dtemp[1] = @"模式自动切换：关闭";
                        dtemp[2] = "模块会在信道质量好的时候选用速度快的模式通信";
                        sb.Add(dtemp);
                        break;
                    //0x4234
                    case PIB_Name.vcc_Det:
                        if ((byte)payload == 0x01)
                            dtemp[1] = "发送保护：打开";
                        else
                            dtemp[1] = "发送保护：关闭";
                        dtemp[2] = @"模块会根据外界负载情况调整自身发送功率";
                        sb.Add(dtemp);
                        break;
                    //0x4213
                    case PIB_Name.analogGain:
                        dtemp[1] = string.Format(@"模拟增益：level {0}", payload.ToString());
                        dtemp[2] = "level 7 为最大增益，level 0为最小增益";
                        sb.Add(dtemp);
                        break;
                    //0x4238
                    case PIB_Name.digitalGain:
                        dtemp[1] = string.Format(@"数字增益：level {0}", payload.ToString());
                        dtemp[2] = "level 3 为最大增益，level 0为最小增益";
                        sb.Add(dtemp);
                        break;
                    //0x4214
                    case PIB_Name.arq:
                        dtemp[1] = string.Format(@"ARQ次数：{0}", payload.ToString());
                        sb.Add(dtemp);
                        break;
                    //0x4218
                    case PIB_Name.modulation:
                        string t1;
                        // Matches the Modulation constants: 0 BPSK, 1 QPSK, 2 8PSK. The format
                        // string puts the label first and the raw value after it.
                        switch ((byte)payload)
                        {
                            case (byte)Modulation.d8PSK:
                                t1 = "8PSK";
                                break;
                            case (byte)Modulation.dQPSK:
                                t1 = "QPSK";
                                break;
                            case (byte)Modulation.dBPSK:
                                t1 = "BPSK";
                                break;
                            default:
                                t1 = "UnKnwn";
                                break;
                        }
                        dtemp[1] = string.Format(@"调制模式：{1} | {0}", payload.ToString(), t1);
                        sb.Add(dtemp);
                        break;
                    //0x4235
                    case PIB_Name.rc:
                        dtemp[1] = string.Format(@"RC模式：{0}", payload.ToString());
                        sb.Add(dtemp);
                        break;
                    //0x423B
                    case PIB_Name.chipSelect:
                        dtemp[1] = string.Format("工作芯片：{0} 号", payload.ToString());
                        dtemp[2] = "1号芯片对应PCB上A，0号为自动模式，由左模块自己控制。";
                        sb.Add(dtemp);
                        break;
                    //0xA001
                    case PIB_Name.infraredEn:
                        if ((byte)payload == 0)
                            dtemp[1] = "红外功能：关闭";
                        else
                            dtemp[1] = "红外功能：打开";
                        sb.Add(dtemp);
                        break;
                    //0x423C
                    case PIB_Name.carrierSelect:
                        string t2;
                        switch ((byte)payload)
                        {
                            case (byte)CarrierSelect.auto:
                                t2 = @"自动";
                                break;
                            case (byte)CarrierSelect.plc_CH1:
                                t2 = @"电力线_通道1";
                                break;
                            case (byte)CarrierSelect.plc_CH2:
                                t2 = @"电力线_通道2";
                                break;
                            case (byte)CarrierSelect.wl:
                                t2 = @"无线";
                                break;
                            default:
                                t2 = @"未知";
                                break;
                        }
                        dtemp[1] = string.Format(@"载波类型：{0}", t2);
                        sb.Add(dtemp);
                        break;
                    
                    #endregion
                    #region 南网 OK
                    //0x2004
                    case PIB_Name.phyInfo:
                        // phyInfo is printed with this PIB's sVer, so V01 replies show only the
                        // bytes, RSSI and SNR rows.
                        PhyInfo phyInfo = (PhyInfo)payload;
                        sb = phyInfo.ToString(sVer);
                        break;
                    //0x2016
                    case PIB_Name.captureBoard:
                        CaptureBoard captureBoard = (CaptureBoard)payload;
                        sb = captureBoard.ToString();
                        break;
                    //0x4160
                    case PIB_Name.RegistryMeterInfo:
                        MeterInfoOfRegistry mioRegistry = (MeterInfoOfRegistry)payload;
                        sb = mioRegistry.ToString();
                        break;
                    //0x4159
                    case PIB_Name.RegistryMeterNumbers:
                        byte[] temp;
                        temp = (byte[])payload;
                        // The count is little-endian from the first two value bytes. Example: 10
                        // 02 gives 0x0210 = 528. Payload must be a byte array of at least two
                        // bytes, which SetData yields when the PIB has four or more bytes.
                        dtemp[1] = ((temp[1] << 8) + temp[0]).ToString();
                        sb.Add(dtemp);
                        break;
                    //0x2008
                    case PIB_Name.PhySet:
                        PhyParamSet ph = (PhyParamSet)payload;
                        sb = ph.ToString();
                        break;
                    //0xA303
                    case PIB_Name.tmi:
                        TMI tmitemp = (TMI)payload;
                        sb = tmitemp.ToString();
                        break;
                    #endregion

                    default:
                        dtemp[1] = "未知PIB类型";
                        sb.Add(dtemp);
                        // Unlisted names print a fixed unknown-type text, followed by a row with
                        // the value bytes after the two-byte name when there are any.
                        if (data.Length > 2)
                        {
                            dtemp = new string[] { "Payload Data", string.Empty, string.Empty };
                            List<byte> currentData = new List<byte>();
                            for (int i = 2; i < data.Length; ++i)
                            {
                                currentData.Add(data[i]);
                            }
                            dtemp[1] = ByteArrayToString(currentData.ToArray());
                            sb.Add(dtemp);
                        }
                        break;
                }

                return ListStringUnion(mainTitle, sb);
            }
        }

        /// <summary>
        /// Reads the value from index 3, skipping the byte at index 2. Data keeps the seven bytes
        /// at indices 2 through 8, and a shorter input throws IndexOutOfRangeException.
        /// </summary>
        public class SFO_Info
        {
            private byte[] data;

            public const int topicWord = 0x2014; //0010 0000 0001 0100 
            public byte osc_flash;
            public byte ltv_flash;
            public byte osc_qmd;
            public decimal ltv_qmd;
            public byte rx_ltv_mode;
            public decimal left;

            public SFO_Info(byte[] _data)
            {
                int i = 2;
                int j = i;
                i++;
                osc_flash = _data[i++];
                ltv_flash = _data[i++];
                osc_qmd = _data[i++];
                // Treats the byte as signed and scales it by 0.1. Example: 0xF6 becomes 246 - 256
                // = -10, giving -1.0; 0x05 gives 0.5. The left field below uses the same rule.
                ltv_qmd =Convert.ToDecimal((_data[i]>127?_data[i]-256:_data[i]) * 0.1);i++;
                rx_ltv_mode = _data[i++];
                left = Convert.ToDecimal((_data[i] > 127 ? _data[i] - 256 : _data[i]) * 0.1);i++;

                data = new byte[i - j];
                Array.Copy(_data, j, data, 0, data.Length);
            }

            public byte[] Data
            {
                get { return data; }
            }
        }

        /// <summary>
        /// One byte at index 2: bit 7 is the status flag and bits 0–6 the level. Example: 0x8A
        /// gives status true and value 10.
        /// </summary>
        public class PLC_TxLevel
        {
            public const int topicWord = 0x2005;
            private byte data;
            private bool status;
            private int value;

            public PLC_TxLevel(byte[] _data)
            {
                int i =2;
                data = _data[i];
                status = data < 128 ? false : true;
                value = data & 0x7F;
            }

            /// <summary>
            /// Builds the same byte for sending. The value must fit in seven bits, since a larger
            /// one changes the status bit: value 130 without status becomes 0x82, which reads back
            /// as status true, value 2.
            /// </summary>
            public PLC_TxLevel(int _value, bool _status = false)
            {
                int s = _status ? 0x80 : 0;
                status = _status;
                value = _value;
                data = (byte)(s + _value);
            }

            public byte Data
            {
                get { return data; }
            }

            public bool Status
            {
                get { return status; }
            }

            public int Value
            {
                get { return value; }
            }
        }

        /// <summary>
        /// After the two name bytes and a two-byte length field come two blocks of fifteen
        /// little-endian 16-bit counters. A second two-byte field follows, and every byte after it
        /// is kept in a third block.
        /// </summary>
        public class ClearCounter   //0x201A
        {
            public const int topicWord = 0x201A;
            private byte[] data;

            private object[][] payload;

            public ClearCounter(byte[] _data)
            {
                int i =2;

                payload = new object[3][];
                i += 2;//长度
                // The 66-byte check covers 4 leading bytes, 60 counter bytes and the next two-byte
                // field. Shorter inputs leave the first two blocks null.
                if (_data.Length>=66)
                {
                    payload[0] = new object[15];
                    for (int j = 0; j < payload[0].Length; ++j)
                    {
                        // Counters are stored as boxed int, which the (int) casts in ToString
                        // depend on. Example: bytes 34 12 give 0x1234.
                        payload[0][j] = (_data[i + 1] << 8) + _data[i];
                        i += 2;
                    }
                    payload[1] = new object[15];
                    for (int j = 0; j < payload[1].Length; ++j)
                    {
                        payload[1][j] = (_data[i + 1] << 8) + _data[i];
                        i += 2;
                    }
                } 
                i += 2; //长度
                if (_data.Length>66)
                {
                    // The third block holds the bytes from index 66 to the end, one boxed byte
                    // each.
                    payload[2] = new object[_data.Length - 66];
                    for (int j = 0; j < payload[2].Length; ++j)
                    {
                        payload[2][j] = _data[i];
                        i++;
                    }
                }

            }

            /// <summary>
            /// The two counter rows require both counter blocks, so they need an input of at least
            /// 66 bytes. The third entry stays null unless extra bytes were parsed.
            /// </summary>
            public string[] ToString()
            {
                string[] returnV = new string[3];

                returnV[0] = string.Format(@"DSP SYNCP:{0} SYMCM:{1} FCH_OK:{2} FCH_ERR:{3} DATA_OK:{4} DATA_ERR:{5} TX_DAT:{6} TRX_SET_OK:{7} TRX_SET_ERR:{8} TX_PREPROC_OK:{9} TX_PREPROC_ERR:{10} TX_START_OF_PACKT:{11} TX_START_OF_FCH:{12} TX_END_OF_FCH:{13} TX_END_OF_PACKT:{14}",((int)payload[0][0]).ToString("X4"), ((int)payload[0][1]).ToString("X4"), ((int)payload[0][2]).ToString("X4"), ((int)payload[0][3]).ToString("X4"), ((int)payload[0][4]).ToString("X4"), ((int)payload[0][5]).ToString("X4"), ((int)payload[0][6]).ToString("X4"), ((int)payload[0][7]).ToString("X4"), ((int)payload[0][8]).ToString("X4"), ((int)payload[0][9]).ToString("X4"), ((int)payload[0][10]).ToString("X4"), ((int)payload[0][11]).ToString("X4"), ((int)payload[0][12]).ToString("X4"), ((int)payload[0][13]).ToString("X4"), ((int)payload[0][14]).ToString("X4"));
                returnV[1] = string.Format(@"MCU SYNCP:{0} SYMCM:{1} FCH_OK:{2} FCH_ERR:{3} DATA_OK:{4} DATA_ERR:{5} TX_DAT:{6} TRX_SET_OK:{7} TRX_SET_ERR:{8} TX_PREPROC_OK:{9} TX_PREPROC_ERR:{10} TX_START_OF_PACKT:{11} TX_START_OF_FCH:{12} TX_END_OF_FCH:{13} TX_END_OF_PACKT:{14}",((int)payload[1][0]).ToString("X4"), ((int)payload[1][1]).ToString("X4"), ((int)payload[1][2]).ToString("X4"), ((int)payload[1][3]).ToString("X4"), ((int)payload[1][4]).ToString("X4"), ((int)payload[1][5]).ToString("X4"), ((int)payload[1][6]).ToString("X4"), ((int)payload[1][7]).ToString("X4"), ((int)payload[1][8]).ToString("X4"), ((int)payload[1][9]).ToString("X4"), ((int)payload[1][10]).ToString("X4"), ((int)payload[1][11]).ToString("X4"), ((int)payload[1][12]).ToString("X4"), ((int)payload[1][13]).ToString("X4"), ((int)payload[1][14]).ToString("X4"));
                if ((payload[2] != null))
                {
                    byte[] extraData = new byte[payload[2].Length];
                    for (int i = 0; i < extraData.Length; ++i)
                    {
                        extraData[i] = (byte)payload[2][i];
                    }
                    returnV[2] = UsefullFuncClass.ByteArrayToHexString(extraData, 0, 0, true);
                }

                return returnV;
            }

            public byte[] Data
            {
                get { return data; }
            }
        }

        /// <summary>
        /// Decodes a UID reply at fixed offsets: version at 2–3, a status byte at 4, chip model at
        /// 21 and HGID at 22–23. The chip ID is taken from the 32 bytes starting at offset 5.
        /// Optional fields at 37, 38, 39 and 40–43 are read only when the input is long enough.
        /// </summary>
        public class UIDClass
        {
            public enum GDWSTANDARD
            {
                S_09 = 1,
                S_13 = 2,
                S_0913 = 3,
                Unknown = 4
            }

            public enum VEDORCODE
            {
                Sanxing = 1,
                Kelu = 2,
                Huilian = 3,
                Huawei = 4,
                Pixi = 5
            }

            /// <summary>
            /// 芯片型号
            /// </summary>
            public enum CHIPModel
            {
                Gazelle = 1,
                Etna = 3,
                Glory = 6,
                HT861X = 5,
                HT861X_C=7,
                Unknown = 238
            }

            public enum PCBTYPE
            {
                DX = 1,
                SX = 2,
                JZQ = 3,
                EC = 4,
                Bring_Up = 5,
                Unknown = 6
            }

            /// <summary>
            /// 代码类型
            /// </summary>
            public enum CODETYPE
            {
                JZQ_09 = 1,
                CKQ = 2,
                ZNB = 3,
                CJQ_I = 4,
                CJQ_II = 5,
                MNB = 6,
                JKQ = 7,
                GXQ = 8,
                JZQ_09_M = 9,
                JZQ_09_S =10,
                JZQ_13=11,
                JZQ_13_M=12,
                JZQ_13_S=13,
                CJQ_II_WL=14,
                ZNB_WL=15,
                Bootloader=16,
                Unknown = 17
            }

            /// <summary>
            /// 协议初始化成功后返回的协议类型字符串的枚举
            /// </summary>
            public enum DLL_Type
            {
                HT4 = 0x00,
                GDW = 0x01,
                NDW = 0x02,
                HS1 = 0x03
            }

            public const int topicWord = 0x2002;
            public const byte value = 0x00;

            /// <summary>
            /// 0xEEEE marks a size code that the status bits did not map to a known size; ToString
            /// prints it as an error instead of a size.
            /// </summary>
            private int sizeOfSRAM;
            private int sizeOfEEPROM;
            private byte pcbVer;
            private byte schVer; 
            private bool isSRAMOK;
            private bool isPhaseA_ZCTOK;
            private bool isPhaseB_ZCTOK;
            private bool isPhaseC_ZCTOK;
            private bool is_ZCTOK; //主模块过零OK，适配三相独立的收发模式
            private bool isNPLC;
            private bool isBPLC;
            private bool isWireless;
            private bool isJZQ_M;
            private bool isSpecialCodeNum;
            private bool isEEPROM;
            private bool isError;

            private string chipID;
            private string hgID;
            private string version;

            private CHIPModel chipModel;
            private PCBTYPE pcb;
            private string specialCodeNum;
            private CODETYPE codeType;
            private GDWSTANDARD standrad;
            private DLL_Type dllType;

            #region property
            public int SizeOfSRAM
            {
                get { return sizeOfSRAM; }
                set { sizeOfSRAM = value; }
            }

            public int SizeOfEEPROM
            {
                get { return sizeOfEEPROM; }
                set { sizeOfEEPROM = value; }
            }

            public byte PcbVer
            {
                get { return pcbVer; }
                set { pcbVer = value; }
            }

            public byte SchVer
            {
                get { return schVer; }
                set { schVer = value; }
            }

            public bool IsSRAMOK
            {
                get { return isSRAMOK; }
                set { isSRAMOK = value; }
            }

            /// <summary>
            /// A相过零OK
            /// </summary>
            public bool IsPhaseA_ZCTOK
            {
                get { return isPhaseA_ZCTOK; }
            }

            /// <summary>
            /// B相过零OK
            /// </summary>
            public bool IsPhaseB_ZCTOK
            {
                get { return isPhaseB_ZCTOK; }
            }

            /// <summary>
            /// C相过零OK
            /// </summary>
            public bool IsPhaseC_ZCTOK
            {
                get { return isPhaseC_ZCTOK; }
            }

            public bool Is_ZCTOK
            {
                get { return is_ZCTOK; }
            }

            public bool IsNPLC
            {
                get { return isNPLC; }
                set { isNPLC = value; }
            }

            public bool IsBPLC
            {
                get { return isBPLC; }
                set { isBPLC = value; }
            }

            public bool IsWireless
            {
                get { return isWireless; }
                set { isWireless = value; }
            }

            public bool IsJZQ_M
            {
                get { return isJZQ_M; }
                set { isJZQ_M = value; }
            }

            public bool IsSpecialCodeNum
            {
                get { return isSpecialCodeNum; }
                set { isSpecialCodeNum = value; }
            }

            public bool IsEEPROM
            {
                get { return isEEPROM; }
                set { isEEPROM = value; }
            }

            public bool IsError
            {
                get { return isError; }
                set { isError = value; }
            }

            /// <summary>
            /// 芯片唯一序列号
            /// </summary>
            public string ChipID
            {
                get { return chipID; }
                set { chipID = value; }
            }

            /// <summary>
            /// HGID
            /// </summary>
            public string HgID
            {
                get { return hgID; }
                set { hgID = value; }
            }

            /// <summary>
            /// 软件版本号
            /// </summary>
            public string Version
            {
                get { return version; }
                set { version = value; }
            }

            /// <summary>
            /// 芯片型号
            /// </summary>
            public CHIPModel ChipModel
            {
                get { return chipModel; }
                set { chipModel = value; }
            }

            /// <summary>
            /// 板子类型 DX,SX,JZQ
            /// </summary>
            public PCBTYPE Pcb
            {
                get { return pcb; }
                set { pcb = value; }
            }

            /// <summary>
            /// 特征码
            /// </summary>
            public string SpecialCodeNum
            {
                get { return specialCodeNum; }
            }

            /// <summary>
            /// 代码类型
            /// </summary>
            public CODETYPE CodeType
            {
                get { return codeType; }
            }

            public GDWSTANDARD Standrad
            {
                get { return standrad; }
            }

            public DLL_Type DllType
            {
                get { return dllType; }
            }
            #endregion property

            private byte[] data;
            public byte[] Data { get { return data; } }

            public UIDClass(byte[] _data)
            {
                // Example of the dotted form: 12 05 gives 1.2.05. Example of the other form: A3 29
                // gives the base year in the code plus 2, then 03, 05 and _01, taken from bits
                // 4–5, the low nibble, the top five bits and the low three bits.
                int i = 2;
                //固件的版本号，为2字节。
                //小于0xA0时按 X.Y.Z 输出，X主版本，Y次版本，Z升级版本号；否则按日期格式输出。
                if (_data[i]<0xA0)
                    version = string.Format("{0}.{1}.{2}",_data[i].ToString("X2")[0],_data[i].ToString("X2")[1],_data[i+1].ToString("X2"));
                else
                    version = string.Format("{0}{1}{2}_{3}", (2015 + ((_data[i] >> 4) & 0x03)).ToString(), (_data[i] & 0x0F).ToString().PadLeft(2, '0'), (_data[i + 1] >> 3).ToString().PadLeft(2, '0'), (_data[i + 1] & 0x07).ToString().PadLeft(2, '0'));

                
                // Index 4 holds both the SRAM bits read here and the zero-crossing bits that are
                // read later through j.
                i += 2;
                //芯片SRAM的状态与大小

                isSRAMOK = ((_data[i] & 0x10) == 0x10);
                // With bit 4 set, a size also needs bit 3, and bits 5–7 then map 0x20 to 64 and
                // 0x40 to 128, with anything else giving 0xEEEE. Example: 0x38 gives 64 and 0x30
                // gives 0xEEEE. A clear bit 4 leaves the size at 0.
                if (isSRAMOK == true)
                {
                    if (((_data[i] & 0x18) == 0x18))
                    {
                        switch (_data[i] & 0xE0)
                        {
                            case 0x20:
                                sizeOfSRAM = 64;
                                break;
                            case 0x40:
                                sizeOfSRAM = 128;
                                break;
                            default:
                                sizeOfSRAM = 0xEEEE;
                                break;
                        }
                    }else {
                        sizeOfSRAM = 0xEEEE;
                    }
                }
                else
                {
                    isSRAMOK = false;
                }

                // j keeps the status index for the phase checks. The sixteen bytes after it are
                // skipped here and appear only inside the chip ID.
                int j = i;
                i++;
                i += 16;

                //芯片类型的枚举码
                try
                {
                    // The chip model is the byte at index 21, cast straight to CHIPModel.
                    chipModel = (CHIPModel)_data[i];
                }
                catch
                {
                    chipModel = CHIPModel.Unknown;
                }

                //剩余为2个字段打印为4个数的16进制字符串，HGID（HGID值为0，则该HGID概念不存在）
                i++;
                // HGID is big-endian from indices 22–23 and packs four fields: bits 12–15 the PCB
                // type, 6–11 the schematic version, 3–5 the PCB version and 0–2 the standard.
                // Example: 0x1049 gives PCB 1 (DX), schematic 1, PCB version 1 and standard 1
                // (S_09).
                int _t = _data[i];
                _t <<= 8;
                i++;
                _t += _data[i];
                hgID = _t.ToString("X4");
 
                //pcb板类型
                try
                {
                    pcb = (PCBTYPE)((_t & 0xF000) >> 12);
                }
                catch
                {
                    pcb = PCBTYPE.Unknown;
                }

                //固件标准
                try
                {
                    // Only 1–3 name a standard; every other value prints as unknown in ToString.
                    standrad = (GDWSTANDARD)(_t & 0x0007);
                }
                catch
                {
                    standrad = GDWSTANDARD.Unknown;
                }

                //pcb版本号
                pcbVer = (byte)((_t & 0x0038) >> 3);

                //原理图版本号
                schVer = (byte)((_t & 0x0FC0) >> 6);

                // The chip ID is the hex of the bytes at offsets 5–36, so an input shorter than 37
                // bytes throws here.
                StringBuilder sb = new StringBuilder();
                for (int k = 0; k < 32; ++k)
                {
                    sb.Append(_data[5 + k].ToString("X2"));
                }
                chipID = sb.ToString();

                // Moves from index 23 to 37, the first optional field.
                i += 14;

                //codeType
                if(_data.Length>37)
                {
                    // The code type must be read before the phase bits, because isJZQ_M, set from
                    // it, decides which status bits stand for phase A and phase C.
                    try
                    {
                        codeType = (CODETYPE)(_data[i]);
                    }
                    catch
                    {
                        codeType = CODETYPE.Unknown;
                    }

                    if(codeType==CODETYPE.JZQ_13_M||codeType==CODETYPE.JZQ_09_M)
                    {
                        isJZQ_M = true;
                    }
                    i++;
                }

                // For the two _M code types phase A is bit 0 and phase C is bit 2; for all other
                // code types it is the other way round. Phase B is bit 1 in both cases.
                int _p = 0, _k = 0;
                if (isJZQ_M)
                {
                    _p = 1;
                    _k = 4;
                }
                else
                {
                    _p = 4;
                    _k = 1;
                }
                
                if((_data[j] & _p) == _p)
                {
                    isPhaseA_ZCTOK = true;
                }else{
                    isPhaseA_ZCTOK = false;
                }

                if((_data[j] & _k) == _k)
                {
                    isPhaseC_ZCTOK = true;
                }else{
                    isPhaseC_ZCTOK = false;
                }

                if((_data[j] & 0x02) == 0x02)
                {
                    isPhaseB_ZCTOK = true;
                }else{
                    isPhaseB_ZCTOK = false;
                }

                // _M boards need A and B both set. Other boards need C set and B clear. Example:
                // status 0x15 on a non-_M board gives A and C set and B clear, so Is_ZCTOK is
                // true.
                if(IsJZQ_M)
                {
                    if (isPhaseA_ZCTOK && isPhaseB_ZCTOK)
                    {
                        is_ZCTOK = true;
                    }
                    else
                    {
                        is_ZCTOK = false;
                    }
                }
                else
                {
                    if (isPhaseC_ZCTOK && !isPhaseB_ZCTOK)
                    {
                        is_ZCTOK = true;
                    }
                    else
                    {
                        is_ZCTOK = false;
                    }
                }

                // Index 38: bit 0 is narrowband PLC, bit 1 wireless and bit 2 broadband PLC.
                if(_data.Length>38)
                {
                    if ((_data[i] & 0x01) == 0x01)
                        isNPLC = true;
                    else
                        isNPLC = false;

                    if ((_data[i] & 0x02) == 0x02)
                        isWireless = true;
                    else
                        isWireless = false;

                    if ((_data[i] & 0x04) == 0x04)
                        isBPLC = true;
                    else
                        isBPLC = false;
                    i++;
                }

                // Index 39: bit 0 marks an EEPROM, and bits 2–4 map 0x04 to 64 and 0x08 to 128,
                // with anything else giving 0xEEEE. Example: 0x09 gives an EEPROM of size 128.
                if (_data.Length > 39)
                {
                    if ((_data[i] & 0x01) == 0x01)
                    {
                        isEEPROM = true;
                        switch(_data[i]&0x1C)
                        {
                            case 0x04:
                                sizeOfEEPROM = 64;
                                break;
                            case 0x08:
                                sizeOfEEPROM = 128;
                                break;
                            default:
                                sizeOfEEPROM = 0xEEEE;
                                break;
                        }
                    }
                    else
                        isEEPROM = false;
                    i++;
                }

                // Bytes 40–43 form a big-endian 32-bit value printed as eight hex digits, read
                // only when the input has at least 44 bytes. Example: 12 34 56 78 gives 12345678.
                if(_data.Length>43)
                {
                    isSpecialCodeNum = true;
                    uint _m = _data[i];
                    _m <<= 8;
                    i++;
                    _m += _data[i];
                    _m <<= 8;
                    i++;
                    _m += _data[i];
                    _m <<= 8;
                    i++;
                    _m +=_data[i];
                    i++;                    
                    specialCodeNum = _m.ToString("X8");
                }

                // Data keeps the whole input, name bytes included, and it is printed as the first
                // row.
                data = _data;
            }

            /// <summary>
            /// Rows follow a fixed order. The special-code row appears only when that field was
            /// read, the SRAM row only for the four concentrator code types, and the carrier row
            /// only when one of its three flags is set.
            /// </summary>
            public List<string[]> ToString()
            {
                List<string[]> sb = new List<string[]>();

                string[] returnV = new string[3];
                returnV[0] = "UID";
                returnV[1] = ByteArrayToString(data);
                returnV[2] = string.Empty;

                sb.Add(returnV);

                // 关键字 
                returnV = new string[3];
                returnV[0] = "关键字";
                returnV[1] = "0x" + topicWord.ToString("X4");
                returnV[2] = string.Empty;

                sb.Add(returnV);

                //芯片类型
                returnV = new string[3];
                returnV[0] = "芯片类型";
                returnV[1] =chipModel.ToString()+" | "+((int)chipModel).ToString("X2");
                returnV[2] = "载波芯片类型";
                sb.Add(returnV);

                //id
                returnV = new string[3];
                returnV[0] = "芯片序列号";
                returnV[1] = chipID;
                returnV[2] = "ID";
                sb.Add(returnV);


                //软件版本号
                returnV = new string[3];
                returnV[0] = "软件版本";
                returnV[1] = version;
                returnV[2] = "Software Version";
                sb.Add(returnV);


                //特征码与HGID
                returnV = new string[3];
                if(isSpecialCodeNum)
                {
                    returnV[0] = "特征码";
                    returnV[1] = specialCodeNum;
                    returnV[2] = "fcb文件的唯一标识符";
                    sb.Add(returnV);

                    returnV = new string[3];
                }
                returnV[0] = "HGID";
                returnV[1] = hgID;
                returnV[2] = "硬件型号";
                sb.Add(returnV);

                returnV = new string[3];

                returnV[0] = "过零功能";

                // Per-phase detail is shown only for _M boards; other boards print just the
                // abnormal text.
                if(is_ZCTOK)
                {
                    returnV[1] = "正常";
                }else{
                    if (isJZQ_M)
                    {
                        returnV[1] = string.Format("异常 | A相：{0}; B相：{1}; C相：{2}", isPhaseA_ZCTOK, isPhaseB_ZCTOK, isPhaseC_ZCTOK);
                    }else{
                        returnV[1] = "异常";
                    }
                }
                returnV[2] = "三相独立收发左模块只判断A相芯片和B相芯片。";

                sb.Add(returnV);

                returnV = new string[3];

                //集中器
                if (codeType == CODETYPE.JZQ_09_M || codeType == CODETYPE.JZQ_09 || 
                    codeType == CODETYPE.JZQ_13 || codeType == CODETYPE.JZQ_13_M)
                {
                    returnV[0] = "SRAM";
                    if (isSRAMOK)
                    {
                        if (sizeOfSRAM != 0xEEEE)
                            returnV[1] = string.Format("Size = {0}k", sizeOfSRAM);
                        else
                            returnV[1] = "异常";
                    }
                    else
                        returnV[1] = "N/A";
                    returnV[2] = "目前仅集中器左模块有SRAM";
                    sb.Add(returnV);

                    returnV = new string[3];
                }

                returnV[0] = "EEPROM";
                if (isEEPROM)
                    returnV[1] = string.Format("Size = {0}k", sizeOfEEPROM);
                else
                    returnV[1] = "不存在";
                returnV[2] = "";
                sb.Add(returnV);

                returnV = new string[3];
                returnV[0] = "codeType";
                returnV[1] = codeType.ToString()+" | "+((int)codeType).ToString("X2");
                returnV[2] = "";
                sb.Add(returnV);

                returnV = new string[3];
                returnV[0] = "PCB板类型";

                switch (pcb)
                {
                    case PCBTYPE.DX:
                        returnV[1] = "单相模块（DX）";
                        break;
                    case PCBTYPE.SX:
                        returnV[1] = "三相模块（SX）";
                        break;
                    case PCBTYPE.JZQ:
                        returnV[1] = "集中器左模块（DX）";
                        break;
                    case PCBTYPE.EC:
                        returnV[1] = "II型采集器（EC）";
                        break;
                    case PCBTYPE.Bring_Up:
                        returnV[1] = "Bring-Up板";
                        break;
                    case PCBTYPE.Unknown:
                        returnV[1] = "未知";
                        break;
                    default:
                        returnV[1] = "未知";
                        break;
                }
                // The PCB type number is appended as two hex digits directly after the label, with
                // no separator.
                returnV[1] += ((int)pcb).ToString("X2");
                returnV[2] = "";
                sb.Add(returnV);

                returnV = new string[3];
                if(isNPLC||isBPLC||isWireless)
                {
                    returnV[0] = "载波类型";
                    returnV[1] = string.Format("窄带PLC：{0}；宽带PLC：{1}；无线：{2}",isNPLC?"OK":"N/A",isBPLC?"OK":"N/A",isWireless?"OK":"N/A");
                    returnV[2] = "PLC和无线有可能同时存在。";
                    sb.Add(returnV);

                    returnV = new string[3];
                }

                returnV[0] = "国网标准";

                switch (standrad)
                {
                    case GDWSTANDARD.S_09:
                        returnV[1] = "09 标准";
                        break;
                    case GDWSTANDARD.S_13:
                        returnV[1] = "13 标准";
                        break;
                    case GDWSTANDARD.S_0913:
                        returnV[1] = "09/13 兼容标准";
                        break;
                    case GDWSTANDARD.Unknown:
                        returnV[1] = "未知";
                        break;
                    default:
                        returnV[1] = "未知";
                        break;
                }
                returnV[2] = "";
                sb.Add(returnV);

                returnV = new string[3];
                returnV[0] = "PCB版本号";
                             
                returnV[1] = pcbVer.ToString();
                returnV[2] = "";
                sb.Add(returnV);

                returnV = new string[3];
                returnV[0] = "原理图版本号";

                returnV[1] = schVer.ToString();
                returnV[2] = "";
                sb.Add(returnV);

                return sb;
            }
        }
        /// <summary>
        /// Builds a value for the 0x2001 item. Byte 0 is phase OR channel (PH_B with WLOnly gives
        /// 0x13), byte 1 is the time, and byte 2 is the level only when _lvl is not 0xFF. 0xFF
        /// therefore means "no level" and cannot itself be sent as a level.
        /// </summary>
        public class ContinueSend   //0x2001
        {
            public enum PH
            {
                PH_A = 0x00,
                PH_B = 0x10,
                PH_C = 0x20,
                PH_ABC = 0x60
            }

            public enum CH
            {
                PLCOnly = 0x00,
                PAOnly = 0x01,
                WLOnly = 0x03
            }

            public const int topicWord = 0x2001;
            public const byte ON = 0xFF;
            public const byte OFF = 0x00;
            public const byte defaultLVL = 0x0F;

            private byte[] data;

            public ContinueSend(PH _ph,CH _ch,byte _time=0xFF,byte _lvl=0xFF)
            {
                if (_lvl != 0xFF)
                {
                    data = new byte[3];
                    data[2] = _lvl;
                }
                else
                {
                    data = new byte[2];
                }

                data[0] = (byte)((int)_ph | (int)_ch);
                data[1] = _time;
            }

            public byte[] Data
            {
                get { return data; }
            }
        }

        /// <summary>
        /// Each of these structs pairs a two-byte item code, matching a PIB_Name member, with the
        /// value bytes that go into the PIB after it.
        /// </summary>
        public struct  Channel_8580 //0x4236 16950
        {
            public const int topicWord = 0x4236;
            public const byte ch0 = 0x01;
            public const byte ch1 = 0x02;
            public const byte ch01 = 0x03;
        }

        public struct AutoModEN //0x4220 16928
        {
            public const int topicWord = 0x4220;
            public const byte on = 0x01;
            public const byte off = 0x00;
        }

        public struct VCC_DET   //0x4234
        {
            public const int topicWord = 0x4234;
            public const byte on = 0x01;
            public const byte off = 0x00;
        }

        //0x4213 16915
        public struct AnalogGain
        {
            public const int topicWord = 0x4213;
            public const byte lvl_0 = 0x00;
            public const byte lvl_1 = 0x01;
            public const byte lvl_2 = 0x02;
            public const byte lvl_3 = 0x03;
            public const byte lvl_4 = 0x04;
            public const byte lvl_5 = 0x05;
            public const byte lvl_6 = 0x06;
            public const byte lvl_7 = 0x07;
        }

        //0x4214 16916
        public struct Arq
        {
            /// <summary>
            /// Only the code is a constant here; the repeat count is an ordinary field that callers
            /// fill.
            /// </summary>
            public const int topicWord = 0x4214;
            public byte times;
        }

        //0x4218  16920
        public struct Modulation
        {
            /// <summary>
            /// PIB.ToString compares the received byte against these three constants to pick the
            /// modulation label.
            /// </summary>
            public const int topicWord = 0x4218;
            public const byte dBPSK = 0x00;
            public const byte dQPSK = 0x01;
            public const byte d8PSK = 0x02;
        }

        //0x4238 16952
        public struct DigitalGain
        {
            public const int topicWord = 0x4238;
            public const byte lvl_0 = 0x00;
            public const byte lvl_1 = 0x01;
            public const byte lvl_2 = 0x02;
            public const byte lvl_3 = 0x03;
        }

        //0x423B 16955
        public struct ChipSelectOfJZQ_M
        {
            public const int topicWord = 0x423B;
            public const byte chip1 = 0x01;
            public const byte chip2 = 0x02;
            public const byte chip3 = 0x03;
            public const byte auto = 0x00;
        }

        //0xA001   40961
        public struct InfraredEN
        {
            public const int topicWord = 0xA001;
            public const byte on = 0x01;
            public const byte off = 0x00;
        }

        //0x423C 16956
        public struct CarrierSelect
        {
            public const int topicWord = 0x423C;
            public const byte auto = 0x00;
            public const byte plc_CH1 = 0x01;
            public const byte plc_CH2 = 0x02;
            public const byte wl = 0x03;
        }

        //0x620E  25102
        public struct RouteType
        {
            public const int topicWord = 0x620E;
            public const byte broadcast = 0x01;
            public const byte singlecast = 0x00;
        }

        //0x6204  25092
        public struct RRC
        {
            public const int topicWord = 0x6204;
            public const byte on = 0x01;
            public const byte off = 0x00;
        }

        //0x4010 16400
        public struct DevMode
        {
            /// <summary>
            /// PIB.ToString prints 0 with the first device label and any other byte with the
            /// second.
            /// </summary>
            public const int topicWord = 0x4010;
            public const byte jkq1 = 0x01;
            public const byte ckq = 0x00;
            public const byte jkq3 = 0x03;
        }

        //0x4235 16949
        public struct RC
        {
            public const int topicWord = 0x4235;
            public const byte rc1 = 0x00;
            public const byte rc2 = 0x01;
            public const byte rc4 = 0x02;
            public const byte rc8 = 0x03;
        }

        /// <summary>
        /// Two-byte item codes. GetPayload writes them high byte first and PIB.SetData reads them
        /// back the same way. unknown (0xFFFF) is also the value GetPayload treats as "no name",
        /// leaving the code bytes out.
        /// </summary>
        public enum PIB_Name
        {
            analogGain = 0x4213, //AG
            arq = 0x4214,    //ARQ
            autoModEn = 0x4220,
            carrierSelect = 0x423C,
            channel_HT8580 = 0x4236,
            chipSelect = 0x423B,
            continueTx = 0x2001,
            captureBoard = 0x2016,
            DeviceMode = 0x4010,
            digitalGain = 0x4238,
            infraredEn = 0xA001,
            modulation = 0x4218,    //MODE
            phyInfo = 0x2004,
            routeType = 0x620E,
            rrc = 0x6204,    //RRC
            UID = 0x2002,   //UID
            vcc_Det = 0x4234,
            rc = 0x4235,    //RC

            RegistryMeterInfo = 0x4160,     //获取注册表信息
            RegistryMeterNumbers = 0x4159,  //获取注册表数量
            TxBCN = 0x2018, //广播信标帧开关
            tmi = 0xA303,   //S_TMI
            PhySet = 0x2008,        //物理层参数设置
            Product = 0x20F0,       //量产产测
            ClearCouter = 0x201A,   //清空统计信息
            txLevel = 0x2005,
            sfoInfo = 0x2014,
            unknown = 0xFFFF
        }

        /// <summary>
        /// Holds only the code. PIB.SetData has no case for TxBCN, so received values follow its
        /// default byte handling.
        /// </summary>
        public struct SendBCN
        {
            public const int topicWord = 0x2018;
        }

        public struct MeterNumbersOfRegistry    //0x4159
        {
            public const int topicWord = 0x4159;
            public int numbers;
        }
        /// <summary>
        /// Parses the 0x4160 value into an entry count and one record per entry. Data keeps the
        /// whole input, and ToString prints the raw bytes, the count and each entry's rows in
        /// order.
        /// </summary>
        public struct MeterInfoOfRegistry
        {
            public struct commentOfMeter
            {
                private byte[] data;
                public byte[] address;
                public byte role;   // 4bit
                public int tEI;     //12bit TEI
                public byte level;  //4bit
                public int pcoTEI; //12bit
                public byte deviceType; //Device type
                public int index;

                /// <summary>
                /// Entry layout: six address bytes passed through
                /// UsefullFuncClass.LittleEndianBigEndianExchange, then a little-endian word split
                /// into a 4-bit role and a 12-bit TEI. After that come one device-type byte and a
                /// second word split into a 4-bit level and a 12-bit PCO TEI. Each entry needs at
                /// least 11 bytes.
                /// </summary>
                public commentOfMeter(byte[] _data,int _index)
                {
                    int i = 0;
                    index = _index;

                    data = _data;//DATA
                    address = new byte[6];
                    for (int j = 0; j < address.Length; ++j)
                    {
                        address[j] = _data[i + j];
                    }
                    address = UsefullFuncClass.LittleEndianBigEndianExchange(address);
                    i += address.Length;
                    int tu16;
                    tu16 = (_data[i + 1] << 8) + _data[i];
                    // The top four bits of the word are the role and the low twelve the TEI.
                    // Example: bytes 01 30 give 0x3001, role 3 and TEI 1.
                    role = (byte)(tu16 >> 12);
                    tEI = tu16 & 0xfff;
                    i += 2;
                    deviceType = _data[i];
                    i++;
                    tu16 = (_data[i + 1] << 8) + _data[i];
                    level = (byte)(tu16 >> 12);
                    pcoTEI = tu16 & 0xfff;
                }

                public byte[] Data
                {
                    get { return data; }
                }

                /// <summary>
                /// index is 1-based, supplied by the parent loop, and labels the separator row
                /// before each entry.
                /// </summary>
                public List<string[]> ToString()
                {
                    List<string[]> returnV = new List<string[]>();
                    string[] t = new string[3];
                    
                    t[0] =string.Empty;
                    t[1] =string.Empty.PadLeft(15, '-')+"meter "+index.ToString()+ string.Empty.PadRight(15, '-');
                    t[2]="";
                    returnV.Add(t);

                    t = new string[3];
                    t[0]="DATA";
                    t[1]=UsefullFuncClass.ByteArrayToHexString(data, 0, 0, true);
                    t[2]="本字段所有字节";
                    returnV.Add(t);

                    t = new string[3];
                    t[0]="mac地址";
                    t[1]=UsefullFuncClass.ByteArrayToHexString(address, 0, 0, true);
                    t[2]="目前为6字节";
                    returnV.Add(t);


                    t = new string[3];
                    t[0]="角色";
                    t[1]=role.ToString("X1");
                    t[2]="4bit";
                    returnV.Add(t);

                    t = new string[3];
                    t[0] = "TEI";
                    t[1] = tEI.ToString("X3");
                    t[2] = "12bit";
                    returnV.Add(t);

                    t = new string[3];
                    t[0] = "设备类型";
                    t[1] = deviceType.ToString("X2");
                    t[2] = "";
                    returnV.Add(t);

                    t = new string[3];
                    t[0] = "层级";
                    t[1] = level.ToString("X1");
                    t[2] = "4bit";
                    returnV.Add(t);

                    t = new string[3];
                    t[0] = "PCO TEI";
                    t[1] = pcoTEI.ToString("X3");
                    t[2] = "12bit";
                    returnV.Add(t);

                    return returnV;
                }
            }
            /// <summary>
            /// 0x4160_注册表信息.
            /// </summary>
            public const int topicWord = 0x4160;
            public byte numbers;
            private byte[] data;
            public byte[] Data { get { return data; } }
            public commentOfMeter[] meterList;
            public MeterInfoOfRegistry(byte[] _data)
            {
                int i = 2;
                data = _data;
                // The entry count is the byte at index 2, and the entries start at index 3.
                numbers = _data[i];
                i++;
                meterList = new commentOfMeter[numbers];
                byte[] tu8;
                for (int j = 0; j < meterList.Length; ++j)
                {
                    // The bytes after the count are split evenly, with integer division. Example:
                    // 25 bytes and count 2 give two 11-byte entries. A count of 0 skips the loop,
                    // so no division by zero takes place.
                    tu8 = new byte[(_data.Length - 3) / numbers];
                    for (int m = 0; m < tu8.Length; ++m)
                    {
                        tu8[m] = _data[i];
                        i++;
                    }
                    meterList[j] = new commentOfMeter(tu8,j+1);
                }
            }

            public List<string[]> ToString()
            {
                List<string[]> returnV = new List<string[]>();
                string[] t = new string[3];
                t[0] = "注册表信息";
                t[1] = UsefullFuncClass.ByteArrayToHexString(data, 0, 0, true);
                t[2] = "本字段所有字节";
                returnV.Add(t);

                t = new string[3];
                t[0] = "注册表数量";
                t[1]=numbers.ToString();
                t[2]="";
                returnV.Add(t);

                foreach (commentOfMeter meter in meterList)
                {
                    returnV.AddRange(meter.ToString());
                }

                return returnV;
            }
        }


        //7E  0x2004
        public class PhyInfo
        {
            /// <summary>
            /// 0x2004.
            /// </summary>
            public const int topicWord = 0x2004;

            /// <summary>
            /// Holds only the bytes consumed from index 2 onward, or null when the input ran short.
            /// </summary>
            private byte[] data;
            private StandardVer sVer;

            /// <summary>
            /// SNR.
            /// </summary>
            public sbyte snr;
            /// <summary>
            /// RSSI.
            /// </summary>
            public byte rssi;
            /// <summary>
            /// TMI.
            /// </summary>
            public byte tmi;
            public byte tmi_EXT;
            /// <summary>
            /// SFO 2字节.
            /// </summary>
            public ushort sfo;
            public ushort syncp;
            public ushort syncm;
            public ushort fchRight;
            public ushort fchError;
            public ushort payloadRight;
            public ushort payloadError;

            public byte[] Data
            {
                get { return data; }
            }

            /// <summary>
            /// Two layouts. V01 replies under 29 bytes hold RSSI at 2 and SNR at 3. Otherwise byte
            /// 2 is skipped, and byte 3 splits into TMI (low nibble) and TMI_EXT (high nibble).
            /// Byte 4 gives the SNR, byte 5 the RSSI, and seven little-endian counters fill indices
            /// 6–19.
            /// </summary>
            public PhyInfo(byte[] _data, StandardVer _sVer)
            {
                int i = 2;
                sVer = _sVer;
                int j =i;
                try
                {
                    //V01 不完整的应答包
                    if (_sVer == StandardVer.V01 && _data.Length < 29)
                    {
                        rssi = _data[i];
                        i++;
                        // The short V01 form halves the raw byte, so the SNR ranges from 0 to 127.
                        snr = (sbyte)(_data[i]>>1);
                        i++;
                    }
                    else
                    {
                        i++;
                        tmi = (byte)(_data[i] & 0x0F);
                        tmi_EXT = (byte)(_data[i] >> 4);
                        i++;
                        // The subtraction happens in int, so small bytes go negative before the
                        // arithmetic shift. Example: 0x20 gives 12 and 0x00 gives -4.
                        snr = (sbyte)((_data[i] - 8)>>1);
                        i++;
                        rssi = _data[i];
                        i++;
                        sfo = (ushort)((_data[i + 1] << 8) + _data[i]); i += 2;
                        syncp = (ushort)((_data[i + 1] << 8) + _data[i]); i += 2;
                        syncm= (ushort)((_data[i + 1] << 8) + _data[i]); i += 2;
                        fchRight = (ushort)((_data[i + 1] << 8) + _data[i]); i += 2;
                        fchError = (ushort)((_data[i + 1] << 8) + _data[i]); i += 2;
                        payloadRight = (ushort)((_data[i + 1] << 8) + _data[i]); i += 2;
                        payloadError = (ushort)((_data[i + 1] << 8) + _data[i]); i += 2;
                    }

                    // Data covers indices 2 through i - 1: 2 bytes for the short V01 form and 18
                    // for the full form.
                    data = new byte[i - j];
                    for(int m=0;m<data.Length;++m)
                    {
                        data[m] = _data[j + m];
                    }

                }
                catch
                {
                    // A short input keeps whatever fields were read before the failure and leaves
                    // Data null, which the first row then prints as NULL.
                    data = null;
                }
            }

            public List<string[]> ToString()
            {
                return ToString(sVer);
            }
            /// <summary>
            /// Only V02 adds the TMI, SFO and counter rows, with the counters printed as four hex
            /// digits.
            /// </summary>
            public List<string[]> ToString(StandardVer _sVer)
            {
                List<string[]> returnV = new List<string[]>();
                string[] t = new string[3];
                t[0] = "统计信息";
                t[1] = ByteArrayToString(data);
                t[2] = string.Empty;
                returnV.Add(t);

                t = new string[3];
                t[0] = "RSSI";
                t[1] = rssi.ToString();
                t[2] = string.Empty;
                returnV.Add(t);

                t = new string[3];
                t[0] = "SNR";
                t[1] = snr.ToString();
                t[2] = string.Empty;
                returnV.Add(t);

                if (_sVer == StandardVer.V02)
                {
                    t = new string[3];
                    t[0] = "TMI";
                    t[1] = tmi.ToString("X2");
                    t[2] = "上一帧的TMI模式，当TMI= 0xD时，表示TMI_EXT模式";
                    returnV.Add(t);

                    t = new string[3];
                    t[0] = "TMI_EXT";
                    t[1] = tmi_EXT.ToString("X2");
                    t[2] = "上一帧的TMI模式。";
                    returnV.Add(t);

                    t = new string[3];
                    t[0] = "SFO";
                    t[1] = sfo.ToString("X4");
                    t[2] = "上一帧的SFO。";
                    returnV.Add(t);

                    t = new string[3];
                    t[0] = "SYNCP";
                    t[1] = syncp.ToString("X4");
                    t[2] = "SYNCP同步成功的次数。";
                    returnV.Add(t);

                    t = new string[3];
                    t[0] = "SYNCM";
                    t[1] = syncm.ToString("X4");
                    t[2] = "SYNCM同步成功的次数。";
                    returnV.Add(t);

                    t = new string[3];
                    t[0] = "FCH译码";
                    t[1] = string.Format("成功：{0}；失败：{1}。", fchRight.ToString("X4"), fchError.ToString("X4"));
                    t[2] = "FCH译码成功和失败的次数。";
                    returnV.Add(t);

                    t = new string[3];
                    t[0] = "Payload译码";
                    t[1] = string.Format("成功：{0}；失败：{1}。",payloadRight.ToString("X4"),payloadError.ToString("X4"));
                    t[2] = "Payload译码成功和失败的次数。";
                    returnV.Add(t);
                }

                return returnV;
            }

        }

        /// <summary>
        /// 采数板.
        /// </summary>
        public class CaptureBoard
        {
            /// <summary>
            /// Command codes sent as the first byte of an outgoing value. DataRead is sent as this
            /// byte alone.
            /// </summary>
            public enum ComType
            {
                SetParameter = 0x00,
                StartCapture = 0x01,
                DataRead = 0x02,
                StartTest = 0x03
            }

            public const int topicWord = 0x2016;
            private const byte bitValue = 0x20;
            private byte[] data;


            private ComType comTypeSign;
            private byte trigMode;
            private byte vgaLevel;
            private byte dataLengthWillCapture;
            private byte dataLengthHadCapture; 
            private byte fpgaReadySign;
            private byte rsv;


            public byte[] Data
            {
                get { return data; }
            }

            /// <summary>
            /// 命令码.
            /// </summary>
            public ComType ComTypeSign
            {
                get { return comTypeSign; }
            }

            /// <summary>
            /// 触发条件.
            /// </summary>
            public byte TrigMode
            {
                get { return trigMode; }
            } 

            /// <summary>
            /// vga档位.
            /// </summary>
            public byte VgaLevel
            {
                get { return vgaLevel; }
            } 

            /// <summary>
            /// 最大的数据长度.
            /// </summary>
            public byte DataLengthWillCapture
            {
                get { return dataLengthWillCapture; }
            }

            /// <summary>
            /// 已经采集的数据.
            /// </summary>
            public byte DataLengthHadCapture
            {
                get { return dataLengthHadCapture; }
                set { dataLengthHadCapture = value; }
            }

            /// <summary>
            /// FPGA的状态.
            /// </summary>
            public byte FpgaReadySign
            {
                get { return fpgaReadySign; }
                set { fpgaReadySign = value; }
            }

            public byte Rsv
            {
                get { return rsv; }
            }

            /// <summary>
            /// Parses six bytes from index 2 in the order reserved, trigger, VGA, length to
            /// capture, length captured and FPGA flag; ComTypeSign is not read from received data.
            /// Any failure, including a short input, is rethrown as IndexOutOfRangeException.
            /// </summary>
            internal CaptureBoard(byte[] _data)
            {
                try
                {
                    int i = 2;
                    int j = i;
                    rsv = _data[i];
                    i++;
                    trigMode = _data[i];
                    i++;
                    vgaLevel = _data[i];
                    i++;
                    dataLengthWillCapture = _data[i];
                    i++;
                    dataLengthHadCapture = _data[i];
                    i++;
                    fpgaReadySign = _data[i];
                    i++;
                    data = new byte[i - j];
                    for (int k = 0; k < data.Length; ++k)
                    {
                        data[k] = _data[j + k];
                    }
                }
                catch
                {
                    throw new IndexOutOfRangeException();
                }
            }

            /// <summary>
            /// Outgoing value: DataRead is the single command byte, and every other command is five
            /// bytes in the order command, trigger, VGA, length, reserved.
            /// </summary>
            public CaptureBoard(ComType _comType, byte _dataLength = 0x00, byte _vgaLvl = 0x00, byte _trigMode = 0x01, byte _rsv = 0x00)
            {
                comTypeSign = _comType;
                if (_comType == ComType.DataRead)
                {
                    data = new byte[1];
                    data[0] = (byte)_comType;
                }
                else
                {
                    data = new byte[5];//命令码 采样条件 VGA档位 长度 保留.
                    data[0] = (byte)_comType;
                    data[1] = _trigMode;
                    data[2] = _vgaLvl;
                    data[3] = _dataLength;
                    data[4] = _rsv;

                    trigMode = _trigMode;
                    vgaLevel = _vgaLvl;
                    dataLengthWillCapture = _dataLength;
                }
            }

            public List<string[]> ToString()
            {
                List<string[]> returnV = new List<string[]>();

                string[] t = new string[3];
                t[0] = "CaptureBoard";
                t[1] = ByteArrayToString(data);
                t[2] = @"本字段所有字节";
                returnV.Add(t);

                t = new string[3];
                t[0] = @"触发条件";
                // Trigger 0 means capture at once; any other value means capture after a frame
                // arrives.
                t[1] = (trigMode == 0x00) ? @"立即采数" : @"收到数据帧后再采数";
                t[2] = @"采数板的触发模式";
                returnV.Add(t);

                t = new string[3];
                t[0] = @"VGA档位";
                // Bit 7 selects automatic gain; otherwise the low six bits are the fixed level.
                t[1] = ((vgaLevel & 0x80) == 0x80) ? @"自动增益" : "固定增益：" + (vgaLevel & 0x3F).ToString();
                t[2] = @"VGA增益档位";
                returnV.Add(t);

                t = new string[3];
                t[0] = @"采集总数据大小";
                // The total uses the low nibble as (n * 32) + 32 MB. Example: 0x03 gives 128 MB;
                // the range is 32–512 MB.
                t[1] = ((dataLengthWillCapture & 0x0F) * 32 + 32) + @" MB";
                t[2] = "";
                returnV.Add(t);

                t = new string[3];
                t[0] = @"已采集数据大小";
                // The captured size is count * 32 / 8, which is 4 MB per step. Example: 10 gives
                // 40 MB.
                t[1] = ((dataLengthHadCapture * (32) )/8) + @" MB";
                t[2] = string.Format(@"精度{0}MB，最大{1}MB",4,512);
                returnV.Add(t);

                t = new string[3];
                t[0] = @"FPGA状态";
                t[1] = (fpgaReadySign==0x00) ? @"未准备好" : @"已准备好";
                t[2] = @"";
                returnV.Add(t);

                return returnV;
            }
        }
        
        //7E  0xA303
        public class TMI
        {
            /// <summary>
            /// 0xA303.
            /// </summary>
            public const int topicWord = 0xA303;
            private byte[] data;
            public byte[] Data
            {
                get { return data; }
            }
            private byte mode;
            public byte Mode
            {
                get { return mode; }
            }
            private byte[] toneMap;
            public byte[] ToneMap
            {
                get { return toneMap; }
            }
            private int length;
            /// <summary>
            /// 包的长度
            /// </summary>
            public int Length
            {
                get { return length; }
            }

            /// <summary>
            /// The mode is at index 2. From 7 bytes on, the three tone-map bytes at 3–5 go through
            /// UsefullFuncClass.LittleEndianBigEndianExchange, and the length is byte 6, plus byte
            /// 7 as the high byte when the input is longer than 7. Example: 10 01 gives 272. Data
            /// keeps the consumed bytes from index 2 onward.
            /// </summary>
            public TMI(byte[] _data)
            {
                data = _data;
                int j = 2;
                int k = j;

                this.mode = _data[j];
                j++;
                if(_data.Length>=7)
                {
                    toneMap = new byte[3];
                    Array.Copy(_data, j, toneMap, 0, toneMap.Length);
                    toneMap = UsefullFuncClass.LittleEndianBigEndianExchange(toneMap);
                    j += toneMap.Length;
                    length = _data[j] + (_data.Length > 7 ? _data[j + 1] << 8 : 0);
                    j += _data.Length > 7 ? 2 : 1;
                }

                data = new byte[j - k];
                for (int i = 0; i < data.Length; ++i)
                {
                    data[i] = _data[k + i];
                }
            }

            /// <summary>
            /// 创建发送数据帧.
            /// </summary>
            /// <param name="_mode"> BPLC-TMI；G3-MODE； </param>
            /// <param name="_toneMap"> 仅G3有TONEMAP字段 </param>
            /// <param name="_length"> 仅G3有帧长字段 65535作为特殊的标志符 表明此参数为默认</param>
            public TMI(byte _mode, byte[] _toneMap = null, int _length = 65535)
            {
                // With a tone map, the value is the mode, the exchanged tone map, then the length.
                // The default 65535 writes only its low byte, 0xFF, while any other length is
                // written as two little-endian bytes. Without a tone map only the mode byte is
                // written.
                if (_toneMap != null)
                {
                    if (_length == 65535)
                    {
                        data = new byte[2 + _toneMap.Length];
                        data[1 + _toneMap.Length] = (byte)_length;
                    }
                    else
                    {
                        data = new byte[3 + _toneMap.Length];
                        data[2 + _toneMap.Length] = (byte)(_length>>8);
                        data[1 + _toneMap.Length] = (byte)_length;
                    }
                    this.mode = _mode;
                    this.toneMap = _toneMap;
                    this.length = _length;

                    byte[] tByteArry = UsefullFuncClass.LittleEndianBigEndianExchange(_toneMap);
                    Array.Copy(tByteArry, 0, data, 1, tByteArry.Length);
                }
                else
                {
                    data = new byte[1];
                }
                data[0] = _mode;
            }

            public List<string[]> ToString()
            {
                List<string[]> returnV = new List<string[]>();
                string[] t = new string[3];
                t[0] = "TMI | 配置FCH部分参数";
                t[1] = ByteArrayToString(data);
                t[2] = @"本字段所有字节";
                returnV.Add(t);

                t = new string[3];
                t[0] = "模式";
                t[1] = mode.ToString("X2") + " | (十六进制)";
                t[2] = @"BPLC：TMI；G3：MODE";
                returnV.Add(t);

                // The tone-map and length rows appear only when a tone map was parsed or given.
                if(toneMap!=null)
                {
                    t = new string[3];
                    t[0] = "TONEMAP";
                    t[1] = UsefullFuncClass.byteToHexStringNoSpace(toneMap);
                    t[2] = "仅G3存在，TONEMAP";
                    returnV.Add(t);

                    t = new string[3];
                    t[0] = "Length";
                    t[1] = length.ToString("X2") + " | (十六进制)";
                    t[2] = "G3: 帧长";
                    returnV.Add(t);
                }
                return returnV;
            }
        }

        public class PhyParamSet    //0x2008
        {
            /// <summary>
            /// 0x2008.
            /// </summary>
            public const int topicWord = 0x2008;
            private byte[] data;
            public byte[] Data
            {
                get { return data; }
            }

            /// <summary>
            /// 表示PHY层FCH个数：1或2.
            /// </summary>
            private byte fchNum;
            public byte FchNum
            {
                get { return fchNum; }
            }

            /// <summary>
            /// 0x00：BAND0 411个子载波，子载波起始序号为20，版本1.3.2.
            /// 0x0：BAND0 241个子载波，子载波起始序号为48，版本1.3.1.
            /// 0x1：BAND1 131个子载波，子载波起始序号为0.
            /// </summary>
            private byte bandType;
            public byte BandType
            {
                get { return bandType; }
            }

            /// <summary>
            /// Standard Mode  0x0：旧国网标准（目前仅 HT4 组网方案在采用） 0x1：中电华瑞/南网标准 0x2：新国网标准.
            /// </summary>
            private byte standmode;
            public byte Standmode
            {
                get { return standmode; }
            }

            /// <summary>
            /// Standard Type  0x0：海思方案 0x1：南网方案 0x2：国网方案 0x3：自适应 0x4：不确定方案，由 B[0]，B[1]，B[2] 来决定。.
            /// </summary>
            private byte standType;
            public byte StandType
            {
                get { return standType; }
            }

            /// <summary>
            /// 0x00：屏蔽 310 - 330kHz 频带载波 0x01：屏蔽 520 - 540kHz 频带载波.
            /// </summary>
            private byte toneMaskEn;
            public byte ToneMaskEn
            {
                get { return toneMaskEn; }
            }

            /// <summary>
            /// TONEMASK 值 【B[0],B[1],B[2]，B[3]，B[4]，B[5]，B[6]，B[7]，B[8]】 *仅 G3 协议支持.
            /// </summary>
            private byte[] toneMaskVal;
            public byte[] ToneMaskVal
            {
                get { return toneMaskVal; }
            }

            /// <summary>
            /// FCH count and band come from the low nibbles of bytes 2 and 3, and the standard mode
            /// and type from bytes 4 and 5. Byte 6 is the tone-mask enable from 7 bytes on. Bytes
            /// 7–15 are the nine-byte mask from 16 bytes on, passed through
            /// UsefullFuncClass.LittleEndianBigEndianExchange.
            /// </summary>
            public PhyParamSet(byte[] _data)
            {
                int i = 2;
                int j = i;

                this.fchNum = (byte)(_data[i] & 0x0F);
                i++;
                this.bandType = (byte)(_data[i] & 0x0F);
                i++;
                this.standmode = _data[i];
                i++;
                this.standType = _data[i];
                i++;
                if (_data.Length>=7)
                {
                    this.toneMaskEn = _data[i];
                    i++;
                }
                if (_data.Length >= 16)
                {
                    toneMaskVal = new byte[9];
                    Array.Copy(_data, i, toneMaskVal, 0, toneMaskVal.Length);
                    toneMaskVal = UsefullFuncClass.LittleEndianBigEndianExchange(toneMaskVal);
                    i += toneMaskVal.Length;
                }

                data = new byte[i - j];
                for (int k = 0; k < data.Length; ++k)
                {
                    data[k] = _data[j + k];
                }
            }

            /// <summary>
            /// Outgoing value: five fixed bytes in constructor order, then the exchanged mask when
            /// one is given.
            /// </summary>
            public PhyParamSet(byte _fchNum, byte _bandType, byte _standMode, byte _standType, byte _toneMaskEn, byte[] _toneMaskVal = null)
            {
                if (_toneMaskVal != null)
                {
                    data = new byte[5 + _toneMaskVal.Length];
                    byte[] tByteArry = UsefullFuncClass.LittleEndianBigEndianExchange(_toneMaskVal);
                    Array.Copy(tByteArry, 0, data, 5, tByteArry.Length);
                }
                else
                {
                    data = new byte[5];
                }
                data[0] = _fchNum;
                data[1] = _bandType;
                data[2] = _standMode;
                data[3] = _standType;
                data[4] = _toneMaskEn;
                this.fchNum = _fchNum;
                this.bandType = _bandType;
                this.standmode = _standMode;
                this.standType = _standType;
                this.toneMaskEn = _toneMaskEn;
                this.toneMaskVal = _toneMaskVal;
            }

            public List<string[]> ToString()
            {
                List<string[]> returnV = new List<string[]>();
                string[] t = new string[3];
                t[0] = "PARAM | 配置物理层参数";
                t[1] = ByteArrayToString(data);
                t[2] = @"本字段所有字节";
                returnV.Add(t);

                t = new string[3];
                t[0] = "FCH个数";
                t[1] = fchNum.ToString() + " | (十进制)";
                t[2] = @"表示PHY层FCH个数";
                returnV.Add(t);

                t = new string[3];
                t[0] = "频段";
                t[1] = bandType.ToString();
                t[2] = @"0：BAND0 411个子载波；1：BAND1 131个子载波";
                returnV.Add(t);

                t = new string[3];
                t[0] = @"Standard Mode";
                t[1] = standmode.ToString();
                t[2] = " -0x0：旧国网标准（目前仅 HT4 组网方案在采用）" +
                        "-0x1：中电华瑞/南网标准 " +
                        "-0x2：新国网标准";
                returnV.Add(t);

                t = new string[3];
                t[0] = @"Standard Type";
                t[1] = standType.ToString();
                t[2] = @"-0x0：海思方案 " +
                        @"-0x1：南网方案 " +
                        @"-0x2：国网方案 " +
                        @"-0x3：自适应 " +
                        @"-0x4：不确定方案，由 B[0]，B[1]，B[2] 来决定。";
                returnV.Add(t);

                // The mask row is printed only when a mask exists; the enable byte is not printed.
                if(toneMaskVal!=null)
                {
                    t = new string[3];
                    t[0] = "ToneMask";
                    t[1] = UsefullFuncClass.byteToHexStringNoSpace(toneMaskVal);
                    t[2] = "仅G3存在。";
                    returnV.Add(t);
                }

                return returnV;
            }
        }

        /// <summary>
        /// Byte 2 selects the sub-message. The whole input is copied into Data, and each sub-parser
        /// receives that copy and reads from index 3. IsRightPacket is false only when a sub-parser
        /// throws; an unmatched type byte leaves Payload null but still counts as right.
        /// </summary>
        public class ProductTest//0x20F0
        {
            public const int topicWord = 0x20F0;
            private byte typeValue;
            private object payload;
            private bool isRightPacket;
            private byte[] data;
            public byte TypeValue { get { return typeValue; } }
            public bool IsRightPacket { get { return isRightPacket; } }
            public object Payload { get { return payload; } }
            public byte[] Data { get { return data; } }

            public ProductTest(byte[] _data)
            {
                int i = 2;
                int j = i;

                typeValue = _data[i];
                data = new byte[_data.Length];
                Array.Copy(_data, data, data.Length);
                try
                {
                    switch (typeValue)
                    {
                        case Heart.topicword:
                            payload = new Heart(data);
                            break;
                        case Confirm.topicword:
                            payload = new Confirm();
                            break;
                        case Device.topicword:
                            payload = new Device(data);
                            break;
                        case DeviceTx.topicword:
                            payload = new DeviceTx(data);
                            break;
                        case DeviceDut.topicword:
                            payload = new DeviceDut(data);
                            break;
                        case DeviceInfrared.topicword:
                            payload = new DeviceInfrared(data);
                            break;
                        default:
                            break;
                    }
                    isRightPacket = true;
                }
                catch
                {
                    isRightPacket = false;
                }
            }

            public enum RunState
            {
                Idle = 0x00,
                SelfTest = 0x01,
                TestMode = 0x02
            }

            //心跳上报 0x00
            public class Heart
            {
                public const byte topicword = 0x00;

                private byte[] data;
                private RunState runState;
                private byte ckqState;
                private byte staState;
                private byte relayState;
                private string devVersion;
                private string devVerDate;
                private byte[] devID;

                /// <summary>
                /// Reads 13 bytes from index 3: run state, two state bytes trimmed to their low
                /// nibble, the relay byte, a version byte, two date bytes and a six-byte device ID.
                /// An input shorter than 16 bytes throws, and ProductTest then reports the packet
                /// as not right.
                /// </summary>
                public Heart(byte[] _data)
                {
                    int i = 3;
                    int j = i;

                    this.runState = (RunState)_data[i];
                    i++;
                    this.ckqState = (byte)(_data[i]&0x0F);
                    i++;
                    this.staState = (byte)(_data[i]&0x0F);
                    i++;
                    this.relayState = _data[i];
                    i++;

                    // The version byte is shown as its two hex digits with a dot between them, for
                    // example 0x21 gives 2.1. The next two bytes are each printed as two hex
                    // digits followed by the month or day character.
                    this.devVersion = _data[i].ToString("X2").Insert(1, ".");
                    i++;
                    this.devVerDate = _data[i].ToString("X2") + "月" + _data[i + 1].ToString("X2") + "日";
                    i += 2;
                    devID = new byte[6];
                    for (int k = 0; k < devID.Length;++k )
                    {
                        devID[k] = _data[i];
                        i++;
                    }

                    data = new byte[i - j];
                    Array.Copy(_data, j, data, 0, data.Length);
                }

                public byte[] Data { get { return data; }}
                public RunState RunState { get { return runState; } }
                public byte CkqState { get { return ckqState; } }
                public byte StaState { get { return staState; } }
                public byte RelayState { get { return relayState; } }
                public string DevVersion { get { return devVersion; } }
                public string DevVerDate { get { return devVerDate; } }
                public byte[] DevID { get { return devID; } }
            }

            //确认返回 0x01
            public class Confirm
            {
                /// <summary>
                /// Carries no fields; ProductTest creates it for code 0x01 without reading anything
                /// further.
                /// </summary>
                public const byte topicword = 0x01;

                public Confirm()
                {

                }
            }

            //被测设备开关相关控制 0x02
            public class Device
            {
                //继电器 0x01
                public class SwitchRelay
                {
                    public enum SwitchResult
                    {
                        DC = 0,
                        A = 1,
                        B = 2,
                        C = 3
                    }
                    private byte data;
                    public SwitchResult result;
                    public const byte topicword = 0x01;
                    /// <summary>
                    /// Takes the single byte after the switch word and casts it straight to
                    /// SwitchResult.
                    /// </summary>
                    public SwitchRelay(byte _data)
                    {
                        result = (SwitchResult)_data;
                        data = _data;
                    }
                    public byte Data { get { return data; } }
                }

                //复位DUT 0x02
                public class Reset
                {
                    public enum Result
                    {
                        Invalid = 0x00,
                        Valid = 0x01
                    }

                    public Result tx;
                    public Result dut;
                    private byte[] data;

                    public const byte topicword = 0x02;
                    /// <summary>
                    /// Expects exactly two bytes: the TX result, then the DUT result.
                    /// </summary>
                    public Reset(byte[] _data)
                    {
                        tx = (Result)_data[0];
                        dut = (Result)_data[1];
                        data = _data;
                    }
                    public byte[] Data { get { return data; } }
                }

                //获取电能值 0x03
                public class ReadPower
                {
                    private byte[] data;

                    public const byte topicword = 0x03;
                    public ReadPower(byte[] _data)
                    {
                        data = _data;
                    }
                    
                    public decimal PowerValue { get { return ReturnPower(); } }
                    /// <summary>
                    /// Two bytes give a little-endian value times 0.01, for example 10 27 gives
                    /// 100.00. Six or more bytes give the first three as a little-endian 24-bit
                    /// value times the constant in the code. Any other length gives 0.
                    /// </summary>
                    private decimal  ReturnPower()
                    {
                        decimal power;
                        power = 0;
                        if (data.Length == 2)//2字节时的返回
                        {
                            power = (decimal)(((data[1] << 8) + data[0]) * 0.01);
                        }
                        else if (data.Length >= 6)//6字节时的返回
                        {
                            double a = 6.52606E-05;
                            power = (decimal)((data[2] << 16) + (data[1] << 8) + data[0]);
                            power *= (decimal)a;
                        }
                        return power;
                    }

                    public byte[] Data { get { return data; } }
                }

                //切换DUT角色 0x04
                public class Mode
                {
                    public enum Result
                    {
                        Ckq = 0x01,
                        Dut = 0x02,
                        CCO = 0x03
                    }
                    public Result tx;
                    public Result dut;
                    private byte[] data;

                    public const byte topicword = 0x04;
                    /// <summary>
                    /// Expects exactly two bytes: the TX role, then the DUT role.
                    /// </summary>
                    public Mode(byte[] _data)
                    {
                        tx = (Result)_data[0];
                        dut = (Result)_data[1];
                        data = _data;
                    }
                    public byte[] Data { get { return data; } }
                }

                public const byte topicword = 0x02;

                private byte[] data;
                private object payload;
                private int swthWord;

                /// <summary>
                /// Byte 3 is the switch word, and its data starts at index 4. ReadPower receives
                /// every remaining byte, but only two of them are counted into Data. An unmatched
                /// switch word leaves Payload null and Data holding just that byte.
                /// </summary>
                public Device(byte[] _data)
                {
                    int i = 3;
                    int j = i;

                    swthWord = _data[i];
                    i++;
                    switch (swthWord)
                    {
                        case SwitchRelay.topicword:
                            payload = new SwitchRelay(_data[i]);
                            i++;
                            break;
                        case Reset.topicword:
                            payload = new Reset(new byte[] { _data[i], _data[i+1] });
                            i+=2;
                            break;
                        case ReadPower.topicword:
                            payload = new ReadPower(UsefullFuncClass.SubByteArray(_data, i, _data.Length - i));
                            i += 2;
                            break;
                        case Mode.topicword:
                            payload = new Mode(new byte[] { _data[i], _data[i + 1] });
                            i += 2;
                            break;
                        default:
                            payload = null;
                            break;
                    }

                    data = new byte[i - j];
                    Array.Copy(_data, j, data, 0, data.Length);
                }

                public byte[] Data { get { return data; } }
                public int SwthWord { get { return swthWord; } }
                public object Payload { get { return payload; } }
            }

            public abstract class DataTransfer
            {
                private byte[] data;
                private byte[] payload;
                /// <summary>
                /// Payload is everything after the type byte at index 2, and Data is everything
                /// from index 2 onward. Example: a 10-byte input gives a 7-byte Payload and an
                /// 8-byte Data; a 3-byte input gives an empty Payload.
                /// </summary>
                public DataTransfer(byte[] _data)
                {
                    int i = 2;
                    int j = i;
                    i++;
                    payload = new byte[_data.Length - i];
                    Array.Copy(_data, i, payload, 0, payload.Length);
                    data = new byte[_data.Length - j];
                    Array.Copy(_data, j, data, 0, data.Length);
                }
                public byte[] Data { get {return data; }}
                public byte[] Payload { get { return payload; }}
    
            }

            //数据转发模式，透传 0x03
            public class DeviceTx :DataTransfer
            {
                /// <summary>
                /// The transfer sub-messages differ only in their type code; all parsing is done in
                /// DataTransfer.
                /// </summary>
                public const byte topicword = 0x03;
                public DeviceTx(byte[] _data):base(_data)
                {

                }
            }

            //数据转发模式，数据 0x04
            public class DeviceDut:DataTransfer
            {
                public const byte topicword = 0x04;
                public DeviceDut(byte[] _data):base(_data)
                {

                }
            }

            //数据转发模式，红外 0x05
            public class DeviceInfrared :DataTransfer
            {
                public const byte topicword = 0x05;
                public DeviceInfrared(byte[] _data):base(_data)
                {

                }
            }

            //开启主动心跳 0x07
            public class HeartBeatSwitch
            {
                /// <summary>
                /// Holds only a code; ProductTest has no case for 0x07 or 0x08, so replies with
                /// these codes leave Payload null.
                /// </summary>
                public const byte topicword = 0x07;
                public HeartBeatSwitch()
                {

                }
            }

            //擦除EEPROM 0x08
            public class DeviceEEPROM
            {
                public const byte topicword = 0x08;
                public DeviceEEPROM()
                {

                }
            }
        }
    }
}
