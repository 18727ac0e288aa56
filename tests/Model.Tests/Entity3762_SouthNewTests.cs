/*
 * Tests for Entity3762_SouthNew, covering frames built from a DI type, content, address area, flag
 * and sequence number, and frames parsed back from bytes. The cascadeFrame string serves twice: it
 * is the expected output of BuildCascade with an address area and the input of the parse tests.
 * Changing either side breaks both. One test also checks that building or parsing other frames
 * leaves an existing frame's SequenceNum unchanged.
 */
using Xunit;

namespace Model.Tests
{
    public class Entity3762_SouthNewTests
    {
        /// <summary>
        /// The second byte, 0x20, is 32, the Length asserted for the built cascade frame. The last
        /// two bytes are the checksum 0x6B and the end byte 0x16, which the Theory below
        /// overwrites.
        /// </summary>
        private const string cascadeFrame = "68 20 00 60 06 05 04 03 02 01 04 05 06 07 08 09 02 0A 01 02 02 E8 01 00 82 64 00 02 EE FF 6B 16";

        private static Entity3762_SouthNew BuildCascade(Entity3762_SouthNew.AddressArea addrArea)
        {
            // The object array mixes ints, a null and a byte array. The same content is built with
            // and without an address area, so the two cascade tests differ only in that area.
            object[] data = new object[] { 1, 2, 1, 100, null, new byte[] { 0xEE, 0xFF } };
            // Sequence number 10 is the one ParsesCascade reads back from cascadeFrame.
            return new Entity3762_SouthNew(Entity3762_SouthNew.ApplicationArea.DiType.A02H_01, data, addrArea, false, 10);
        }

        [Fact]
        public void BuildsConfirmWithItsLength()
        {
            Entity3762_SouthNew frame = new Entity3762_SouthNew(Entity3762_SouthNew.ApplicationArea.DiType.A00H_01, 5, null, true, 7);

            // The length byte 0x0E equals the 14 asserted for Length.
            Assert.Equal("68 0E 00 80 00 07 01 00 01 E8 05 00 76 16", Hex.Text(frame.Data));
            Assert.Equal(14, frame.Length);
            Assert.True(frame.IsRightPacket);
        }

        [Fact]
        public void BuildsAddRouteFileFromAddresses()
        {
            Entity3762_SouthNew frame = new Entity3762_SouthNew(Entity3762_SouthNew.ApplicationArea.DiType.A04H_02,
                Hex.Bytes("00 00 00 00 00 01 12 34 56 78 90 12"), null, false, 9);

            // The 12 address bytes are written as 02 01 00 00 00 00 00 and 12 90 78 56 34 12, so
            // each six-byte address appears in reverse order.
            Assert.Equal("68 19 00 40 04 09 02 04 02 E8 02 01 00 00 00 00 00 12 90 78 56 34 12 F6 16", Hex.Text(frame.Data));
            //其后再生成、解析其它帧，本帧序号不变
            new Entity3762_SouthNew(Entity3762_SouthNew.ApplicationArea.DiType.A04H_02, Hex.Bytes("00 00 00 00 00 01"), null, false, 3);
            Assert.Equal(9, frame.AppArea.SequenceNum);
            // Parsing a frame that carries sequence 10 would show up here if sequence numbers were
            // shared between instances.
            new Entity3762_SouthNew(Hex.Bytes(cascadeFrame));
            Assert.Equal(9, frame.AppArea.SequenceNum);
        }

        [Fact]
        public void BuildsCascadeWithAddressArea()
        {
            Entity3762_SouthNew frame = BuildCascade(new Entity3762_SouthNew.AddressArea(Hex.Bytes("01 02 03 04 05 06"), Hex.Bytes("09 08 07 06 05 04")));

            Assert.Equal(cascadeFrame, Hex.Text(frame.Data));
            Assert.Equal(32, frame.Length);
            Assert.True(frame.IsRightPacket);
        }

        [Fact]
        public void CascadeWithoutAddressAreaIsNotRight()
        {
            Assert.False(BuildCascade(null).IsRightPacket);
        }

        [Fact]
        public void BuildsFromAreas()
        {
            Entity3762_SouthNew.ApplicationArea appArea = new Entity3762_SouthNew.ApplicationArea(
                Entity3762_SouthNew.ApplicationArea.DiType.A04H_01, Hex.Bytes("01 02 03 04 05 06"), 11);

            Entity3762_SouthNew frame = new Entity3762_SouthNew(appArea);

            // The content 01 to 06 appears reversed in the frame as 06 05 04 03 02 01.
            Assert.Equal("68 12 00 40 04 0B 01 04 02 E8 06 05 04 03 02 01 53 16", Hex.Text(frame.Data));
        }

        [Fact]
        public void ParsesCascade()
        {
            Entity3762_SouthNew frame = new Entity3762_SouthNew(Hex.Bytes(cascadeFrame));

            Assert.True(frame.IsRightPacket);
            Assert.Equal("01 02 03 04 05 06", Hex.Text(frame.AddrArea.OriAddress));
            Assert.Equal("09 08 07 06 05 04", Hex.Text(frame.AddrArea.DstAddress));
            Assert.Equal(Entity3762_SouthNew.ApplicationArea.DiType.A02H_01, frame.AppArea.DIType);
            Assert.Equal(10, frame.AppArea.SequenceNum);
            Assert.Equal("01 00 82 64 00 02 EE FF", Hex.Text(frame.AppArea.DiContent));
            // AddrSign is set because this frame carries an address area.
            Assert.True(frame.CArea.AddrSign);
        }

        [Theory]
        [InlineData(30, 0x6C)]
        [InlineData(31, 0x17)]
        [InlineData(0, 0x69)]
        public void ParseRejectsBadChecksumEndOrHead(int index, byte value)
        {
            byte[] data = Hex.Bytes(cascadeFrame);
            data[index] = value;

            Assert.False(new Entity3762_SouthNew(data).IsRightPacket);
        }
    }
}
