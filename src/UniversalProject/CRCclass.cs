/*
 * Computes a CRC-32 bit by bit over the tail of a byte array, with no lookup table.
 */
using System;

namespace UniversalProject
{
    /// <summary>
    /// CRC校验计算
    /// </summary>
    public class CRCclass
    {
        /// <summary>
        /// 标准CRC-32（反序多项式0xEDB88320，初值与结果异或值0xFFFFFFFF）
        /// </summary>
        /// <param name="data">数据</param>
        /// <param name="offset">从该位置计算到数据末尾</param>
        /// <returns>CRC-32值</returns>
        public ulong GetCRC32Byte(byte[] data, int offset)
        {
            uint crc = 0xFFFFFFFF;
            // If offset is at or past the end, the loop is skipped and the result is 0.
            for (int i = offset; i < data.Length; i++)
            {
                crc ^= data[i];
                for (int k = 0; k < 8; k++)
                {
                    if ((crc & 0x01) == 0x01)
                        crc = (crc >> 1) ^ 0xEDB88320;
                    else
                        crc >>= 1;
                }
            }
            // The uint is widened on return, so the upper 32 bits of the ulong are zero.
            return crc ^ 0xFFFFFFFF;
        }
    }
}
