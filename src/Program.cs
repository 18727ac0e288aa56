/*
 * Builds two outgoing frames and parses two received ones, printing each frame's bytes as hex or
 * its decoded text.
 */
using System;

namespace Model
{
    class Program
    {
        static void Main(string[] args)
        {
            //生成376.2南网下行帧：查询从节点信息，起始序号0，查询10个
            Entity3762_South command = new Entity3762_South(new byte[] { 0xE8, 0x03, 0x03, 0x06 }, null, "0,10", 0x12);
            // BitConverter gives "E8-03-…", so replacing the dashes prints "E8 03 …".
            Console.WriteLine(BitConverter.ToString(command.Data).Replace('-', ' '));
            Console.WriteLine(command.AnalysisInstruction);

            //解析376.2南网上行帧：返回查询从节点信息
            Entity3762_South reply = new Entity3762_South(new byte[] { 0x68, 0x1B, 0x00, 0x80, 0x03, 0x21, 0x06, 0x03, 0x04, 0xE8,
                0x02, 0x00, 0x02, 0x12, 0x90, 0x78, 0x56, 0x34, 0x12, 0x01, 0x00, 0x00, 0x00, 0x00, 0x00, 0x54, 0x16 });
            // Here the constructor gets only the raw frame, unlike the build call above, which
            // passes four arguments.
            Console.WriteLine(reply.AnalysisInstruction);
            Console.WriteLine(reply.AnalysisContent);

            //生成7E帧：向地址010203040506写模拟增益7
            Entity7E write = new Entity7E(Entity7E.Type.Write, Entity7E.PIB_Name.analogGain, Entity7E.AnalogGain.lvl_7, new byte[] { 1, 2, 3, 4, 5, 6 });
            Console.WriteLine(BitConverter.ToString(write.Data).Replace('-', ' '));

            //解析7E应答帧：物理层统计信息
            Entity7E readBack = new Entity7E(Entity7E.Return7E_Frame(new byte[] { 0x82, 0x03, 0x00, 0x9F, 0x8B, 0x81, 0x09, 0x01,
                0x7E, 0x01, 0x5F, 0x01, 0x14, 0x00, 0x20, 0x04, 0x00, 0x03, 0x28, 0x50, 0x34, 0x12, 0x01, 0x00, 0x02, 0x00,
                0x03, 0x00, 0x04, 0x00, 0x05, 0x00, 0x06, 0x00, 0x5F, 0x93, 0x73, 0x15, 0x7E }));
            // The raw bytes pass through Entity7E.Return7E_Frame before the constructor receives
            // them.
            Console.WriteLine(readBack.Payload.ToString());
        }
    }
}
