/*
 * Builds a DL/T 645 meter frame as a byte array. ControlArea packs a function code and flag bits
 * into one control byte, and DataArea joins the data identifier with whichever optional parts are
 * given. The Entity645 constructor then lays out the frame in order: wake-up bytes, start sign,
 * address, a second start sign, control byte, length byte, data bytes each offset by 0x33,
 * checksum, end sign. The checksum covers everything from the first start sign up to the last data
 * byte.
 */
using System;
using System.Collections.Generic;

namespace Model
{
    /// <summary>
    /// DL/T 645-2007 电表数据帧（376.2任务中携带）
    /// </summary>
    public class Entity645
    {
        #region 帧数据
        private const byte startSign = 0x68;//帧起始符
        private const byte endSign = 0x16;//帧结束符
        private const byte wakeUpSign = 0xFE;//前导唤醒字节
        private byte[] data;//报文数据
        public byte[] Data { get { return data; } }
        #endregion

        #region 控制域
        public class ControlArea
        {
            public enum FunctionCode
            {
                ReadData = 0x11,//读数据
            }

            private byte data;

            /// <summary>
            /// 生成控制域
            /// </summary>
            /// <param name="_code">功能码</param>
            /// <param name="_direction">D7 传输方向：true为从站应答</param>
            /// <param name="_abnormal">D6 从站异常应答标志</param>
            /// <param name="_follow">D5 有后续数据帧</param>
            public ControlArea(FunctionCode _code, bool _direction, bool _abnormal, bool _follow)
            {
                // The flag bits are added rather than ORed; this matches OR because ReadData
                // (0x11) sets none of bits 5–7, so ReadData with the direction flag set gives 0x11
                // + 0x80 = 0x91.
                data = (byte)_code;
                data += (byte)(_direction ? 0x80 : 0x00);
                data += (byte)(_abnormal ? 0x40 : 0x00);
                data += (byte)(_follow ? 0x20 : 0x00);
            }

            /// <summary>
            /// 直接使用控制码
            /// </summary>
            public ControlArea(byte _data)
            {
                data = _data;
            }

            public byte Data { get { return data; } }
        }
        #endregion

        #region 数据域
        public class DataArea
        {
            private byte[] data;

            /// <summary>
            /// 数据标识DI之后依次为密码、操作者代码、数据内容，为空则不存在
            /// </summary>
            public DataArea(byte[] _di, byte[] _password, byte[] _operatorCode, byte[] _content)
            {
                // The identifier is required, because the List constructor throws on null; later
                // parts are appended in a fixed order, and null ones are skipped.
                List<byte> list = new List<byte>(_di);
                foreach (byte[] part in new byte[][] { _password, _operatorCode, _content })
                {
                    if (part != null)
                        list.AddRange(part);
                }
                data = list.ToArray();
            }

            public byte[] Data { get { return data; } }
        }
        #endregion

        /// <summary>
        /// 依据控制域、数据域与表地址生成报文
        /// </summary>
        /// <param name="_cArea">控制域</param>
        /// <param name="_dataArea">数据域</param>
        /// <param name="_address">表地址，为空时为全0</param>
        /// <param name="_wakeUpCount">前导0xFE的个数</param>
        /// <param name="_isLowFirst">地址已为低字节在前；否则为高字节在前，需倒序</param>
        public Entity645(ControlArea _cArea, DataArea _dataArea, byte[] _address, int _wakeUpCount, bool _isLowFirst)
        {
            // The address is cloned so that reversing it does not reorder the caller's array.
            byte[] address = _address == null ? new byte[6] : (byte[])_address.Clone();
            if (!_isLowFirst)
                Array.Reverse(address);

            List<byte> list = new List<byte>();
            for (int i = 0; i < _wakeUpCount; i++)
                list.Add(wakeUpSign);
            // start points at the first 0x68, so the wake-up bytes fall outside the checksum.
            int start = list.Count;
            list.Add(startSign);
            list.AddRange(address);
            list.Add(startSign);
            list.Add(_cArea.Data);
            // The length counts the raw data bytes and is written unshifted, so a 4-byte
            // identifier alone gives 0x04.
            list.Add((byte)_dataArea.Data.Length);
            foreach (byte b in _dataArea.Data)
                list.Add((byte)(b + 0x33));
            byte cs = 0;//校验和
            // The byte addition wraps, so cs is the sum modulo 256 of the start sign through the
            // last data byte.
            for (int i = start; i < list.Count; i++)
                cs += list[i];
            list.Add(cs);
            list.Add(endSign);
            data = list.ToArray();
        }
    }
}
