/*
 * Stores one note per calendar day, keyed by the ticks of that day at midnight, in a store sorted
 * by key.
 */
using System;
using System.IO.IsolatedStorage;
using Torrerio.WindowsPhone.Common;

namespace Torrerio.WindowsPhone.SimpleCalendar
{
    public class QuickList : LongStringPairSore
    {
        const string m_filePrefix = "29117F5B";

        public QuickList() : base(m_filePrefix) 
        {
            base.DataToSave = DataListSavedInFile.ListSortedByKey; // day, note
        }

        long GetTick(DateTime day)
        {
            // Drops the time of day, so 3 May 08:00 and 3 May 14:30 map to the same key.
            return new DateTime(day.Year, day.Month,day.Day).Ticks;
        }

        public void AddDay(DateTime day, string note)
        {
            // A null note is stored as an empty string, so null from GetNote always means the day
            // has no entry.
            base[GetTick(day)] = (note == null) ? string.Empty : note;
        }

        public void RemoveDay(DateTime day)
        {
            base.TryRemove(GetTick(day));
        }

        public string GetNote(DateTime day)
        {
            long tick = GetTick(day);
            // Returns null instead of reading a missing key.
            if(!base.ContainsKey(tick))
            {
                return null;
            }
            
            return base[tick];
        }
    }
}
