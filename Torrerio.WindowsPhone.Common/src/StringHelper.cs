/*
 * Groups string utilities: safe parsing, cutting out substrings between markers, joining arrays,
 * splitting that respects a quote-like container character, and escaping ',' and '&' through
 * CommonValue.StringManipulation. It also pads and truncates strings without exceptions, checks
 * for web URLs, and turns a string dictionary into a base64-encoded XML document and back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Torrerio.WindowsPhone.Common
{
    public static class StringHelper
    {
        public static string PrintableString(string str)
        {
            if (str == null)
            {
                return "null";
            }
            // Strings longer than 64 characters are replaced by a placeholder, so logs stay short.
            if (str.Length > 64)
            {
                return "<String is too long to print>";
            }
            return str;
        }

        public static string MakeStringFormatable(string str)
        {
            // Doubling the braces makes string.Format print them as literal braces.
            return str.Replace("{", "{{").Replace("}", "}}");
        }

        public static int ConvertStringToInt(string s)
        {
            int iResult = 0;
            try
            {
                // Any conversion failure, such as bad format or overflow, is caught and yields 0.
                iResult = Convert.ToInt32(s);
            }
            catch (Exception)
            {
                iResult = 0;
            }
            return iResult;
        }

        /// <summary>
        /// Accepts "1" and "0" as well as whatever Convert.ToBoolean takes, such as "True" or
        /// "false". Null, empty or unrecognised input gives false.
        /// </summary>
        public static bool ConvertStringToBoolean(string s)
        {
            bool bResult = false;
            if (string.IsNullOrEmpty(s))
            {
                bResult = false;
            }
            else if (s == "1")
            {
                bResult = true;
            }
            else if (s == "0")
            {
                bResult = false;
            }
            else
            {
                try
                {
                    bResult = Convert.ToBoolean(s);
                }
                catch (Exception)
                {
                    bResult = false;
                }
            }
            return bResult;
        }

         public static byte[] ConvertStringtoBytes(string s)
        {
            return CommonValue.Encoder.DefaultEncoding.GetBytes(s);
        }

        /// <summary>
        /// A missing or empty startString leaves the start uncut; a missing or empty endString
        /// leaves the remainder uncut.
        /// </summary>
        public static string PickupSubString(string originalString, string startString, string endString)
        {
            if (string.IsNullOrEmpty(originalString))
            {
                return originalString;
            }

            int pos = string.IsNullOrEmpty(startString) ? -1 : originalString.IndexOf(startString);
            // For example, PickupSubString("a[bc]d", "[", "]") gives a position of 1 + 1 = 2,
            // which leaves "bc]d". The end cut at index 2 then gives "bc". A start marker that is
            // not found leaves the whole string.
            pos = (pos < 0) ? 0 : pos + startString.Length;
            originalString = (pos <= 0) ? originalString : originalString.Substring(pos);

            pos = string.IsNullOrEmpty(endString) ? -1 : originalString.IndexOf(endString);
            if (pos >= 0)
            {
                return originalString.Remove(pos);
            }

            return originalString;
        }

        public static string PickupSubString2(string originalString, string startString, string endString)
        {
            return PickupSubString2(originalString, startString, endString, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Unlike PickupSubString, this returns null unless both markers are present and non-empty.
        /// The default overload ignores case.
        /// </summary>
        public static string PickupSubString2(string originalString, string startString, string endString, StringComparison stringComparison)
        {
            if (string.IsNullOrEmpty(originalString) || string.IsNullOrEmpty(startString) || string.IsNullOrEmpty(endString))
            {
                return null;
            }

            int pos = originalString.IndexOf(startString, stringComparison);
            if (pos < 0)
            {
                return null;
            }

            pos += startString.Length;
            // The end marker is searched only after the start marker, so "x]a[b]" with "[" and "]"
            // gives "b".
            originalString = originalString.Substring(pos);

            pos = originalString.IndexOf(endString, stringComparison);
            if (pos < 0)
            {
                return null;
            }

            return originalString.Remove(pos);
        }

        public static string StringArrayToString(string[] stringArray)
        {
            return StringArrayToString(stringArray, 0);
        }

        public static string StringArrayToString(string[] stringArray, int startIndex)
        {
            return StringArrayToString(stringArray, startIndex, stringArray == null ? 0 : stringArray.Length);
        }


        public static string StringArrayToString(string[] stringArray, int startIndex, int endIndex)
        {
            return StringArrayToString(stringArray, startIndex, endIndex, " ");
        }


        /// <summary>
        /// endIndex is inclusive and capped at the array end. For example, {"a","b","c"} with 0 and
        /// 1 gives "a b". TrimEnd strips the trailing space that the default separator leaves.
        /// </summary>
        public static string StringArrayToString(string[] stringArray, int startIndex, int endIndex, string separator)
        {
            string sResult = string.Empty;
            if (stringArray != null)
            {
                for (int i = startIndex; i < stringArray.Length && i <= endIndex; ++i)
                {
                    sResult += stringArray[i] + separator;
                }
            }
            return sResult.TrimEnd();
        }

        public static object GetObjectFromArrayWithoutException(object[] objs, int index)
        {
            // Returns null for a null array or an index past the end, instead of throwing.
            if (objs == null || objs.Length <= index)
            {
                return null;
            }
            return objs[index];
        }

        /// <summary>
        /// Splits on separator, but a separator between an odd and an even occurrence of container
        /// does not split. Container characters are kept in the pieces. For example, a,"b,c",d with
        /// ',' and '"' gives a, "b,c" and d.
        /// </summary>
        public static string[] SplitString(string inputString, char separator, char container)
        {
            string substringToSplit = inputString;
            if (string.IsNullOrEmpty(substringToSplit) || substringToSplit.EndsWith(separator.ToString()))
            {
                // A '^' sentinel stands for the empty trailing field. It is turned back into
                // string.Empty after splitting, so "a,b," gives "a", "b" and "".
                substringToSplit += '^'; //In case tail empty string is missing in the splitting result
            }
            string[] tmpResult;
            if (substringToSplit.Contains(container.ToString()))
            {
                char[] stringArray = substringToSplit.ToCharArray();
                int tmpStart = 0, tmpEnd = 0;

                // Despite its name, true means outside a container span. It flips on each
                // container character.
                bool inContainer = true;
                List<string> tmpStringList = new List<string>();
                bool meetsSplitChar = false;

                for (; tmpEnd < substringToSplit.Length; tmpEnd++)
                {
                    if (stringArray[tmpEnd] == container)
                    {
                        inContainer = !inContainer;
                    }
                    if ((inContainer) && (stringArray[tmpEnd] == separator))
                    {
                        meetsSplitChar = true;
                    }

                    if (tmpEnd == substringToSplit.Length - 1 || meetsSplitChar)
                    {
                        //If surpassed splitting char but "different" case, then no string genarated
                        if (tmpStart < tmpEnd || tmpStart == substringToSplit.Length - 1)
                        {
                            // The piece runs from tmpStart to tmpEnd inclusive. Trim removes the
                            // separator at its end.
                            tmpStringList.Add(new string(stringArray, tmpStart, tmpEnd - tmpStart + 1).Trim(separator));
                            tmpStart = tmpEnd + 1;
                            meetsSplitChar = false;
                        }
                    }
                }

                tmpResult = new string[tmpStringList.Count];
                tmpStringList.CopyTo(tmpResult, 0);
            }
            else
            {
                // Without a container this is a plain split that drops empty fields, so "a,,b"
                // gives "a" and "b".
                tmpResult = substringToSplit.Split(new char[1] { separator }, StringSplitOptions.RemoveEmptyEntries);
            }

            if (tmpResult.Length > 0)
            {
                if (tmpResult[tmpResult.Length - 1] == '^'.ToString())
                {
                    tmpResult[tmpResult.Length - 1] = string.Empty;
                }
            }

            return tmpResult;
        }

        public static string EscapeComma(string stringToEscape)
        {
            return stringToEscape.Replace(",", CommonValue.StringManipulation.EscapedComma);
        }

        public static string UnescapeComma(string stringToUnescape)
        {
            return stringToUnescape.Replace(CommonValue.StringManipulation.EscapedComma, ",");
        }

        public static string EscapeAmpersand(string stringToEscape)
        {
            // The escaped form comes from CommonValue.StringManipulation. UnescapeAmpersand
            // reverses it, and QueryStringHelper uses both sides.
            return stringToEscape.Replace("&", CommonValue.StringManipulation.EscapedAmpersand);
        }

        public static string UnescapeAmpersand(string stringToUnescape)
        {
            return stringToUnescape.Replace(CommonValue.StringManipulation.EscapedAmpersand, "&");
        }

        public static string SafePadRandom(this string s, int length)
        {
            string result = s;

            // Padding comes from the start of a new GUID string. For example, "abc" with length 6
            // gets 3 GUID characters. A GUID string is 36 characters, so at most 36 are added, and
            // a string that is already long enough is returned unchanged.
            int delta = length - s.Length;
            if (delta > 0)
            {
                string randString = SafeRemove(Guid.NewGuid().ToString(), delta);
                result = s + randString;
            }

            return result;
        }

        /// <summary>
        /// Get a substring of the first certain length.
        /// </summary>
        /// <returns>Returns the substring. If the specified startIndex environment is equal to or greater than the length of this string, or startIndex is negative, it will return the orignal string.</returns>
        public static string SafeRemove(this string s, int startIndex)
        {
            // For example, "abcdef".SafeRemove(3) gives "abc", while a startIndex of 10 or -1
            // returns "abcdef" unchanged.
            if (s.Length <= startIndex || startIndex < 0)
            {
                return s;
            }
            else
            {
                return s.Remove(startIndex);
            }
        }

        public static string SafeRemove2(string s, int startIndex)
        {
            char[] convertedString = s.ToCharArray();
            // get index i for s[0...i] that is longer than "startIndex"
            int counter = 0;
            int i = 0;
            // Counts ASCII characters as 1 and all others as 2, and stops once the count reaches
            // startIndex. For "aXb", where X is non-ASCII, and startIndex 2, the count goes 1 then
            // 3, so the result is "aX", one unit past the limit.
            while (counter < startIndex && i < convertedString.Length)
            {
                if (convertedString[i++] < 128)
                {
                    counter++;
                }
                else
                {
                    counter += 2;
                }
            }
            return StringHelper.SafeRemove(s, i);
        }


        public static bool IsValidHttpUrlString(string webUrl) 
        {
            if (string.IsNullOrEmpty(webUrl))
            {
                return false;
            }
            var lowerString = webUrl.ToLowerInvariant();
            // The scheme test ignores case. Without a scheme, any text with a dot that Uri calls
            // well-formed, relative or absolute, is accepted, such as a bare host name.
            return lowerString.StartsWith("http://") 
                || lowerString.StartsWith("https://") 
                || (lowerString.Contains(".") 
                    && Uri.IsWellFormedUriString(webUrl, UriKind.RelativeOrAbsolute));
        }  

        public static string DumpStringDicToXml(Dictionary<string, string> dic)
        {
            StringBuilder sw = new StringBuilder();
            XmlWriterSettings ws = new XmlWriterSettings();
            ws.Indent = true;
            ws.Encoding = new UnicodeEncoding();
            ws.OmitXmlDeclaration = true;

            // The writer goes into the StringBuilder. The XML declaration is omitted and the
            // output is indented.
            XmlWriter writer = XmlWriter.Create(sw, ws);
            writer.WriteStartDocument();
            writer.WriteStartElement("items");
            // The count covers every pair, including pairs written as empty item elements.
            writer.WriteAttributeString("count", dic.Count.ToString());
            if (dic.Count > 0)
            {
                foreach (KeyValuePair<string, string> pair in dic)
                {
                    writer.WriteStartElement("item");
                    // A pair with an empty key or value still writes an item element, but one
                    // without attributes.
                    if (!string.IsNullOrEmpty(pair.Key) && !string.IsNullOrEmpty(pair.Value))
                    {
                        writer.WriteAttributeString("key", Base64Coder.Encode(pair.Key));
                        writer.WriteAttributeString("value", Base64Coder.Encode(pair.Value));
                    }
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndDocument();
            writer.Flush(); writer.Close();
            return sw.ToString();
        }

        public static void ReadStringDicFromXml(string xml, Dictionary<string, string> dic)
        {
            XElement root = XElement.Parse(xml);
            // Descendants finds item elements at any depth. A missing attribute is read as
            // string.Empty.
            var result = from p in root.Descendants("item") select new { key = XmlHelper.GetValueFromAttribute(p, "key", string.Empty), value = XmlHelper.GetValueFromAttribute(p, "value", string.Empty) };
            foreach (var pair in result)
            {
                // Entries are merged into the caller's dictionary, and a key already present is
                // overwritten. The count attribute is not read.
                dic[Base64Coder.Decode(pair.key)] = Base64Coder.Decode(pair.value);
            }
        }
    }
}
