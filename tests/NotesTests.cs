/*
 * Checks that DateNoteLists saves notes so later instances read them, filters them by day and
 * recurrence, schedules reminders and packs subjects into a URL. The constructor deletes the notes
 * table file, and xUnit builds a new instance for each test, so every test starts empty.
 */
using System;
using System.Linq;
using Microsoft.Phone.Scheduler;
using Torrerio.WindowsPhone.SimpleCalendar;
using Xunit;

namespace Torrerio.Tests
{
    public class NotesTests
    {
        /// <summary>
        /// The 31st of January, so the monthly and end-of-month cases meet months with fewer days.
        /// </summary>
        private static readonly DateTime c_day = new DateTime(2026, 1, 31);

        public NotesTests()
        {
            Store.Delete("NoteTable.sdf");
        }

        /// <summary>
        /// Saves a new note as the day-notes page does.
        /// </summary>
        private static NoteEntity Save(DateNoteLists lists, string subject, DateTime start, NoteRecurrenceType recurrence)
        {
            var note = new NoteEntity(subject) { StartDate = start, RecurrenceType = recurrence };
            lists.InsertOrUpdate(note.ID, note);
            return note;
        }

        private static string[] Subjects(System.Collections.Generic.IEnumerable<NoteEntity> notes)
        {
            return notes.Select(note => note.Subject).ToArray();
        }

        [Fact]
        public void NotesOfADayAreAddedEditedCompletedAndRemoved()
        {
            // Each note is saved through its own instance, and the fresh instance below finds
            // both, so saving goes through the store.
            var first = Save(new DateNoteLists(), "dentist", c_day.AddHours(9), NoteRecurrenceType.None);
            var second = Save(new DateNoteLists(), "call bank", c_day.AddHours(8), NoteRecurrenceType.None);

            var lists = new DateNoteLists();
            // A day's notes come back in start-time order, 8:00 before 9:00.
            Assert.Equal(new[] { "call bank", "dentist" }, Subjects(lists.GetForCurrentDay(c_day)));
            Assert.Empty(lists.GetForCurrentDay(c_day.AddDays(1)));

            // Inserting under an existing ID replaces that note, and the subject is stored
            // trimmed.
            lists.InsertOrUpdate(first.ID, new NoteEntity(" dentist at 10 ") { StartDate = c_day.AddHours(9), Content = "bring the card" });
            lists.Complete(second.ID, true);
            Assert.Equal(new[] { "dentist at 10" }, Subjects(new DateNoteLists().GetNotCompleteForCurrentDay(c_day)));
            Assert.Equal("bring the card", new DateNoteLists()[first.ID].Content);

            lists.Remove(first.ID);
            var reread = new DateNoteLists();
            Assert.Equal(new[] { "call bank" }, Subjects(reread.GetForCurrentDay(c_day)));
            Assert.True(reread[second.ID].Complete);
            Assert.Null(reread[first.ID]);
        }

        [Fact]
        public void EachRecurrenceFallsOnItsDaysOnly()
        {
            var lists = new DateNoteLists();
            // Each type gets a day it must match and one it must miss. Daily runs from the start
            // onward. Weekly repeats every 7 days, so day 14 matches and day 13 misses. Monthly
            // skips February, which has no 31st. End of month takes 28 February 2026 but not 30
            // March. Yearly lands on 31 January 2027.
            var cases = new[]
            {
                new { Type = NoteRecurrenceType.None, Match = c_day, Miss = c_day.AddDays(7) },
                new { Type = NoteRecurrenceType.Daily, Match = c_day.AddDays(5), Miss = c_day.AddDays(-1) },
                new { Type = NoteRecurrenceType.Weekly, Match = c_day.AddDays(14), Miss = c_day.AddDays(13) },
                new { Type = NoteRecurrenceType.Monthly, Match = new DateTime(2026, 3, 31), Miss = new DateTime(2026, 2, 28) },
                new { Type = NoteRecurrenceType.EndOfMonth, Match = new DateTime(2026, 2, 28), Miss = new DateTime(2026, 3, 30) },
                new { Type = NoteRecurrenceType.Yearly, Match = new DateTime(2027, 1, 31), Miss = new DateTime(2026, 12, 31) },
            };
            foreach (var item in cases)
            {
                // All notes share one instance, so earlier cases stay stored; looking for the note
                // itself keeps the cases apart.
                var note = Save(lists, item.Type.ToString(), c_day, item.Type);
                Assert.Contains(note, lists.GetForCurrentDay(item.Match));
                Assert.DoesNotContain(note, lists.GetForCurrentDay(item.Miss));
            }
        }

        [Fact]
        public void RemindersAreScheduledForFutureTimesAndCancelledOnRemove()
        {
            var lists = new DateNoteLists();
            // The reminder's date comes from StartDate and its time of day from ReminderTime,
            // giving tomorrow at 9:00.
            var future = new NoteEntity("meeting") { StartDate = DateTime.Today.AddDays(1), ReminderTime = DateTime.Today.AddHours(9), IsReminderSet = true };
            lists.InsertOrUpdate(future.ID, future);
            var reminder = (Reminder)ScheduledActionService.Find(future.ID.ToString());
            Assert.Equal("/MainPage.xaml?function=gotoDayNotes&p1=" + future.ID, reminder.NavigationUri.ToString());
            Assert.Equal(DateTime.Today.AddDays(1).AddHours(9), reminder.BeginTime);
            Assert.True(lists[future.ID].IsReminderSet);

            var past = new NoteEntity("gone") { StartDate = DateTime.Today.AddDays(-1), IsReminderSet = true };
            lists.InsertOrUpdate(past.ID, past);
            // A start day already in the past clears IsReminderSet and schedules nothing.
            Assert.False(lists[past.ID].IsReminderSet);
            Assert.Null(ScheduledActionService.Find(past.ID.ToString()));

            lists.Remove(future.ID);
            Assert.Null(ScheduledActionService.Find(future.ID.ToString()));
        }

        [Fact]
        public void UrlParametersAreEscapedAndCut()
        {
            var notes = new[] { new NoteEntity("a b&c"), new NoteEntity("abcdefghijklmnopqrstuvwxyz") };
            // Parameters are numbered from p1 and joined with &. The space and & in the subject
            // are escaped, and the long subject is cut to its first 16 letters.
            Assert.Equal("p1=a%20b%26c&p2=abcdefghijklmnop", DateNoteLists.GenerateUrlParameterString(notes));
        }
    }
}
