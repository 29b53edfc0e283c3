/*
 * Helpers for text whose encoding is uncertain, mostly Chinese text. Two conversion methods read a
 * string's bytes again under a different encoding. IsGBKCode and IsUTF8Code guess a byte array's
 * encoding from its byte patterns. ContainChinese looks for CJK ideographs after decoding with the
 * default encoding. The only shared state is the UTF-8 byte masks that IsUTF8Code uses.
 */
using System;
using System.Text;

namespace DicomViewer.Logic.Common
{
    public static class EncodingHelper
    {
        /// <summary>
        /// Each mask and Valid pair classifies one byte: (b &amp; mask) == valid marks a 1-, 2-, 3-
        /// or 4-byte lead byte, and the extra-byte pair tests for a 10xxxxxx continuation byte.
        /// </summary>
        private static byte UTF8CharacterMask1Byte = 0x80;
        private static byte Valid1Byte = 0x00;

        private static byte UTF8CharacterMask2Byte = 0xe0;
        private static byte Valid2Byte = 0xc0;

        private static byte UTF8CharacterMask3Byte = 0xf0;
        private static byte Valid3Byte = 0xe0;

        private static byte UTF8CharacterMask4Byte = 0xf8;
        private static byte Valid4Byte = 0xf0;

        private static byte UTF8CharacterMaskForExtraByte = 0xc0;
        private static byte ValidExtraByte = 0x80;

		/// <summary>
		/// Reverses a decode that was done with ISO-8859-1. That encoding maps each char back to
		/// one byte, and those bytes are then read as GB2312 and re-encoded into dstEncode.
		/// </summary>
		public static string ConvertISO88591ToEncoding(string srcString, Encoding dstEncode)
		{
			Encoding iso = Encoding.GetEncoding("ISO-8859-1");
			Encoding gb2312 = Encoding.GetEncoding("GB2312");
			byte[] src = iso.GetBytes(srcString);
			byte[] temp = Encoding.Convert(gb2312, dstEncode, src);
			char[] value = new char[dstEncode.GetCharCount(temp, 0, temp.Length)];
			dstEncode.GetChars(temp, 0, temp.Length, value, 0);
			return new string(value);
		}

        public static string Convertgb18030ToEncoding(string srcString)
        {
            // The GB18030 bytes are reread as UTF-8.
            Encoding gb18030 = Encoding.GetEncoding("gb18030");
            Encoding utf8 = Encoding.UTF8;
            byte[] src = gb18030.GetBytes(srcString);
            return utf8.GetString(src);
        }

        /// <summary>
        /// Returns true at the first adjacent pair whose first byte is 0x81–0xFE and whose second
        /// is 0x40–0xFE. For example, {0x41, 0xC4, 0xE3} matches at 0xC4 0xE3, while pure ASCII or
        /// fewer than two bytes gives false.
        /// </summary>
        public static bool IsGBKCode(this byte[] bytes)
        {
            if (bytes.Length < 2)
                return false;
            byte b1, b2;
            for (int index = 0; index < (bytes.Length - 1); index++)
            {
                b1 = bytes[index];
                b2 = bytes[index + 1];
                if (b1 >= 0x81 && b1 <= 0xFE
                    && b2 >= 0x40 && b2 <= 0xFE)
                    return true;
            }
            return false;
        }

        public static bool IsUTF8Code(this byte[] bytes)
        {
            // nBytes counts the continuation bytes the last lead byte still needs. For example,
            // 0xE4 sets it to 2, so the next two bytes must each be 10xxxxxx. Input that ends
            // mid-sequence returns false, and an empty array returns true.
            short nBytes = 0;
            foreach (byte aByte in bytes)
            {
                if (nBytes > 0)
                {
                    nBytes--;
                    if ((aByte & UTF8CharacterMaskForExtraByte) != ValidExtraByte) return false;
                }
                else
                {
                    if ((aByte & UTF8CharacterMask1Byte) == Valid1Byte)
                    {
                        continue;
                    }

                    if ((aByte & UTF8CharacterMask2Byte) == Valid2Byte)
                    {
                        nBytes = 1;
                    }
                    else if ((aByte & UTF8CharacterMask3Byte) == Valid3Byte)
                    {
                        nBytes = 2;
                    }
                    else if ((aByte & UTF8CharacterMask4Byte) == Valid4Byte)
                    {
                        nBytes = 3;
                    }
                    else return false;
                }
            }
            return nBytes == 0;
        }

        /// <summary>
        /// 判断字符串中是否包含中文
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static bool ContainChinese(this byte[] bytes)
        {
            // Encoding.Default is the runtime's default encoding, so the result depends on how
            // these bytes decode under it. A char counts when it lies between U+4E00 and U+9FBB.
            char[] chars = Encoding.Default.GetChars(bytes);
            for (int i = 0; i < chars.Length; i++)
            {
                if (0x4e00 <= chars[i] && chars[i] <= 0x9FBB)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
