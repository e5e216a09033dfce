/*
 * Runs the calendar's periodic agent and secondary-tile helper against notes saved in
 * DateNoteLists, then inspects the tile data they produce. The constructor deletes the note
 * database and stored tile links, so each test starts with no notes. Save inserts a note by its
 * ID, and RunAgent launches the agent with the app's periodic task name and returns whether the
 * launch succeeded.
 */
using System;
using System.Linq;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using Torrerio.WindowsPhone.Common;
using Torrerio.WindowsPhone.SimpleCalendar;
using Xunit;

namespace Torrerio.Tests
{
    public class TileTests
    {
        public TileTests()
        {
            // xUnit builds a new instance for each test, so this cleanup runs before every one.
            Store.Delete("NoteTable.sdf", "SimpleCalendar_LiveTileUrl", "SimpleCalendar_BackTileUrl");
        }

        private static NoteEntity Save(DateNoteLists lists, string subject, DateTime day, bool complete)
        {
            var note = new NoteEntity(subject) { StartDate = day, Complete = complete };
            lists.InsertOrUpdate(note.ID, note);
            return note;
        }

        private static bool RunAgent()
        {
            return ScheduledActionService.LaunchAgent(new ScheduledAgent(), new PeriodicTask(ConstentValues.App.PeriodicTaskName));
        }

        [Fact]
        public void AgentShowsTodaysOpenNotesOnThePrimaryTile()
        {
            var lists = new DateNoteLists();
            var first = Save(lists, "dentist", DateTime.Today, false);
            var second = Save(lists, "call bank", DateTime.Today, false);
            Save(lists, "done", DateTime.Today, true);

            Assert.True(RunAgent());
            var tile = ShellTile.ActiveTiles.First().Data;
            // Only the two open notes for today are counted; the completed one is left out.
            Assert.Equal(2, tile.Count);
            // Subjects are passed as p1 and p2 in the order saved, with spaces percent-encoded.
            Assert.EndsWith("BuildNoteListImage&p1=dentist&p2=call%20bank", tile.BackBackgroundImage.OriginalString);
            Assert.EndsWith("GetSimpleCalendarImage&clientId=" + SettingHelper.ClientId, tile.BackgroundImage.OriginalString);

            // Unchanged links leave the primary tile alone.
            Assert.DoesNotContain("[tile] / ", Store.Printed(() => RunAgent()));

            lists.Complete(first.ID, true);
            RunAgent();
            // Each completed note lowers the count, and at zero the back image link is cleared.
            Assert.Equal(1, ShellTile.ActiveTiles.First().Data.Count);

            lists.Complete(second.ID, true);
            RunAgent();
            Assert.Equal(0, ShellTile.ActiveTiles.First().Data.Count);
            Assert.Equal(string.Empty, ShellTile.ActiveTiles.First().Data.BackBackgroundImage.OriginalString);
        }

        [Fact]
        public void PinnedDayTileIsCreatedOnceAndRefreshed()
        {
            var day = new DateTime(2026, 2, 14);
            var link = "/DayNotes.xaml?function=gotoDayNotes&dateTime=" + day.ToShortDateString();
            var lists = new DateNoteLists();
            var note = Save(lists, "flowers", day, false);

            ShellTileHelper.CreateSecondaryTile(day, "DayNotes.xaml");
            // A second call for the same day adds no tile, since Single would throw on a
            // duplicate.
            ShellTileHelper.CreateSecondaryTile(day, "DayNotes.xaml");
            var tile = ShellTile.ActiveTiles.Single(x => x.NavigationUri.ToString() == link);
            Assert.Equal(1, tile.Data.Count);
            // Slashes in the date are percent-encoded in the image link.
            Assert.EndsWith("GetSimpleCalendarImage&dateTime=02%2F14%2F2026", tile.Data.BackgroundImage.OriginalString);

            lists.Complete(note.ID, true);
            // UpdateSecondaryTiles recounts open notes for the pinned day, and the tile obtained
            // earlier reflects the new count.
            ShellTileHelper.UpdateSecondaryTiles();
            Assert.Equal(0, tile.Data.Count);

            DateTime parsed;
            // The date in the tile link parses back to the day the tile was pinned for.
            Assert.True(ShellTileHelper.TryParseDayNotesPageXamlUrl(link, out parsed));
            Assert.Equal(day, parsed);
        }
    }
}
