/*
 * Tests for EntityED parsing: header fields, payload and checksum are read from one frame, and a
 * length field that overruns the buffer must throw.
 */
using System;
using Xunit;

namespace Model.Tests
{
    public class EntityEDTests
    {
        [Fact]
        public void ParsesFrame()
        {
            EntityED frame = new EntityED(Hex.Bytes("ED 00 08 ED 02 01 00 00 01 02 03 55 EE"));

            Assert.Equal(8, frame.Length);
            Assert.Equal(0xED02, frame.Config);
            Assert.Equal(1, frame.Version);
            Assert.Equal("01 02 03", Hex.Text(frame.Payload));
            Assert.Equal(0x55, frame.CheckSum);
        }

        [Fact]
        public void LengthFieldLargerThanTheFrameThrows()
        {
            // The length 0x10 claims 16 bytes where 8 are present, and this raises
            // ArgumentException instead of setting a flag.
            Assert.Throws<ArgumentException>(() => new EntityED(Hex.Bytes("ED 00 10 ED 02 01 00 00 01 02 03 55 EE")));
        }
    }
}
