/*
 * Static helpers for byte arrays: hex formatting, reversed copies and sub-array extraction.
 * byteToHexStringNoSpace is a thin wrapper over ByteArrayToHexString.
 */
using System;
using System.Text;

namespace UniversalProject
{
    /// <summary>
    /// 常用的字节数组与字符串转换函数
    /// </summary>
    public static class UsefullFuncClass
    {
        /// <summary>
        /// 字节数组转16进制字符串，每字节两位大写
        /// </summary>
        /// <param name="data">数据</param>
        /// <param name="start">起始位置</param>
        /// <param name="length">长度，0表示到数据末尾</param>
        /// <param name="withSpace">每字节后是否加空格</param>
        public static string ByteArrayToHexString(byte[] data, int start, int length, bool withSpace)
        {
            // Zero stands for "to the end", so a 5-byte array with start 2 prints 3 bytes, and an
            // empty range cannot be requested.
            if (length == 0)
                length = data.Length - start;
            StringBuilder sb = new StringBuilder();
            for (int i = start; i < start + length; ++i)
            {
                sb.Append(data[i].ToString("X2"));
                // With spaces on, a trailing space follows the last byte too, so { 0x0A, 0xFF }
                // gives "0A FF ".
                if (withSpace)
                    sb.Append(' ');
            }
            return sb.ToString();
        }

        /// <summary>
        /// 大小端转换，返回倒序的副本
        /// </summary>
        public static byte[] LittleEndianBigEndianExchange(byte[] data)
        {
            if (data == null)
                return null;
            // A copy is reversed, so the input keeps its order.
            byte[] temp = (byte[])data.Clone();
            Array.Reverse(temp);
            return temp;
        }

        /// <summary>
        /// 字节数组转无空格的16进制字符串
        /// </summary>
        public static string byteToHexStringNoSpace(byte[] data)
        {
            return ByteArrayToHexString(data, 0, 0, false);
        }

        /// <summary>
        /// 截取字节数组的一部分
        /// </summary>
        public static byte[] SubByteArray(byte[] data, int start, int length)
        {
            byte[] temp = new byte[length];
            // Array.Copy throws if start plus length runs past the source.
            Array.Copy(data, start, temp, 0, length);
            return temp;
        }
    }
}
