/*
 * Pushes fresh content to the app's Start-screen tiles. The first active tile is the app's own
 * tile, and the later ones are each pinned to a day. For a given date, each update counts the
 * notes not yet complete, builds a front image link and a back image link that carries those notes
 * as query values, and sends both in a StandardTileData. All three public methods first try a
 * shared named mutex without waiting and do nothing if it is held, so overlapping calls are
 * dropped rather than queued. Only the primary tile keeps the last links it pushed, and it skips
 * the update when nothing changed unless forced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Shell;
using Torrerio.WindowsPhone.Common;
using System.Threading;

namespace Torrerio.WindowsPhone.SimpleCalendar
{
    public class ShellTileHelper
    {
        public static void UpdatePrimaryTile(bool bForcely)
        {
            System.Threading.Mutex mutex = new System.Threading.Mutex(false, "SimpleCalendar_TileUpdate_Mutex");
            // WaitOne(0) only tests the mutex and returns at once, so a refresh that finds another
            // update in progress is lost, not delayed. ReleaseMutex in the finally runs only on
            // this acquired path.
            if (mutex.WaitOne(0))
            {
                try
                {
                    // The first entry of ActiveTiles is the application's primary tile, which is
                    // why the secondary-tile loop below skips index 0.
                    ShellTile tile = ShellTile.ActiveTiles.First();
                    if (tile != null)
                    {
                        DateNoteLists noteLists = new DateNoteLists();
                        IEnumerable<NoteEntity> notCompleteNotes = noteLists.GetNotCompleteForCurrentDay(DateTime.Now.Date);
                        // These are the links written after the last successful push, used below
                        // to decide whether the tile needs touching at all.
                        string raw_live = FileHelper.ReadFromNE("SimpleCalendar_LiveTileUrl");
                        string raw_back = FileHelper.ReadFromNE("SimpleCalendar_BackTileUrl");
                        // With no open notes this is empty, so the tile's back picture is cleared
                        // with an empty link (null would leave the old picture).
                        string back = notCompleteNotes.Count() > 0 ? BuildBackBackgroundImageUrl(DateNoteLists.GenerateUrlParameterString(notCompleteNotes)) : string.Empty;
                        // This front link depends only on the client id, not on the date, so the
                        // service behind it is expected to draw the current day itself.
                        string live = string.Format("http://calendar-images.example/services/phoneclientservice/GenerateDateImage.aspx?function=GetSimpleCalendarImage&clientId={0}", SettingHelper.ClientId);
                        // Compares each new link with the one stored under its name.
                        if (bForcely || back != raw_back || live != raw_live)
                        {
                            StandardTileData data = new StandardTileData
                            {
                                Title = string.Empty,
                                BackgroundImage = string.IsNullOrEmpty(live) ? null : new Uri(live, UriKind.Absolute),
                                Count = notCompleteNotes.Count(),
                                BackTitle = string.Empty,
                                BackBackgroundImage = string.IsNullOrEmpty(back) ? new Uri(string.Empty, UriKind.Relative) : new Uri(back, UriKind.Absolute),
                                BackContent = string.Empty,
                            };
                            // Both links are stored only after Update returns, so if Update
                            // throws, the old links stay and the next call tries again.
                            tile.Update(data);
                            FileHelper.WriteToNE("SimpleCalendar_LiveTileUrl", live);
                            FileHelper.WriteToNE("SimpleCalendar_BackTileUrl", back);
                        }
                    }
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        public static void UpdateSecondaryTiles()
        {
            System.Threading.Mutex mutex = new System.Threading.Mutex(false, "SimpleCalendar_TileUpdate_Mutex");
            if (mutex.WaitOne(0))
            {
                try
                {
                    // i++ == 0 is true only on the first pass, so the primary tile is left to
                    // UpdatePrimaryTile.
                    int i = 0;
                    foreach (ShellTile tile in ShellTile.ActiveTiles)
                    {
                        if (i++ == 0)
                        {
                            continue;
                        }
                        if (tile != null && tile.NavigationUri != null)
                        {
                            DateTime targetDateTime;
                            // Tiles whose link has no parseable dateTime value are left as they
                            // are.
                            if (TryParseDayNotesPageXamlUrl(tile.NavigationUri.ToString(), out targetDateTime))
                            {
                                DateNoteLists noteLists = new DateNoteLists();
                                IEnumerable<NoteEntity> notCompleteNotes = noteLists.GetNotCompleteForCurrentDay(targetDateTime);
                                string back = notCompleteNotes.Count() > 0 ? BuildBackBackgroundImageUrl(DateNoteLists.GenerateUrlParameterString(notCompleteNotes)) : string.Empty;
                                string live = AgentConstentValues.WebServiceUrl.GetLiveTileUriString(targetDateTime);

                                // Unlike the primary tile, no links are cached here, so every
                                // dated tile is re-sent on every call.
                                StandardTileData data = new StandardTileData
                                {
                                    Title = string.Empty,
                                    BackgroundImage = string.IsNullOrEmpty(live) ? null : new Uri(live, UriKind.Absolute),
                                    Count = notCompleteNotes.Count(),
                                    BackTitle = string.Empty,
                                    BackBackgroundImage = string.IsNullOrEmpty(back) ? new Uri(string.Empty, UriKind.Relative) : new Uri(back, UriKind.Absolute),
                                    BackContent = string.Empty,
                                };
                                tile.Update(data);
                            }
                        }
                    }
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        public static void CreateSecondaryTile(DateTime dateTime, string pageName)
        {
            System.Threading.Mutex mutex = new System.Threading.Mutex(false, "SimpleCalendar_TileUpdate_Mutex");
            if (mutex.WaitOne(0))
            {
                try
                {
                    string live = AgentConstentValues.WebServiceUrl.GetLiveTileUriString(dateTime);
                    string navigationUrl = BuildDayNotesPageXamlUrl(pageName, dateTime);
                    // Tiles are matched by their exact navigation string, so the same page and
                    // date, built by BuildDayNotesPageXamlUrl, find the tile pinned earlier
                    // instead of creating a duplicate.
                    ShellTile tile = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString() == navigationUrl);
                    DateNoteLists noteLists = new DateNoteLists();
                    IEnumerable<NoteEntity> notCompleteNotes = noteLists.GetNotCompleteForCurrentDay(dateTime);
                    string back = notCompleteNotes.Count() > 0 ? BuildBackBackgroundImageUrl(DateNoteLists.GenerateUrlParameterString(notCompleteNotes)) : string.Empty;

                    StandardTileData data = new StandardTileData
                    {
                        Title = string.Empty,
                        BackgroundImage = string.IsNullOrEmpty(live) ? null : new Uri(live, UriKind.Absolute),
                        Count = notCompleteNotes.Count(),
                        BackTitle = string.Empty,
                        BackBackgroundImage = string.IsNullOrEmpty(back) ? new Uri(string.Empty, UriKind.Relative) : new Uri(back, UriKind.Absolute),
                        BackContent = string.Empty,
                    };
                    if (tile != null)
                    {
                        tile.Update(data);
                    }
                    else
                    {
                        // A new tile is first created with the packaged Background.png placeholder
                        // and then updated with the real data.
                        StandardTileData firstData = new StandardTileData
                        {
                            Title = string.Empty,
                            BackgroundImage = new Uri("Background.png", UriKind.Relative),
                            Count = 0,
                            BackTitle = string.Empty,
                            BackBackgroundImage = new Uri("Background.png", UriKind.Relative),
                            BackContent = string.Empty,
                        };
                        ShellTile.Create(new Uri(navigationUrl, UriKind.Relative), firstData);
                        // ShellTile.Create returns nothing, so the new tile is looked up again by
                        // its link to apply the real content.
                        tile = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString() == navigationUrl);
                        if (tile != null)
                        {
                            tile.Update(data);
                        }
                    }
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// The date is written with ToShortDateString, which follows the current culture: 5 March
        /// 2012 under en-US gives "3/5/2012". TryParseDayNotesPageXamlUrl reads it back with the
        /// culture in effect at that time.
        /// </summary>
        public static string BuildDayNotesPageXamlUrl(string pageName, DateTime dateTime)
        {
            string uri = QueryStringHelper.FormNavigationUri(pageName, "function", "gotoDayNotes");
            uri = QueryStringHelper.AppendValueToUri(uri, "dateTime", dateTime.ToShortDateString());
            return uri;
        }

        /// <summary>
        /// If the dateTime value is missing or does not parse, this returns false and dateTime is
        /// DateTime.MinValue.
        /// </summary>
        public static bool TryParseDayNotesPageXamlUrl(string url, out DateTime dateTime)
        {
            QueryStringHelper qshelper = new QueryStringHelper(url);
            string value = qshelper.GetValue("dateTime");
            return DateTime.TryParse(value, out dateTime);
        }

        /// <summary>
        /// The callers pass only the parameter string from
        /// DateNoteLists.GenerateUrlParameterString, and only when at least one open note exists.
        /// This base ends with '&amp;', ready for those values.
        /// </summary>
        private static string BuildBackBackgroundImageUrl(string partialUrl)
        {
            return @"http://calendar-images.example/services/phoneclientservice/GenerateDateImage.aspx?function=BuildNoteListImage&" + partialUrl;
        }
    }
}
