/*
 * Shared fixed values, grouped by topic: a default logging level, the default text encoding
 * (UTF-8), placeholder tokens for escaped commas and ampersands, and named punctuation characters.
 * The ConstChars members are const, so their values are compiled into callers. The other members
 * are properties read at run time.
 */
using System.Text;

namespace Torrerio.WindowsPhone.Common
{
    public static class CommonValue
    {
        public static class Logging
        {
            public  static int DefaultLoggingLevel
            {
                get { return 256; }
            }
        }
        public static class Encoder
        {
            public static Encoding DefaultEncoding
            {
                // This returns the shared Encoding.UTF8 instance each time, not a new object.
                get { return Encoding.UTF8; }
            }
        }
        public static class StringManipulation
        {
            public static string EscapedComma
            {
                get
                {
                    return "%comma%";
                }
            }
            public static string EscapedAmpersand
            {
                get
                {
                    return "$$ampersand$$";
                }
            }
        }
        
        public static class ConstChars
        {
            public const char WhiteSpace =  ' ';
            public const char Period =      '.';
            public const char Comma =       ',';
            public const char Colon =       ':';
            public const char Semicolon =   ';';
            public const char SingleQuaotation = '\'';
            public const char DoubleQuaotation = '\"';
            public const char Equal =       '=';
        }

    }

}
