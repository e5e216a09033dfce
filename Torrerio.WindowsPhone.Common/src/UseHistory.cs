/*
 * Keeps a persistent log of app uses in a LongStringPairSore file named "AppUseHistory" plus the
 * app id. Each use is keyed by its DateTime.Now ticks and saved sorted by key. LicenseHelper reads
 * Count and FirstToToday to decide whether a trial has expired.
 */
using System;

namespace Torrerio.WindowsPhone.Common
{
    public class UseHistory
    {
        const string m_filePrefix = "AppUseHistory";
        LongStringPairSore m_useHistoryList; 

        public UseHistory(string appId)
        {
            m_useHistoryList = new LongStringPairSore(m_filePrefix + appId);
            m_useHistoryList.DataToSave = DataPairStore<long, string>.DataListSavedInFile.ListSortedByKey;

            // A brand-new history gets a "First" entry at once, so Count is at least 1 after
            // construction and FirstUseDate marks the first run.
            if (m_useHistoryList.Count == 0)
            {
                AddOneUse("First");
            }
        }

        public void AddOneUse()
        {
            AddOneUse(string.Empty);
        }

        public void AddOneUse(string note)
        {
            // Entries are keyed by DateTime.Now ticks. Two uses within the same tick overwrite
            // each other instead of adding. The history is written to its file at once.
            m_useHistoryList[DateTime.Now.Ticks] = note;
            m_useHistoryList.FlushToFile();
        }

        public int Count
        {
            get
            {
                return m_useHistoryList.Count;
            }
        }

        public string FirstUseNote
        {
            get
            {
                if (Count <= 0)
                {
                    return null;
                }
                // The note is looked up under the key the store reports as FirstKey.
                return m_useHistoryList[m_useHistoryList.FirstKey];
            }
        }

        public DateTime FirstUseDate
        {
            get
            {
                if (Count <= 0)
                {
                    // With no entries, the first use counts as now, so FirstToToday is close to
                    // zero and a time-based trial reads as just started.
                    return DateTime.Now;
                }

                // The key is a tick count, so it converts straight back to the DateTime it was
                // recorded at.
                return new DateTime(m_useHistoryList.FirstKey);
            }
        }

        public TimeSpan FirstToToday
        {
            get
            {
                return DateTime.Now - FirstUseDate;
            }
        }
    }
}
