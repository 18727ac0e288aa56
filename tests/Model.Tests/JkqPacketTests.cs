/*
 * Tests JkqPacket parsing: DevTime is read little-endian from the first four bytes (10 20 30 40
 * gives 0x40302010), and the payload starts after eight bytes.
 */
using Xunit;

namespace Model.Tests
{
    public class JkqPacketTests
    {
        [Fact]
        public void ParsesPacket()
        {
            JkqPacket packet = new JkqPacket(Hex.Bytes("10 20 30 40 00 00 00 00 01 02 03"), 1);

            Assert.Equal(0x40302010, packet.DevTime);
            Assert.Equal("01 02 03", Hex.Text(packet.Payload));
            Assert.Equal(1, packet.Version);
        }
    }
}
