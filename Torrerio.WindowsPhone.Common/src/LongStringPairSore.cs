/*
 * Concrete DataPairStore types bound to a backing file. Each one says only how a key and a value
 * are parsed back from their string form: Convert.ToInt64 for long, and the string as-is for
 * string. StringStringSortedDic is a named SortedDictionary of strings with nothing added.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;

namespace Torrerio.WindowsPhone.Common
{
    public class LongStringPairSore : DataPairStore<long, string>
    {
        public LongStringPairSore(string file)
            : base(file)
        {
        }

        protected override long FromStringToKey(string s)
        {
            // A non-numeric string throws FormatException, and a value outside the long range
            // throws OverflowException. A null string gives 0.
            return Convert.ToInt64(s);
        }

        protected override string FromStringToValue(string s)
        {
            // This returns the same string. A null string throws NullReferenceException.
            return s.ToString();
        }
    }

    /// <summary>
    /// String-to-String Pair Store
    /// </summary>
    public class StringStringPairSore : DataPairStore<string, string>
    {
        public StringStringPairSore(string file)
            : base(file)
        {
        }

        protected override string FromStringToKey(string s)
        {
            return s.ToString();
        }

        protected override string FromStringToValue(string s)
        {
            return s.ToString();
        }
    }

    /// <summary>
    /// Long-to-Long Pair Store
    /// </summary>
    public class LongLongPairStore : DataPairStore<long, long>
    {
        public LongLongPairStore(string file)
            : base(file)
        {
        }

        protected override long FromStringToKey(string s)
        {
            return Convert.ToInt64(s);
        }

        protected override long FromStringToValue(string s)
        {
            return Convert.ToInt64(s);
        }
    }

    /// <summary>
    /// Sorted dictionary, Key = string, Value = string
    /// </summary>
    public class StringStringSortedDic : SortedDictionary<string, string>
    {

    }
}
