/*
 * Converts strings to and from Base64 text by way of a named text encoding. CreateEncoder maps a
 * short encoding name to an Encoding object. The Encode and Decode overloads either take that name
 * or fall back to DefaultEncoding. The UTF8 methods skip the name lookup and always use UTF-8. The
 * DecodeIfEncoded variants wrap decoding so that input which isn't valid Base64 comes back
 * unchanged.
 */
using System;
using System.Text;

namespace Torrerio.WindowsPhone.Common
{
    public class Base64Coder
    {
        #region DefaultEncoder
        public const string DefaultEncoding = "utf8";

        /// <summary>
        /// The name is lower-cased first, so "UTF8" and "utf8" pick the same case. A null name
        /// throws NullReferenceException from ToLower. The UTF-7 and UTF-32 names throw
        /// NotSupportedException.
        /// </summary>
        public static Encoding CreateEncoder(string encoderName)
        {
            Encoding e;

            switch (encoderName.ToLower())
            {
                case "a":
                case "asc":
                case "ascii":
                default:    // from case "unicode" to ...
                    e = new UnicodeEncoding();
                    break;
                case "u":
                case "u16":
                case "utf-16":
                case "unicode":
                    e = new UnicodeEncoding();
                    break;
                case "u7":
                case "utf7":
                case "utf-7":
                    throw new NotSupportedException();
                case "u8":
                case "utf8":
                case "utf-8":
                    e = new UTF8Encoding();
                    break;
                case "u32":
                case "utf32":
                case "utf-32":
                    throw new NotSupportedException();
            }
            return e;
        }


        public static string Encode(string data)
        {
            return Encode(data, DefaultEncoding);
        }

        /// <summary>
        /// The string is turned into bytes in the chosen encoding, and then the bytes are
        /// Base64-encoded. For example, "Hi" in UTF-8 is the bytes 0x48 0x69, which encode to
        /// "SGk=".
        /// </summary>
        public static string Encode(string data, string encoderName)
        {
            Encoding encoding = CreateEncoder(encoderName);
            byte[] enc = encoding.GetBytes(data);
            string dataEncoded = Convert.ToBase64String(enc);
            return dataEncoded;
        }

        public static string Decode(string data)
        {
            return Decode(data, DefaultEncoding);
        }

        public static string Decode(string data, string encoderName)
        {
            return Decode(data, CreateEncoder(encoderName));
        }

        /// <summary>
        /// Convert.FromBase64String throws FormatException on malformed text and
        /// ArgumentNullException on null. The DecodeIfEncoded methods rely on exactly these two
        /// exceptions. A fresh Decoder is taken for each call, so no state carries over between
        /// calls.
        /// </summary>
        public static string Decode(string data, Encoding encoder)
        {
            Decoder dec = encoder.GetDecoder();
            byte[] decByte = Convert.FromBase64String(data);
            // The character count is measured first so the array is sized exactly for the decoded
            // text.
            int bytes = dec.GetCharCount(decByte, 0, decByte.Length);
            char[] chars = new char[bytes];
            dec.GetChars(decByte, 0, decByte.Length, chars, 0);
            string dataDecoded = new string(chars);
            return dataDecoded;
        }

        /// <summary>
        /// just incase somewhere else use UTF8 way to encode it.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string UTF8Encode(string data)
        {
            // This gives the same output as Encode(data), because DefaultEncoding names UTF-8 too.
            byte[] enc = Encoding.UTF8.GetBytes(data);
            string dataEncoded = Convert.ToBase64String(enc);
            return dataEncoded;
        }

        public static string UTF8Decode(string data)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            Decoder dec = encoding.GetDecoder();
            byte[] decByte = Convert.FromBase64String(data);
            int bytes = dec.GetCharCount(decByte, 0, decByte.Length);
            char[] chars = new char[bytes];
            dec.GetChars(decByte, 0, decByte.Length, chars, 0);
            string dataDecoded = new string(chars);
            return dataDecoded;
        }

        /// <summary>
        /// Input that happens to be valid Base64 is decoded even if it was meant as plain text; for
        /// example, "abcd" is decoded. Other exceptions, such as a null encoder, are not caught.
        /// </summary>
        public static string DecodeIfEncoded(string data, Encoding encoder)
        {
            try
            {
                return Decode(data, encoder);
            }
            catch (FormatException)
            {
                return data;
            }
            catch (ArgumentNullException)
            {
                return data;
            }

        }

        public static string DecodeIfEncoded(string data)
        {
            try
            {
                return Decode(data);
            }
            catch (FormatException)
            {
                return data;
            }
            catch (ArgumentNullException)
            {
                return data;
            }

        }

        public static string UTF8DecodeIfEncoded(string data)
        {
            try
            {
                return UTF8Decode(data);
            }
            catch (FormatException)
            {
                return data;
            }
            catch (ArgumentNullException)
            {
                return data;
            }

        }

        #endregion
    }
}
