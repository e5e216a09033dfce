/*
 * Day-and-note pairs kept sorted by key, stored under a fixed prefix followed by the constructor's
 * index.
 */
using System.IO.IsolatedStorage;
using Torrerio.WindowsPhone.Common;

namespace Torrerio.WindowsPhone.SimpleCalendar
{
    public class NoteList : LongStringPairSore
    {
        const string m_filePrefix = "19117F5B";

        public NoteList(long index) : base(m_filePrefix+index.ToString())
        {
            base.DataToSave = DataListSavedInFile.ListSortedByKey; // day, note
        }
    }
}
