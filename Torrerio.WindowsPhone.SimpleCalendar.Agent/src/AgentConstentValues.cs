/*
 * Holds the string constants and helpers used to build live tile image request URIs, deep-link
 * query keys and tile-update coordination names. The two GetLiveTileUriString overloads fill one
 * of two format strings, one with a client id and one with an escaped date. NoteEntity.SetReminder
 * uses the NavigationUrl keys to build the link a reminder opens.
 */
namespace Torrerio.WindowsPhone.SimpleCalendar
{
    using System;
    using System.Globalization;

    public static class AgentConstentValues
    {
        public static class WebServiceUrl
        {
            public const string WebServiceUrlBase = "http://calendar-service.example/services/phoneclientservice/";
            /// <summary>
            /// GetLiveTileUriString(string) fills the {0} placeholder; the id goes in as given, so
            /// "abc" ends the query with clientId=abc.
            /// </summary>
            public const string LiveTileUriFormat = WebServiceUrlBase + "GenerateDateImage.aspx?function=GetSimpleCalendarImage&clientId={0}";
            public const string LiveTileWithDateUriFormat = WebServiceUrlBase + "GenerateDateImage.aspx?function=GetSimpleCalendarImage&dateTime={0}";
            /// <summary>
            /// Has no placeholder and ends with "&amp;", so callers must append further key=value
            /// pairs themselves.
            /// </summary>
            public const string LiveTileBackUriFormat = WebServiceUrlBase + "GenerateDateImage.aspx?function=BuildNoteListImage&";

            public const int MaxParameterLength = 16;

            public static string GetLiveTileUriString(string clientId)
            {
                return string.Format(LiveTileUriFormat, clientId);
            }

            public static string GetLiveTileUriString(DateTime dateTime)
            {
                // The date is written in the invariant short date format (MM/dd/yyyy), whatever
                // the phone's culture, and escaped for the query string.
                return string.Format(LiveTileWithDateUriFormat, Uri.EscapeDataString(dateTime.ToString("d", CultureInfo.InvariantCulture)));
            }
        }

        public static class App
        {
            public const string Id = "{00000000-0000-0000-0000-000000000000}";
            public const string Name = "SimpleCalendar";
        }

        public static class NavigationUrl
        {
            /// <summary>
            /// These keys name query-string parameters, so the page that reads the link must use
            /// the same strings.
            /// </summary>
            public const string FunctionKey = "function";
            public const string NavigateToDaysNoteFunction = "gotoDayNotes";
            public const string Parameter1Key = "p1";
            public const string DateTimeKey = "dateTime";
        }

        public static class TileUpdate
        {
            /// <summary>
            /// A named mutex is identified only by this string, so every party that must exclude
            /// the others has to use the same value.
            /// </summary>
            public const string MutexName = "SimpleCalendar_TileUpdate_Mutex";
            public const string PreviousLiveTileUrlFileName = "SimpleCalendar_LiveTileUrl";
            public const string PreviousBackTileUrlFileName = "SimpleCalendar_BackTileUrl";
            public const string LocalTileUrl = "Background.png";
        }
    }
}
