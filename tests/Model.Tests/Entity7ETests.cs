/*
 * Tests for Entity7E, which builds Write, Read and Read_back frames around a PIB name and value
 * for two standard versions and parses received frames into typed payload classes. ReadBack
 * provides the round trip most tests use: it builds a Read_back frame, passes its Data through
 * Return7E_Frame, then parses the result. The payload is therefore checked as the receive path
 * decodes it. Other tests check byte escaping between the flag bytes, the text reports, and
 * rejection of a frame one byte short.
 */
using System;
using Xunit;

namespace Model.Tests
{
    public class Entity7ETests
    {
        private static readonly byte[] address = Hex.Bytes("01 02 03 04 05 06");
        /// <summary>
        /// This is raw received data, so it is passed through Return7E_Frame before parsing, like
        /// ReadBack's output.
        /// </summary>
        private const string phyInfoReply = "82 03 00 9F 8B 81 09 01 7E 01 5F 01 14 00 20 04 00 03 28 50 34 12 01 00 02 00 03 00 04 00 05 00 06 00 5F 93 73 15 7E";

        /// <summary>
        /// 以回读帧发送PIB，再按接收方式解析
        /// </summary>
        private static Entity7E.PIB ReadBack(string pib)
        {
            Entity7E sent = new Entity7E(Entity7E.Type.Read_back, Hex.Bytes(pib));
            // The parse constructor gets the result of Return7E_Frame, not the raw Data, on both
            // the round-trip path and the received-data path.
            Entity7E received = new Entity7E(Entity7E.Return7E_Frame(sent.Data));
            Assert.True(received.IsRightPacket);
            return received.Payload;
        }

        [Fact]
        public void BuildsV02WriteToAddress()
        {
            Entity7E frame = new Entity7E(Entity7E.Type.Write, Entity7E.PIB_Name.analogGain, Entity7E.AnalogGain.lvl_7, address);

            // The address 01 to 06 appears reversed as 06 05 04 03 02 01, followed by the PIB name
            // bytes 42 13 and the value 07.
            Assert.Equal("82 03 00 9F 8B 81 09 01 7E 03 1F 82 03 00 01 06 05 04 03 02 01 42 13 07 A9 2A 50 5F 7E", Hex.Text(frame.Data));
            Assert.Equal(Entity7E.PIB_Name.analogGain, frame.Payload.Name);
            Assert.Contains("analogGain: 模拟增益：level 7", frame.Payload.ToString());
            //以二字节名与int数值构造，得到同一帧
            Assert.Equal(frame.Data, new Entity7E(Entity7E.Type.Write, Hex.Bytes("42 13"), 7, address).Data);
        }

        [Fact]
        public void BuildsV02Read()
        {
            Entity7E frame = new Entity7E(Entity7E.Type.Read, Entity7E.PIB_Name.UID);

            Assert.Equal("82 03 00 9F 8B 81 09 01 7E 01 5F 00 03 00 20 02 00 31 CE 18 1B 7E", Hex.Text(frame.Data));
        }

        [Fact]
        public void BuildsV01Write()
        {
            // Version V01 with a null address gives a shorter frame with no address part before
            // the name bytes 42 13.
            Entity7E frame = new Entity7E(Entity7E.Type.Write, Entity7E.PIB_Name.analogGain, Entity7E.AnalogGain.lvl_7, null, Entity7E.StandardVer.V01);

            Assert.Equal("82 03 00 9F 8B 81 09 01 7E 00 C2 42 13 07 96 F3 5C 0F 7E", Hex.Text(frame.Data));
        }

        [Fact]
        public void EscapesFlagBytesBetweenTheFlags()
        {
            Entity7E frame = new Entity7E(Entity7E.Type.Write, Entity7E.PIB_Name.rrc, (byte)0x7E);

            // The value 0x7E inside the frame is sent as 7D 5E, while the opening and closing
            // flags stay 7E.
            Assert.Equal("82 03 00 9F 8B 81 09 01 7E 01 5F 02 03 00 62 04 7D 5E EE FF 1B 03 7E", Hex.Text(frame.Data));
        }

        [Fact]
        public void PayloadBuildersGiveTheBytesWritten()
        {
            Assert.Equal("20 01 11 0A 03", Hex.Text(new Entity7E(Entity7E.Type.Write, Entity7E.PIB_Name.continueTx,
                new Entity7E.ContinueSend(Entity7E.ContinueSend.PH.PH_B, Entity7E.ContinueSend.CH.PAOnly, 0x0A, 0x03).Data).Payload.Data));
            Assert.Equal("20 16 01 01 05 02 00", Hex.Text(new Entity7E(Entity7E.Type.Write, Entity7E.PIB_Name.captureBoard,
                new Entity7E.CaptureBoard(Entity7E.CaptureBoard.ComType.StartCapture, 0x02, 0x05).Data).Payload.Data));
            Assert.Equal("20 16 02", Hex.Text(new Entity7E(Entity7E.Type.Write, Entity7E.PIB_Name.captureBoard,
                new Entity7E.CaptureBoard(Entity7E.CaptureBoard.ComType.DataRead).Data).Payload.Data));
            Assert.Equal("A3 03 03 03 02 01 02 01", Hex.Text(new Entity7E(Entity7E.Type.Write, Entity7E.PIB_Name.tmi,
                new Entity7E.TMI(0x03, Hex.Bytes("01 02 03"), 0x0102).Data).Payload.Data));
            Assert.Equal("20 08 02 01 01 01 00 09 08 07 06 05 04 03 02 01", Hex.Text(new Entity7E(Entity7E.Type.Write, Entity7E.PIB_Name.PhySet,
                new Entity7E.PhyParamSet(2, 1, 1, 1, 0, Hex.Bytes("01 02 03 04 05 06 07 08 09")).Data).Payload.Data));
            Assert.Equal("20 05 85", Hex.Text(new Entity7E(Entity7E.Type.Write, Entity7E.PIB_Name.txLevel,
                new Entity7E.PLC_TxLevel(5, true).Data).Payload.Data));
        }

        [Fact]
        public void ParsesPhyInfoReadBack()
        {
            Entity7E frame = new Entity7E(Entity7E.Return7E_Frame(Hex.Bytes(phyInfoReply)));

            Assert.Equal(Entity7E.Type.Read_back, frame.Type7E);
            Assert.True(frame.IsRightPacket);
            Assert.Equal(Entity7E.PIB_Name.phyInfo, frame.Payload.Name);
            Entity7E.PhyInfo info = (Entity7E.PhyInfo)frame.Payload.Payload;
            Assert.Equal(16, info.snr);
            Assert.Equal(80, info.rssi);
            Assert.Equal(3, info.tmi);
            Assert.Equal(0x1234, info.sfo);
            string report = frame.Payload.ToString();
            // The labels are right-aligned so each one ends at column 30: 26 spaces + RSSI (4), 27
            // spaces + SFO (3), and for FCH译码, 23 spaces + 3 + 2 × 2.
            Assert.Contains("\n" + new string(' ', 26) + "RSSI: 80\n", report);
            Assert.Contains("\n" + new string(' ', 27) + "SFO: 1234 ", report);
            //中文按GB2312两字节计宽
            Assert.Contains("\n" + new string(' ', 23) + "FCH译码: 成功：0003；失败：0004。" + new string(' ', 76) + "//", report);
        }

        [Fact]
        public void ParseRejectsAFrameOneByteShort()
        {
            byte[] data = Hex.Bytes(phyInfoReply);
            byte[] shortFrame = new byte[data.Length - 1];
            Array.Copy(data, shortFrame, 33);
            // The two copies keep bytes 0 to 32 and skip byte 33, so the frame loses one inner
            // byte but keeps its end.
            Array.Copy(data, 34, shortFrame, 33, shortFrame.Length - 33);

            Assert.False(new Entity7E(Entity7E.Return7E_Frame(shortFrame)).IsRightPacket);
        }

        [Theory]
        [InlineData("20 02 12 34 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00", typeof(Entity7E.UIDClass))]
        [InlineData("20 16 00 01 05 02 03 01", typeof(Entity7E.CaptureBoard))]
        [InlineData("41 60 01 06 05 04 03 02 01 05 10 02 03 20", typeof(Entity7E.MeterInfoOfRegistry))]
        [InlineData("20 08 02 01 01 01 00 09 08 07 06 05 04 03 02 01", typeof(Entity7E.PhyParamSet))]
        [InlineData("A3 03 03 03 02 01 02 01", typeof(Entity7E.TMI))]
        [InlineData("20 F0 01", typeof(Entity7E.ProductTest))]
        [InlineData("20 1A 00 00", typeof(Entity7E.ClearCounter))]
        [InlineData("20 05 85", typeof(Entity7E.PLC_TxLevel))]
        [InlineData("20 14 00 01 02 03 04 05 06", typeof(Entity7E.SFO_Info))]
        public void PibPayloadsBecomeTheirClasses(string pib, Type expected)
        {
            Assert.IsType(expected, ReadBack(pib).Payload);
        }

        [Fact]
        public void PibFieldsKeepTheirBitPositionsSignsAndLengths()
        {
            // All bytes beyond the two-byte header are zero except bytes 22 and 23, so Pcb, PcbVer
            // and SchVer are all read from those two bytes.
            byte[] uid = new byte[37];
            uid[0] = 0x20;
            uid[1] = 0x02;
            uid[22] = 0x20;
            uid[23] = 0xCA;
            Entity7E.UIDClass uidClass = (Entity7E.UIDClass)ReadBack(Hex.Text(uid)).Payload;
            Assert.Equal(Entity7E.UIDClass.PCBTYPE.SX, uidClass.Pcb);
            Assert.Equal(1, uidClass.PcbVer);
            Assert.Equal(3, uidClass.SchVer);

            // These fields are signed and read as decimals with one place, so the F6 and 85 bytes
            // must come out negative.
            Entity7E.SFO_Info sfo = (Entity7E.SFO_Info)ReadBack("20 14 00 01 02 03 F6 05 85").Payload;
            Assert.Equal(-1.0m, sfo.ltv_qmd);
            Assert.Equal(-12.3m, sfo.left);

            //一字节长度与二字节长度
            Entity7E.TMI tmi = (Entity7E.TMI)ReadBack("A3 03 03 03 02 01 FF").Payload;
            // Here a single length byte is read, giving 0xFF. Data still holds every byte after
            // the leading A3 in both forms.
            Assert.Equal(0xFF, tmi.Length);
            Assert.Equal("03 03 02 01 FF", Hex.Text(tmi.Data));
            Assert.Equal("03 03 02 01 02 01", Hex.Text(((Entity7E.TMI)ReadBack("A3 03 03 03 02 01 02 01").Payload).Data));
        }

        [Fact]
        public void PayloadReportsShowAddressesAndMasksInReadingOrder()
        {
            string registry = ReadBack("41 60 01 06 05 04 03 02 01 05 10 02 03 20").ToString();
            // The MAC bytes 06 05 04 03 02 01 are shown in reverse order, while the registry line
            // repeats the PIB bytes as received.
            Assert.Contains("mac地址: 01 02 03 04 05 06 ", registry);
            Assert.Contains("注册表信息: 41 60 01 06 05 04 03 02 01 05 10 02 03 20 ", registry);
            // The TEI is shown as three decimal digits.
            Assert.Contains("TEI: 005 ", registry);

            // The mask fields are printed as hex without separators.
            Assert.Contains("TONEMAP: 010203 ", ReadBack("A3 03 03 03 02 01 02 01").ToString());
            Assert.Contains("ToneMask: 010203040506070809 ", ReadBack("20 08 02 01 01 01 00 09 08 07 06 05 04 03 02 01").ToString());
        }

        [Fact]
        public void ProductTestReadsPowerAndClearCounterListsExtraBytes()
        {
            Entity7E.ProductTest product = (Entity7E.ProductTest)ReadBack("20 F0 02 03 10 27").Payload;
            Entity7E.ProductTest.Device device = (Entity7E.ProductTest.Device)product.Payload;
            // The bytes 10 27 form 0x2710, which is 10000, and PowerValue is 100, a factor of 100
            // between them.
            Assert.Equal(100m, ((Entity7E.ProductTest.Device.ReadPower)device.Payload).PowerValue);

            // The 68-byte counter has AA BB only in its last two bytes. ToString returns an array
            // whose element 2 lists those extra bytes.
            byte[] counter = new byte[68];
            counter[0] = 0x20;
            counter[1] = 0x1A;
            counter[66] = 0xAA;
            counter[67] = 0xBB;
            Assert.Equal("AA BB ", new Entity7E.ClearCounter(counter).ToString()[2]);
        }
    }
}
