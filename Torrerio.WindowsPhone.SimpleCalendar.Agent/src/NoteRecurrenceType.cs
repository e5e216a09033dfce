/*
 * Lists the recurrence kinds a note can take, from none through yearly, with end-of-month kept
 * separate from monthly.
 */
using System.Windows;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;

namespace Torrerio.WindowsPhone.SimpleCalendar
{
    public enum NoteRecurrenceType
    {
        None,
        Daily,
        Weekly,
        Monthly,
        EndOfMonth,
        Yearly
    }
}
