/*
 * Checks that QuickList saves favourite days with their notes and that a new list reads them back,
 * keyed by date ticks.
 */
using System;
using System.Linq;
using Torrerio.WindowsPhone.SimpleCalendar;
using Xunit;

namespace Torrerio.Tests
{
    public class FavouriteDaysTests
    {
        [Fact]
        public void FavouriteDaysAreSavedAndReadBackInDayOrder()
        {
            // Removes that store file first so an earlier run leaves nothing behind.
            Store.Delete("29117F5B");
            var day1 = new DateTime(2026, 5, 5, 14, 30, 0);
            var day2 = new DateTime(2026, 3, 1);
            var day3 = new DateTime(2026, 7, 9);
            using (var list = new QuickList())
            {
                list.AddDay(day1, "birthday");
                list.AddDay(day2, "trip");
                list.AddDay(day3, null);
                list.FlushToFile();
            }

            using (var list = new QuickList())
            {
                // Keys keep only the date part, dropping day1's 14:30, and come back in day order:
                // March, May, July.
                Assert.Equal(new[] { day2.Ticks, day1.Date.Ticks, day3.Ticks }, list.SortedListByKey.Select(pair => pair.Key));
                Assert.Equal("birthday", list.GetNote(day1.Date));
                Assert.Equal("trip", list.GetNote(day2));
                // A null note reads back as empty, while a removed or never added day gives null.
                Assert.Equal(string.Empty, list.GetNote(day3));
                list.RemoveDay(day2);
                Assert.Null(list.GetNote(day2));
                Assert.Null(list.GetNote(new DateTime(2026, 1, 1)));
            }
        }
    }
}
