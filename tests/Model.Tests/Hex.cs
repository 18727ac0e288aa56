/*
 * Tests write every frame as uppercase hex pairs separated by single spaces, and these two helpers
 * convert between that text and bytes.
 */
using System;

namespace Model.Tests
{
    /// <summary>
    /// 测试中16进制文本与字节的互转
    /// </summary>
    internal static class Hex
    {
        public static byte[] Bytes(string hex)
        {
            // Spaces are removed first. FromHexString throws on odd-length or non-hex text.
            return Convert.FromHexString(hex.Replace(" ", ""));
        }

        public static string Text(byte[] data)
        {
            return BitConverter.ToString(data).Replace('-', ' ');
        }
    }
}
