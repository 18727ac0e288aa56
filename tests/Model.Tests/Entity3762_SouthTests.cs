/*
 * Tests for Entity3762_South. Frames are built from a four-byte DI array, an optional target
 * address, a comma-separated params string, an optional sequence byte and a direction, or they are
 * parsed from raw bytes. Build failures are reported through Avaible, Error and ErrorMessage
 * instead of exceptions. Frames built without an explicit sequence take it from a counter that
 * persists between frames, so those tests check only that the counter moves by one.
 */
using Xunit;

namespace Model.Tests
{
    public class Entity3762_SouthTests
    {
        /// <summary>
        /// The length byte 0x1B equals the 27 asserted for Length in the parse test.
        /// </summary>
        private static readonly byte[] slaveInfoReply = Hex.Bytes("68 1B 00 80 03 21 06 03 04 E8 02 00 02 12 90 78 56 34 12 01 00 00 00 00 00 54 16");
        private static readonly byte[] taskStatusReport = Hex.Bytes("68 21 00 E0 00 00 00 00 00 01 12 00 00 00 00 00 05 22 05 05 05 E8 34 12 12 00 00 00 00 00 01 6A 16");
        /// <summary>
        /// This target appears unchanged as 00 00 00 00 00 12 in the address field of the built
        /// frames.
        /// </summary>
        private static readonly byte[] target = Hex.Bytes("00 00 00 00 00 12");

        [Fact]
        public void BuildsQuerySlaveInfoWithItsSequence()
        {
            // The DI bytes E8 03 03 06 appear in the frame reversed, as 06 03 03 E8, and the
            // sequence 0x12 sits at index 5.
            Entity3762_South frame = new Entity3762_South(new byte[] { 0xE8, 0x03, 0x03, 0x06 }, null, "0,10", 0x12);

            Assert.Equal("68 0F 00 40 03 12 06 03 03 E8 00 00 0A 53 16", Hex.Text(frame.Data));
            Assert.True(frame.Avaible);
            Assert.Equal("查询从节点信息", frame.DiName);
            Assert.Equal("0,10", frame.ParamsReference);
            Assert.Equal(0x12, frame.Seq);
            // The instruction text begins with the sequence as two uppercase hex digits, so 0x12
            // gives 12.
            Assert.StartsWith("帧序号：12|", frame.AnalysisInstruction);
        }

        [Fact]
        public void FramesBuiltWithTheCounterShowTheByteTheyCarry()
        {
            // No sequence argument is passed here, so each frame takes the next counter value.
            // Because of that, only the relation between first and second is fixed.
            Entity3762_South first = new Entity3762_South(new byte[] { 0xE8, 0x03, 0x03, 0x06 }, null, "0,10");
            Entity3762_South second = new Entity3762_South(new byte[] { 0xE8, 0x03, 0x03, 0x06 }, null, "0,10");

            Assert.Equal(first.Data[5], first.Seq);
            Assert.Equal(second.Data[5], second.Seq);
            // The byte cast keeps the check valid when the counter wraps, because 0xFF + 1
            // compares as 0x00.
            Assert.Equal((byte)(first.Seq + 1), second.Seq);
            Assert.StartsWith("帧序号：" + second.Data[5].ToString("X2") + "|", second.AnalysisInstruction);
        }

        [Fact]
        public void BuildsAddSlaveFromTextAddresses()
        {
            // The text address 123456789012 is packed two digits per byte and reversed, giving 12
            // 90 78 56 34 12.
            Entity3762_South frame = new Entity3762_South(new byte[] { 0xE8, 0x02, 0x04, 0x02 }, null, "2,123456789012,1", 5);

            Assert.Equal("68 19 00 40 04 05 02 04 02 E8 02 01 00 00 00 00 00 12 90 78 56 34 12 F2 16", Hex.Text(frame.Data));
        }

        [Fact]
        public void AddTaskCarriesA645ReadFrame()
        {
            // AddTask needs a target. The frame embeds a second frame starting 68 12 00 00 00 00
            // 00 68, in which the target bytes appear reversed.
            Entity3762_South frame = new Entity3762_South(new byte[] { 0xE8, 0x02, 0x02, 0x01 }, target, "1,1800", 3);

            Assert.True(frame.Avaible);
            Assert.Equal("68 2E 00 60 01 00 00 00 00 00 12 00 00 00 00 00 02 03 01 02 02 E8 01 00 83 08 07 10 "
                + "68 12 00 00 00 00 00 68 11 04 33 33 33 33 C3 16 A4 16", Hex.Text(frame.Data));
        }

        [Fact]
        public void ForwardReplyCarriesA645NormalReply()
        {
            // The direction is Up and the params are null. The embedded frame differs from the
            // AddTask one in its control byte, 91 instead of 11.
            Entity3762_South frame = new Entity3762_South(new byte[] { 0xEA, 0x03, 0x22, 0x01 }, target, null, 4, Entity3762_South.DirType.Up);

            Assert.Equal("68 2A 00 A0 01 00 00 00 00 00 12 00 00 00 00 00 22 04 01 22 03 EA 10 00 "
                + "68 12 00 00 00 00 00 68 91 04 33 33 33 33 43 16 95 16", Hex.Text(frame.Data));
        }

        [Fact]
        public void BuildRejectsMissingParamsUnknownDiAndMissingAddress()
        {
            // An empty params string counts as missing for a DI that needs params and yields the
            // Params error kind.
            Entity3762_South noParams = new Entity3762_South(new byte[] { 0xE8, 0x03, 0x03, 0x06 }, null, "", 1);
            Assert.False(noParams.Avaible);
            Assert.Equal(Entity3762_South.ErrorType.Params, noParams.Error);
            Assert.Equal("E: 没有有效参数！", noParams.ErrorMessage);

            // An unrecognised DI fails as Di even though null params are passed.
            Entity3762_South unknownDi = new Entity3762_South(new byte[] { 0xE8, 0x09, 0x09, 0x09 }, null, null, 1);
            Assert.False(unknownDi.Avaible);
            Assert.Equal(Entity3762_South.ErrorType.Di, unknownDi.Error);
            Assert.Contains("E: 未识别的指令！", unknownDi.ErrorMessage);

            // Valid params with a null target still fail, so the address check applies
            // independently of the params check.
            Entity3762_South noAddress = new Entity3762_South(new byte[] { 0xE8, 0x02, 0x02, 0x01 }, null, "1,1800", 1);
            Assert.False(noAddress.Avaible);
            Assert.Equal(Entity3762_South.ErrorType.Address, noAddress.Error);
            Assert.Contains("E: 目标址为空！", noAddress.ErrorMessage);
        }

        [Fact]
        public void ParsesSlaveInfoReply()
        {
            Entity3762_South frame = new Entity3762_South(slaveInfoReply);

            Assert.True(frame.Avaible);
            Assert.Equal("返回查询从节点信息", frame.DiName);
            // The content lists each address followed by its extra field, and every entry ends
            // with a bar.
            Assert.Equal("从节点总数量：2,本次应答的从节点数量：2,应答的从节点地址依次为：123456789012|1|", frame.AnalysisContent);
            Assert.Equal(27, frame.Length);
            // DiContent starts after the four DI bytes and ends before the checksum and end byte.
            Assert.Equal("02 00 02 12 90 78 56 34 12 01 00 00 00 00 00", Hex.Text(frame.DiContent));
            Assert.Equal(0x21, frame.Seq);
            Assert.StartsWith("帧序号：21|", frame.AnalysisInstruction);
        }

        [Fact]
        public void ParsesTaskStatusWithAddressField()
        {
            Entity3762_South frame = new Entity3762_South(taskStatusReport);

            Assert.True(frame.Avaible);
            Assert.Equal("上报任务状态", frame.DiName);
            Assert.Equal("00 00 00 00 00 12", Hex.Text(frame.Adst));
            Assert.Equal("任务ID：1234,从节点地址：12,任务状态：从节点无响应", frame.AnalysisContent);
            // The instruction text ends with the source and target addresses taken from the
            // address field.
            Assert.EndsWith("|源地址：10000000000,目标地址：12", frame.AnalysisInstruction);
        }

        /// <summary>
        /// A bad head or a bad length makes the frame unavailable with the Others kind. A bad
        /// checksum only produces a warning, and Avaible stays true.
        /// </summary>
        [Fact]
        public void ParseRejectsBadFramingAndOnlyWarnsOnChecksum()
        {
            byte[] badHead = (byte[])slaveInfoReply.Clone();
            badHead[0] = 0x69;
            Entity3762_South head = new Entity3762_South(badHead);
            Assert.False(head.Avaible);
            Assert.Equal(Entity3762_South.ErrorType.Others, head.Error);
            Assert.Contains("帧头或帧尾与协议不符", head.ErrorMessage);

            byte[] badLength = (byte[])slaveInfoReply.Clone();
            // The value 0x1C claims 28 bytes, but the buffer holds 27.
            badLength[1] = 0x1C;
            Entity3762_South length = new Entity3762_South(badLength);
            Assert.False(length.Avaible);
            Assert.Equal(Entity3762_South.ErrorType.Others, length.Error);

            byte[] badSum = (byte[])slaveInfoReply.Clone();
            badSum[badSum.Length - 2] = 0x55;
            Entity3762_South sum = new Entity3762_South(badSum);
            Assert.True(sum.Avaible);
            Assert.Equal("W: 检验和出错！", sum.ErrorMessage);
        }

        [Fact]
        public void FrameWithoutDataItemKeepsNoDiContent()
        {
            // In this 12-byte frame, the DI is followed directly by the checksum and end byte.
            // DiContent therefore stays null rather than becoming an empty array.
            Entity3762_South frame = new Entity3762_South(Hex.Bytes("68 0C 00 40 03 00 05 03 00 E8 33 16"));

            Assert.True(frame.Avaible);
            Assert.Equal("查询从节点数量", frame.DiName);
            Assert.Null(frame.DiContent);
        }
    }
}
