namespace Torrerio.WindowsPhone.SimpleCalendar
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Torrerio.WindowsPhone.Common;

    /// <summary>
    /// The notes of every day, over one long-lived data context; used by the app's pages and by
    /// the tiles, so also in the background agent. Each change is submitted at once.
    /// </summary>
    public class DateNoteLists
    {
        private readonly NoteEntityDataContext m_db;

        public DateNoteLists()
        {
            m_db = new NoteEntityDataContext();
            if (!m_db.DatabaseExists())
            {
                m_db.CreateDatabase();
            }
        }

        /// <summary>
        /// The stored note with this id, or null. Edits made through it are saved by the next
        /// change.
        /// </summary>
        public NoteEntity this[Guid id]
        {
            get { return m_db.QueryById(id).FirstOrDefault(); }
        }

        /// <summary>
        /// The notes that fall on the day, ordered by start time.
        /// </summary>
        public IEnumerable<NoteEntity> GetForCurrentDay(DateTime day)
        {
            return m_db.NoteEntitys
                .AsEnumerable()
                .Where(note => FallsOn(note, day.Date))
                .OrderBy(note => note.StartDate.TimeOfDay)
                .ToList();
        }

        public IEnumerable<NoteEntity> GetNotCompleteForCurrentDay(DateTime day)
        {
            return GetForCurrentDay(day).Where(note => !note.Complete).ToList();
        }

        public void Remove(Guid id)
        {
            NoteEntity note = this[id];
            if (note != null)
            {
                note.CancelReminder();
                m_db.NoteEntitys.DeleteOnSubmit(note);
                m_db.TrySubmitChange();
            }
        }

        public void Complete(Guid id, bool done)
        {
            NoteEntity note = this[id];
            if (note != null)
            {
                note.Complete = done;
                m_db.TrySubmitChange();
            }
        }

        /// <summary>
        /// An existing note with this id takes the new values; otherwise the note is stored under
        /// this id.
        /// </summary>
        public void InsertOrUpdate(Guid id, NoteEntity note)
        {
            NoteEntity existing = this[id];
            if (existing != null)
            {
                existing.Consume(note);
            }
            else
            {
                note.ID = id;
                note.AdjustEndDate();
                note.AdjustReminder();
                m_db.NoteEntitys.InsertOnSubmit(note);
            }
            m_db.TrySubmitChange();
        }

        /// <summary>
        /// The query fragment for the tile's note-list picture: "p1=first&amp;p2=second", each
        /// subject cut to the parameter length and escaped.
        /// </summary>
        public static string GenerateUrlParameterString(IEnumerable<NoteEntity> notes)
        {
            return string.Join("&", notes.Select((note, i) => string.Format("p{0}={1}",
                i + 1,
                Uri.EscapeDataString(StringHelper.SafeRemove(note.Subject, AgentConstentValues.WebServiceUrl.MaxParameterLength)))));
        }

        private static bool FallsOn(NoteEntity note, DateTime day)
        {
            DateTime start = note.StartDate.Date;
            if (note.RecurrenceType == NoteRecurrenceType.None)
            {
                return start == day;
            }
            if (day < start || day > note.EndDate.Date)
            {
                return false;
            }
            switch (note.RecurrenceType)
            {
                case NoteRecurrenceType.Weekly:
                    return day.DayOfWeek == start.DayOfWeek;
                case NoteRecurrenceType.Monthly:
                    return day.Day == start.Day;
                case NoteRecurrenceType.EndOfMonth:
                    return day.Day == DateTime.DaysInMonth(day.Year, day.Month);
                case NoteRecurrenceType.Yearly:
                    return day.Month == start.Month && day.Day == start.Day;
                default:
                    return true;
            }
        }
    }
}
