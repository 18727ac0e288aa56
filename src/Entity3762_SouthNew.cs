/*
 * Builds and parses byte frames laid out as: start byte 0x68, a two-byte little-endian total
 * length, one control byte, a 12-byte address area present only when the control byte's bit 5 is
 * set, the application bytes (AFN, sequence number, DI0 to DI3, then content), a one-byte sum of
 * the control, address and application bytes, and end byte 0x16. The byte-array constructor walks
 * that layout and fills ControlArea, AddressArea and ApplicationArea. The other two constructors
 * assemble those areas and call CreatByteArray to serialize them. Every instance shares static
 * state: a sequence counter, the default address addr_jzq, and direction_Creat. The generating
 * ControlArea constructors set direction_Creat and ApplicationArea later reads it when choosing
 * DI2, so a control area must be created before the application area it should affect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Model
{
    public class Entity3762_SouthNew
    {
        #region 外部属性
        private const byte startSign = 0x68;//帧起始符 
        private const byte endSign = 0x16;//帧结束符 
        private ApplicationArea appArea;//应用层数据域 
        private AddressArea addrArea;//地址域  
        private ControlArea cArea;//控制域  
        /// <summary>
        /// Parsing sets this false on a bad start byte, checksum or end byte, or on any exception.
        /// Building sets it false only when the control byte asks for an address area but none was
        /// supplied.
        /// </summary>
        private Boolean isRightPacket;
        /// <summary>
        /// Static, so one value serves all instances. Only the two generating ControlArea
        /// constructors write it, and GetAFN_DI reads it to pick DI2 for the召测 group, so the most
        /// recently generated control area decides that byte.
        /// </summary>
        private static bool direction_Creat;
        public ApplicationArea AppArea { get { return appArea; } }
        public AddressArea AddrArea { get { return addrArea; } }
        public ControlArea CArea { get { return cArea; } }
        public Boolean IsRightPacket { get { return isRightPacket; } }
        #endregion

        #region 帧数据
        /// <summary>
        /// Holds the whole frame's byte count, start and end bytes included, not just the payload.
        /// </summary>
        private int length;//长度域
        private byte[] data;//报文数据
        /// <summary>
        /// Sum of the control, address and application bytes, kept to 8 bits by byte wraparound.
        /// </summary>
        private byte checkSum;//校验位
        public int Length { get { return length; } }
        public byte[] Data { get { return data; } }
        public byte CheckSum { get { return checkSum; } }
        #endregion

        /// <summary>
        /// Static default address. AddressArea's building constructor substitutes it for a null
        /// address, and CreatA04H_01 replaces it with its parameter, so later default addresses
        /// follow the last A04H_01 frame built.
        /// </summary>
        private static byte[] addr_jzq = { 0x08, 0x08, 0x08, 0x08, 0x08, 0x08 };

        public class ApplicationArea
        {
            #region 98和07规约指定字段
            /// <summary>
            /// Feeds SetSequenceNum. When true, the frame's number comes from the shared counter;
            /// when false, an explicit number stays local to this frame.
            /// </summary>
            internal bool startSign;
            protected const byte modeSign = 0xE8;//模式标志
            /// <summary>
            /// 256 cannot fit in a byte, so it works as an "automatic" marker both for sequence
            /// numbers here and for the checksum override in CreatByteArray.
            /// </summary>
            internal const int sequenceNumSpecial = 256;
            private byte afn;//AFN
            private DiType dIType;//数据标识
            private byte dI3;//数据标识
            private byte[] data;
            private byte[] diContent;//数据标识组成
            /// <summary>
            /// Static counter shared by all generated application areas; byte arithmetic wraps it
            /// from 255 back to 0.
            /// </summary>
            private static byte sequenceNum_Creat;
            /// <summary>
            /// This frame's own sequence byte, exposed as SequenceNum, for both parsed and
            /// generated frames.
            /// </summary>
            private byte sequenceNum_Parse;//序列号
            private byte dI2;//DI2
            private byte dI1;//DI1
            private byte dI0;//DI0
            #endregion

            #region 封装属性
            public DiType DIType { get { return dIType; } }
            public byte[] Data { get { return data; } }
            public byte[] DiContent { get { return diContent; } }
            public byte Afn { get { return afn; } }
            public byte DI3 { get { return dI3; } }
            public byte SequenceNum { get { return sequenceNum_Parse; } }
            public byte DI2 { get { return dI2; } }
            public byte DI1 { get { return dI1; } }
            public byte DI0 { get { return dI0; } }

            #endregion

            #region 构造函数
            /// <summary>
            /// The steps run in a fixed order. GetAFN_DI must set dIType before GenerateDiContent
            /// switches on it, and GenerateData then serializes the header and content. The
            /// expected shape of _data depends on the type: boxed int, boxed byte, object[], byte[]
            /// or null.
            /// </summary>
            public ApplicationArea(DiType _type, object _data = null, int _seq = sequenceNumSpecial, bool _startSign = true)
            {

                startSign = _startSign;
                GetAFN_DI(_type);
                //解析数据域
                GenerateDiContent(_data);
                GenerateData(_seq);


            }


            //解析应用层数据域
            public ApplicationArea(byte[] _data)
            {
                // Reads the fixed six-byte header in wire order AFN, sequence, DI0, DI1, DI2, DI3.
                // With fewer than six bytes an IndexOutOfRangeException is thrown, which the frame
                // parser catches and turns into a bad packet.
                int i = 0;
                afn = _data[i];
                i++;
                sequenceNum_Parse = _data[i];
                i++;
                dI0 = _data[i];
                i++;
                dI1 = _data[i];
                i++;
                dI2 = _data[i];
                i++;
                dI3 = _data[i];
                i++;
                // The type number is DI1 as the high byte and DI0 as the low byte. For example DI1
                // 0x02 and DI0 0x03 give 0x0203 = 515, which is A02H_03.
                dIType = (DiType)((dI1 << 8) + dI0);
                // Whatever follows the header becomes the content. Exactly six bytes yields an
                // empty array rather than null.
                diContent = new byte[_data.Length - i];
                for (int j = 0; j < diContent.Length; j++)
                {
                    diContent[j] = _data[j + i];
                }
                // Data refers to the caller's array itself, header included.
                data = _data;
            }
            #endregion

            #region 生成应用层指令拆巴
            /// <summary>
            /// Splits the enum value into the DI bytes. The high byte becomes both DI1 and the AFN,
            /// the low byte becomes DI0, and DI3 is always the 0xE8 mode flag; only DI2 varies by
            /// command group.
            /// </summary>
            private void GetAFN_DI(DiType _type)
            {
                dIType = _type;
                int type = (int)dIType;
                dI3 = modeSign;//模式标志
                // Example: A04H_02 = 1026 = 0x0402, giving DI1 = AFN = 0x04 and DI0 = 0x02.
                dI1 = (byte)(type >> 8);
                afn = dI1;
                dI0 = (byte)(type & 0xFF);
                //生成DI2
                switch (_type)
                {
                    // Group DI2 values: A00H confirm types use 1, the listed report types 0, the召测
                    // types 3 or 4 by direction, A05H types 5, and A06H_01 6.
                    case DiType.A00H_01:
                    case DiType.A00H_02:
                        {
                            dI2 = 1;
                            break;
                        }
                    //测量点数据变化/不变化
                    case DiType.A02H_03:
                    case DiType.A02H_06:
                    case DiType.A03H_01:
                    case DiType.A03H_02:
                    case DiType.A03H_03:
                    case DiType.A03H_05:
                    //上报分钟冻结
                    case DiType.A03H_07:
                    case DiType.A07H_03:
                    case DiType.A07H_04:
                        {
                            dI2 = 0;
                            break;
                        }
                    case DiType.A02H_04:
                    case DiType.A02H_05:
                    case DiType.A03H_04:
                    case DiType.A03H_06:
                    case DiType.A03H_08:
                    case DiType.A07H_05:
                        {//上行召测
                            // direction_Creat is true for an upward frame, giving 3; downward
                            // gives 4. It holds whatever the last generating ControlArea stored.
                            if (direction_Creat)
                                dI2 = 3;
                            else
                                dI2 = 4;
                            break;
                        }
                    case DiType.A05H_01:
                    case DiType.A05H_02:
                    case DiType.A05H_03:
                    case DiType.A05H_04:
                    case DiType.A05H_05:
                        {
                            dI2 = 5;
                            break;
                        }
                    //读取文件效验和
                    case DiType.A06H_01:
                        {
                            dI2 = 6;
                            break;
                        }
                    // Every type not named above, including the A01H, A04H and remaining A02H/A07H
                    // commands, gets DI2 = 2.
                    default:
                        dI2 = 2;
                        break;
                }
            }
            /// <summary>
            /// Only A00H_01, A00H_02, A02H_01, A02H_02, A04H_01, A04H_02 and A06H_01 build content.
            /// Every other case either sets diContent to null or leaves the field at its default
            /// null, so those frames carry a header only.
            /// </summary>
            private void GenerateDiContent(object _data)
            {
                switch (dIType)
                {
                    //DI==A00H
                    //确认攻否定
                    case DiType.A00H_01:
                        {
                            CreatTwoByteFromInt(_data);
                            break;
                        }
                    //请求被级联终端主动上报
                    case DiType.A00H_02:
                        {
                            CreatA00H_02(_data);
                            break;
                        }
                    //DI==A01H
                    //全部数据上报
                    case DiType.A01H_01:
                        { diContent = null; break; }
                    //全部异常事件上报
                    case DiType.A01H_02:
                        { diContent = null; break; }
                    //全部事件上报
                    case DiType.A01H_03:
                        { diContent = null; break; }
                    //新增或变位的数据上报
                    case DiType.A02H_01:
                        {
                            CreatA02H_01(_data);
                            break;
                        }
                    //全部数据主动上报
                    case DiType.A02H_02:
                        {
                            CreatTwoByteFromInt(_data);
                            break;
                        }
                    //测量点数据变化上传
                    case DiType.A02H_03:
                        { break; }
                    //测量点数据不变化上传
                    case DiType.A02H_04:
                        { break; }
                    //实时数据召测
                    case DiType.A02H_05:
                        { break; }
                    //参数变化上送
                    case DiType.A02H_06:
                        { break; }
                    //新增测量点上送
                    case DiType.A02H_07:
                        { break; }
                    //新增台区
                    case DiType.A02H_08:
                        { diContent = null; break; }
                    //终端参数变更
                    case DiType.A02H_09:
                        { diContent = null; break; }
                    //DI==A03H
                    //上报抄控器实时数据
                    case DiType.A03H_01:
                        { diContent = null; break; }
                    //上报路由工作模式信息
                    case DiType.A03H_02:
                        { diContent = null; break; }
                    //上报路由运行状态信息
                    case DiType.A03H_03:
                        { diContent = null; break; }
                    //主动召测终端数据
                    case DiType.A03H_04:
                        { break; }
                    //点抄状态上送
                    case DiType.A03H_05:
                        { break; }
                    //增量档案上送
                    case DiType.A03H_06:
                        { break; }
                    //搜表结果上送
                    case DiType.A03H_07:
                        { break; }
                    //请求召测
                    case DiType.A03H_08:
                        { break; }
                    //DI==A04H
                    //路由搜表
                    case DiType.A04H_01:
                        {
                            CreatA04H_01(_data);
                            break;
                        }
                    //增加路由档案
                    case DiType.A04H_02:
                        {
                            CreatA04H_02(_data);
                            break;
                        }
                    //设置路由工作模式/信道特性
                    case DiType.A04H_03:
                        { break; }
                    //锁定PID/AID
                    case DiType.A04H_04:
                        { break; }
                    //路由数据初始化
                    case DiType.A04H_05:
                        { break; }
                    //设置路由路由参数
                    case DiType.A04H_06:
                        { break; }
                    //DI==A05H
                    //计划抄读/搜表结果召测
                    case DiType.A05H_01:
                        { break; }
                    //计划抄读设置
                    case DiType.A05H_02:
                        { break; }
                    //计划抄读终端
                    case DiType.A05H_03:
                        { break; }
                    //定时搜表设置
                    case DiType.A05H_04:
                        { break; }
                    //抄读测量点设置
                    case DiType.A05H_05:
                        { break; }
                    //DI==A06H
                    //读取ftp文件效验和
                    case DiType.A06H_01:
                        {
                            CreatA06H_01(_data);
                            break;
                        }
                    //DI==A07H
                    //ftp登陆
                    case DiType.A07H_01:
                        { break; }
                    //ftp读取
                    case DiType.A07H_02:
                        { break; }
                    //上报ftp文件读取
                    case DiType.A07H_03:
                        { break; }
                    //请求本规约/国标切换
                    case DiType.A07H_04:
                        { break; }
                    //新规约上送结果通知
                    case DiType.A07H_05:
                        { break; }

                }
            }
            /// <summary>
            /// Serializes in the same order the parsing constructor reads: AFN, sequence, DI0, DI1,
            /// DI2, DI3, then any content.
            /// </summary>
            private void GenerateData(int _seq)
            {
                List<byte> temp = new List<byte>();
                temp.Add(afn);
                // Must run before SequenceNum is read on the next line, because it is what fills
                // sequenceNum_Parse.
                SetSequenceNum(_seq);

                temp.Add(SequenceNum);
                temp.Add(dI0);
                temp.Add(dI1);
                temp.Add(dI2);
                temp.Add(dI3);
                // With no content the data is exactly the six header bytes.
                if (diContent != null)
                    temp.AddRange(diContent);
                data = temp.ToArray();

            }

            /// <summary>
            /// Traces with the counter at 5. Sentinel 256 on a start frame makes the counter 6 and
            /// SequenceNum 6. Explicit 10 on a start frame resets the counter to 10, so the next
            /// automatic number is 11. Explicit 10 on a non-start frame sets only this frame's
            /// number to 10. Sentinel on a non-start frame advances the counter while this frame's
            /// number stays at its default 0.
            /// </summary>
            private void SetSequenceNum(int _seq)
            {
                if (_seq == sequenceNumSpecial)
                    sequenceNum_Creat++;
                else if (startSign)
                    sequenceNum_Creat = (byte)_seq;
                else
                    sequenceNum_Parse = (byte)_seq;
                if (startSign)
                    sequenceNum_Parse = sequenceNum_Creat;
            }
            #region 生成数据域实体
            //int障碍解析正确与否标志
            private void CreatTwoByteFromInt(object _params)
            {
                // Unboxing requires a boxed int; any other boxed type throws InvalidCastException.
                // Only the low 16 bits are written, low byte first, so 0x1234 becomes 34 12.
                int ret = _params == null ? 0 : (int)_params;
                diContent = new byte[2];
                diContent[0] = (byte)(ret & 0xFF);
                diContent[1] = (byte)(ret >> 8);
            }

            //召测被级联终端信息
            private void CreatA00H_02(object _params)
            {
                diContent = new byte[1];
                // The parameter must be a boxed byte for this unboxing cast; null gives 0.
                diContent[0] = _params == null ? (byte)0 : (byte)_params;
            }

            //上行通信口级联  
            private void CreatA02H_01(object _params)
            {
                // Expected template: [0] int code, [1] port number convertible to byte, [2] int
                // enable flag, [3] int length, [5] byte[] delimiter. Index 4 is not read.
                object[] list = _params as object[];
                int ret = 0x0000;
                int len = 60;
                int enable = 1;
                byte com = 0;
                byte[] del = { 0xEE };
                // Assignments run in the order ret, enable, com, len, del, and the empty catch
                // swallows the first failure. A short or null list therefore keeps the values read
                // before the failure plus the defaults for the rest.
                try
                {
                    //根据模板来解析
                    ret = (int)list[0];
                    enable = (int)list[2];
                    com = Convert.ToByte(list[1]);
                    len = (int)list[3];
                    del = list[5] as byte[] ?? del;
                }
                catch { }
                // Layout: code low/high, enable bit 7 plus port, length low/high, delimiter count,
                // delimiter bytes. With all defaults this gives 00 00 80 3C 00 01 EE, since 60 is
                // 0x3C.
                diContent = new byte[6 + del.Length];
                diContent[0] = (byte)(ret & 0xFF);
                diContent[1] = (byte)(ret >> 8);
                diContent[2] = (byte)((enable == 1 ? 0x80 : 0x00) + com);
                diContent[3] = (byte)(len & 0xFF);
                diContent[4] = (byte)(len >> 8);
                diContent[5] = (byte)(del.Length);
                del.CopyTo(diContent, 6);
            }
            //增加路由档案
            private void CreatA04H_02(object _param)
            {
                // A flat byte[] is treated as consecutive 6-byte addresses; otherwise an object[]
                // of 6-byte arrays is expected. Each address is written byte-reversed after a
                // one-byte count.
                if (_param is byte[])
                {
                    byte[] param = (byte[])_param;
                    diContent = new byte[param.Length + 1];
                    // The count is length / 6 stored in one byte. A 12-byte input gives count 2
                    // and 13 content bytes; a 14-byte input also gives count 2, and its two
                    // leftover slots stay zero.
                    diContent[0] = (byte)(param.Length / 6);
                    for (int i = 0; i < diContent[0]; i++)
                    {
                        // Reverses each address: input byte 0 lands in slot 5 and input byte 5 in
                        // slot 0.
                        diContent[1 + 6 * i + 5] = param[6 * i];
                        diContent[1 + 6 * i + 4] = param[6 * i + 1];
                        diContent[1 + 6 * i + 3] = param[6 * i + 2];
                        diContent[1 + 6 * i + 2] = param[6 * i + 3];
                        diContent[1 + 6 * i + 1] = param[6 * i + 4];
                        diContent[1 + 6 * i] = param[6 * i + 5];
                    }
                }
                else
                {
                    // If the parameter is neither byte[] nor object[], param is null and the next
                    // line throws. An element shorter than 6 bytes throws when indexed.
                    object[] param = _param as object[];
                    diContent = new byte[1 + param.Length * 6];
                    // The count is stored in one byte, so the loop below runs over param.Length
                    // mod 256 entries.
                    diContent[0] = (byte)param.Length;
                    for (int i = 0; i < diContent[0]; i++)
                    {
                        byte[] addr = param[i] as byte[];
                        diContent[1 + 6 * i + 5] = addr[0];
                        diContent[1 + 6 * i + 4] = addr[1];
                        diContent[1 + 6 * i + 3] = addr[2];
                        diContent[1 + 6 * i + 2] = addr[3];
                        diContent[1 + 6 * i + 1] = addr[4];
                        diContent[1 + 6 * i] = addr[5];
                    }
                }
            }
            //读取ftp文件效验和
            private void CreatA06H_01(object _param)
            {
                // A non-null parameter is used as the content if it is a byte[], and becomes null
                // otherwise.
                if (_param != null)//ftp下载
                {
                    diContent = _param as byte[];
                }
                else//ftp上传
                {
                    // Twelve decimal digits from the local clock. HexStringToHexByte reads each
                    // pair as hex, so each field becomes one BCD-style byte; for example, 45
                    // seconds becomes 0x45.
                    string time = DateTime.Now.ToString("yyMMddHHmmss");
                    // Reversing puts the seconds byte first and the year byte last.
                    diContent = EndianExchange(HexStringToHexByte(time));
                }
            }
            private void CreatA04H_01(object _param)
            {
                // Also overwrites the shared static default address, which changes what later
                // AddressArea(null, null) calls use.
                addr_jzq = _param as byte[];
                diContent = EndianExchange(addr_jzq);
            }
            #endregion


            /// <summary>
            /// Each value is AFN × 256 + sub-number; for example A03H_02 = 0x0302 = 770. GetAFN_DI
            /// and the parsing constructor rely on this split to move between the enum and the
            /// AFN/DI0/DI1 bytes.
            /// </summary>
            public enum DiType
            {
                //DI==A00H
                //确认攻否定
                A00H_01 = 1,
                //请求被级联终端主动上报
                A00H_02 = 2,
                //DI==A01H
                //全部数据上报
                A01H_01 = 257,
                //全部异常事件上报
                A01H_02 = 258,
                //全部事件上报
                A01H_03 = 259,
                //DI==A02H
                //新增或变位的数据上报
                A02H_01 = 513,
                //全部数据主动上报
                A02H_02 = 514,
                //测量点数据变化上传
                A02H_03 = 515,
                //测量点数据不变化上传
                A02H_04 = 516,
                //实时数据召测
                A02H_05 = 517,
                //参数变化上送
                A02H_06 = 518,
                //新增测量点上送
                A02H_07 = 519,
                //新增台区
                A02H_08 = 520,
                //终端参数变更
                A02H_09 = 521,
                //DI==A03H
                //上报抄控器实时数据
                A03H_01 = 769,
                //上报路由工作模式信息
                A03H_02 = 770,
                //上报路由运行状态信息
                A03H_03 = 771,
                //主动召测终端数据
                A03H_04 = 772,
                //点抄状态上送
                A03H_05 = 773,
                //增量档案上送
                A03H_06 = 774,
                //搜表结果上送
                A03H_07 = 775,
                //请求召测
                A03H_08 = 776,
                //DI==A04H
                //路由搜表
                A04H_01 = 1025,
                //增加路由档案
                A04H_02 = 1026,
                //设置路由工作模式/信道特性
                A04H_03 = 1027,
                //锁定PID/AID
                A04H_04 = 1028,
                //路由数据初始化
                A04H_05 = 1029,
                //设置路由路由参数
                A04H_06 = 1030,
                //DI==A05H
                //计划抄读/搜表结果召测
                A05H_01 = 1281,
                //计划抄读设置
                A05H_02 = 1282,
                //计划抄读终端
                A05H_03 = 1283,
                //定时搜表设置
                A05H_04 = 1284,
                //抄读测量点设置
                A05H_05 = 1285,
                //DI==A06H
                //读取ftp文件效验和
                A06H_01 = 1537,
                //DI==A07H
                //ftp登陆
                A07H_01 = 1793,
                //ftp读取
                A07H_02 = 1794,
                //上报ftp文件读取
                A07H_03 = 1795,
                //请求本规约/国标切换
                A07H_04 = 1796,
                //新规约上送结果通知
                A07H_05 = 1797,
            }

            #endregion

            #region 报文拒绝原因
            /// <summary>
            /// Members take implicit values from 0 in declared order, so Timeout is 0 and
            /// IvaliaTask is 17.
            /// </summary>
            public enum DenyFrame
            {
                Timeout,//接收超时
                InvalidData,//无效数据
                Length,//长度不符合
                CheckSum,//校验位不正确
                InvalidDI,//DI无效
                Format,//格式错误
                MeterRepetition,//电表重复
                InvalidMeter,//无效电表
                NoResponse,//无应答
                Busy,//通道繁忙
                NotSupport,//禁止转发
                NoAnswer,//从节点不应答  用于路由管理应答帧
                NotNet,//组网失败  用于路由管理应答帧 
                TaskFull,//任务数满
                InvalidReportTask,//无效上报任务
                TaskRepetition,//上报任务ID重复
                MeterHadNotTask,//电能表不存在主动上报任务
                IvaliaTask,//主动上报任务非法
            }
            #endregion

        }

        #region 地址域 省市终端区分

        /// <summary>
        /// Holds the two 6-byte addresses in reading order, while Data keeps them as they appear on
        /// the wire, each reversed.
        /// </summary>
        public class AddressArea
        {
            private byte[] data;
            private byte[] dstAddress;
            /// <summary>
            /// Parsing replaces this only when at least 12 bytes arrive; otherwise the
            /// initializer's value remains.
            /// </summary>
            private byte[] oriAddress = { 0x08, 0x08, 0x08, 0x08, 0x08, 0x08 };
            public static byte[] broadcastAddr = { 0x99, 0x99, 0x99, 0x99, 0x99, 0x99 };

            /// <summary>
            /// Entity 对象传入的地址域处理
            /// </summary>
            /// <param name="_data">Entity对象</param>
            public AddressArea(byte[] _data)
            {
                // A call with a single byte[] argument binds here rather than to the two-parameter
                // overload, because C# prefers the candidate that needs no default arguments
                // filled in.
                SetAddressArea(_data);
            }

            /// <summary>
            /// 非 Entity 对象传入的地址域处理
            /// </summary>
            /// <param name="_oriAddress">qbs</param>
            /// <param name="_dstAddress">jzq</param>
            public AddressArea(byte[] _oriAddress = null, byte[] _dstAddress = null)
            {
                // A missing address falls back to the current static addr_jzq, which CreatA04H_01
                // may have replaced.
                if (_oriAddress == null) _oriAddress = addr_jzq;
                if (_dstAddress == null) _dstAddress = addr_jzq;
                // Stored already reversed, so Data, built from these fields, is in wire order.
                this.oriAddress = EndianExchange(_oriAddress);
                this.dstAddress = EndianExchange(_dstAddress);
                ReturnAddressArea();
            }

            #region 封装属性
            public byte[] Data { get { return data; } }
            public byte[] OriAddress { get { return oriAddress; } }
            public byte[] DstAddress { get { return dstAddress; } }
            #endregion

            #region 设置源/目标地址域

            /// <summary>
            /// Concatenates source then destination, skipping whichever is null, so two 6-byte
            /// addresses give the 12-byte wire form.
            /// </summary>
            private void ReturnAddressArea()
            {
                List<byte> list = new List<byte>();
                if (oriAddress != null)
                    for (int i = 0; i < oriAddress.Length; i++)
                    list.Add(oriAddress[i]);

                if (dstAddress != null)
                    for (int i = 0; i < dstAddress.Length; i++)
                        list.Add(dstAddress[i]);

                data = list.ToArray();
            }

            /// <summary>
            /// The first six and the last six bytes are taken, each reversed. Input shorter than 12
            /// bytes or null leaves dstAddress null while Data still holds the input.
            /// </summary>
            private void SetAddressArea(byte[] _value)
            {
                try
                {
                    data = _value;
                    if (_value != null && _value.Length >= 12)
                    {
                        //反向分段取值
                        oriAddress = new byte[6];
                        // Reverses the first six bytes: wire byte 0 becomes oriAddress[5].
                        for (int i = 0; i < oriAddress.Length; i++)
                            oriAddress[oriAddress.Length - 1 - i] = _value[i];
                        // Reads from the end of the input, so with exactly 12 bytes this is bytes
                        // 6 to 11, reversed.
                        dstAddress = new byte[6];
                        for (int i = 0; i < dstAddress.Length; i++)
                            dstAddress[dstAddress.Length - 1 - i] = _value[_value.Length - dstAddress.Length + i];
                    }
                }
                catch
                {
                    throw new Exception("376.2地址域无法解析");
                }
            }

            #endregion

        }
        #endregion

        #region 控制域 启动帧方向位区分
        /// <summary>
        /// Packs four flags into the one control byte: bit 7 direction (true means upward), bit 6
        /// start frame, bit 5 address area present, and a version field placed from bit 3. It can
        /// be parsed from a byte, built from explicit flags, or derived from a command type.
        /// </summary>
        public class ControlArea
        {
            private byte data;
            private Boolean direction;
            private bool startSign;
            private bool addrSign;
            private byte version;


            #region 解析控制域
            /// <summary>
            /// 解析控制域
            /// </summary>
            /// <param name="_data">控制域原始数据</param>
            public ControlArea(byte _data)
            {
                data = _data;
                // Example: 0xE0 yields direction, start and address flags all true with version 0.
                direction = Convert.ToBoolean((_data & 0x80) >> 7);
                startSign = Convert.ToBoolean((_data & 0x40) >> 6);
                addrSign = Convert.ToBoolean((_data & 0x20) >> 5);
                // Masks 0x1C and then shifts by 3, the same shift CreatData uses when writing the
                // version.
                version = (byte)((_data & 0x1C) >> 3);
            }
            #endregion

            #region 生成控制域
            /// <summary>
            /// 生成控制域
            /// </summary>
            /// <param name="_direction">传输方向</param>
            /// <param name="_startSign">启动帧标志</param>
            /// <param name="_addrSign">扩展帧标志</param>
            /// <param name="_Version">帧序列域标志</param>
            public ControlArea(bool _direction = false, bool _startSign = true,
                bool _addrSign = false, byte _Version = 0x00)
            {
                // With every default this produces control byte 0x40: downward, start frame, no
                // address.
                direction = _direction;
                // Publishes the direction to the static field that ApplicationArea reads for DI2.
                // The parsing constructor does not do this.
                direction_Creat = direction;
                startSign = _startSign;
                addrSign = _addrSign;
                version = _Version;
                CreatData();
            }
            #endregion

            #region 根据Entity信息确定控制域
            /// <summary>
            /// 根据Entity信息确定控制域
            /// </summary>
            /// <param name="_diTyp">Di数据类型</param>
            /// <param name="_direction">传输方向 下行(false)、上行(true)</param>
            public ControlArea(ApplicationArea.DiType _diTyp, bool _direction = false)
            {
                // Chooses the start flag and the address flag from the command type; the version
                // stays 0.
                direction = _direction;
                // Written here so an ApplicationArea created afterwards picks DI2 = 3 or 4 from
                // this direction.
                direction_Creat = direction;
                // All enum members are covered. A value outside the enum leaves startSign at its
                // default false.
                switch (_diTyp)
                {
                    case ApplicationArea.DiType.A00H_01:
                    case ApplicationArea.DiType.A00H_02:
                        {
                            //集中器确认否定帧
                            startSign = false;
                            break;
                        }
                    // For A06H_01 the start flag follows the direction: upward frames are start
                    // frames, downward ones are not.
                    case ApplicationArea.DiType.A06H_01:
                        {
                            startSign = direction;
                            break;
                        }
                    case ApplicationArea.DiType.A01H_01:
                    case ApplicationArea.DiType.A01H_02:
                    case ApplicationArea.DiType.A01H_03:
                    case ApplicationArea.DiType.A02H_01:
                    case ApplicationArea.DiType.A02H_02:
                    case ApplicationArea.DiType.A02H_07:
                    case ApplicationArea.DiType.A02H_08:
                    case ApplicationArea.DiType.A02H_09:
                    case ApplicationArea.DiType.A04H_01:
                    case ApplicationArea.DiType.A04H_02:
                    case ApplicationArea.DiType.A04H_03:
                    case ApplicationArea.DiType.A04H_04:
                    case ApplicationArea.DiType.A04H_05:
                    case ApplicationArea.DiType.A04H_06:
                    case ApplicationArea.DiType.A05H_01:
                    case ApplicationArea.DiType.A05H_02:
                    case ApplicationArea.DiType.A05H_03:
                    case ApplicationArea.DiType.A05H_04:
                    case ApplicationArea.DiType.A05H_05:
                    case ApplicationArea.DiType.A07H_01:
                    case ApplicationArea.DiType.A07H_02:
                        {
                            startSign = true;
                            break;
                        }
                    //两个方向上行通信口级联命令使用下行启动帧
                    case ApplicationArea.DiType.A02H_03:
                    case ApplicationArea.DiType.A02H_04:
                    case ApplicationArea.DiType.A02H_05:
                    case ApplicationArea.DiType.A02H_06:
                    case ApplicationArea.DiType.A03H_01:
                    case ApplicationArea.DiType.A03H_02:
                    case ApplicationArea.DiType.A03H_03:
                    case ApplicationArea.DiType.A03H_04:
                    case ApplicationArea.DiType.A03H_05:
                    case ApplicationArea.DiType.A03H_06:
                    case ApplicationArea.DiType.A03H_07:
                    case ApplicationArea.DiType.A03H_08:
                    //版本切换
                    case ApplicationArea.DiType.A07H_03:
                    case ApplicationArea.DiType.A07H_04:
                    case ApplicationArea.DiType.A07H_05:
                        {
                            // These commands flip with direction: a downward frame is a start
                            // frame and an upward one is not.
                            startSign = !direction;
                            break;
                        }
                }

                // Only A02H_01, A05H_01 and A05H_02 request the address area, and so cause the
                // frame to carry 12 address bytes.
                switch (_diTyp)
                {
                    case ApplicationArea.DiType.A02H_01:
                    case ApplicationArea.DiType.A05H_01:
                    case ApplicationArea.DiType.A05H_02:
                        {
                            addrSign = true;
                            break;
                        }
                    default:
                        {
                            addrSign = false;
                            break;
                        }
                }

                // Must be the last step, because it encodes whichever flags the switches above
                // set.
                CreatData();//固定
            }
            /// <summary>
            /// Rebuilds the byte from the flags. For example, upward, not start, with address gives
            /// 0x80 + 0x20 = 0xA0.
            /// </summary>
            private void CreatData()
            {
                data = 0x00;
                data += (byte)(direction ? 0x80 : 0x00);
                data += (byte)(startSign ? 0x40 : 0x00);
                data += (byte)(addrSign ? 0x20 : 0x00);
                // The version is ORed in after the three flag bits, shifted left by 3.
                data |= (byte)(version << 3);
            }
            #endregion

            #region 封装属性
            public byte Data { get { return data; } }
            public Boolean Direction { get { return direction; } }
            public bool StartSign { get { return startSign; } }
            public bool AddrSign { get { return addrSign; } }
            public byte Version { get { return version; } }
            #endregion

        }
        #endregion

        /// <summary>
        /// 报文拆包
        /// </summary>
        /// <param name="_data"></param>
        public Entity3762_SouthNew(byte[] _data)
        {
            //校验帧起始符
            byte[] lists;
            // Parses in wire order. The first-byte check runs outside the try, so a null or empty
            // array throws to the caller instead of being marked as a bad packet.
            int index = 0;
            int appLength = 0;
            // Data keeps the caller's array even when the frame turns out bad.
            data = _data;
            //起始帧
            if (_data[index] != startSign)
            {
                // On a wrong start byte the length and all areas stay at their defaults.
                isRightPacket = false;
                return;
            }
            try
            {
                isRightPacket = true;
                index++;
                // The length is little-endian: the low byte comes first, the high byte next.
                length = _data[index];
                index++;
                length += _data[index] << 8;
                appLength = length;

                //控制域        
                index++;
                // The control byte's address flag decides below whether 12 address bytes follow.
                cArea = new ControlArea(_data[index]);
                // The running checksum starts with the control byte, and byte arithmetic wraps it
                // modulo 256.
                byte sum = cArea.Data;
                index++;
                //地址域
                if (cArea.AddrSign)
                {
                    // Exactly twelve bytes are read here, never fewer.
                    lists = new byte[12]; //协议规定的地址域 为固定的12个字节
                    for (int i = 0; i < lists.Length; i++)
                    {
                        lists[i] = _data[index];
                        index++;
                        sum += lists[i];
                    }
                    addrArea = new AddressArea(lists);
                    // The application length is what remains after removing the address bytes and
                    // the six framing bytes. For example, a total of 26 with an address gives 26 −
                    // 12 − 6 = 8.
                    appLength -= lists.Length;
                }
                // The six bytes are start, two length bytes, control, checksum and end.
                appLength -= 1 + 2 + 1 + 2;


                //应用层数据单元

                lists = new byte[appLength];
                // A declared length too small for the header makes appLength negative and the
                // allocation above throw; too little data makes this loop throw. Both end in the
                // catch below.
                for (int i = 0; i < lists.Length; i++)
                {
                    lists[i] = _data[index];
                    index++;
                    sum += lists[i];
                }
                // Fewer than six application bytes also throws, and that too is caught below.
                appArea = new ApplicationArea(lists);
                //校验帧校验和
                checkSum = _data[index];
                if (checkSum != sum)
                    isRightPacket = false;
                // The next byte must be 0x16; a mismatch marks the packet bad without throwing.
                index++;

                //帧尾
                if (endSign != _data[index])
                    isRightPacket = false;
            }
            catch
            {
                // Any exception, such as a short array, a negative length or an application area
                // under six bytes, marks the packet bad; fields set before the failure keep their
                // values.
                isRightPacket = false;
            }
        }

        /// <summary>
        /// 依据区域生成报文
        /// </summary>
        public Entity3762_SouthNew(ApplicationArea _appArea, ControlArea _cArea = null,
            AddressArea _addrArea = null, int _checkSum = ApplicationArea.sequenceNumSpecial)
        {
            // Counts start, two length bytes, control, checksum and end; CreatByteArray adds the
            // application length.
            length = 2 + 4;//帧起始符+长度域+帧结束符        
            appArea = _appArea;
            // With no control area given, one is derived from the application's type with the
            // default downward direction; that also resets the static direction_Creat to false.
            if (_cArea == null)
                cArea = new ControlArea(appArea.DIType);
            else
                cArea = _cArea;
            appArea.startSign = cArea.StartSign;
            // An address area is used only when the control byte asks for one. A supplied address
            // without that flag is ignored, and the flag without an address leaves the frame
            // marked bad.
            if (cArea.AddrSign)
            {
                if (_addrArea != null)
                {
                    addrArea = _addrArea;
                    length += addrArea.Data.Length;
                }
            }
            // _checkSum = 256 keeps the computed checksum; any other value replaces it with its
            // low 8 bits.
            CreatByteArray(length, _checkSum);
        }

        /// <summary>
        /// 依据Entity信息生成报文
        /// </summary>
        public Entity3762_SouthNew(ApplicationArea.DiType _diType, object _data = null,
            AddressArea _addrArea = null, Boolean _direction = false,
            int _seq = ApplicationArea.sequenceNumSpecial, int _checkSum = ApplicationArea.sequenceNumSpecial)
        {

            // Created first so that direction_Creat and the start flag are set before the
            // application area is built from them.
            cArea = new ControlArea(_diType, _direction);
            // The control area's start flag decides whether _seq updates the shared counter or
            // only this frame's number.
            appArea = new ApplicationArea(_diType, _data, _seq, cArea.StartSign);
            // Counts start, two length bytes, control, checksum and end.
            length = 2 + 4;//帧起始符+长度域
            // As in the other constructor, the address counts only when both the flag and an
            // address are present.
            if (cArea.AddrSign)
            {
                if (_addrArea != null)
                {
                    addrArea = _addrArea;
                    length += addrArea.Data.Length;
                }
            }
            // Default arguments build a downward frame with an automatic sequence number and a
            // computed checksum.
            CreatByteArray(length, _checkSum);
        }

        //生产字节流
        private void CreatByteArray(int _length, int _checkSum = ApplicationArea.sequenceNumSpecial)
        {
            // Writes start, length, control, the address if flagged, the application data,
            // checksum and end. _length must already include every non-application byte.
            List<byte> list = new List<byte>();
            int len = _length;
            list.Add(startSign);
            // For example, no address plus a six-byte application header gives 6 + 6 = 12, written
            // as 0C 00.
            len += appArea.Data.Length;
            length = len;
            // The only failure a built frame can report is the address flag without an address
            // area.
            isRightPacket = !cArea.AddrSign || addrArea != null;
            list.Add((byte)(len & 0xFF));
            list.Add((byte)(len >> 8));
            list.Add(cArea.Data);
            // Same rule as parsing: the sum starts at the control byte and wraps in a byte. For
            // example, 0x40 plus application bytes summing to 0x1C5 gives 0x05.
            checkSum = cArea.Data;
            if (cArea.AddrSign && addrArea != null)
            {
                for (int i = 0; i < addrArea.Data.Length; i++)
                {
                    list.Add(addrArea.Data[i]);
                    checkSum += addrArea.Data[i];
                }
            }
            for (int i = 0; i < appArea.Data.Length; i++)
            {
                list.Add(appArea.Data[i]);
                checkSum += appArea.Data[i];
            }
            // Any value other than the sentinel overrides the computed sum, so deliberately wrong
            // checksums can be produced.
            if (_checkSum != ApplicationArea.sequenceNumSpecial)
                checkSum = (byte)_checkSum;
            list.Add(checkSum);
            list.Add(endSign);
            data = list.ToArray();
        }

        #region 字节流与16进制转化方法
        /// <summary>
        /// Returns a new reversed copy and leaves the input unchanged; null comes back as null.
        /// </summary>
        private static byte[] EndianExchange(byte[] data)
        {
            if (data != null)
            {
                byte[] temp = new byte[data.Length];
                for (int i = 0; i < temp.Length; i++)
                    temp[i] = data[temp.Length - 1 - i];
                return temp;
            }
            else
                return data;
        }
        /// <summary>
        /// Turns hex text into bytes, two characters per byte.
        /// </summary>
        private static byte[] HexStringToHexByte(string hexString)
        {
            byte[] returnBytes;
            try
            {
                // All whitespace is removed first, so "0A BC" and "0ABC" give the same bytes.
                hexString = Regex.Replace(hexString, @"\s", "");
                String strTemp = null;
                // An odd length gets a leading zero: "ABC" becomes "0ABC", giving 0A BC.
                if (hexString.Length % 2 != 0)
                {
                    strTemp = "0" + hexString;
                    returnBytes = new byte[strTemp.Length / 2];
                }
                else
                {
                    strTemp = hexString;
                    returnBytes = new byte[strTemp.Length / 2];
                }
                for (int i = 0; i < returnBytes.Length; i++)
                    returnBytes[i] = Convert.ToByte(strTemp.Substring(i * 2, 2), 16);
            }
            catch
            {
                // Non-hex characters or a null input end here, and the caller gets null instead of
                // an exception.
                returnBytes = null;
            }
            return returnBytes;
        }
        #endregion
    }
}
