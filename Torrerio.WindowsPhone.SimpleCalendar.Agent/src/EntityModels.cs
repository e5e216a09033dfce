/*
 * Maps notes to a LINQ to SQL table in an isolated-storage database and ties each note to a system
 * reminder. Every NoteEntity setter goes through SetProperty, which raises PropertyChanging before
 * the write and PropertyChanged after it; LINQ to SQL change tracking uses these events. Consume
 * copies another note's fields and then calls AdjustEndDate and AdjustReminder in that order.
 * AdjustEndDate derives the end date from the recurrence type. AdjustReminder then schedules or
 * removes a reminder named by the note's ID. NoteEntityDataContext opens the database, saves
 * changes with conflict handling and looks notes up by ID.
 */
namespace Torrerio.WindowsPhone.SimpleCalendar
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;
    using System.Linq;
    using System.Windows;
    using Microsoft.Phone.Scheduler;

    public abstract class L2sTableBase : INotifyPropertyChanged, INotifyPropertyChanging
    {
        /// <summary>
        /// Events fire on every call, even when the new value equals the old one.
        /// </summary>
        protected void SetProperty<T>(string name, ref T property, T value)
        {
            NotifyPropertyChanging(name);
            property = value;
            NotifyPropertyChanged(name);
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region INotifyPropertyChanging Members

        public event PropertyChangingEventHandler PropertyChanging;

        private void NotifyPropertyChanging(string propertyName)
        {
            if (this.PropertyChanging != null)
            {
                this.PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
            }
        }

        #endregion
    }

    [Table(Name = "NoteTable")]
    public class NoteEntity : L2sTableBase
    {
        #region Private Members

        private Guid _id;
        private string _subject;
        private DateTime _startDate;
        private DateTime _endDate;
        private bool _complete;
        private NoteRecurrenceType _recurrenceType;
        private DateTime _reminderTime;
        private bool _isReminderSet;
        private string _content;
        private string _extraInfo;

        /// <summary>
        /// Used as the end date of recurring notes and, through EndDate, as their reminder's
        /// expiration.
        /// </summary>
        private static readonly DateTime c_maxDateTime = new DateTime(2100, 1, 1);

        #endregion

        public NoteEntity()
            : this(string.Empty)
        {
        }

        public NoteEntity(string content)
            : this(content, DateTime.Now)
        {
        }

        /// <summary>
        /// The default end is one second short of 24 hours after the start, so a start of 09:30
        /// gives an end of 09:29:59 the next day. The recurrence type keeps its default value and
        /// no reminder is scheduled here.
        /// </summary>
        public NoteEntity(string subject, DateTime time)
        {
            _id = Guid.NewGuid();
            _subject = subject;
            _startDate = time;
            _endDate = _startDate + TimeSpan.FromDays(1) - TimeSpan.FromSeconds(1);
            _complete = false;
            _content = string.Empty;
            _extraInfo = string.Empty;
        }

        /// <summary>
        /// The ID is copied directly, so the copy maps to the same row and the same reminder name.
        /// All other fields go through Consume, which may schedule or cancel that reminder.
        /// </summary>
        public NoteEntity(NoteEntity note)
        {
            _id = note._id;

            Consume(note);
        }

        /// <summary>
        /// AdjustEndDate must run before AdjustReminder, because SetReminder reads EndDate for its
        /// check and for the expiration. The copied EndDate is always overwritten. The Subject
        /// setter calls Trim, so a null subject throws here.
        /// </summary>
        public void Consume(NoteEntity note)
        {
            Subject = note.Subject;
            StartDate = note.StartDate;
            EndDate = note.EndDate;
            Complete = note.Complete;
            Content = note.Content;
            ExtraInfo = note.ExtraInfo;

            ReminderTime = note.ReminderTime;
            IsReminderSet = note.IsReminderSet;
            RecurrenceType = note.RecurrenceType;

            AdjustEndDate();
            AdjustReminder();
        }

        /// <summary>
        /// Any reminder already registered under this note's ID is removed first, so at most one
        /// exists per note. The begin time takes the day from StartDate and the clock time from
        /// ReminderTime, so a reminder time of 08:15 gives 08:15 on the start day.
        /// </summary>
        bool SetReminder()
        {
            bool ret = false;
            try
            {
                if (ScheduledActionService.Find(this.ID.ToString()) != null)
                {
                    ScheduledActionService.Remove(this.ID.ToString());
                }

                DateTime time = new DateTime(
                    StartDate.Year,
                    StartDate.Month,
                    StartDate.Day,
                    ReminderTime.Hour,
                    ReminderTime.Minute,
                    ReminderTime.Second);

                // A one-off note whose reminder time has already passed is not scheduled and the
                // method returns false. The same happens for any note whose end date has passed. A
                // recurring note is scheduled even if today's time has passed.
                if ((time > DateTime.Now ||
                    RecurrenceType != NoteRecurrenceType.None)
                    && EndDate > DateTime.Now)
                {
                    var reminder = new Reminder(ID.ToString())
                        {
                            BeginTime = time,
                            ExpirationTime = EndDate,
                            Content = Subject,
                            Title = time.ToShortTimeString(),
                            RecurrenceType = (RecurrenceInterval)this.RecurrenceType,
                            NavigationUri = new Uri(
                                string.Format("/MainPage.xaml?{0}={1}&{2}={3}",
                                AgentConstentValues.NavigationUrl.FunctionKey,
                                AgentConstentValues.NavigationUrl.NavigateToDaysNoteFunction,
                                AgentConstentValues.NavigationUrl.Parameter1Key,
                                ID.ToString()), UriKind.Relative)
                        };

                    ScheduledActionService.Add(reminder);
                    ret = true;
                }
            }
            catch (Exception ex)
            {
                // The error is shown to the user and false is returned, so AdjustReminder clears
                // IsReminderSet.
                MessageBox.Show(ex.Message, "Can' complete the request", MessageBoxButton.OK);
            }
            return ret;
        }

        /// <summary>
        /// Failures from the scheduler are swallowed, so calling this for a note with no reminder
        /// is harmless.
        /// </summary>
        public void CancelReminder()
        {
            try
            {
                if (ScheduledActionService.Find(this.ID.ToString()) != null)
                {
                    ScheduledActionService.Remove(this.ID.ToString());
                }
            }
            catch
            {
            }
        }

        public void AdjustEndDate()
        {
            if (RecurrenceType == NoteRecurrenceType.None)
            {
                this.EndDate = this.StartDate + TimeSpan.FromDays(1) - TimeSpan.FromSeconds(1);
            }
            else
            {
                this.EndDate = c_maxDateTime;
            }
        }

        public void AdjustReminder()
        {
            // Writes the backing field directly, so no property-change events fire for this
            // update.
            if (_isReminderSet)
            {
                _isReminderSet = SetReminder();
            }
            else
            {
                CancelReminder();
                _isReminderSet = false;
            }
        }

        [Column(IsPrimaryKey = true, Storage = "_id")]
        public Guid ID
        {
            get { return _id; }
            set { SetProperty("ID", ref _id, value); }
        }

        [Column(Storage = "_subject")]
        public string Subject
        {
            get { return _subject; }
            // Leading and trailing spaces are dropped before storage, and a null value throws.
            set { SetProperty("Subject", ref _subject, value.Trim()); }
        }

        [Column(Storage = "_startDate")]
        public DateTime StartDate
        {
            get { return _startDate; }
            set { SetProperty("StartDate", ref _startDate, value); }
        }

        [Column(Storage = "_endDate")]
        public DateTime EndDate
        {
            get { return _endDate; }
            set { SetProperty("EndDate", ref _endDate, value); }
        }

        [Column(Storage = "_complete")]
        public bool Complete
        {
            get { return _complete; }
            set { SetProperty("Complete", ref _complete, value); }
        }

        [Column(Storage = "_recurrenceType")]
        public NoteRecurrenceType RecurrenceType
        {
            get { return _recurrenceType; }
            set { SetProperty("RecurrenceType", ref _recurrenceType, value); }
        }

        [Column(Storage = "_reminderTime")]
        public DateTime ReminderTime
        {
            get { return _reminderTime; }
            set { SetProperty("ReminderTime", ref _reminderTime, value); }
        }

        [Column(Storage = "_isReminderSet")]
        public bool IsReminderSet
        {
            get { return _isReminderSet; }
            set { SetProperty("IsReminderSet", ref _isReminderSet, value); }
        }

        [Column(Storage = "_content")]
        public string Content
        {
            get { return _content; }
            set { SetProperty("Content", ref _content, value); }
        }

        [Column(Storage = "_extraInfo")]
        public string ExtraInfo
        {
            get { return _extraInfo; }
            set { SetProperty("ExtraInfo", ref _extraInfo, value); }
        }

    }

    public class NoteEntityDataContext : DataContext
    {
        /// <summary>
        /// Points LINQ to SQL at a database file in the app's isolated storage.
        /// </summary>
        private const string c_dbConnectionString = "Data Source=isostore:/NoteTable.sdf";

        public NoteEntityDataContext()
            : base(c_dbConnectionString)
        {
        }

        /// <summary>
        /// LINQ to SQL populates this public Table field when the context is created.
        /// </summary>
        public Table<NoteEntity> NoteEntitys;

        /// <summary>
        /// When SubmitChanges reports a conflict, every conflict is resolved by keeping the
        /// in-memory values, and the save is retried once. An exception from that retry is not
        /// caught by the sibling catch and reaches the caller. Any other failure is shown in a
        /// message box and swallowed.
        /// </summary>
        public void TrySubmitChange()
        {
            try
            {
                this.SubmitChanges();
            }
            catch (ChangeConflictException)
            {
                if (this.ChangeConflicts != null && this.ChangeConflicts.Count > 0)
                {
                    foreach (var confilict in this.ChangeConflicts)
                    {
                        //This change wins
                        confilict.Resolve(RefreshMode.KeepCurrentValues, true);
                    }

                    this.SubmitChanges();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Opps, we can't complete the request.", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Returns a deferred query, which runs only when enumerated. Since ID is the primary key,
        /// it yields at most one note, or none for an unknown ID.
        /// </summary>
        public IQueryable<NoteEntity> QueryById(Guid id)
        {
            return NoteEntitys
                .Cast<NoteEntity>()
                .Where(note => note.ID == id);
        }
    }
}
