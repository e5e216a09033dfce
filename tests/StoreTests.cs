/*
 * Exercises the file-backed stores and the helpers built on them. Each test deletes its files,
 * fills a store, flushes it, then opens a fresh store on the same name to check what was read back
 * from disk. The pair stores load their file in the constructor and write it on FlushToFile.
 * ScoreBoardData keeps static scores per enum value, FileHelper reads and writes plain text, and
 * LicenseHelper decides trial expiry from a use history kept in a pair store.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Torrerio.WindowsPhone.Common;
using Xunit;

namespace Torrerio.Tests
{
    public class StoreTests
    {
        public enum Level
        {
            Easy,
            Hard
        }

        [Fact]
        public void PairStoresRoundTripThroughTheirFiles()
        {
            // Stores read any existing file when constructed, so leftovers from an earlier run are
            // deleted first.
            Store.Delete("pairs", "names");
            using (var pairs = new LongStringPairSore("pairs"))
            {
                pairs[30] = "c;d";
                // A null value is written as empty and reads back as string.Empty, as the second
                // store shows.
                pairs[10] = null;
                pairs[20] = "é";
                pairs.DataToSave = LongStringPairSore.DataListSavedInFile.ListSortedByKey;
                pairs.FlushToFile();
            }
            using (var pairs = new LongStringPairSore("pairs"))
            {
                // The keys come back ascending even though they were set as 30, 10, 20.
                Assert.Equal(new long[] { 10, 20, 30 }, pairs.Keys);
                Assert.Equal(new[] { string.Empty, "é", "c;d" }, pairs.Values);
                // QueryValues returns the values whose keys fall between the bounds, so 15 to 25
                // picks only key 20.
                Assert.Equal(new[] { "é" }, pairs.QueryValues(15, 25));
            }
            // A file that fails to load (a key twice) is left as it is, even once the store is
            // collected.
            FileHelper.AppendTo("pairs", FileHelper.ReadFrom("pairs"));
            string doubled = FileHelper.ReadFrom("pairs");
            Assert.Throws<ArgumentException>(() => new LongStringPairSore("pairs"));
            // Forcing a collection and waiting for finalizers lets any finalizer of the half-built
            // store run before the file is compared.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Assert.Equal(doubled, FileHelper.ReadFrom("pairs"));

            using (var names = new StringStringPairSore("names"))
            {
                names["b"] = "1";
                names["a"] = "3";
                names["c"] = "2";
                // Sorting by value orders the keys by their values 1, 2, 3, which gives b, c, a;
                // LastValue is then the value of the last entry, "3".
                names.DataToSave = StringStringPairSore.DataListSavedInFile.ListSortedByValue;
                names.FlushToFile();
            }
            using (var names = new StringStringPairSore("names"))
            {
                Assert.Equal(new[] { "b", "c", "a" }, names.Keys);
                Assert.Equal("3", names.LastValue);
            }
        }

        [Fact]
        public void CappedSortedSavesKeepTheLowestKeys()
        {
            Store.Delete("capped");
            using (var capped = new LongStringPairSore("capped"))
            {
                // Keys are added from 15 down to 1, and "D2" pads each to two digits, so 5 becomes
                // "05".
                for (long i = 15; i > 0; i--)
                {
                    capped[i] = i.ToString("D2");
                }
                // With a cap of 10 the sorted save keeps keys 1 to 10 and drops 11 to 15, which
                // LastKey and the reloaded store both show.
                capped.SortedListSize = 10;
                capped.DataToSave = LongStringPairSore.DataListSavedInFile.ListSortedByKey;
                capped.FlushToFile();
                Assert.Equal(10, capped.LastKey);
                Assert.Equal("10", capped.LastValue);
            }
            using (var capped = new LongStringPairSore("capped"))
            {
                Assert.Equal(Enumerable.Range(1, 10).Select(i => (long)i), capped.Keys);
            }
        }

        [Fact]
        public void ScoreBoardKeepsOnlyNewHighs()
        {
            Store.Delete("WinnerList");
            ScoreBoardData<Level>.SetScoreIfNewHigh(Level.Easy, 42);
            // 40 is below the stored 42, so it does not replace it.
            ScoreBoardData<Level>.SetScoreIfNewHigh(Level.Easy, 40);
            ScoreBoardData<Level>.SetScoreIfNewHigh(Level.Hard, 7);
            Assert.Equal(42UL, ScoreBoardData<Level>.GetScore(Level.Easy));
            // A score equal to the stored one does not count as a new high.
            Assert.False(ScoreBoardData<Level>.IsNewHighScore(Level.Easy, 42));
            // The score text in the list is zero-padded to six digits.
            Assert.Equal("000042", ScoreBoardData<Level>.ScoreList.Single(item => item.Key == "Easy").Value);
            ScoreBoardData<Level>.FlushToFile();
            // A PersistedSortedList of the same enum type reads the flushed scores back.
            using (var saved = new PersistedSortedList<Level>())
            {
                Assert.Equal(new[] { 42UL, 7UL }, saved.Values);
            }
        }

        [Fact]
        public void FileHelperWritesAppendsAndReads()
        {
            Store.Delete("note.txt", "stream.txt", "missing.txt");
            FileHelper.WriteTo("note.txt", "one");
            FileHelper.AppendTo("note.txt", "two");
            Assert.Equal("onetwo", FileHelper.ReadFrom("note.txt"));
            // Copying from a missing file throws and leaves the destination unchanged.
            Assert.Throws<FileNotFoundException>(() => FileHelper.CopyFile("missing.txt", "note.txt"));
            Assert.Equal("onetwo", FileHelper.ReadFrom("note.txt"));

            // The bytes written from the stream read back as the same accented text.
            FileHelper.WriteTo("stream.txt", new MemoryStream(Encoding.UTF8.GetBytes("héllo wörld")), FileMode.Create);
            Assert.Equal("héllo wörld", FileHelper.ReadFrom("stream.txt"));

            // Both readers return null rather than throwing for a missing file.
            Assert.Null(FileHelper.ReadFrom("missing.txt"));
            Assert.Null(FileHelper.ReadFromNE("missing.txt"));
            Assert.False(FileHelper.Exists("missing.txt"));
        }

        [Fact]
        public void TrialExpiresByAgeOrByCount()
        {
            Store.Delete("AppUseHistoryold", "AppUseHistorynew");
            // The history store is named "AppUseHistory" plus the id later given to LicenseHelper;
            // its key is the ticks of a first use 15 days ago, older than the 14-day span.
            using (var history = new LongStringPairSore("AppUseHistoryold"))
            {
                history[DateTime.Now.AddDays(-15).Ticks] = "First";
                history.FlushToFile();
            }
            Assert.True(new LicenseHelper("old", TimeSpan.FromDays(14)).IsExpired);

            // With no history yet, the helper is not expired and a first use gets recorded.
            Assert.False(new LicenseHelper("new", TimeSpan.FromDays(14)).IsExpired);
            // The first use was written to its file, so a later start still counts it.
            Assert.Equal(1, new UseHistory("new").Count);
            new UseHistory("new").AddOneUse();
            // One extra use leaves the count limit of 2 unexpired, and a further one expires it.
            Assert.False(new LicenseHelper("new", 2).IsExpired);
            new UseHistory("new").AddOneUse();
            Assert.True(new LicenseHelper("new", 2).IsExpired);
            // A null id with a zero limit reports not expired.
            Assert.False(new LicenseHelper(null, 0).IsExpired);
        }
    }
}
