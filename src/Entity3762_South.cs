/*
 * Encodes and decodes byte frames that start with 0x68 and end with 0x16. Each frame carries a
 * length, a control byte, an optional 12-byte address, AFN, a sequence number, a 4-byte DI, a data
 * item and a checksum, and the class also renders frames as readable text. The byte-array
 * constructor runs ParseFrame, which calls ParseControl, ParseAddress, ParseAfnDi and
 * ParseDiContent in that order. The other constructor runs ParseAfnDi, GenerateControl,
 * GenerateAddress, GenerateDiContent and then CreatFrame. Both constructors finish with
 * AnalysisFrame. Each step fills instance fields that later steps read, and errors and warnings
 * pile up through recordError until Avaible is settled. The static seq_Tx, task_id and addr_jzq
 * are shared by every instance, so building one frame can change the sequence, task ID or source
 * address of the next.
 */
using System;
using System.Collections.Generic;
using System.Text;



namespace Model
{
    /// <summary>
    /// 3762南网协议数据帧实体对象
    /// </summary>
    public class Entity3762_South
    {
        #region 公共属性

        /// <summary>
        /// 帧是否有效
        /// </summary>
        public bool Avaible
        {
            // True only when the constructor's last check found Error still None. Warnings
            // recorded with ErrorType.None leave it true, while any recorded error type clears it.
            get { return avaible; }
        }
        /// <summary>
        /// 帧错误类型
        /// </summary>
        public ErrorType Error
        {
            // Holds the type from the most recent recordError call whose type was not None, so a
            // later error overwrites an earlier one. It stays None when only warnings were
            // recorded.
            get { return error; }
        }
        /// <summary>
        /// 帧错误信息
        /// </summary>
        public string ErrorMessage
        {
            // Collects every recorded message, one per line, each prefixed "E: " for an error or
            // "W: " for a warning. It is null until the first message.
            get { return errorMessage; }
        }

        /// <summary>
        /// 参数组参考
        /// </summary>
        public string ParamsReference
        {
            // Set only by the building constructor, inside GenerateDiContent, to a sample
            // parameter string for the chosen DI that can be passed back as _params. It stays null
            // for parsed frames and for DIs whose case sets no sample.
            get { return paramsReference; }
        }
        /// <summary>
        /// 参数说明
        /// </summary>
        public string ParamsDescription
        {
            // Set together with ParamsReference; it describes each comma-separated parameter on
            // its own line, in the order the parameters must be given.
            get { return paramsDescription; }
        }

        /// <summary>
        /// 帧指令解析
        /// </summary>
        public string AnalysisInstruction
        {
            // Summary built by AnalysisFrame from the sequence number, sender, initiation mode, DI
            // name and, when the address flag is set, the source and target addresses, joined by
            // '|'.
            get { return analysisInstruction; }
        }
        /// <summary>
        /// 帧内容解析
        /// </summary>
        public string AnalysisContent
        {
            // Filled by ParseDiContent from a received data item. It stays null for built frames,
            // for frames without a data item and for DIs that ParseDiContent has no case for.
            get { return analysisContent; }
        }

        /// <summary>
        /// 帧内容
        /// </summary>
        public byte[] Data
        {
            // For a parsed frame this is the very array passed to the constructor; for a built
            // frame it is the array made at the end of CreatFrame. It stays null when parsing
            // stopped at a structural check or building stopped before or inside CreatFrame.
            get
            {
                return data;
            }
        }

        /// <summary>
        /// 获取帧长度
        /// </summary>
        public int Length
        {
            // Set only by ParseFrame once the length field matched the buffer size. A frame built
            // from a DI and parameters leaves it at 0, so Data.Length gives its size there.
            get
            {
                return length;
            }
        }

        /// <summary>
        /// 获取帧的报文对象类型
        /// </summary>
        public CommunicationType Communication
        {
            // Taken from the first DI byte in ParseAfnDi: 0xE8 and 0xEA map to the two device
            // members and any other value gives None.
            get
            {
                return communication;
            }
        }

        /// <summary>
        /// 获取帧的起始符
        /// </summary>
        public byte StartSign
        {
            // Constant 0x68, which CreatFrame writes first and ParseFrame requires at index 0.
            get
            {
                return startSign;
            }
        }

        /// <summary>
        /// 获取帧的结束符
        /// </summary>
        public byte EndSign
        {
            // Constant 0x16, which CreatFrame writes last and ParseFrame requires at the final
            // index.
            get
            {
                return endSign;
            }
        }
        /// <summary>
        /// 获取帧的校验和
        /// </summary>
        public byte CheckSum
        {
            // Sum modulo 256 of all bytes from the control byte up to, but not including, the
            // checksum byte. ParseFrame stores it only when it matches the received byte; on a
            // mismatch it stays 0 and only a warning is logged.
            get
            {
                return checkSum;
            }
        }
        /// <summary>
        /// 获取地址域内容
        /// </summary>
        public byte[] Address
        {
            // Twelve bytes: the source address in bytes 0-5 and the target address in bytes 6-11,
            // both in display order rather than wire order. It is null when the control byte has
            // no address flag.
            get
            {
                return address;
            }
        }
        /// <summary>
        /// 获取地址域源地址
        /// </summary>
        public byte[] Asrc
        {
            // Six bytes in display order. In a parsed frame they are the first six wire address
            // bytes reversed; in a built frame they are either a copy of addr_jzq or the first
            // half of a 12-byte address argument.
            get
            {
                return asrc;
            }
        }
        /// <summary>
        /// 获取地址域目标地址
        /// </summary>
        public byte[] Adst
        {
            // Six bytes in display order. With a 6-byte address argument this is that same array;
            // with a 12-byte argument it is a copy of the second half.
            get
            {
                return adst;
            }
        }
        /// <summary>
        /// 获取数据标识编码DI
        /// </summary>
        public byte[] Di
        {
            // The four DI bytes as ParseAfnDi kept them after any swap. Index 0 holds the
            // device-type byte, and on the wire the bytes run from index 3 down to 0.
            get
            {
                return di;
            }
        }
        /// <summary>
        /// 获取数据标识编码DI，uint类型
        /// </summary>
        public uint DiUInt32
        {
            // The four DI bytes read as one number with di[0] as the most significant byte. Every
            // switch over the DI in this class uses it as the key, and it is 0 when the DI length
            // was wrong.
            get
            {
                return diUInt32;
            }
        }
        /// <summary>
        /// 帧序号
        /// </summary>
        public byte Seq
        {
            get
            {
                // In a parsed frame, the byte after AFN. In a built frame, the explicit _seq value
                // or the next value of the shared counter seq_Tx.
                return seq;
            }
        }
        /// <summary>
        /// 功能码AFN
        /// </summary>
        public byte Afn
        {
            get
            {
                // Taken from bits 8-15 of DiUInt32, which is di[2]. ParseFrame also compares it
                // with the separate AFN byte on the wire and only warns on a mismatch.
                return afn;
            }
        }
        /// <summary>
        /// 功能码AFN，字符串形式
        /// </summary>
        public string AfnName
        {
            get
            {
                // Group name set by SetAfnDiName. It falls back to a fixed unrecognised label when
                // DiUInt32 has no case and AFN is not 0xF0.
                return afnName;
            }
        }

        /// <summary>
        /// 获取数据标识内容DataItem
        /// </summary>
        public byte[] DiContent
        {
            get
            {
                // The bytes between the DI and the checksum, either copied from the wire or built
                // by GenerateDiContent from parameter text. It is null when there are none.
                return diContent;
            }
        }
        /// <summary>
        /// 获取数据标识编码DI，字符串形式
        /// </summary>
        public string DiName
        {
            get
            {
                // Set together with AfnName by SetAfnDiName; AnalysisFrame puts it into the
                // summary line.
                return diName;
            }
        }
        #endregion

        #region 私有变量
        /// <summary>
        /// 数据帧是否有效
        /// </summary>
        private bool avaible = false;

        /// <summary>
        /// 帧发生错误的原因
        /// </summary>
        private Entity3762_South.ErrorType error = Entity3762_South.ErrorType.None;
        /// <summary>
        /// 帧错误信息
        /// </summary>
        private string errorMessage = null;

        /// <summary>
        /// 参数组参考
        /// </summary>
        private string paramsReference = null;
        /// <summary>
        /// 参数说明
        /// </summary>
        private string paramsDescription = null;

        /// <summary>
        /// 帧指令解析
        /// </summary>
        private string analysisInstruction = null;
        /// <summary>
        /// 帧内容解析
        /// </summary>
        private string analysisContent = null;

        /// <summary>
        /// 帧的Byte数据内容
        /// </summary>
        private byte[] data = null;

        /// <summary>
        /// 帧的报文对象类型：集中器，采集器
        /// </summary>
        private CommunicationType communication = CommunicationType.None;

        #region 帧内的数据变量
        /// <summary>
        /// 帧长度
        /// </summary>
        private int length = 0;
        /// <summary>
        /// 控制域C
        /// </summary>
        private byte control = 0;
        /// <summary>
        /// 传输方向DIR
        /// </summary>
        private DirType dir = DirType.Down;
        /// <summary>
        /// 传输启动标识PRM
        /// </summary>
        private PrmType prm = PrmType.Active;
        /// <summary>
        /// 地址域是否存在
        /// </summary>
        private AddrType addr = AddrType.None;
        /// <summary>
        /// 版本号
        /// </summary>
        private byte ver = 0;
        /// <summary>
        /// 地址域A
        /// </summary>
        private byte[] address = null;
        /// <summary>
        /// 源地址-接收通信模块地址
        /// </summary>
        private byte[] asrc = null;
        /// <summary>
        /// 目标地址-集中器或采集器地址
        /// </summary>
        private byte[] adst = null;
        /// <summary>
        /// 功能码AFN
        /// </summary>
        private byte afn = 0;
        /// <summary>
        /// 功能码AFN名称
        /// </summary>
        private string afnName = null;
        /// <summary>
        /// 数据标识编码DI
        /// </summary>
        private byte[] di = null;
        /// <summary>
        /// 数据标识编码DI，uint类型
        /// </summary>
        private uint diUInt32 = 0;
        /// <summary>
        /// 数据标识编码DI名称
        /// </summary>
        private string diName = null;
        /// <summary>
        /// 帧序号
        /// </summary>
        internal static byte seq_Tx = 0;
        /// <summary>
        /// Per-frame sequence byte. seq_Tx above it is static, so every instance built with the
        /// default sequence argument draws from the same counter and consecutive frames get
        /// consecutive numbers.
        /// </summary>
        private byte seq = 0;

        /// <summary>
        /// 数据标识内容DataItem
        /// </summary>
        private byte[] diContent = null;

        /// <summary>
        /// 帧校验和
        /// </summary>
        private byte checkSum = 0;

        #region 常量
        /// <summary>
        /// 集中器通信地址与主节点通信地址相同
        /// </summary>
        internal static byte[] addr_jzq = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x01 };
        /// <summary>
        /// 帧起始符
        /// </summary>
        private const byte startSign = 0x68;
        /// <summary>
        /// 帧结束符
        /// </summary>
        private const byte endSign = 0x16;


        /// <summary>
        /// 使用该数值会自增
        /// </summary>
        private const int sequenceNumSpecial = 256;
        /// <summary>
        /// 任务ID
        /// </summary>
        internal static ushort task_id = 0;
        #endregion

        /// <summary>
        /// 地址域枚举
        /// </summary>
        public enum AddrType
        {
            /// <summary>
            /// GenerateControl writes this numeric value into bit 5 of the control byte, and
            /// ParseControl reads it back from that bit.
            /// </summary>
            None = 0,//不存在
            Exist = 1,//存在
        }
        /// <summary>
        /// 报文设备类型枚举
        /// </summary>
        public enum CommunicationType
        {
            /// <summary>
            /// The values equal the first DI byte, so ParseAfnDi can map di[0] onto them. The same
            /// two values, when found in the last DI byte, make ParseAfnDi reverse the DI.
            /// </summary>
            None = 0,//未知
            Jzq = 0xe8,//集中器
            Cjq = 0xea,//采集器
        }
        /// <summary>
        /// 传输方向枚举
        /// </summary>
        public enum DirType
        {
            /// <summary>
            /// Stored in bit 7 of the control byte. Up also makes AnalysisFrame name the
            /// communication module as the sender.
            /// </summary>
            Down = 0,//由主节点发出
            Up = 1,//由从节点发出
        }
        /// <summary>
        /// 帧发生错误的原因枚举
        /// </summary>
        public enum ErrorType
        {
            /// <summary>
            /// 没有错误
            /// </summary>
            None = 0,
            /// <summary>
            /// DI构建不正确
            /// </summary>
            Di = 1,
            /// <summary>
            /// 地址构建不正确
            /// </summary>
            Address = 2,
            /// <summary>
            /// 参数构建不正确
            /// </summary>
            Params = 3,
            /// <summary>
            /// 数据帧格式不对
            /// </summary>
            Others = 4,
        }
        /// <summary>
        /// 传输启动标识枚举
        /// </summary>
        public enum PrmType
        {
            /// <summary>
            /// Stored in bit 6 of the control byte. GenerateControl picks Passive for the
            /// reply-type DIs it lists and Active for all others.
            /// </summary>
            Passive = 0,//从动站
            Active = 1,//启动站
        }

        #endregion

        #endregion


        #region 构造方法

        /// <summary>
        /// 注册GB2312等代码页编码
        /// </summary>
        static Entity3762_South()
        {
            // Makes code-page encodings such as GB2312 available to Encoding.GetEncoding, which
            // PadLeftExtra needs. Doing this in the static constructor runs it once, before any
            // instance exists.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /// <summary>
        /// 从接收的字节中据创建协议对象
        /// 用于解析接收的协议数据帧
        /// </summary>
        /// <param name="_data"></param>
        /// <param name="isToString">是否解析字符串</param>
        public Entity3762_South(byte[] _data, bool isToString = true)
        {
            // ParseFrame records problems and returns instead of throwing, so an object is always
            // created; check Avaible and ErrorMessage afterwards.
            ParseFrame(_data);
            // Skipping the text summary leaves AnalysisInstruction null. AnalysisContent may still
            // be set, because ParseFrame itself calls ParseDiContent.
            if (isToString)
            {
                try
                {
                    // Exceptions are printed and swallowed, so a frame whose fields were only
                    // partly filled still yields an object. For example, parsing can stop with the
                    // address flag set but asrc still null. AnalysisInstruction then stays null.
                    AnalysisFrame();
                }
                catch (Exception e)//数据可能损坏，无法查找到地址之间的分隔符
                {
                    Console.WriteLine(e.ToString());
                }
            }
        }
        /// <summary>
        /// 由DI、地址与参数创建数据帧
        /// </summary>
        /// <param name="_di"></param>
        /// <param name="_address"></param>
        /// <param name="_params"></param>
        /// <param name="_seq"></param>
        /// <param name="_dirType"></param>
        public Entity3762_South(byte[] _di, byte[] _address, string _params = null, int _seq = sequenceNumSpecial, DirType _dirType = DirType.Down)
        {
            // A null DI ends construction at once: no control, address, data item or frame bytes
            // are made, and Data stays null.
            if (_di != null)
            {
                ParseAfnDi(_di);
            }
            else
            {
                recordError("数据标识编码DI为空！", ErrorType.Di);
                avaible = false;
                return;
            }

            // The order of these calls matters. GenerateControl decides from the DI whether an
            // address field exists, and GenerateAddress builds asrc and adst only when it does.
            // GenerateDiContent needs adst for DIs that embed an Entity645 frame sent to the
            // target.
            GenerateControl(_dirType);
            GenerateAddress(_address);
            GenerateDiContent(_params);

            // CreatFrame runs only if the DI, address and parameter steps recorded no error type;
            // warnings do not block it.
            if (error == ErrorType.None)
            {
                CreatFrame(_seq);
            }
            else
            {
                avaible = false;
            }

            // This check sets the final Avaible value, overriding the earlier assignments. It also
            // catches errors recorded inside CreatFrame, such as a null address for a DI that
            // needs one.
            if (error == ErrorType.None)
            {
                avaible = true;
            }
            else
            {
                avaible = false;
            }

            try
            {
                // The summary is built even for an unavailable frame, so the caller can show what
                // was attempted; any exception is printed and swallowed.
                AnalysisFrame();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return;
            }
        }

        #endregion

        #region AFN与DI设置
        /// <summary>
        /// 解析AFN与DI1-DI2，生成AFN名称与DI名称
        /// 传入数据应为4字节，已调整完字节序
        /// AFN高8位，DI1低8位，DI2高
        /// </summary>
        /// <param name="_di"></param>
        private void ParseAfnDi(byte[] _di)
        {
            // Any length other than four records a DI error and returns with di still null and
            // diUInt32 at 0. Later switches then treat the DI as unknown.
            if (_di.Length != 4)
            {
                recordError("数据标识编码DI长度不为4！\n", Entity3762_South.ErrorType.Di);
                diUInt32 = 0;
                return;
            }

            //命令格式错误的话
            if (_di[3] == 0xe8 || _di[3] == 0xea)
            {
                _di = EndianExchange(_di);
                recordError("DI编码的4个字节顺序可能错误！",Entity3762_South.ErrorType.None);
            }

            // When no swap happened, di refers to the caller's own array; after a swap it refers
            // to the new reversed array.
            di = _di;

            //解析帧通信类型
            switch (_di[0])
            {
                case 0xe8:
                    communication = CommunicationType.Jzq;
                    break;
                case 0xea:
                    communication = CommunicationType.Cjq;
                    break;
                default:
                    communication = CommunicationType.None;
                    recordError("通信类型不属于集中器或采器！",ErrorType.None);
                    break;
            }

            // Reversing before BitConverter.ToUInt32 makes di[0] the most significant byte on a
            // little-endian host. Example: {0xE8, 0x03, 0x05, 0x07} gives 0xE8030507, and AFN is
            // (0xE8030507 >> 8) & 0xFF = 0x05, which is di[2].
            diUInt32 = BitConverter.ToUInt32(EndianExchange(_di), 0);

            afn = (byte)((diUInt32 >> 8) & 0xff);

            // Must run after afn is set, because its default branch uses afn to tell 0xF0 commands
            // from unknown ones.
            SetAfnDiName();
        }
        /// <summary>
        /// 设置AFN、DI名称
        /// </summary>
        private void SetAfnDiName()
        {
            // Each case value is a full 32-bit DI key with the device type in its top byte. That
            // is why some names, such as the confirm and deny pair, appear twice under different
            // keys.
            switch (diUInt32)
            {
                case 3892379649:
                    afnName = "确认/否认";
                    diName = "确认";
                    break;
                case 3892379650:
                    afnName = "确认/否认";
                    diName = "否认";
                    break;
                case 3892445441:
                    afnName = "初始化模块";
                    diName = "复位硬件";
                    break;
                case 3892445442:
                    afnName = "初始化模块";
                    diName = "初始化档案";
                    break;
                case 3892445443:
                    afnName = "初始化模块";
                    diName = "初始化任务";
                    break;
                case 3892445697:
                    afnName = "管理任务";
                    diName = "添加任务";
                    break;
                case 3892445698:
                    afnName = "管理任务";
                    diName = "删除任务";
                    break;
                case 3892314627:
                    afnName = "管理任务";
                    diName = "查询未完成任务数";
                    break;
                case 3892511236:
                    afnName = "管理任务";
                    diName = "查询未完成任务列表";
                    break;
                case 3892576772:
                    afnName = "管理任务";
                    diName = "返回查询未完成任务列表";
                    break;
                case 3892511237:
                    afnName = "管理任务";
                    diName = "查询未完成任务详细信息";
                    break;
                case 3892576773:
                    afnName = "管理任务";
                    diName = "返回查询未完成任务详细信息";
                    break;
                case 3892314630:
                    afnName = "管理任务";
                    diName = "查询剩余可分配任务数";
                    break;
                case 3892445703:
                    afnName = "管理任务";
                    diName = "添加多播任务（选配）";
                    break;
                case 3892445704:
                    afnName = "管理任务";
                    diName = "启动任务";
                    break;
                case 3892445705:
                    afnName = "管理任务";
                    diName = "暂停任务";
                    break;
                case 3892314881:
                    afnName = "读参数";
                    diName = "查询厂商代码和版本信息";
                    break;
                case 3892314882:
                    afnName = "读参数";
                    diName = "查询本地通信模块运行模式信息";
                    break;
                case 3892314883:
                    afnName = "读参数";
                    diName = "查询主节点地址";
                    break;
                case 3892511492:
                    afnName = "读参数";
                    diName = "查询通信延时时长";
                    break;
                case 3892577028:
                    afnName = "读参数";
                    diName = "返回查询通信延时时长";
                    break;
                case 3892314885:
                    afnName = "读参数";
                    diName = "查询从节点数量";
                    break;
                case 3892511494:
                    afnName = "读参数";
                    diName = "查询从节点信息";
                    break;
                case 3892577030:
                    afnName = "读参数";
                    diName = "返回查询从节点信息";
                    break;
                case 3892314887:
                    afnName = "读参数";
                    diName = "查询从节点主动注册进度";
                    break;
                case 3892511496:
                    afnName = "读参数";
                    diName = "查询从节点的父节点";
                    break;
                case 3892577032:
                    afnName = "读参数";
                    diName = "返回查询从节点的父节点";
                    break;
                case 3892446209:
                    afnName = "写参数";
                    diName = "设置主节点地址";
                    break;
                case 3892446210:
                    afnName = "写参数";
                    diName = "添加从节点";
                    break;
                case 3892446211:
                    afnName = "写参数";
                    diName = "删除从节点";
                    break;
                case 3892446212:
                    afnName = "写参数";
                    diName = "允许/禁止上报从节点事件";
                    break;
                case 3892446213:
                    afnName = "写参数";
                    diName = "激活从节点主动注册";
                    break;
                case 3892446214:
                    afnName = "写参数";
                    diName = "终止从节点主动注册";
                    break;
                case 3892643073:
                    afnName = "上报信息";
                    diName = "上报任务数据";
                    break;
                case 3892643074:
                    afnName = "上报信息";
                    diName = "上报从节点事件";
                    break;
                case 3892643075:
                    afnName = "上报信息";
                    diName = "上报从节点信息";
                    break;
                case 3892643076:
                    afnName = "上报信息";
                    diName = "上报从节点注册结束";
                    break;
                case 3892643077:
                    afnName = "上报信息";
                    diName = "上报任务状态";
                    break;
                case 3892708865:
                    afnName = "请求信息";
                    diName = "请求集中器时间";
                    break;
                case 3892446977:
                    afnName = "传输文件";
                    diName = "启动文件传输";
                    break;
                case 3892446978:
                    afnName = "传输文件";
                    diName = "传输文件内容";
                    break;
                case 3892315907:
                    afnName = "传输文件";
                    diName = "查询文件信息";
                    break;
                case 3892315908:
                    afnName = "传输文件";
                    diName = "查询文件处理进度";
                    break;
                case 3892512517:
                    afnName = "传输文件";
                    diName = "查询文件传输失败节点";
                    break;
                case 3892578053:
                    afnName = "传输文件";
                    diName = "返回查询文件传输失败节点";
                    break;
                case 3925934081:
                    afnName = "确认/否认";
                    diName = "确认";
                    break;
                case 3925934082:
                    afnName = "确认/否认";
                    diName = "否认";
                    break;
                case 3926139138:
                    afnName = "管理电表";
                    diName = "请求表地址";
                    break;
                case 3926073602:
                    afnName = "管理电表";
                    diName = "返回表地址";
                    break;
                case 3926204676:
                    afnName = "管理电表";
                    diName = "电表探测列表";
                    break;
                case 3926270209:
                    afnName = "管理电表";
                    diName = "请求表地址个数";
                    break;
                case 3926270211:
                    afnName = "管理电表";
                    diName = "请求采集器地址";
                    break;
                case 3926270213:
                    afnName = "管理电表";
                    diName = "电表探测状态";
                    break;
                case 3926139393:
                    afnName = "转发数据";
                    diName = "透传上行数据到采集器";
                    break;
                case 3926073857:
                    afnName = "转发数据";
                    diName = "透传上行数据到采集器应答";
                    break;
                case 3925877505:
                    afnName = "读参数";
                    diName = "查询厂商代码和版本信息";
                    break;
                case 3926205441:
                    afnName = "传输文件";
                    diName = "启动文件传输";
                    break;
                case 3926205442:
                    afnName = "传输文件";
                    diName = "传输文件内容";
                    break;
                case 3926270979:
                    afnName = "传输文件";
                    diName = "请求文件信息";
                    break;
                case 3926270980:
                    afnName = "传输文件";
                    diName = "请求文件处理进度";
                    break;
                default:
                    // Unlisted keys whose AFN is 0xF0 are accepted under a vendor-defined label.
                    // Every other unlisted key records a DI error, which blocks CreatFrame and
                    // leaves a parsed frame unavailable.
                    if (afn == 0xf0)
                    {
                        afnName = "维护模块";
                        diName = "厂家自定义";
                    }
                    else
                    {
                        afnName = "未识别";
                        diName = "未识别";
                        recordError("未识别的指令！",ErrorType.Di);
                        avaible = false;
                    }
                    break;
            }
        }

        #endregion

        #region Control生成与解析
        /// <summary>
        /// 通过下发指令生成控制域byte
        /// 目前使用中，控制域相应的传输服务启动位PRM特殊处理
        /// </summary>
        private void GenerateControl(DirType _dirType)
        {
            // Direction comes from the caller, while PRM and the address flag are looked up from
            // diUInt32. A DI missing from both lists therefore gets Active and no address field.
            dir = _dirType;

            // The listed keys are answer-type commands, sent as the passive station; all other DIs
            // are sent as the initiating station.
            switch (diUInt32)
            {
                case 3892379649:
                case 3892379650:
                case 3892708865:
                case 3925877505:
                case 3925934081:
                case 3925934082:
                case 3926073602:
                case 3926073857:
                case 3926270209:
                case 3926270211:
                case 3926270213:
                case 3926270980:
                case 3926270979:
                    prm = PrmType.Passive;
                    break;
                default:
                    prm = PrmType.Active;
                    break;
            }
            // Only these DIs carry the 12-byte address field. For all others, GenerateAddress
            // ignores its address argument.
            switch (diUInt32)
            {
                case 3892445697:
                case 3892643073:
                case 3892643074:
                case 3926073857:
                case 3926139393:
                    addr = AddrType.Exist;
                    break;
                default:
                    addr = AddrType.None;
                    break;
            }

            ver = 0x00;

            // Bit layout: DIR in bit 7, PRM in bit 6, address flag in bit 5, version in bits 3-4,
            // and the low three bits zero. Example: Down, Active, Exist gives 0x40 | 0x20 = 0x60;
            // Up, Passive, None gives 0x80.
            control = (byte)(((byte)dir << 7) | ((byte)prm << 6) | ((byte)addr << 5) | ver << 3);
        }
        /// <summary>
        /// 解析控制域byte
        /// </summary>
        /// <param name="_control"></param>
        private void ParseControl(byte _control)
        {
            control = _control;
            // The exact inverse of GenerateControl's packing. The version keeps two bits, so
            // values 0-3 can be read even though GenerateControl only writes 0.
            dir = (DirType)((_control >> 7) & 0x01);
            prm = (PrmType)((_control >> 6) & 0x01);
            addr = (AddrType)((_control >> 5) & 0x01);
            ver = (byte)((_control >> 3) & 0x03);
        }
        #endregion

        #region 地址域生成与解析
        /// <summary>
        /// 从传入的对象地址和源地址生成地址域byte
        /// 若只传入目标地址，则源地址使用集中器的通信地址
        /// </summary>
        private void GenerateAddress(byte[] _address)
        {
            // address is reset first, so a DI without the address flag leaves it null; CreatFrame
            // reads that as no address field.
            address = null;
            if (addr != AddrType.Exist)
            {
                return;
            }
            // A null or wrong-length address is an error only when the DI needs an address field;
            // asrc and adst then stay null.
            if (_address == null)
            {
                recordError("目标址为空！", Entity3762_South.ErrorType.Address);
                avaible = false;
                return;
            }
            if (_address.Length != 6 && _address.Length != 12)
            {
                recordError("地址域长度不正确！", Entity3762_South.ErrorType.Address);
                avaible = false;
                return;
            }
            //检查是否是BCD编码
            foreach (byte b in _address)
            {
                // A byte passes only when both nibbles are 0-9: 0x25 passes, 0x2A fails on the low
                // nibble and 0xA5 on the high one. A failure is only a warning, and the loop stops
                // at the first bad byte.
                if ((b & 0xF0) > 0x90 || (b & 0x0F) > 0x09)
                {
                    recordError("地址域中存在非BCD编码！",ErrorType.None);
                    break;
                }
            }

            asrc = new byte[6];
            adst = new byte[6];

            // With six bytes the caller gives only the target, and the source is copied from the
            // shared addr_jzq, which the set-master-address command can overwrite. With twelve
            // bytes, the first half is the source and the second half the target.
            if (_address.Length == 6)
            {
                Array.Copy(addr_jzq, asrc,6);
                // adst refers to the caller's array itself here, whereas the twelve-byte branch
                // copies into the new array.
                adst = _address;
            }
            else
            {
                Array.Copy(_address, asrc, 6);
                Array.Copy(_address, 6, adst, 0, 6);
            }

            // address holds both halves in display order; CreatFrame reverses each half when
            // writing it to the wire.
            address = new byte[12];
            asrc.CopyTo(address, 0);
         
            adst.CopyTo(address, 6);
        }
        /// <summary>
        /// 解析地址域12字节为源地址，目的地址
        /// </summary>
        /// <param name="_address"></param>
        private void ParseAddress(byte[] _address)
        {
            //检查是否是BCD编码
            foreach (byte b in _address)
            {
                // Same nibble test as in GenerateAddress. Non-BCD bytes only raise a warning, and
                // the bytes are kept as received.
                if ((b & 0xF0) > 0x90 || (b & 0x0F) > 0x09)
                {
                    recordError("地址域中存在非BCD编码！", Entity3762_South.ErrorType.None);
                    break;
                }
            }

            asrc = new byte[6];
            adst = new byte[6];
            // ParseFrame always passes exactly twelve bytes, so both six-byte halves exist.
            Array.Copy(_address, asrc, 6);
            Array.Copy(_address, 6, adst, 0, 6);

            // Each half is reversed on its own, undoing the write order of CreatFrame. Example:
            // wire source bytes 01 00 00 00 00 00 become 00 00 00 00 00 01, which AnalysisFrame
            // shows as 1.
            asrc = EndianExchange(asrc);
            adst = EndianExchange(adst);

            address = new byte[12];
            asrc.CopyTo(address, 0);
            adst.CopyTo(address, 6);
        }
        #endregion

        #region DataItem生成与解析
        /// <summary>
        /// 解析传入的数据对象，生成对应的DataItem值
        /// 然后由DataItem 值 生成 DataItem 长度，以及最后属性data
        /// </summary>
        private void GenerateDiContent(string _params)
        {
            string[] p;
            // A null parameter string is treated as empty, which the split below turns into zero
            // parameters. Every DI that needs parameters then reports that none were given.
            if (_params == null)
            {
                _params = "";
            }
            //中文逗号、句号与英文句号统一替换为英文逗号再分割
            _params = _params.Replace(" ", "").Replace("，", ",").Replace(".", ",").Replace("。", ",");
            //去掉16进制前缀
            _params = _params.Replace("0X", "").Replace("0x", "");
            // After normalising, "0x10000，1800" becomes "10000,1800" and splits into "10000" and
            // "1800". Whether a field is then read as hex or decimal depends on the case that
            // consumes it.
            p = _params.Split(',');
            //空字符串分割后视为没有参数
            if (p.Length == 1 && p[0] == "")
            {
                // Splitting an empty string yields one empty element, so that one case is mapped
                // to an empty array and p.Length counts only real parameters.
                p = new string[0];
            }

            // diContent is cleared first, so any case that records an error without assigning it
            // leaves no data item. CreatFrame is skipped anyway once an error type is set.
            diContent = null;
            switch (diUInt32)
            {
                //无参数的指令
                case 3892314627://查询未完成任务数
                case 3892314630://查询剩余可分配任务数
                case 3892314881://查询厂商代码和版本信息
                case 3892314882://查询本地通信模块运行模式信息
                case 3892314883://查询主节点地址
                case 3892314885://查询从节点数量
                case 3892314887://查询从节点主动注册进度
                case 3892315907://查询文件信息
                case 3892315908://查询文件处理进度
                case 3892445441://复位硬件
                case 3892445442://初始化档案
                case 3892445443://初始化任务
                case 3892445704://启动任务
                case 3892445705://暂停任务
                case 3892446213://激活从节点主动注册
                case 3892446214://终止从节点主动注册
                    // These commands carry no data item, so any parameters given are ignored.
                    diContent = null;
                    break;
                //下行报文不包含的指令
                case 3892576772://返回查询未完成任务列表
                case 3892576773://返回查询未完成任务详细信息
                case 3892577028://返回查询通信延时时长
                case 3892577030://返回查询从节点信息
                case 3892577032://返回查询从节点的父节点
                case 3892578053:
                case 3892643073://上报任务数据
                case 3892643074://上报从节点事件
                case 3892643075://上报从节点信息
                case 3892643076://上报从节点注册结束
                case 3892643077://上报任务状态
                case 3926139138://请求表地址
                case 3926139393://透传上行数据到采集器
                case 3926204676://电表探测列表
                case 3926205441://启动文件传输
                case 3926205442://传输文件内容
                    // These keys are upward reports or module replies that this builder does not
                    // produce; the DI error stops CreatFrame for them.
                    recordError("下行报文不包含该指令！", Entity3762_South.ErrorType.Di);
                    break;
                //确认
                case 3892379649:
                    paramsReference = "1";
                    paramsDescription = "等待时间（秒）：0~65535";
                    switch (p.Length)
                    {
                        case 0:
                            recordError("没有有效参数！", Entity3762_South.ErrorType.Params);
                            break;
                        case 1:
                            // int.Parse throws on non-numeric text, and because GenerateDiContent
                            // is not inside a try, the exception leaves the constructor.
                            int waitTime = int.Parse(p[0]);
                            if (waitTime > 65535)
                            {
                                recordError("等待时间不能大于65535！", Entity3762_South.ErrorType.Params);
                            }
                            else
                            {
                                diContent = new byte[2];
                                // Splits the value into little-endian bytes, using 256 as the
                                // base. Example: 1000 gives 1000 % 256 = 232 (0xE8) as the low
                                // byte and 1000 / 256 = 3 as the high byte.
                                diContent[0] = (byte)(waitTime % sequenceNumSpecial);
                                diContent[1] = (byte)(waitTime / sequenceNumSpecial);
                            }
                            break;
                        default:
                            errorMessage = errorMessage + "\n";
                            recordError("参数个数不正确！", Entity3762_South.ErrorType.Params);
                            break;
                    }
                    break;
                //否认
                case 3892379650:
                    paramsReference = "0";
                    paramsDescription = "错误状态字：0~17、255";
                    switch (p.Length)
                    {
                        case 0:
                            recordError("没有有效参数！", Entity3762_South.ErrorType.Params);
                            break;
                        case 1:
                            diContent = new byte[1];
                            diContent[0] = byte.Parse(p[0]);
                            // Values 18 to 254 are outside the listed status codes and raise only
                            // a warning; byte.Parse already throws for anything above 255.
                            if (diContent[0] > 17 && diContent[0] < 255)
                            {
                                recordError("未知的错误状态字！", Entity3762_South.ErrorType.None);
                            }
                            break;
                        default:
                            recordError("参数个数不正确！", Entity3762_South.ErrorType.Params);
                            break;
                    }
                    break;
                //管理任务类
                //添加任务
                case 3892445697:
                    // The sample uses 0x10000, one past the 16-bit range, as the request for an
                    // automatically assigned task ID.
                    paramsReference = "0x10000,1800";
                    paramsDescription = "任务ID：0x0000~0xEFFF(0x10000:自增)\n超时时间：0~65535秒";
                    byte[] length = new byte[4];
                    // Builds an Entity645 frame with the ReadData function code, a new four-byte
                    // data identifier and adst as its address, and its Data bytes become the task
                    // message. adst is set here only because GenerateControl marks this DI as
                    // having an address field and GenerateAddress already ran.
                    byte[] data = new Entity645(new Entity645.ControlArea(Entity645.ControlArea.FunctionCode.ReadData
                       , false, false, false), new Entity645.DataArea(length, null, null, null), adst, 0, false).Data;
                    // Layout: task ID low then high byte, one fixed byte, timeout low then high
                    // byte, message length, then the message. That is six bytes plus the message.
                    diContent = new byte[data.Length + 6];

                    byte[] tmptask_id = null;
                    switch (p.Length)
                    {
                        case 0:
                            recordError("没有有效参数！", Entity3762_South.ErrorType.Params);
                            return;
                        case 2:
                            // The ID is hex text padded to four digits: "1" becomes "0001" and
                            // then {0x00, 0x01}. "10000" already has five digits, gets a leading
                            // zero to "010000" and yields the three bytes 01 00 00, which is the
                            // auto-increment request.
                            tmptask_id = HexStringToHexByte(PadLeftExtra(p[0], 4, '0'));
                            if (tmptask_id.Length != 2)
                            {
                                // A three-byte result is accepted only when it is exactly 01 00
                                // 00. Any other length other than two records an error, but
                                // execution continues to the checks below.
                                if (tmptask_id.Length == 3 && tmptask_id[0] == 0x01 && tmptask_id[1] == 0x00 && tmptask_id[2] == 0x00)
                                {
                                    // The shared static task_id supplies the ID, high byte first
                                    // to match the parsed order, and is then advanced. Past 0xEFFF
                                    // it wraps to 0, so IDs cycle through 0x0000-0xEFFF across all
                                    // instances.
                                    tmptask_id[0] = (byte)((task_id >> 8) & 0xFF);
                                    tmptask_id[1] = (byte)(task_id & 0xFF);
                                    if (++task_id > (0xEFFF))
                                    {
                                        task_id = 0;
                                    }
                                }
                                else
                                {
                                    recordError("任务ID数值过大或未填写！", Entity3762_South.ErrorType.Params);
                                }
                            }
                            // tmptask_id[0] is the high byte, so a value above 239 (0xEF) means
                            // the ID exceeds 0xEFFF. This is only a warning, and the ID is still
                            // sent.
                            if (tmptask_id[0] > 239)
                            {
                                recordError("任务ID大于0xEFFF！", Entity3762_South.ErrorType.None);
                            }
                            // The timeout is decimal seconds. Above 65535 the case stops with an
                            // error, leaving diContent with zero-filled task fields.
                            if (uint.Parse(p[1]) > 65535)
                            {
                                recordError("超时时间过大！", Entity3762_South.ErrorType.Params);
                                return;
                            }
                            // Example: 1800 seconds is stored as 1800 % 256 = 8 and 1800 / 256 =
                            // 7, giving the bytes 0x08, 0x07.
                            diContent[3] = (byte)(ushort.Parse(p[1]) % sequenceNumSpecial);
                            diContent[4] = (byte)(ushort.Parse(p[1]) / sequenceNumSpecial);
                            break;
                        default:
                            recordError("参数个数不正确！", Entity3762_South.ErrorType.Params);
                            return;
                    }
                    // The ID text is big-endian but the frame wants the low byte first, so the two
                    // bytes are swapped: ID 0x1234 is sent as 0x34, 0x12.
                    diContent[0] = tmptask_id[1];
                    diContent[1] = tmptask_id[0];
                    diContent[2] = 0x83;
                    diContent[5] = (byte)(data.Length);
                    data.CopyTo(diContent, 6);
                    break;
                //删除任务
                case 3892445698:
                    paramsReference = "0x1";
                    paramsDescription = "任务ID：0x0000~0xEFFF";
                    diContent = new byte[2];
                    byte[] tmptask_id2 = null;
                    switch (p.Length)
                    {
                        case 0:
                            recordError("没有有效参数！", Entity3762_South.ErrorType.Params);
                            return;
                        case 1:
                            // Same hex parsing as in add-task but without the 0x10000 auto-ID
                            // path, so a five-digit value only records an error.
                            tmptask_id2 = HexStringToHexByte(PadLeftExtra(p[0], 4, '0'));
                            if (tmptask_id2.Length != 2)
                            {
                                recordError("任务ID数值过大或未填写！", Entity3762_South.ErrorType.Params);
                            }
                            if (tmptask_id2[0] > 239)
                            {
                                recordError("任务ID大于0xEFFF！", Entity3762_South.ErrorType.None);
                            }
                            break;
                        default:
                            recordError("参数个数不正确！", Entity3762_South.ErrorType.Params);
                            return;
                    }
                    // Low byte first, as in add-task.
                    diContent[0] = tmptask_id2[1];
                    diContent[1] = tmptask_id2[0];
                    break;
                //添加多播任务
                case 3892445703:
                    recordError("参数解析暂未实现对该指令的支持！", Entity3762_South.ErrorType.Params);
                    break;
                //查询未完成任务列表
                case 3892511236:
                    paramsReference = "0,10";
                    paramsDescription = "起始任务序号：≥0\n本次查询任务数量：≥1";
                    switch (p.Length)
                    {
                        case 0:
                            recordError("没有有效参数！", Entity3762_South.ErrorType.Params);
                            break;
                        case 2:
                            diContent = new byte[3];
                            // The start index is decimal and is split into low and high bytes; the
                            // count must fit in a byte or byte.Parse throws. Example: "300,10"
                            // gives 0x2C, 0x01, 0x0A.
                            diContent[0] = (byte)(int.Parse(p[0]) % sequenceNumSpecial);
                            diContent[1] = (byte)(int.Parse(p[0]) / sequenceNumSpecial);
                            diContent[2] = byte.Parse(p[1]);
                            break;
                        default:
                            recordError("参数个数不正确！", Entity3762_South.ErrorType.Params);
                            break;
                    }
                    break;
                //查询未完成任务详细信息
                case 3892511237:
                    paramsReference = "1";
                    paramsDescription = "任务ID：0x0000~0xEFFF";
                    diContent = new byte[2];
                    byte[] tmptask_id5 = null;
                    switch (p.Length)
                    {
                        case 0:
                            recordError("没有有效参数！", Entity3762_South.ErrorType.Params);
                            return;
                        case 1:
                            tmptask_id5 = HexStringToHexByte(PadLeftExtra(p[0], 4, '0'));
                            if (tmptask_id5.Length != 2)
                            {
                                recordError("任务ID数值过大或未填写！", Entity3762_South.ErrorType.Params);
                            }
                            if (tmptask_id5[0] > 239)
                            {
                                recordError("任务ID大于0xEFFF！", Entity3762_South.ErrorType.None);
                            }
                            break;
                        default:
                            recordError("参数个数不正确！", Entity3762_South.ErrorType.Params);
                            return;
                    }
                    diContent[0] = tmptask_id5[1];
                    diContent[1] = tmptask_id5[0];
                    break;

                //读参数类
                //查询通信延时时长
                case 3892511492:
                    paramsReference = "1,255";
                    paramsDescription = "通信目的地址：12位以内BCD编码\n需计算的报文长度：0~255";
                    switch (p.Length)
                    {
                        case 0:
                            recordError("没有有效参数！", Entity3762_South.ErrorType.Params);
                            break;
                        case 2:
                            // The destination is BCD text padded to twelve digits, so "1" becomes
                            // 000000000001. More than twelve digits gives seven or more bytes and
                            // is rejected.
                            byte[] destAddr = HexStringToHexByte(PadLeftExtra(p[0], 12, '0'));
                            if (destAddr.Length != 6)
                            {
                                recordError("通信目的地址长度超长！", Entity3762_South.ErrorType.Params);
                                break;
                            }
                            // Unlike GenerateAddress, this loop does not stop at the first bad
                            // byte, so each non-BCD byte adds its own warning.
                            foreach (byte b in destAddr)
                            {
                                if ((b & 0xF0) > 0x90 || (b & 0x0F) > 0x09)
                                {
                                    recordError("通信地址中存在非BCD编码！", Entity3762_South.ErrorType.None);
                                }
                            }
                            int msgLen = int.Parse(p[1]);
                            if (msgLen > 255)
                            {
                                recordError("报文长度参数不能大于255！", Entity3762_South.ErrorType.Params);
                                break;
                            }
                            // The address is written in reverse byte order, least significant byte
                            // first, followed by the message-length byte.
                            diContent = new byte[7];
                            diContent[0] = destAddr[5];
                            diContent[1] = destAddr[4];
                            diContent[2] = destAddr[3];
                            diContent[3] = destAddr[2];
                            diContent[4] = destAddr[1];
                            diContent[5] = destAddr[0];
                            diContent[6] = (byte)msgLen;
                            break;
                        default:
                            recordError("参数个数不正确！", Entity3762_South.ErrorType.Params);
                            break;
                    }
                    break;
                //查询从节点信息
                case 3892511494:
                    paramsReference = "0,10";
                    paramsDescription = "从节点起始序号：≥0\n从节点数量：≥1";
                    switch (p.Length)
                    {
                        case 0:
                            recordError("没有有效参数！", Entity3762_South.ErrorType.Params);
                            break;
                        case 2:
                            diContent = new byte[3];
                            diContent[0] = (byte)(int.Parse(p[0]) % sequenceNumSpecial);
                            diContent[1] = (byte)(int.Parse(p[0]) / sequenceNumSpecial);
                            diContent[2] = byte.Parse(p[1]);
                            break;
                        default:
                            recordError("参数个数不正确！", Entity3762_South.ErrorType.Params);
                            break;
                    }
                    break;
                //查询从节点的父节点
                case 3892511496:
                    paramsReference = "1";
                    paramsDescription = "从节点地址：12位以内BCD编码";
                    switch (p.Length)
                    {
                        case 0:
                            recordError("没有有效参数！", Entity3762_South.ErrorType.Params);
                            break;
                        case 1:
                            byte[] devAddr = HexStringToHexByte(PadLeftExtra(p[0], 12, '0'));
                            if (devAddr.Length != 6)
                            {
                                recordError("从节点地址长度超长！", Entity3762_South.ErrorType.Params);
                                break;
                            }
                            foreach (byte b in devAddr)
                            {
                                if ((b & 0xF0) > 0x90 || (b & 0x0F) > 0x09)
                                {
                                    recordError("从节点地址存在非BCD编码！", Entity3762_South.ErrorType.None);
                                }
                            }
                            diContent = new byte[6];
                            diContent[0] = devAddr[5];
                            diContent[1] = devAddr[4];
                            diContent[2] = devAddr[3];
                            diContent[3] = devAddr[2];
                            diContent[4] = devAddr[1];
                            diContent[5] = devAddr[0];
                            break;
                        default:
                            recordError("参数个数不正确！", Entity3762_South.ErrorType.Params);
                            break;
                    }
                    break;

                //写参数类
                //设置主节点地址
                case 3892446209:
                    paramsReference = "1";
                    paramsDescription = "主节点地址：12位以内BCD编码";
                    switch (p.Length)
                    {
                        case 0:
                            recordError("没有有效参数！", Entity3762_South.ErrorType.Params);
                            break;
                        case 1:
                            byte[] devAddr = HexStringToHexByte(PadLeftExtra(p[0], 12, '0'));
                            if (devAddr.Length != 6)
                            {
                                recordError("主节点地址长度超长！", Entity3762_South.ErrorType.Params);
                                break;
                            }
                            foreach (byte b in devAddr)
                            {
                                if ((b & 0xF0) > 0x90 || (b & 0x0F) > 0x09)
                                {
                                    recordError("存在非BCD编码！", Entity3762_South.ErrorType.None);
                                }
                            }
                            diContent = new byte[6];
                            diContent[0] = devAddr[5];
                            diContent[1] = devAddr[4];
                            diContent[2] = devAddr[3];
                            diContent[3] = devAddr[2];
                            diContent[4] = devAddr[1];
                            diContent[5] = devAddr[0];
                            // Besides building the data item, this overwrites the shared addr_jzq
                            // in display order. Every later frame in the process that gets a
                            // six-byte address then uses the new master address as its source,
                            // even if this frame is never sent.
                            Array.Copy(devAddr, addr_jzq, 6);
                            break;
                        default:
                            recordError("参数个数不正确！", Entity3762_South.ErrorType.Params);
                            break;
                    }
                    break;
                //添加从节点
                case 3892446210:
                    paramsReference = "3,1,2,3";
                    paramsDescription = "从节点数量n：≥1\n从节点1地址：12位以内BCD编码\n从节点2地址：12位以内BCD编码\n从节点n地址：12位以内BCD编码";
                    // The first parameter is the count and must equal the number of addresses that
                    // follow: "3,1,2,3" passes, while "2,1,2,3" records an error.
                    if (p.Length < 1)
                    {
                        recordError("没有有效参数！", Entity3762_South.ErrorType.Params);
                        break;
                    }
                    byte addCount = byte.Parse(p[0]);
                    if (addCount < 0 || addCount != p.Length - 1)
                    {
                        recordError("地址个数与数量不一致！", Entity3762_South.ErrorType.Params);
                        break;
                    }
                    byte[] devAddrs = new byte[addCount * 6];
                    for (int i = 1; i < p.Length; i++)
                    {
                        // An address longer than twelve characters ends parameter parsing at once,
                        // with diContent still null.
                        if (p[i].Length > 12)
                        {
                            recordError("有从节点地址长度超过12位！", Entity3762_South.ErrorType.Params);
                            return;
                        }
                        // Each address fills its own six-byte slot in display order: parameter i
                        // goes to offset (i-1)*6.
                        HexStringToHexByte(PadLeftExtra(p[i], 12, '0')).CopyTo(devAddrs, i * 6 - 6);
                    }
                    foreach (byte b in devAddrs)
                    {
                        if ((b & 0xF0) > 0x90 || (b & 0x0F) > 0x09)
                        {
                            recordError("从节点地址中存在非BCD编码！", Entity3762_South.ErrorType.None);
                        }
                    }
                    diContent = new byte[devAddrs.Length + 1];
                    diContent[0] = addCount;
                    // The whole address block is reversed, which flips the bytes inside each
                    // address and also the order of the addresses. Example with "2,1,2": after the
                    // count byte 2 comes 02 00 00 00 00 00 01 00 00 00 00 00.
                    for (int i = 0; i < devAddrs.Length; i++)
                    {
                        diContent[i + 1] = devAddrs[devAddrs.Length - 1 - i];
                    }
                    break;
                //删除从节点
                case 3892446211:
                    paramsReference = "3,1,2,3";
                    paramsDescription = "从节点数量n：≥1\n从节点1地址：12位以内BCD编码\n从节点2地址：12位以内BCD编码\n从节点n地址：12位以内BCD编码";
                    if (p.Length < 1)
                    {
                        recordError("没有有效参数！", Entity3762_South.ErrorType.Params);
                        break;
                    }
                    // Same encoding as adding slave nodes: a count byte, then the reversed address
                    // block.
                    byte deleteCount = byte.Parse(p[0]);
                    if (deleteCount < 0 || deleteCount != p.Length - 1)
                    {
                        recordError("地址个数与数量不一致！", Entity3762_South.ErrorType.Params);
                        break;
                    }
                    byte[] devAddrs2 = new byte[deleteCount * 6];
                    for (int i = 1; i < p.Length; i++)
                    {
                        if (p[i].Length > 12)
                        {
                            recordError("有从节点地址长度超过12位！", Entity3762_South.ErrorType.Params);
                            return;
                        }
                        HexStringToHexByte(PadLeftExtra(p[i], 12, '0')).CopyTo(devAddrs2, i * 6 - 6);
                    }
                    foreach (byte b in devAddrs2)
                    {
                        if ((b & 0xF0) > 0x90 || (b & 0x0F) > 0x09)
                        {
                            recordError("从节点地址中存在非BCD编码！", Entity3762_South.ErrorType.None);
                        }
                    }
                    diContent = new byte[devAddrs2.Length + 1];
                    diContent[0] = deleteCount;
                    for (int i = 0; i < devAddrs2.Length; i++)
                    {
                        diContent[i + 1] = devAddrs2[devAddrs2.Length - 1 - i];
                    }
                    break;
                //允许/禁止上报从节点事件
                case 3892446212:
                    paramsReference = "1";
                    paramsDescription = "事件上报状态标识：0禁止，1允许";
                    switch (p.Length)
                    {
                        case 0:
                            recordError("没有有效参数！", Entity3762_South.ErrorType.Params);
                            break;
                        case 1:
                            // Only 0 and 1 are accepted; byte.Parse throws for text outside 0-255.
                            byte reportFlag = byte.Parse(p[0]);
                            if (reportFlag > 1)
                            {
                                recordError("状态标识只能为1或0！", Entity3762_South.ErrorType.Params);
                                break;
                            }
                            diContent = new byte[1];
                            diContent[0] = reportFlag;
                            break;
                        default:
                            errorMessage = errorMessage + "\n";
                            recordError("参数个数不正确！", Entity3762_South.ErrorType.Params);
                            break;
                    }
                    break;

                //请求集中器时间
                case 3892708865:
                    // The sample is the current local time as two-digit fields in second-to-year
                    // order, which the code below reads as BCD bytes.
                    paramsReference = DateTime.Now.ToString("ss,mm,HH,dd,MM,yy");
                    paramsDescription = "秒：2位BCD编码\n分：2位BCD编码\n时：2位BCD编码\n日：2位BCD编码\n月：2位BCD编码\n年：2位BCD编码";
                    switch (p.Length)
                    {
                        case 0:
                            recordError("没有有效参数！", Entity3762_South.ErrorType.Params);
                            break;
                        case 6:
                            diContent = new byte[p.Length];
                            for (int i = 0; i < p.Length; i++)
                            {
                                // Each field is read as hex, so decimal digits typed by a user
                                // become BCD directly: "45" becomes 0x45. When a field yields more
                                // than one byte, only the last is kept and a warning is logged.
                                byte[] tempDatas = HexStringToHexByte(p[i]);
                                if (tempDatas.Length > 1)
                                {
                                    recordError("有参数长度不对！", ErrorType.None);
                                }
                                diContent[i] = tempDatas[tempDatas.Length - 1];
                                if ((diContent[i] & 0xF0) > 0x90 || (diContent[i] & 0x0F) > 0x09)
                                {
                                    recordError("数据中存在非BCD编码！", ErrorType.None);
                                }
                            }
                            // The limits are BCD values: seconds and minutes up to 0x59, hours up
                            // to 0x23, day 0x01-0x31 and month 0x01-0x12. The year is not checked,
                            // and violations only warn, so the frame is still built.
                            if (diContent[0] > 0x59 || diContent[1] > 0x59 || diContent[2] > 0x23 || diContent[3] > 0x31 || diContent[4] > 0x12 || diContent[3] < 0x01 || diContent[4] < 0x01)
                            {
                                recordError("有日期填写无效！", ErrorType.None);
                            }
                            break;
                        default:
                            recordError("参数个数不正确！", Entity3762_South.ErrorType.Params);
                            break;
                    }
                    break;
                //传输文件类
                //启动文件传输
                case 3892446977:

                    paramsReference = "3,1,999999999999,1,128,0,99";
                    paramsDescription = "文件性质：0-清除下装，1-集中器，2-从节点，3采集器\n文件ID：0~255\n目的地址：12位BCD码\n文件总段数：0~65535\n文件大小：96KB内（字节数）\n文件总校验：CRC16\n传输超时时间：0~255分钟";
                    switch (p.Length)
                    {
                        case 0:
                            recordError("没有有效参数！", Entity3762_South.ErrorType.Params);
                            break;
                        case 7:
                            // Seventeen bytes: file type, file ID, six reversed address bytes,
                            // segment count (2), file size (4), total checksum (2) and timeout
                            // (1). Multi-byte numbers go low byte first.
                            diContent = new byte[17];

                            byte FileType1 = byte.Parse(p[0]);
                            if (FileType1 > 3)
                            {
                                recordError("文件性质不支持！", Entity3762_South.ErrorType.Params);
                                break;
                            }
                            diContent[0] = FileType1;

                            diContent[1] = byte.Parse(p[1]);

                            byte[] devAddr3 = HexStringToHexByte(PadLeftExtra(p[2], 12, '0'));
                            if (devAddr3.Length != 6)
                            {
                                recordError("目的地址长度超长！", Entity3762_South.ErrorType.Params);
                                break;
                            }
                            foreach (byte b in devAddr3)
                            {
                                if ((b & 0xF0) > 0x90 || (b & 0x0F) > 0x09)
                                {
                                    recordError("目的地址中存在非BCD编码！", Entity3762_South.ErrorType.None);
                                }
                            }
                            diContent[2] = devAddr3[5];
                            diContent[3] = devAddr3[4];
                            diContent[4] = devAddr3[3];
                            diContent[5] = devAddr3[2];
                            diContent[6] = devAddr3[1];
                            diContent[7] = devAddr3[0];

                            diContent[8] = (byte)(int.Parse(p[3]) % sequenceNumSpecial);
                            diContent[9] = (byte)(int.Parse(p[3]) / sequenceNumSpecial);

                            // File size in four little-endian bytes: 128 gives 0x80, 0x00, 0x00,
                            // 0x00.
                            diContent[10] = (byte)((uint.Parse(p[4])) & 0xFF);
                            diContent[11] = (byte)((uint.Parse(p[4]) >> 8) & 0xFF);
                            diContent[12] = (byte)((uint.Parse(p[4]) >> 16) & 0xFF);
                            diContent[13] = (byte)((uint.Parse(p[4]) >> 24) & 0xFF);

                            diContent[14] = (byte)(int.Parse(p[5]) % sequenceNumSpecial);
                            diContent[15] = (byte)(int.Parse(p[5]) / sequenceNumSpecial);
                            diContent[16] = byte.Parse(p[6]);
                            break;
                        default:
                            recordError("参数个数不正确！", Entity3762_South.ErrorType.Params);
                            break;
                    }
                    break;
                //传输文件内容
                case 3892446978:
                    // The sample has segment 0, length 128, the 128 hex bytes 00 through 7F
                    // written as 256 characters, and checksum 0.
                    paramsReference = "0,128,";
                    for (int i = 0; i < 128; i++)
                    {
                        paramsReference = paramsReference + (i.ToString("X2"));
                    }
                    paramsReference = paramsReference + ",0";
                    paramsDescription = "文件段号：0~65535\n段长度：0~65535\n段内容：16进制数据\n段内容校验：CRC16";
                    switch (p.Length)
                    {
                        case 0:
                            recordError("没有有效参数！", Entity3762_South.ErrorType.Params);
                            break;
                        case 4:
                            int datalen = int.Parse(p[1]);
                            // The hex content must hold exactly datalen bytes, that is twice as
                            // many characters, and at least one byte.
                            if (p[2].Length / 2 != datalen || datalen <= 0)
                            {
                                recordError("段长度与实际内容不一致！", Entity3762_South.ErrorType.Params);
                                break;
                            }
                            // Layout for "0,3,AABBCC,1234": segment 00 00, length 03 00, content
                            // AA BB CC, then checksum 1234 % 256 = 0xD2 and 1234 / 256 = 0x04,
                            // nine bytes in all.
                            diContent = new byte[datalen + 6];
                            diContent[2] = (byte)(datalen % sequenceNumSpecial);
                            diContent[3] = (byte)(datalen / sequenceNumSpecial);
                            diContent[0] = (byte)(int.Parse(p[0]) % sequenceNumSpecial);
                            diContent[1] = (byte)(int.Parse(p[0]) / sequenceNumSpecial);
                            HexStringToHexByte(p[2]).CopyTo(diContent, 4);
                            diContent[4 + datalen] = (byte)(int.Parse(p[3]) % sequenceNumSpecial);
                            diContent[5 + datalen] = (byte)(int.Parse(p[3]) / sequenceNumSpecial);
                            break;
                        default:
                            recordError("参数个数不正确！", Entity3762_South.ErrorType.Params);
                            break;
                    }
                    break;
                //查询文件传输失败节点
                case 3892512517:
                    paramsReference = "0,10";
                    paramsDescription = "节点起始序号：≥0\n本次查询的节点数量：≥1";
                    switch (p.Length)
                    {
                        case 0:
                            recordError("没有有效参数！", Entity3762_South.ErrorType.Params);
                            break;
                        case 2:
                            diContent = new byte[3];
                            diContent[0] = (byte)(int.Parse(p[0]) % sequenceNumSpecial);
                            diContent[1] = (byte)(int.Parse(p[0]) / sequenceNumSpecial);
                            diContent[2] = byte.Parse(p[1]);
                            break;
                        default:
                            recordError("参数个数不正确！", Entity3762_South.ErrorType.Params);
                            break;
                    }
                    break;
                //确认
                case 3925934081:
                    paramsReference = "1";
                    paramsDescription = "等待时间（秒）：0~65535";
                    switch (p.Length)
                    {
                        case 0:
                            recordError("没有有效参数！", Entity3762_South.ErrorType.Params);
                            break;
                        case 1:
                            int waitTime = int.Parse(p[0]);
                            if (waitTime > 65535)
                            {
                                recordError("等待时间不能大于65535！", Entity3762_South.ErrorType.Params);
                            }
                            else
                            {
                                diContent = new byte[2];
                                diContent[0] = (byte)(waitTime % sequenceNumSpecial);
                                diContent[1] = (byte)(waitTime / sequenceNumSpecial);
                            }
                            break;
                        default:
                            errorMessage = errorMessage + "\n";
                            recordError("参数个数不正确！", Entity3762_South.ErrorType.Params);
                            break;
                    }
                    break;
                //否认
                case 3925934082:
                    paramsReference = "0";
                    // This deny variant accepts status codes 0-8 and 255 without a warning, a
                    // smaller set than the other device type's deny command.
                    paramsDescription = "错误状态字：0~8、255";
                    switch (p.Length)
                    {
                        case 0:
                            recordError("没有有效参数！", Entity3762_South.ErrorType.Params);
                            break;
                        case 1:
                            diContent = new byte[1];
                            diContent[0] = byte.Parse(p[0]);
                            if (diContent[0] > 8 && diContent[0] < 255)
                            {
                                recordError("未知的错误状态字！", Entity3762_South.ErrorType.None);
                            }
                            break;
                        default:
                            recordError("参数个数不正确！", Entity3762_South.ErrorType.Params);
                            break;
                    }
                    break;
                //表地址类
                //返回表地址
                case 3926073602:
                    paramsReference = "3,1,2,3";
                    paramsDescription = "本次应答的表数量n：≥1\n从节点1地址：12位以内BCD编码\n从节点2地址：12位以内BCD编码\n从节点n地址：12位以内BCD编码";
                    if (p.Length < 1)
                    {
                        recordError("没有有效参数！", Entity3762_South.ErrorType.Params);
                        break;
                    }
                    // Same count-plus-reversed-block encoding as adding slave nodes.
                    byte meterCount = byte.Parse(p[0]);
                    if (meterCount < 0 || meterCount != p.Length - 1)
                    {
                        recordError("地址个数与数量不一致！", Entity3762_South.ErrorType.Params);
                        break;
                    }
                    byte[] devAddrs3 = new byte[meterCount * 6];
                    for (int i = 1; i < p.Length; i++)
                    {
                        if (p[i].Length > 12)
                        {
                            recordError("有表地址长度超过12位！", Entity3762_South.ErrorType.Params);
                            return;
                        }
                        HexStringToHexByte(PadLeftExtra(p[i], 12, '0')).CopyTo(devAddrs3, i * 6 - 6);
                    }
                    foreach (byte b in devAddrs3)
                    {
                        if ((b & 0xF0) > 0x90 || (b & 0x0F) > 0x09)
                        {
                            recordError("表地址中存在非BCD编码！", Entity3762_South.ErrorType.None);
                        }
                    }
                    diContent = new byte[devAddrs3.Length + 1];
                    diContent[0] = meterCount;
                    for (int i = 0; i < devAddrs3.Length; i++)
                    {
                        diContent[i + 1] = devAddrs3[devAddrs3.Length - 1 - i];
                    }
                    break;
                //透传上行数据到采集器应答
                case 3926073857:
                    byte[] forwardDi = new byte[4];
                    // The data item wraps an Entity645 frame built from control byte 0x91, a new
                    // four-byte data identifier and adst, preceded by its length in two
                    // little-endian bytes. No parameters are read, and ParamsReference stays null
                    // for this DI.
                    byte[] forwardFrame = new Entity645(new Entity645.ControlArea(0x91), new Entity645.DataArea(forwardDi, null, null, null), adst, 0, false).Data;
                    diContent = new byte[forwardFrame.Length + 2];
                    diContent[0] = (byte)(forwardFrame.Length % sequenceNumSpecial);
                    diContent[1] = (byte)(forwardFrame.Length / sequenceNumSpecial);
                    forwardFrame.CopyTo(diContent, 2);
                    break;
                //查询厂商代码和版本信息
                case 3925877505:
                    paramsReference = "HT,NW," + DateTime.Now.ToString("yyMMdd") + ",0001";
                    paramsDescription = "厂商代码：2位ASCII代码\n芯片代码：2位ASCII代码\n版本时间：YYMMDD编码\n版本：4位以内BCD编码";
                    switch (p.Length)
                    {
                        case 0:
                            recordError("没有有效参数！", Entity3762_South.ErrorType.Params);
                            break;
                        case 4:
                            diContent = new byte[9];
                            // Two-character codes are stored reversed: "AB" gives 'B' then 'A'.
                            // Shorter text is padded with spaces; longer text keeps only its first
                            // two characters and logs a warning.
                            char[] code = PadLeftExtra(p[0], 2, ' ').ToCharArray();
                            if (code.Length != 2)
                            {
                                recordError("厂商代码长度不能超过2个字符！", Entity3762_South.ErrorType.None);
                            }
                            diContent[0] = (byte)code[1];
                            diContent[1] = (byte)code[0];
                            code = PadLeftExtra(p[1], 2, ' ').ToCharArray();
                            if (code.Length != 2)
                            {
                                recordError("芯片代码长度不能超过2个字符！", Entity3762_South.ErrorType.None);
                            }
                            diContent[2] = (byte)code[1];
                            diContent[3] = (byte)code[0];
                            byte[] versionDate = HexStringToHexByte(p[2]);
                            if (versionDate.Length != 3)
                            {
                                recordError("日期长度不对！", Entity3762_South.ErrorType.None);
                            }
                            // If the date text yields fewer than three bytes, the indexing throws
                            // and fixed fallback bytes are written instead. A longer date keeps
                            // its last three bytes in reverse order.
                            try
                            {
                                diContent[4] = versionDate[versionDate.Length - 1];
                                diContent[5] = versionDate[versionDate.Length - 2];
                                diContent[6] = versionDate[versionDate.Length - 3];
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine(e.ToString());
                                diContent[4] = 0x01;
                                diContent[5] = 0x01;
                                diContent[6] = 0x17;
                            }
                            // The version is hex text padded to four digits: "1" becomes 0x00,
                            // 0x01 and is stored as 0x01, 0x00.
                            byte[] version = HexStringToHexByte(PadLeftExtra(p[3], 4, '0'));
                            if (version.Length != 2)
                            {
                                recordError("版本号长度不能超过4位BCD编码！", Entity3762_South.ErrorType.None);
                            }
                            diContent[7] = version[version.Length - 1];
                            diContent[8] = version[version.Length - 2];
                            // The BCD check covers only the date and version bytes from index 4
                            // on, not the ASCII codes.
                            for (int i = 4; i < diContent.Length; i++)
                            {
                                if ((diContent[i] & 0xF0) > 0x90 || (diContent[i] & 0x0F) > 0x09)
                                {
                                    recordError("版本信息中存在非BCD编码！", Entity3762_South.ErrorType.None);
                                }
                            }
                            break;
                        default:
                            recordError("参数个数不正确！", Entity3762_South.ErrorType.Params);
                            break;
                    }
                    break;
                //请求表地址个数
                case 3926270209:
                    paramsReference = "10";
                    paramsDescription = "表地址总数量：0~32";
                    switch (p.Length)
                    {
                        case 0:
                            recordError("没有有效参数！", Entity3762_South.ErrorType.Params);
                            break;
                        case 1:
                            diContent = new byte[1];
                            // Counts above 32 only warn, and the byte is sent as given.
                            diContent[0] = byte.Parse(p[0]);
                            if (diContent[0] > 32)
                            {
                                recordError("表地址总数量不在0~32之内！", Entity3762_South.ErrorType.None);
                            }
                            break;
                        default:
                            recordError("参数个数不正确！", Entity3762_South.ErrorType.Params);
                            break;
                    }
                    break;
                //请求采集器地址
                case 3926270211:
                    paramsReference = "1";
                    paramsDescription = "采集器地址：12位以内BCD编码";
                    switch (p.Length)
                    {
                        case 0:
                            recordError("没有有效参数！", Entity3762_South.ErrorType.Params);
                            break;
                        case 1:
                            byte[] devAddr = HexStringToHexByte(PadLeftExtra(p[0], 12, '0'));
                            if (devAddr.Length != 6)
                            {
                                recordError("采集器地址长度超长！", Entity3762_South.ErrorType.Params);
                                break;
                            }
                            foreach (byte b in devAddr)
                            {
                                if ((b & 0xF0) > 0x90 || (b & 0x0F) > 0x09)
                                {
                                    recordError("存在非BCD编码！", Entity3762_South.ErrorType.None);
                                }
                            }
                            diContent = new byte[6];
                            diContent[0] = devAddr[5];
                            diContent[1] = devAddr[4];
                            diContent[2] = devAddr[3];
                            diContent[3] = devAddr[2];
                            diContent[4] = devAddr[1];
                            diContent[5] = devAddr[0];
                            break;
                        default:
                            recordError("参数个数不正确！", Entity3762_South.ErrorType.Params);
                            break;
                    }
                    break;
                //电表探测状态
                case 3926270213:
                    paramsReference = "0";
                    paramsDescription = "电表探测状态：0完成探测，1正在探测";
                    switch (p.Length)
                    {
                        case 0:
                            recordError("没有有效参数！", Entity3762_South.ErrorType.Params);
                            break;
                        case 1:
                            byte tmpZt = byte.Parse(p[0]);
                            if (tmpZt > 1)
                            {
                                recordError("状态标识只能为1或0！", Entity3762_South.ErrorType.Params);
                                break;
                            }
                            diContent = new byte[1];
                            diContent[0] = tmpZt;
                            break;
                        default:
                            errorMessage = errorMessage + "\n";
                            recordError("参数个数不正确！", Entity3762_South.ErrorType.Params);
                            break;
                    }
                    break;
                //请求文件信息
                case 3926270979:
                    paramsReference = "1,999999999999,1,128,0,1";
                    paramsDescription = "文件ID：0~255\n目的地址：12位BCD码\n文件总段数：0~65535\n文件大小：96KB内（字节数）\n文件总校验：CRC16\n已成功接收文件段数：0~65535";
                    switch (p.Length)
                    {
                        case 0:
                            recordError("没有有效参数！", Entity3762_South.ErrorType.Params);
                            break;
                        case 6:
                            // Seventeen bytes like the start-transfer item, but without the file
                            // type and timeout, and ending with the received segment count in two
                            // bytes.
                            diContent = new byte[17];
                            diContent[0] = byte.Parse(p[0]);

                            byte[] devAddr4 = HexStringToHexByte(PadLeftExtra(p[1], 12, '0'));
                            if (devAddr4.Length != 6)
                            {
                                recordError("目的地址长度超长！", Entity3762_South.ErrorType.Params);
                                break;
                            }
                            foreach (byte b in devAddr4)
                            {
                                if ((b & 0xF0) > 0x90 || (b & 0x0F) > 0x09)
                                {
                                    recordError("目的地址中存在非BCD编码！", Entity3762_South.ErrorType.None);
                                }
                            }
                            diContent[1] = devAddr4[5];
                            diContent[2] = devAddr4[4];
                            diContent[3] = devAddr4[3];
                            diContent[4] = devAddr4[2];
                            diContent[5] = devAddr4[1];
                            diContent[6] = devAddr4[0];

                            diContent[7] = (byte)(int.Parse(p[2]) % sequenceNumSpecial);
                            diContent[8] = (byte)(int.Parse(p[2]) / sequenceNumSpecial);

                            diContent[9] = (byte)((uint.Parse(p[3])) & 0xFF);
                            diContent[10] = (byte)((uint.Parse(p[3]) >> 8) & 0xFF);
                            diContent[11] = (byte)((uint.Parse(p[3]) >> 16) & 0xFF);
                            diContent[12] = (byte)((uint.Parse(p[3]) >> 24) & 0xFF);

                            diContent[13] = (byte)(int.Parse(p[4]) % sequenceNumSpecial);
                            diContent[14] = (byte)(int.Parse(p[4]) / sequenceNumSpecial);

                            diContent[15] = (byte)(int.Parse(p[5]) % sequenceNumSpecial);
                            diContent[16] = (byte)(int.Parse(p[5]) / sequenceNumSpecial);
                            break;
                        default:
                            recordError("参数个数不正确！", Entity3762_South.ErrorType.Params);
                            break;
                    }
                    break;
                //请求文件处理进度
                case 3926270980:
                    paramsReference = "0,0";
                    paramsDescription = "文件处理进度：0-全部成功,1-正在处理\n处理未完成的文件ID：0~255（仅正在处理时有效）";
                    switch (p.Length)
                    {
                        case 0:
                            recordError("没有有效参数！", Entity3762_South.ErrorType.Params);
                            break;
                        case 2:
                            diContent = new byte[2];
                            // Only states 0 and 1 are allowed; the file ID byte is sent even when
                            // the state is 0.
                            byte Progress = byte.Parse(p[0]);
                            if (Progress > 1)
                            {
                                recordError("未识别的进度状态！", Entity3762_South.ErrorType.Params);
                                break;
                            }
                            diContent[0] = Progress;
                            diContent[1] = byte.Parse(p[1]);
                            break;
                        default:
                            recordError("参数个数不正确！", Entity3762_South.ErrorType.Params);
                            break;
                    }
                    break;
                // Keys without a case, such as 0xF0 commands, get no data item and no error here.
                default:
                    break;
            }
        }
        /// <summary>
        /// 解析DataItem生成对应数据对象
        /// </summary>
        /// <param name="_diContent">解析的DataItem内容</param>
        private void ParseDiContent(byte[] _diContent)
        {
            // Each case reads fixed offsets and appends labelled values, with multi-byte numbers
            // read little-endian: [0]=0x05, [1]=0x01 reads as 0x0105 = 261. An offset past the end
            // throws, and ParseFrame turns that into an error.
            string r = null;
            switch (diUInt32)
            {
                case 3892314627:
                    r = "未完成任务数：" + (_diContent[1] << 8 | _diContent[0]);
                    break;
                case 3892576772:
                    r = "本次上报的任务数量：" + (_diContent[1] << 8 | _diContent[0]);
                    r += ",任务ID依次为：";
                    // Each task ID takes two bytes from offset 2, sent low byte first, so the high
                    // byte is printed first to show the ID in normal order.
                    for (int i = 0; i < (_diContent[1] << 8 | _diContent[0]); i++)
                    {
                        r = r + _diContent[3 + (i * 2)].ToString("X2");
                        r = r + _diContent[2 + (i * 2)].ToString("X2");
                        r = r + "|";
                    }
                    break;
                case 3892576773:
                    r = "任务ID：";
                    r = r + _diContent[1].ToString("X2");
                    r = r + _diContent[0].ToString("X2");

                    r = r + ",任务优先级：";
                    r = r + (_diContent[2] & 0x0F);

                    r = r + ",任务响应标识:";
                    r = r + ((_diContent[2] >> 7) & 0x01);

                    r = r + ",目的地址个数：";
                    r = r + ((_diContent[4] << 8) | (_diContent[3]));

                    r = r + ",任务地址依次为：";
                    // Each target address is six bytes starting at offset 5; it is reversed for
                    // display and its leading zeros are stripped.
                    for (int i = 0; i < ((_diContent[4] << 8) | (_diContent[3])); i++)
                    {
                        byte[] tempdev = new byte[6];
                        Array.Copy(_diContent, 5 + i * 6, tempdev, 0, 6);
                        tempdev = EndianExchange(tempdev);
                        // Turning zeros into spaces, trimming the start and turning spaces back
                        // into zeros removes only the leading zeros: "000000001234" becomes
                        // "1234", and an all-zero address becomes an empty string.
                        r = r + byteToHexStringNoSpace(tempdev).Replace('0', ' ').TrimStart().Replace(' ', '0');
                        r = r + "|";
                    }

                    r = r + "报文长度:";
                    // The message-length byte sits right after the address list; with two
                    // addresses it is at 5 + 12 = 17.
                    r = r + (_diContent[5 + 6 * ((_diContent[4] << 8) | (_diContent[3]))]);
                    r = r + "报文内容：略";

                    break;
                case 3892314630:
                    r = "剩余可分配任务数：";
                    r = r + (_diContent[1] << 8 | _diContent[0]);
                    break;
                case 3892314881:
                    r = "厂商代码：";
                    // Two-character ASCII codes are stored reversed, so byte 1 is printed before
                    // byte 0.
                    r = r + (char)_diContent[1] + (char)_diContent[0];
                    r = r + ",芯片代码：";
                    r = r + (char)_diContent[3] + (char)_diContent[2];
                    r = r + ",版本时间：";
                    byte[] tmpdate = new byte[3];
                    Array.Copy(_diContent, 4, tmpdate, 0, 3);
                    r = r + byteToHexStringNoSpace(EndianExchange(tmpdate));
                    r = r + ",版本：";
                    tmpdate = new byte[2];
                    Array.Copy(_diContent, 7, tmpdate, 0, 2);
                    r = r + byteToHexStringNoSpace(EndianExchange(tmpdate));
                    break;
                case 3892314882:
                    r = "通信方式：";
                    // The low nibble of byte 0 selects the mode, offset by one. Nibble 2 gives
                    // case 1, the broadband carrier text; nibble 0 or anything above 5 falls to
                    // the default.
                    switch ((_diContent[0] & 0x0F) - 1)
                    {
                        case 0:
                            r = r + "窄带电力线载波通信";
                            break;
                        case 1:
                            r = r + "宽带电力线载波通信";
                            break;
                        case 2:
                            r = r + "微功率无线通信";
                            break;
                        case 3:
                            r = r + "窄带+微功率无线";
                            break;
                        case 4:
                            r = r + "宽带+微功率无线";
                            break;
                        default:
                            r = r + "其它";
                            break;
                    }
                    r = r + ",最大支持的协议报文长度：";
                    r = r + (_diContent[2] << 8 | _diContent[1]);
                    r = r + ",文件传输支持的最大单包长度：";
                    r = r + (_diContent[4] << 8 | _diContent[3]);
                    r = r + ",升级操作等待时间：";
                    r = r + _diContent[5];
                    r = r + ",主节点地址：";
                    // The master address is bytes 6-11, and later fields follow at fixed offsets
                    // up to byte 29, so a shorter data item throws and ParseFrame reports it.
                    byte[] tmpaddr = new byte[6];
                    Array.Copy(_diContent, 6, tmpaddr, 0, 6);
                    tmpaddr = EndianExchange(tmpaddr);
                    r += byteToHexStringNoSpace(tmpaddr).Replace('0', ' ').TrimStart().Replace(' ', '0');
                    r = r + ",支持的最大从节点数量：";
                    r = r + (_diContent[13] << 8 | _diContent[12]);
                    r = r + ",当前从节点数量：";
                    r = r + (_diContent[15] << 8 | _diContent[14]);
                    r = r + ",支持单次读写从节点信息的最大数量：";
                    r = r + (_diContent[17] << 8 | _diContent[16]);
                    r = r + ",通信模块接口协议发布日期：";
                    tmpdate = new byte[3];
                    Array.Copy(_diContent, 18, tmpdate, 0, 3);
                    r += byteToHexStringNoSpace(EndianExchange(tmpdate));
                    r = r + ",厂商代码：";
                    r = r + (char)_diContent[22] + (char)_diContent[21];
                    r = r + ",芯片代码：";
                    r = r + (char)_diContent[24] + (char)_diContent[23];
                    r = r + ",版本时间：";
                    tmpdate = new byte[3];
                    Array.Copy(_diContent, 25, tmpdate, 0, 3);
                    r += byteToHexStringNoSpace(EndianExchange(tmpdate));
                    r = r + ",版本：";
                    tmpdate = new byte[2];
                    Array.Copy(_diContent, 28, tmpdate, 0, 2);
                    r += byteToHexStringNoSpace(EndianExchange(tmpdate));
                    break;
                case 3892314883:
                    r = "主节点地址：";
                    // The whole data item is taken as the address, reversed and stripped of
                    // leading zeros, with no length check.
                    r += byteToHexStringNoSpace(EndianExchange(_diContent)).Replace('0', ' ').TrimStart().Replace(' ', '0');
                    break;
                case 3892577028:
                    byte[] dev = new byte[6];
                    Array.Copy(_diContent, 0, dev, 0, 6);
                    r = r + "通信目的地址：";
                    r = r + byteToHexStringNoSpace(EndianExchange(dev)).Replace('0', ' ').TrimStart().Replace(' ', '0');
                    r = r + ",通信延时时长：";
                    // The delay is bytes 6-7 read little-endian, and the message length is byte 8,
                    // right after the six-byte address.
                    r = r + (_diContent[7] << 8 | _diContent[6]);
                    r = r + ",报文长度：" + _diContent[8];
                    break;
                case 3892314885:
                    r = r + "从节点总数量：";
                    r = r + (_diContent[1] << 8 | _diContent[0]);
                    break;
                case 3892577030:
                    r = r + "从节点总数量：";
                    r = r + (_diContent[1] << 8 | _diContent[0]);
                    r = r + ",本次应答的从节点数量：";
                    r = r + _diContent[2];
                    r = r + ",应答的从节点地址依次为：";
                    // Byte 2 is the number of addresses in this reply; each takes six bytes
                    // starting at offset 3.
                    for (int i = 0; i < _diContent[2]; i++)
                    {
                        byte[] tmpdiv = new byte[6];
                        Array.Copy(_diContent, 3 + i * 6, tmpdiv, 0, 6);
                        tmpdiv = EndianExchange(tmpdiv);
                        r += byteToHexStringNoSpace(tmpdiv).Replace('0', ' ').TrimStart().Replace(' ', '0');
                        r = r + "|";
                    }
                    break;
                case 3892314887:
                    // Byte 0 is a flag: 0 means stopped, 1 means in progress, and anything else is
                    // unrecognised.
                    switch (_diContent[0])
                    {
                        case 0:
                            r = "从节点停止主动注册";
                            break;
                        case 1:
                            r = "从节点正在主动注册";
                            break;
                        default:
                            r = "标识码未识别！";
                            break;
                    }
                    break;
                case 3892577032:
                    r = "从节点地址：";
                    byte[] yj = new byte[6];
                    Array.Copy(_diContent, 0, yj, 0, 6);
                    yj = EndianExchange(yj);
                    r += byteToHexStringNoSpace(yj).Replace('0', ' ').TrimStart().Replace(' ', '0');
                    r = r + ",父节点地址：";
                    yj = new byte[6];
                    Array.Copy(_diContent, 6, yj, 0, 6);
                    yj = EndianExchange(yj);
                    r += byteToHexStringNoSpace(yj).Replace('0', ' ').TrimStart().Replace(' ', '0');
                    r = r + ",链路质量：";
                    r = r + _diContent[12];
                    break;
                case 3892643073:
                    r = "任务ID：";
                    r = r + _diContent[1].ToString("X2");
                    r = r + _diContent[0].ToString("X2");
                    r = r + ",报文长度：";
                    r = r + _diContent[2];
                    r = r + ",报文内容：略";
                    break;
                case 3892643074:
                    // r is still null here; string concatenation treats null as empty, so the text
                    // starts with the separating comma.
                    r = r + ",报文长度：";
                    r = r + _diContent[0];
                    r = r + ",报文内容：略";
                    break;
                case 3892643075:
                    r = r + "上报从节点的数量：";
                    r = r + _diContent[0];
                    r = r + ",从节点地址依次为：";
                    for (int i = 0; i < _diContent[0]; i++)
                    {
                        byte[] tmpdiv = new byte[6];
                        Array.Copy(_diContent, 1 + i * 6, tmpdiv, 0, 6);
                        tmpdiv = EndianExchange(tmpdiv);
                        r += byteToHexStringNoSpace(tmpdiv).Replace('0', ' ').TrimStart().Replace(' ', '0');
                        r = r + "|";
                    }
                    break;
                case 3892643077:
                    r = "任务ID：";
                    r = r + _diContent[1].ToString("X2");
                    r = r + _diContent[0].ToString("X2");
                    r = r + ",从节点地址：";
                    byte[] yj7 = new byte[6];
                    Array.Copy(_diContent, 2, yj7, 0, 6);
                    yj7 = EndianExchange(yj7);
                    r += byteToHexStringNoSpace(yj7).Replace('0', ' ').TrimStart().Replace(' ', '0');
                    r = r + ",任务状态：";
                    // The status is byte 8, after the two-byte ID and the six-byte address.
                    switch (_diContent[8])
                    {
                        case 0:
                            r = r + "成功";
                            break;
                        case 1:
                            r = r + "从节点无响应";
                            break;
                        case 2:
                            r = r + "数据不合法";
                            break;
                        case 255:
                            r = r + "其它错误";
                            break;
                        default:
                            r = r + "未识别的状态标识！";
                            break;
                    }
                    break;

                case 3892315907:
                    r = "文件性质：";
                    // The case index is the value minus one: value 1 hits case 0. A value of 0 or
                    // above 4 is shown raw as unrecognised.
                    switch (_diContent[0] - 1)
                    {
                        case 0:
                            r = r + "1-清除下装文件";
                            break;
                        case 1:
                            r = r + "2-本地通信模块文件";
                            break;
                        case 2:
                            r = r + "3-从节点模块文件";
                            break;
                        case 3:
                            r = r + "4-采集器文件";
                            break;
                        default:
                            r = r + _diContent[0] + "-未识别的文件类型！";
                            break;
                    }
                    r += ",文件ID：";
                    r += _diContent[1];
                    r += ",目的地址：";
                    byte[] tmpaddr2 = new byte[6];
                    Array.Copy(_diContent, 2, tmpaddr2, 0, 6);
                    tmpaddr2 = EndianExchange(tmpaddr2);
                    r += byteToHexStringNoSpace(tmpaddr2).Replace('0', ' ').TrimStart().Replace(' ', '0');
                    r += ",文件总段数：";
                    r += (_diContent[9] << 8 | _diContent[8]);
                    r += ",文件大小：";
                    // File size is the four little-endian bytes 10-13, so 0x80, 0, 0, 0 reads as
                    // 128.
                    r += (_diContent[13] << 24 | _diContent[12] << 16 | _diContent[11] << 8 | _diContent[10]);
                    r += ",文件总校验：";
                    r += (_diContent[15] << 8 | _diContent[14]);
                    r += ",已成功接收文件段数：";
                    r += (_diContent[17] << 8 | _diContent[16]);
                    break;

                case 3892315908:
                    r = "文件处理进度：";
                    switch (_diContent[0])
                    {
                        case 0:
                            r = r + "0-全部成功，可以接收新文件";
                            break;
                        case 1:
                            r = r + "1-正在处理，不能接收新文件";
                            break;
                        case 2:
                            r = r + "2-未全部成功，存在失败节点";
                            break;
                        default:
                            r = r + _diContent[0] + "-未识别的状态！";
                            break;
                    }
                    r += ",处理未完成的文件ID：";
                    // The pending file ID is shown only when the state is not 0, and the
                    // failed-node count in bytes 2-3 only when the state is 2, so those bytes are
                    // read only in those states.
                    if (_diContent[0] != 0x00)
                    {
                        r = r + _diContent[1];
                    }
                    else
                    {
                        r = r + "无";
                    }
                    r += ",失败的节点数量：";
                    if (_diContent[0] == 0x02)
                    {
                        r = r + (_diContent[3] << 8 | _diContent[2]);
                    }
                    else
                    {
                        r = r + "无";
                    }
                    break;
                case 3892578053:
                    r = "节点总数量：";
                    r = r + (_diContent[1] << 8 | _diContent[0]);
                    r = r + ",本次应答的节点数量：";
                    r = r + _diContent[2];
                    r = r + ",应答的节点地址依次为：";
                    for (int i = 0; i < _diContent[2]; i++)
                    {
                        byte[] tmpdiv = new byte[6];
                        Array.Copy(_diContent, 3 + i * 6, tmpdiv, 0, 6);
                        tmpdiv = EndianExchange(tmpdiv);
                        r += byteToHexStringNoSpace(tmpdiv).Replace('0', ' ').TrimStart().Replace(' ', '0');
                        r = r + "|";
                    }
                    break;
                case 3892379649:
                case 3925934081:
                    // Both confirm keys carry a two-byte little-endian wait time: 0x2C, 0x01 reads
                    // as 300 seconds.
                    r = "等待时间：" + (_diContent[1] << 8 | _diContent[0]);
                    break;
                case 3892379650:
                    switch (_diContent[0])
                    {
                        case 0x00:
                            r = "通信超时";
                            break;
                        case 0x01:
                            r = "无效数据标识内容";
                            break;
                        case 0x02:
                            r = "长度错误";
                            break;
                        case 0x03:
                            r = "校验错误";
                            break;
                        case 0x04:
                            r = "数据标识错误";
                            break;
                        case 0x05:
                            r = "格式错误";
                            break;
                        case 0x06:
                            r = "表号重复";
                            break;
                        case 0x07:
                            r = "标号不存在";
                            break;
                        case 0x08:
                            r = "电表应用层无应答";
                            break;
                        case 0x09:
                            r = "主节点忙";
                            break;
                        case 0x0A:
                            r = "主节点不支持此命令";
                            break;
                        case 0x0B:
                            r = "从节点不应答";
                            break;
                        case 0x0C:
                            r = "从节点不在网内";
                            break;
                        case 0x0D:
                            r = "添加任务时剩余可分配任务数不足";
                            break;
                        case 0x0E:
                            r = "上报任务数据时任务不存在";
                            break;
                        case 0x0F:
                            r = "任务ID重复";
                            break;
                        case 0x10:
                            r = "查询任务时模块没有此任务";
                            break;
                        case 0x11:
                            r = "任务ID不存在";
                            break;
                        case 0xFF:
                            r = "其他";
                            break;
                        default:
                            r = "未识别的错误代码";
                            break;
                    }
                    break;
                case 3925934082:
                    // This device type's deny codes end at 0x08, plus 0xFF, matching the range
                    // GenerateDiContent accepts for it.
                    switch (_diContent[0])
                    {
                        case 0x00:
                            r = "通信超时";
                            break;
                        case 0x01:
                            r = "无效数据标识内容";
                            break;
                        case 0x02:
                            r = "长度错误";
                            break;
                        case 0x03:
                            r = "校验错误";
                            break;
                        case 0x04:
                            r = "数据标识错误";
                            break;
                        case 0x05:
                            r = "格式错误";
                            break;
                        case 0x06:
                            r = "表号重复";
                            break;
                        case 0x07:
                            r = "标号不存在";
                            break;
                        case 0x08:
                            r = "电表应用层无应答";
                            break;
                        case 0xFF:
                            r = "其他";
                            break;
                        default:
                            r = "未识别的错误代码";
                            break;
                    }
                    break;
                case 3926139138:
                    // Start index and count are single bytes here.
                    r = "起始表序号：" + _diContent[0];
                    r = r + ",表个数：" + _diContent[1];
                    break;
                case 3926204676:
                    r = r + "表个数：" + _diContent[0];
                    r = r + ",表地址依次为：";
                    for (int i = 0; i < _diContent[0]; i++)
                    {
                        byte[] tmpdiv = new byte[6];
                        Array.Copy(_diContent, 1 + i * 6, tmpdiv, 0, 6);
                        tmpdiv = EndianExchange(tmpdiv);
                        r += byteToHexStringNoSpace(tmpdiv).Replace('0', ' ').TrimStart().Replace(' ', '0');
                        r = r + "|";
                    }
                    break;
                case 3926139393:
                    r = "报文长度：" + (_diContent[1] << 8 | _diContent[0]);
                    r = r + ",报文内容：略";
                    break;
                case 3926205441:
                    // Same fields as the outgoing start-transfer item, but without the leading
                    // file-type byte and the trailing timeout, so every offset is one lower.
                    r = r + "文件ID：" + _diContent[0];
                    r = r + ",目的地址：";
                    byte[] tmpaddr3 = new byte[6];
                    Array.Copy(_diContent, 1, tmpaddr3, 0, 6);
                    tmpaddr3 = EndianExchange(tmpaddr3);
                    r += byteToHexStringNoSpace(tmpaddr3).Replace('0', ' ').TrimStart().Replace(' ', '0');
                    r += ",文件总段数：";
                    r += (_diContent[8] << 8 | _diContent[7]);
                    r += ",文件大小：";
                    r += (_diContent[12] << 24 | _diContent[11] << 16 | _diContent[10] << 8 | _diContent[9]);
                    r += ",文件总校验：";
                    r += (_diContent[14] << 8 | _diContent[13]);
                    break;
                case 3926205442:
                    r = r + "文件段号：" + (_diContent[1] << 8 | _diContent[0]);
                    r = r + ",文件段长度：";
                    // The segment length in bytes 2-3 decides where the checksum sits: with len 3
                    // it is read from bytes 7-8.
                    int len = (_diContent[3] << 8 | _diContent[2]);
                    r = r + len;
                    r = r + ",文件段内容：略";
                    r = r + ",文件段校验：" + (_diContent[5 + len] << 8 | _diContent[4 + len]);
                    break;
                default:
                    break;
            }
            // analysisContent stays null when no case matched.
            analysisContent = r;
        }

        #endregion

        #region 创建数据帧
        /// <summary>
        /// 由DI生成的AFN，DI1-DI2，控制域
        /// 配合地址域
        /// 配合序列号
        /// 配合diContent（DI3-DI0之后的内容）加上检验和和帧结尾
        /// 按照协议生成协议数据帧
        /// </summary>
        private void CreatFrame(int _seq = sequenceNumSpecial)
        {
            // Bytes go into a list because the address and data-item lengths vary; the length
            // field and checksum are filled in last, once the total size is known.
            List<byte> fr = new List<byte>();
            byte cs = 0;

            fr.Add(startSign);
            //长度域L，先占位，最后回填
            fr.Add(0x00);
            fr.Add(0x00);

            fr.Add(control);
            // If the DI needs an address but GenerateAddress left it null, the frame is abandoned
            // with Data still null, and the constructor then marks the object unavailable.
            if (addr == Entity3762_South.AddrType.Exist)
            {
                if (address == null)
                {
                    recordError("AfnDi指令要求地址域，但未识别到地址参数！",ErrorType.Address);
                    avaible = false;
                    return;
                }
                // Each six-byte half is written in reverse, so the display-order source 00 00 00
                // 00 00 01 goes on the wire as 01 00 00 00 00 00; ParseAddress undoes this.
                for (int i = 5; i >= 0; i--)
                {
                    fr.Add(address[i]);
                }
                for (int i = 11; i >= 6; i--)
                {
                    fr.Add(address[i]);
                }
            }
            // The AFN byte is written on its own even though it is also one of the DI bytes;
            // ParseFrame compares the two.
            fr.Add(afn);

            //帧序号-序号特殊的话，进行自增并发送
            if (_seq == sequenceNumSpecial)
            {
                // Post-increment: this frame takes the current shared counter and the next frame
                // the value after it, wrapping from 255 to 0 in an unchecked context. Any explicit
                // _seq from 0 to 255 bypasses the counter, which is why 256 serves as the marker.
                seq = seq_Tx++;
            }
            else
            {
                // The cast keeps only the low 8 bits, so an explicit value such as 257 becomes 1.
                seq = (byte)_seq;
            }
            fr.Add(seq);

            // DI bytes go out from di[3] down to di[0]; ParseFrame reverses them back before
            // calling ParseAfnDi.
            for (int i = 3; i >= 0; i--)
            {
                fr.Add(di[i]);
            }
            if (diContent != null)
            {
                foreach (byte b in diContent)
                {
                    fr.Add(b);
                }
            }
            fr.Add(0x00);//检验和，先占位，最后回填
            fr.Add(endSign);//帧尾
            // The length field counts every byte of the frame, including the start and end bytes,
            // low byte first. Example: with no address and no data item the total is
            // 1+2+1+1+1+4+1+1 = 12, stored as 0x0C, 0x00; with an address field it is 24.
            fr[1] = (byte)(fr.Count & 0xff);
            fr[2] = (byte)(fr.Count >> 8);
            // The checksum adds the bytes from the control byte through the last data-item byte,
            // and the byte sum wraps modulo 256 in an unchecked context. Example: 0x60, 0x01 and
            // 0xFF add up to 0x160, leaving 0x60.
            for (int i = 3; i < (fr.Count - 2); i++)
            {
                cs += fr[i];
            }
            fr[fr.Count - 2] = cs;
            checkSum = cs;
            // Data is set only here, at the very end, so any early return above leaves it null.
            data = fr.ToArray();
        }
        #endregion

        #region 解析帧
        /// <summary>
        /// Checks the received bytes step by step and fills the fields. A null buffer, fewer than
        /// 12 bytes, a wrong start or end byte or a length-field mismatch records an Others error
        /// and returns at once with Data null. Later problems, such as a checksum or AFN mismatch,
        /// are warnings and parsing goes on.
        /// </summary>
        private void ParseFrame(byte[] _data)
        {
            if (_data == null)
            {
                recordError("传入的帧数据为空！",Entity3762_South.ErrorType.Others);
                avaible = false;
                return;
            }
            Int32 framelen = _data.Length;
            // Twelve bytes is the size of a frame with no address field and no data item, the
            // smallest CreatFrame can produce.
            if (framelen < 12)
            {
                recordError("传入的数据长度小于最短的帧长度12！", Entity3762_South.ErrorType.Others);
                avaible = false;
                return;
            }
            if (_data[0] != startSign || _data[framelen - 1] != endSign)
            {
                recordError("帧头或帧尾与协议不符！",ErrorType.Others);
                avaible = false;
                return;
            }
            // The length field is little-endian at bytes 1-2: a 24-byte frame must carry 0x18,
            // 0x00.
            if (framelen == (_data[2] << 8 | _data[1]))
            {
                length = framelen;
            }
            else
            {
                recordError("数据长度与帧长度域不一致！",Entity3762_South.ErrorType.Others);
                avaible = false;
                return;
            }
            byte cs = 0;//校验和计算
            // Same sum as in CreatFrame, over bytes 3 through length-3. A mismatch is only a
            // warning, so the frame can still become available, and CheckSum then stays 0.
            for (int i = 3; i < _data.Length - 2; i++)
            {
                cs += _data[i];
            }
            if (cs == _data[_data.Length - 2])
            {
                checkSum = cs;
            }
            else
            {
                recordError("检验和出错！",ErrorType.None);
            }


            // The control byte is parsed before anything else that depends on layout, because its
            // address flag decides whether bytes 4-15 are an address and shifts every later offset
            // by 12.
            ParseControl(_data[3]);

            int len = 0;
            if (addr == AddrType.Exist)
            {
                len = 12;
                // With an address field the shortest frame is 24 bytes. A shorter one returns with
                // Avaible false but Error still None, so only the warning explains it.
                if (_data.Length < 12 + len)
                {
                    recordError("数据帧带有地址域，但数据长度不够！", ErrorType.None);
                    avaible = false;
                    return;
                }
                byte[] tempAddr = new byte[12];
                Array.Copy(_data, 4, tempAddr, 0, 12);
                ParseAddress(tempAddr);
            }
            else
            {
                len = 0;
            }

            //解析AFN、DI
            byte[] tempDI = new byte[4];
            // After the optional address come AFN at 4+len, the sequence byte at 5+len, the DI
            // wire bytes at 6+len to 9+len and the data item from 10+len. The DI bytes are
            // reversed because CreatFrame writes di[3] first.
            Array.Copy(_data, (6 + len), tempDI, 0, 4);
            ParseAfnDi(EndianExchange(tempDI));
            // afn here comes from the DI (di[2]) and is compared with the standalone AFN byte; a
            // mismatch only warns.
            if (afn != _data[4 + len])
            {
                recordError("DI1与AFN不一致！", ErrorType.None);
            }
            //帧序号
            seq = _data[5 + len];

            //剩余的DataItem部分
            int diContentLength = (_data.Length - 12 - len);//DataItem 的长度

            // The data-item length is the total minus the 12 fixed bytes and the optional 12
            // address bytes. Example: a 30-byte frame with an address has 30-12-12 = 6 data bytes
            // at offsets 22-27.
            if (diContentLength <= 0)
            {
                diContent = null;
            }
            else
            {
                byte[] tempDI2 = new byte[diContentLength];
                Array.Copy(_data, (10 + len), tempDI2, 0, diContentLength);
                diContent = tempDI2;
                // IndexOutOfRangeException comes from direct indexing and ArgumentException from
                // Array.Copy running past the end. Both mean the data item is shorter than its
                // counts or lengths imply, so they become an Others error and the frame is marked
                // unavailable instead of throwing.
                try
                {
                    ParseDiContent(tempDI2);
                }
                catch (IndexOutOfRangeException)
                {
                    recordError("数据标识内容长度与其中的数量或长度不符！", ErrorType.Others);
                }
                catch (ArgumentException)
                {
                    recordError("数据标识内容长度与其中的数量或长度不符！", ErrorType.Others);
                }
            }
            // data refers to the caller's array, not to a copy.
            data = _data;
            // Only error types other than None clear Avaible, so warnings from the checksum, BCD
            // or AFN checks leave a parsed frame available.
            if (error == ErrorType.None)
            {
                avaible = true;
            }
            else
            {
                avaible = false;
            }
            return;
        }

        #endregion

        #region 分析帧
        /// <summary>
        /// 分析数据帧，提取出有效信息，对象属性解析字符串最终落脚点
        /// </summary>
        private void AnalysisFrame()
        {
            string str = null;

            // The sequence byte is wrapped in a one-element array to reuse byteToHexStringNoSpace,
            // giving two uppercase hex digits, for example "0A" for 0x0A.
            byte[] temp = new byte[1];
            temp[0] = seq;
            str += "帧序号：";
            str += byteToHexStringNoSpace(temp);
            str += "|";
            // For upward frames the sender is the communication module; for downward frames it is
            // named from the DI device type.
            if (dir == DirType.Up)
            {
                str += "通信模块";
            }
            else
            {
                switch (communication)
                {
                    case CommunicationType.Jzq:
                        str += "集中器";
                        break;
                    case CommunicationType.Cjq:
                        str += "采集器";
                        break;
                    case CommunicationType.None:
                        str += "未知设备类型";
                        break;
                    default:
                        break;
                }
            }
            str += "|";
            // The initiation mode combines PRM and direction: Passive is always an answer, while
            // Active is a report going up and an issue going down.
            if (prm == PrmType.Passive)
            {
                str += "被动应答";
            }
            else
            {
                if (dir == DirType.Up)
                {
                    str += "主动上报";
                }
                else
                {
                    str += "主动下发";
                }
            }
            str += "|";
            str += diName;
            // Addresses are shown only when the control flag is set. asrc and adst must then be
            // non-null, otherwise Replace on the null string throws; both constructors catch that.
            if (addr == AddrType.Exist)
            {
                str += "|";
                str += "源地址：";
                str += byteToHexStringNoSpace(asrc).Replace('0', ' ').TrimStart().Replace(' ', '0');
                str += ",目标地址：";
                str += byteToHexStringNoSpace(adst).Replace('0', ' ').TrimStart().Replace(' ', '0');
            }


            analysisInstruction = str;
        }
        /// <summary>
        /// 输出对象的解析字符串
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Rebuilds the summary from the current fields on every call. Unlike the constructors,
            // exceptions are not caught here.
            AnalysisFrame();
            return analysisInstruction;
        }


        #endregion

        #region 内部功能函数

        /// <summary>
        /// 记录错误消息
        /// </summary>
        /// <param name="_message"></param>
        /// <param name="_type"></param>
        private void recordError(string _message, Entity3762_South.ErrorType _type = Entity3762_South.ErrorType.None)
        {
            // A newline separates each new message from the earlier ones.
            if (errorMessage != null)
            {
                errorMessage = errorMessage + "\n";
            }
            // A None type marks a warning: the text gets "W: " and Error is left alone. Any other
            // type overwrites Error, so the last error type recorded wins.
            if (_type != Entity3762_South.ErrorType.None)
            {
                error = _type;
                errorMessage = errorMessage + "E: " + _message;
            }
            else
            {
                errorMessage = errorMessage + "W: " + _message;
            }
        }

        /// <summary>
        /// byte数据大小端转换
        /// </summary>
        /// <param name="data">待转换数据</param>
        /// <returns>转换结果</returns>
        private byte[] EndianExchange(byte[] data)
        {
            // For non-null input this returns a new reversed array and leaves the input untouched,
            // so fields can be reversed without altering the source buffer; null is passed
            // straight through.
            if (data != null)
            {
                byte[] tmpData = new byte[data.Length];
                for (int i = 0; i < tmpData.Length; i++)
                {
                    tmpData[i] = data[tmpData.Length - 1 - i];
                }
                return tmpData;
            }
            else
            {
                return data;
            }
        }
        /// <summary>
        /// 字符串转16进制字节数组，长度不是偶数会自动填充0
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        private byte[] HexStringToHexByte(string hexString)
        {
            byte[] tmpdata;
            try
            {
                string returnStr = null;
                // Odd-length text gets a leading zero: "ABC" becomes "0ABC" and yields {0x0A,
                // 0xBC}. Each pair of characters is parsed as base 16.
                if (hexString.Length % 2 != 0)
                {
                    returnStr = "0" + hexString;
                    tmpdata = new byte[returnStr.Length / 2];
                }
                else
                {
                    returnStr = hexString;
                    tmpdata = new byte[returnStr.Length / 2];
                }
                for (int i = 0; i < tmpdata.Length; i++)
                    tmpdata[i] = Convert.ToByte(returnStr.Substring(i * 2, 2), 16);
            }
            catch
            {
                // Invalid hex digits or null input come here, and the method returns null instead
                // of throwing.
                tmpdata = null;
            }
            return tmpdata;
        }
        /// <summary>
        /// 字符串指定前缀填充，考虑中文、英文字符占位
        /// </summary>
        /// <param name="s"></param>
        /// <param name="length"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        private string PadLeftExtra(string s, int length, char c)
        {
            string newStr = null;
            // GB2312 is available because the static constructor registered the code-page
            // provider.
            Encoding gb2312 = Encoding.GetEncoding("GB2312");

            int chCount = 0;
            foreach (char ch in s.ToCharArray())
                if (gb2312.GetByteCount(ch.ToString()) == 2) chCount++;
            newStr = s.PadLeft(length - chCount, c);

            return newStr;
        }
        /// <summary>
        /// Joins each byte as two uppercase hex digits with no separator: {0x00, 0x1A} gives
        /// "001A". Returns null for null or empty input.
        /// </summary>
        internal string byteToHexStringNoSpace(byte[] b)
        {
            string hexStr = null;
            if (b != null)
            {
                for (int i = 0; i < b.Length; i++)
                {
                    hexStr += b[i].ToString("X2");
                }
            }
            return hexStr;
        }

        #endregion 内部功能函数
    }
}
