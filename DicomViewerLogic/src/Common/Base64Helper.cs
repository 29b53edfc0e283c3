/*
 * Converts a string to or from Base64 through a caller-chosen text encoding, and returns the input
 * unchanged when the step inside the try fails.
 */
using System;
using System.Text;

namespace DicomViewer.Logic.Common
{
    public class Base64Helper
    {
        public static string EncodeBase64(string code, Encoding encode)
        {
            string encodestr = "";
            byte[] bytes = encode.GetBytes(code);
            try
            {
                encodestr = Convert.ToBase64String(bytes);
            }
            catch
            {
                encodestr = code;
            }
            return encodestr;
        }

        public static string DecodeBase64(string code, Encoding encode)
        {
            string decodestr = "";
            // The Base64 decode runs outside the try, so malformed input such as "abc" throws to
            // the caller instead of falling back.
            byte[] bytes = Convert.FromBase64String(code);
            try
            {
                decodestr = encode.GetString(bytes);
            }
            catch
            {
                decodestr = code;
            }
            return decodestr;
        }

    }
}
