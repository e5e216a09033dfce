/*
 * Converts between byte arrays and strings or unsigned integers, using little-endian order, where
 * the byte at the lowest index is least significant. The fixed-width readers and writers are thin
 * wrappers that pass a length of 2, 4 or 8 to PickupFromBytes or SetValueToBytes. ReverseEndian
 * flips byte order in place within 4-byte groups.
 */
using System;
using System.Text;

namespace Torrerio.WindowsPhone.Common
{
    public static class ByteHelper
    {
        public static string ConvertBytesToString(byte[] byteArray)
        {
            return ConvertBytesToString(byteArray, byteArray.Length);
        }

        public static string ConvertBytesToString(byte[] byteArray, int nByte)
        {
            // The default encoding comes from CommonValue.Encoder.DefaultEncoding.
            return ConvertBytesToString(byteArray, nByte, CommonValue.Encoder.DefaultEncoding);
        }

        public static string ConvertBytesToString(byte[] byteArray, int nByte, Encoding encoder)
        {
            // Decode
            var decoder = encoder.GetDecoder();
            // The char array is sized from the decoder's count for exactly the first nByte bytes,
            // so the resulting string has no padding.
            char[] chars = new char[decoder.GetCharCount(byteArray, 0, nByte)];
            decoder.GetChars(byteArray, 0, nByte, chars, 0);
            return new string(chars);
        }

        public static byte[] PickupBytesFromBytes(byte[] bytes, int startIndex, int length)
        {
            byte[] ret = new byte[length];
            Array.Copy(bytes, startIndex, ret, 0, ret.Length);
            return ret;
        }

        /// <summary>
        /// Assembles up to 8 bytes, least significant first. For example, bytes {0x34, 0x12} with
        /// startIndex 0 and length 2 give 0x34 | (0x12 &lt;&lt; 8) = 0x1234.
        /// </summary>
        public static ulong PickupFromBytes(byte[] bytes, int startIndex, int length)
        {
            ulong ret = 0;
            ulong tmp = 0;
            for (int i = 0; i < length; i++)
            {
                tmp = bytes[startIndex + i];
                tmp <<= (8 * i);
                ret |= tmp;
            }
            return ret;
        }

        public static byte[] ConvertValueToBytes(UInt64 uint64Value, int length)
        {
            byte[] ret = new byte[length];
            return SetValueToBytes(uint64Value, ref ret, 0, length);
        }

        /// <summary>
        /// The array is written in place and the same array is returned. Bits above length * 8 are
        /// dropped.
        /// </summary>
        public static byte[] SetValueToBytes(UInt64 uint64Value, ref byte[] bytes, int startIndex, int length)
        {
            for (int i = 0; i < length; i++)
            {
                // Each pass shifts the next byte down and keeps its low 8 bits. For example,
                // 0x1234 with length 2 writes {0x34, 0x12}.
                bytes[startIndex + i] = (byte)((uint64Value) >> (8 * i));
            }
            return bytes;
        }

        public static UInt64 FromBytesToUInt64(byte[] bytes)
        {
            return PickupUInt64FromBytes(bytes, 0);
        }

        public static UInt64 PickupUInt64FromBytes(byte[] bytes, int startIndex)
        {
            return PickupFromBytes(bytes, startIndex, 8);
        }

        public static byte[] FromUInt64ToBytes(UInt64 uint64Value)
        {
            return ConvertValueToBytes(uint64Value, 8);
        }

        public static byte[] SetUInt64ToBytes(UInt64 uint64Value, ref byte[] bytes, int startIndex)
        {
            return SetValueToBytes(uint64Value, ref bytes, startIndex, 8);
        }

        public static UInt32 FromBytesToUInt32(byte[] bytes)
        {
            return PickupUInt32FromBytes(bytes, 0);
        }

        public static UInt32 PickupUInt32FromBytes(byte[] bytes, int startIndex)
        {
            // The cast keeps the low 32 bits, which are exactly the 4 bytes that were read.
            return (UInt32)PickupFromBytes(bytes, startIndex, 4);
        }

        public static byte[] FromUInt32ToBytes(UInt32 uint32Value)
        {
            return ConvertValueToBytes(uint32Value, 4);
        }

        public static byte[] SetUInt32ToBytes(UInt32 uint32Value, ref byte[] bytes, int startIndex)
        {
            return SetValueToBytes(uint32Value, ref bytes, startIndex, 4);
        }

        public static UInt16 PickupUInt16FromBytes(byte[] bytes, int startIndex)
        {
            return (UInt16)PickupFromBytes(bytes, startIndex, 2);
        }

        public static byte[] SetUInt16ToBytes(UInt16 uint16Value, ref byte[] bytes, int startIndex)
        {
            return SetValueToBytes(uint16Value, ref bytes, startIndex, 2);
        }

        public static void SwapValue(ref byte byte1, ref byte byte2)
        {
            byte tmp = byte1;
            byte1 = byte2;
            byte2 = tmp;
        }

        /// <summary>
        /// Swaps the byte order inside each 4-byte group, so {1,2,3,4,5,6,7,8} becomes
        /// {4,3,2,1,8,7,6,5}. Each pass touches bytes i through i+3, so the array length is
        /// expected to be a multiple of 4.
        /// </summary>
        public static byte[] ReverseEndian(ref byte[] bytes)
        {
            int len = 4; // The length of value

            for (int i = 0; i < bytes.Length; i += len)
            {
                for (int j = 0; j < len / 2; j++)
                {
                    SwapValue(ref bytes[i + j], ref bytes[i + (len - 1 - j)]);
                }
            }
            return bytes;
        }
    }
}
