/*
 * Tests for Entity97: frames built from a type, a six-byte address and a payload, and uplink
 * frames parsed with their signal fields. Payload length, empty and null payloads, the given
 * checksum value and truncated input are each checked.
 */
using Xunit;

namespace Model.Tests
{
    public class Entity97Tests
    {
        private static readonly byte[] address = Hex.Bytes("01 02 03 04 05 06");

        [Fact]
        public void BuildsPassThroughWithItsChecksum()
        {
            Entity97 frame = new Entity97(Entity97.TypeOf97.PassThrough, address, Hex.Bytes("03 AA BB CC"));

            // The address appears reversed, and the payload length byte precedes the payload. 03
            // AA BB CC gives 04, and 00 01 gives 02.
            Assert.Equal("97 06 06 05 04 03 02 01 97 01 00 04 03 AA BB CC 82 E9", Hex.Text(frame.Data));
            Assert.Equal("97 06 06 05 04 03 02 01 97 01 00 02 00 01 4D E9",
                Hex.Text(new Entity97(Entity97.TypeOf97.PassThrough, address, Hex.Bytes("00 01")).Data));
            Assert.Equal("97 06 06 05 04 03 02 01 97 01 00 00 4A E9",
                Hex.Text(new Entity97(Entity97.TypeOf97.PassThrough, address, new byte[0]).Data));
            // Null and an empty array give the same frame with length 00.
            Assert.Equal("97 06 06 05 04 03 02 01 97 01 00 00 4A E9",
                Hex.Text(new Entity97(Entity97.TypeOf97.PassThrough, address, null).Data));
        }

        [Fact]
        public void ChecksumFFIsKeptAsGiven()
        {
            // Passing 255 as the last argument makes FF the checksum byte in place of the computed
            // 82.
            Entity97 frame = new Entity97(Entity97.TypeOf97.PassThrough, address, Hex.Bytes("03 AA BB CC"), null, false, 255);

            Assert.Equal("97 06 06 05 04 03 02 01 97 01 00 04 03 AA BB CC FF E9", Hex.Text(frame.Data));
        }

        [Fact]
        public void ParsesUplinkWithSignalInfo()
        {
            Entity97 frame = new Entity97(Hex.Bytes("97 06 06 05 04 03 02 01 97 81 09 14 50 04 00 00 0A 3C 02 00 02 AA BB 00 E9"));

            Assert.True(frame.IsRightPacket);
            Assert.Equal(Entity97.TypeOf97.PassThrough, frame.Type);
            // Direction is true for this uplink frame. The Rx fields come from the frame's own
            // info bytes, and the Tx fields come from the nested SignalInfo payload.
            Assert.True(frame.Direction);
            Assert.Equal("01 02 03 04 05 06", Hex.Text(frame.Address));
            Assert.Equal(10, frame.Info.RxSNR);
            Assert.Equal(80, frame.Info.RxRSSI);
            Assert.Equal(Entity97.ChannelType.BPLC, frame.Info.RxChannel);
            Entity97.SignalInfo signal = (Entity97.SignalInfo)frame.Info.Payload;
            Assert.Equal(5, signal.TxSNR);
            Assert.Equal(60, signal.TxRSSI);
            Assert.Equal(Entity97.ChannelType.WL, signal.TxChannel);
            Assert.Equal("AA BB", Hex.Text(frame.Payload));
        }

        [Fact]
        public void ParseRejectsATruncatedFrame()
        {
            // The frame stops right after the signal header, with no payload, checksum or end
            // byte, and parsing reports it as not right.
            Assert.False(new Entity97(Hex.Bytes("97 06 06 05 04 03 02 01 97 81 09 14")).IsRightPacket);
        }
    }
}
