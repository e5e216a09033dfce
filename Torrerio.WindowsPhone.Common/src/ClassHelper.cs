/*
 * Keeps key/value pairs in a dictionary that can build cached arrays sorted by key or by value,
 * each capped at a set length. It also stores those pairs as encoded lines in an isolated-storage
 * file. DataPairStore loads the file during construction through the abstract string-to-key and
 * string-to-value converters. It writes the file back on FlushToFile or from its finalizer, in
 * raw, key-sorted or value-sorted order. PersistedSortedList binds this to enum keys and ulong
 * scores, with a cap of 10 and key-sorted saving. ScoreBoardData exposes one lazily created list
 * per key type as static high-score calls, and the remaining classes read named values from a
 * delimited parameter string.
 */
namespace Torrerio.WindowsPhone.Common
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Lookups and inserts are plain Dictionary hashing; order exists only in the two snapshot
    /// arrays. Each array is built on the first read of its property and is rebuilt only when
    /// SortByKey or SortByValue runs again. A caller that changed entries and needs the current
    /// order calls the sort method first, as SaveToFile and ScoreList do. Inside this namespace the
    /// name binds to this class, not to the framework type of the same name.
    /// </summary>
    public class SortedDictionary<T, V> : Dictionary<T, V>
        where T : IComparable
    {
        private KeyValuePair<T, V>[] m_sortedListByKey = null;
        private KeyValuePair<T, V>[] m_sortedListByValue = null;
        /// <summary>
        /// Caps how many pairs a sort keeps; the constructor's Int32.MaxValue means in effect no
        /// cap.
        /// </summary>
        private int m_sortedListSize;

        public SortedDictionary()
            : base()
        {
            m_sortedListSize = Int32.MaxValue;
        }

        public void SortByKey()
        {
            // Orders by T's own CompareTo. The query is deferred, so Count() and the foreach each
            // enumerate and sort the keys again.
            var query =
                      from k in Keys
                      orderby k
                      select new { key = k, value = this[k] };

            // The array holds only what is filled: with a cap of 10 over 15 entries, 10 pairs.
            m_sortedListByKey = new KeyValuePair<T, V>[Math.Min(query.Count(), m_sortedListSize)];
            int i = 0;
            foreach (var item in query)
            {
                m_sortedListByKey[i++] = new KeyValuePair<T, V>(item.key, item.value);
                // Stops once the cap is reached, which leaves the lowest keys in the array.
                if (i >= m_sortedListSize)
                {
                    break;
                }
            }
        }

        public void SortByValue()
        {
            // Orders by V's default comparer, so V must be comparable or running the query throws.
            var query =
                      from k in Keys
                      orderby this[k]
                      select new { key = k, value = this[k] };

            // Keeps the smallest values: with scores 5, 9 and 1 and a cap of 2, the array holds
            // the pairs for 1 and 5.
            m_sortedListByValue = new KeyValuePair<T, V>[Math.Min(query.Count(), m_sortedListSize)];
            int i = 0;
            foreach (var item in query)
            {
                m_sortedListByValue[i++] = new KeyValuePair<T, V>(item.key, item.value);
                if (i >= m_sortedListSize)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Built on first read only, so later adds or removals are not seen until SortByKey is
        /// called again.
        /// </summary>
        public KeyValuePair<T, V>[] SortedListByKey
        {
            get 
            {
                if (m_sortedListByKey == null)
                {
                    SortByKey();
                }

                return m_sortedListByKey; 
            }
        }

        public KeyValuePair<T, V>[] SortedListByValue
        {
            get
            {
                if (m_sortedListByValue == null)
                {
                    SortByValue();
                }

                return m_sortedListByValue;
            }
        }

        public int SortedListSize
        {
            get { return m_sortedListSize; }
            // A new cap takes effect at the next SortByKey or SortByValue; arrays already built
            // keep their length.
            set { m_sortedListSize = value; }
        }

        /// <summary>
        /// Compares each key's string form against the bounds' string forms, so the range follows
        /// string order, not T's own order.
        /// </summary>
        public IEnumerable<V> QueryValues(T keyFrom, T keyTo)
        {
            // Results still come back in T's order. For int keys, bounds 1 and 5 include 10,
            // because "10" sorts between "1" and "5", while 9 is left out. The query is deferred
            // and re-runs against the current contents each time it is enumerated.
            var query =
                from n in this.Keys
                orderby n
                where n.ToString().CompareTo(keyFrom.ToString()) >= 0 && n.ToString().CompareTo(keyTo.ToString()) <= 0
                select this[n];

            return query;
        }

        public IEnumerable<T> QueryKeys(T keyFrom, T keyTo)
        {
            // Both bounds are inclusive and use T's CompareTo: keys 1 to 5 with bounds 2 and 4
            // yield 2, 3 and 4. Like QueryValues, it is evaluated only when enumerated.
            var query =
                from n in this.Keys
                orderby n
                where keyFrom.CompareTo(n) <= 0 && keyTo.CompareTo(n) >= 0
                select n;

            return query;
        }

        /// <summary>
        /// Returns true only when the key was present and has been removed; a missing key leaves
        /// the dictionary unchanged.
        /// </summary>
        public bool TryRemove(T key)
        {
            var flag = false;
            if (this.ContainsKey(key))
            {
                this.Remove(key);
                flag = true;
            }
            
            return flag;
        }

        public T FirstKey
        {
            get 
            {
                // Gives the lowest key as of the last time the array was built. On an empty
                // dictionary the array is empty and indexing it throws IndexOutOfRangeException.
                return SortedListByKey[0].Key; 
            }
        }

        public T LastKey
        {
            get 
            { 
                // With a cap this is the last kept key, not the highest in the dictionary: with a
                // cap of 10 over 15 keys, it is the tenth lowest.
                return SortedListByKey[SortedListByKey.Count() - 1].Key; 
            }
        }

        public V FirstValue
        {
            get { return SortedListByValue[0].Value; }
        }

        public V LastValue
        {
            // Likewise the largest value among the kept pairs, not across the whole dictionary
            // when a cap applies.
            get { return SortedListByValue[SortedListByValue.Count() - 1].Value; }
        }
    }

    /// <summary>
    /// The constructor fills the dictionary from the named file, and the contents are written back
    /// by FlushToFile or by the finalizer. Dispose suppresses the finalizer, so once Dispose has
    /// run nothing is saved unless FlushToFile was called first.
    /// </summary>
    public abstract class DataPairStore<T, V> : SortedDictionary<T, V>, IDisposable
        where T : IComparable
    {
        #region nest class
        /// <summary>
        /// Turns one pair of strings into a single line and back: each side is encoded with
        /// Base64Coder and the two are joined by the separator. FromString reads the first two
        /// fields after splitting; a line with no separator leaves one field, so strArray[1] throws
        /// IndexOutOfRangeException.
        /// </summary>
        private class DataPairRecord 
        {
            private const char m_seperater = ';';

            private string m_key;
            private string m_value;

            public DataPairRecord(string key, string value)
            {
                m_key = key;
                m_value = value;
            }

            public string Key { get { return m_key; } }
            public string Value { get { return m_value; } }

            public static DataPairRecord FromString(string s)
            {
                var strArray = s.Split(new char[] { m_seperater });
                return new DataPairRecord(Base64Coder.Decode(strArray[0]), Base64Coder.Decode(strArray[1]));
            }

            public override string ToString()
            {
                return Base64Coder.Encode(this.Key) + m_seperater.ToString() + Base64Coder.Encode(m_value);
            }
        }
        #endregion

        #region enums
        public enum DataListSavedInFile
        {
            RawData,
            ListSortedByKey,
            ListSortedByValue,
        }
        #endregion
        #region private fields
        string m_filename;
        /// <summary>
        /// Selects which of the three layouts SaveToFile writes. It stays RawData until a derived
        /// constructor or the DataToSave setter changes it.
        /// </summary>
        DataListSavedInFile m_dataToSave;
        bool m_disposed = false;
        #endregion

        #region abstract methods
        /// <summary>
        /// Called once per line by LoadFromFile while the base constructor runs, so an override
        /// must not rely on fields that the derived constructor sets.
        /// </summary>
        protected abstract V FromStringToValue(string s);
        protected abstract T FromStringToKey(string s);
        #endregion

        #region ctor method    
        public DataPairStore(string filename)
            : base()
        {
            m_filename = filename;
            m_dataToSave = DataListSavedInFile.RawData;
            // Loading runs in the base constructor, before a derived constructor sets its own
            // options. The finalizer's save is armed only once the load has succeeded, so a
            // store whose file failed to load never overwrites that file.
            GC.SuppressFinalize(this);
            LoadFromFile();
            GC.ReRegisterForFinalize(this);
        }

        #endregion

        #region private methods

        private void SaveToFile()
        {
            // FileMode.Create truncates any existing file, so afterwards the file holds only what
            // this save writes.
            using (var appStorage = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
            using (var fileStream = new System.IO.IsolatedStorage.IsolatedStorageFileStream(m_filename, System.IO.FileMode.Create, appStorage))
            using (var streamWriter = new System.IO.StreamWriter(fileStream))
            {
                switch (m_dataToSave)
                {
                    case DataListSavedInFile.RawData:
                        // Writes in the dictionary's enumeration order and ignores the size cap,
                        // so every pair is saved.
                        foreach (var key in this.Keys)
                        {
                            streamWriter.WriteLine(new DataPairRecord(key.ToString(), (this[key] == null) ? string.Empty : this[key].ToString()).ToString());
                        }
                        break;

                    case DataListSavedInFile.ListSortedByKey:
                        // Re-sorts first so the output reflects current entries rather than an
                        // older cached array; at most SortedListSize pairs are written.
                        SortByKey();
                        foreach (var pair in SortedListByKey)
                        {
                            streamWriter.WriteLine(new DataPairRecord(pair.Key.ToString(), (pair.Value != null) ? pair.Value.ToString() : string.Empty).ToString());
                        }
                        break;

                    case DataListSavedInFile.ListSortedByValue:
                        SortByValue();
                        foreach (var pair in SortedListByValue)
                        {
                            streamWriter.WriteLine(new DataPairRecord(pair.Key.ToString(), (pair.Value != null) ? pair.Value.ToString() : string.Empty).ToString());
                        }
                        break;

                    default:
                        // A value outside the three named layouts throws, with the value's name as
                        // the message.
                        throw new NotImplementedException(m_dataToSave.ToString());
                }
            }
        }

        private void LoadFromFile()
        {
            using (var appStorage = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
            {
                // A missing file leaves the dictionary empty.
                if (appStorage.FileExists(m_filename))
                {
                    using (var fileStream = new System.IO.IsolatedStorage.IsolatedStorageFileStream(m_filename, System.IO.FileMode.Open, System.IO.FileAccess.Read, appStorage))
                    using (var streamReader = new System.IO.StreamReader(fileStream))
                    {
                        // Peek returns -1 at the end of the stream, so each pass turns one line
                        // into one pair. Add throws ArgumentException on a repeated key, and any
                        // exception leaves the constructor.
                        while (streamReader.Peek() >= 0)
                        {
                            var record = DataPairRecord.FromString(streamReader.ReadLine());
                            this.Add(FromStringToKey(record.Key), FromStringToValue(record.Value));
                        }
                    }
                }
            }
        }
        #endregion

        #region public methods
        public void FlushToFile()
        {
            SaveToFile();
        }
        #endregion

        #region properties

        public DataListSavedInFile DataToSave
        {
            get { return m_dataToSave; }
            set { m_dataToSave = value; }
        }

        public string StoreFile
        {
            get { return m_filename; }
        }
        #endregion

        #region dispose
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only records that disposal happened; the class holds nothing else to release here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                m_disposed = true;
            }

        }

        /// <summary>
        /// Runs on the finalizer thread at a time the garbage collector chooses; FlushToFile is the
        /// way to save at a known point.
        /// </summary>
        ~DataPairStore()
        {
            FlushToFile();
            Dispose(false);
        }
        #endregion
    }


    /// <summary>
    /// Keeps one ulong per enum value of T in the file named by m_winnerListFile.
    /// </summary>
    public class PersistedSortedList<T> : DataPairStore<T, UInt64>
        where T : IComparable
    {
        const int m_winnerListSize = 10;
        const string m_winnerListFile = "WinnerList";

        #region private static methods
        static private UInt64 ConvertStringToULong(string s)
        {
            // Throws FormatException on text that is not digits and OverflowException above
            // ulong's maximum.
            return Convert.ToUInt64(s);
        }

        static private T ConvertStringToScoreBoardLevel(string s)
        {
            // Parses without regard to case, so "easy" and "EASY" give the same member. A T that
            // is not an enum, or an unknown name, makes Enum.Parse throw ArgumentException.
            return (T)Enum.Parse(typeof(T), s, true);
        }

        #endregion

        #region ctor
        public PersistedSortedList()
            : base(m_winnerListFile)
        {
            SortedListSize = m_winnerListSize;
            // With the cap of 10, a save by key writes only the 10 lowest keys.
            DataToSave = DataListSavedInFile.ListSortedByKey;
        }
        #endregion

        #region implement abstract methods
        protected override T FromStringToKey(string s)
        {
            return ConvertStringToScoreBoardLevel(s);
        }

        protected override UInt64 FromStringToValue(string s)
        {
            return ConvertStringToULong(s);
        }
        #endregion
    }

    /// <summary>
    /// Static fields exist once per closed generic type, so each T has its own list, lock and file
    /// load.
    /// </summary>
    public class ScoreBoardData<T> where T : IComparable
    {
        static PersistedSortedList<T> m_winnnerList = null;
        static object m_syncRoot = new object();

        #region sort list from file
        static private PersistedSortedList<T> WinnerList
        {
            get
            {
                // The lock ensures that concurrent first calls create only one list, so the file
                // is read only once.
                lock (m_syncRoot)
                {
                    if (m_winnnerList == null)
                    {
                        m_winnnerList = new PersistedSortedList<T>();
                    }
                }

                return m_winnnerList;
            }
        }
        #endregion

        #region static methods

        public static ulong GetScore(T scoreBoardlevel)
        {
            // A level with no entry scores 0, so any positive score counts as a new high.
            ulong score = 0;
            if (WinnerList.ContainsKey(scoreBoardlevel))
            {
                score = WinnerList[scoreBoardlevel];
            }

            return score;
        }

        public static bool IsNewHighScore(T scoreBoardlevel, ulong score)
        {
            // Strictly greater: with 500 stored, 500 is not new but 501 is; a score of 0 is never
            // new.
            return score > GetScore(scoreBoardlevel);
        }

        public static void SetScoreIfNewHigh(T scoreBoardlevel, ulong score)
        {
            if (IsNewHighScore(scoreBoardlevel, score))
            {
                // Changes memory only; the file changes on FlushToFile or when the finalizer
                // saves.
                WinnerList[scoreBoardlevel] = score;
            }
        }

        public static IEnumerable<string> ScoreBoardLevelNames
        {
            get { return EnumHelper.GetNames(typeof(T)); }
        }

        public static void FlushToFile()
        {
            WinnerList.FlushToFile();
        }

        public static ICollection<KeyValuePair<string, string>> ScoreList
        {
            get
            {
                // Re-sorts so scores set since the last sort are included. Under the cap, the
                // array keeps at most SortedListSize pairs, those with the lowest scores.
                WinnerList.SortByValue();
                var dict = new Dictionary<string, string>();

                foreach (var item in WinnerList.SortedListByValue)
                {
                    // D06 pads to at least six digits: 42 becomes "000042", while 1234567 stays
                    // "1234567".
                    dict[item.Key.ToString()] = item.Value.ToString("D06");
                }

                return dict;
            }
        }
        #endregion
    }

    ///helper class for parsing the html javascript raw parameter
    public class UrlParameters
    {
        protected string _rawString;
        protected QueryStringHelper _queryString;

        /// <summary>
        /// Passes the whole raw string to QueryStringHelper once, at construction; the properties
        /// then look up values by name.
        /// </summary>
        public UrlParameters(string rawString, char seperator)
        {
            _rawString = rawString;
            _queryString = new QueryStringHelper();
            _queryString.Seperator = seperator;
            _queryString.Consume(rawString);
        }

        public string Function
        {
            get { return _queryString.GetValue("function"); }
        }
    }

    ///helper class for parsing the html javascript raw parameter
    /// javascript seperated by ';', key,value pairs are seperated by ':'
    ///eg "function:getClick;ClientX:1;ClientY:24;ScrollTop:23;ScrollLeft:46"
    public class HtmlScriptParameters : UrlParameters
    {
        public HtmlScriptParameters(string rawString)
            : base(rawString, ';')
        { }


        #region average key value pairs    
        public int ClientX
        {
            get
            {
                // Each read looks up and converts the value again; nothing is cached.
                return StringHelper.ConvertStringToInt(_queryString.GetValue("ClientX"));
            }
        }

        public int ClientY
        {
            get
            {
                return StringHelper.ConvertStringToInt(_queryString.GetValue("ClientY"));
            }
        }

        public int ScrollTop
        {
            get
            {
                return StringHelper.ConvertStringToInt(_queryString.GetValue("ScrollTop"));
            }
        }

        public int ScrollLeft
        {
            get
            {
                return StringHelper.ConvertStringToInt(_queryString.GetValue("ScrollLeft"));
            }
        }
        #endregion
    }

    ///helper class for parsing the html link javascript raw parameter
    ///
    ///eg "function:getClick;ClientX:1;ClientY:24;ScrollTop:23;ScrollLeft:46;href:universal;imgSrc:imageSrc"
    public class HtmlAnchorScriptParameters : HtmlScriptParameters
    {
        public HtmlAnchorScriptParameters(string raw) : base(raw) { }

        ///www.baidu.com
        public string AnchorLink
        {
            get { return _queryString.GetValue("href"); }
        }

        ///www.baidu.com/baidu.gif
        public string ImageLink
        {
            get { return _queryString.GetValue("imgSrc"); }
        }
    }
}
