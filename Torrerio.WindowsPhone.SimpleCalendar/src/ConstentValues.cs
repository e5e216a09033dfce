/*
 * Compile-time settings shared across the app: identifiers, ad layout sizes, product names,
 * background-task naming, licensing trial length and navigation query keys.
 */
using System;

namespace Torrerio.WindowsPhone.SimpleCalendar
{
    public static class ConstentValues
    {
        public static class App
        { 
            /// <summary>
            /// Passed to PhoneClient and to LicenseChecker as the app identifier.
            /// </summary>
            public const string Id = "{00000000-0000-0000-0000-000000000000}";
            public const string Name = "SimpleCalendar";
            public const string AdControlAppId = "YOUR-AD-APP-ID"; 
            public const string AdControlEntryPageUnitId = "YOUR-AD-UNIT-ID";
            public const string AdControlDatePageTitleUnitId = "YOUR-AD-UNIT-ID";
            public const string AdControlDatePageUnitId = "YOUR-AD-UNIT-ID";
            public const string AdControlNotePageUnitId = "YOUR-AD-UNIT-ID";
            public const string AdControlQuickListPageUniId = "YOUR-AD-UNIT-ID";
            public const double AdControlHeight = 80.0; 
            public const double AdControlWidth = 480.0;

            public const double AdControlHeight2 = 80.0;
            public const double AdControlWidth2 = 480.0; 
            public const string TorrerioAdControlAppId = "YOUR-AD-APP-ID";
            public const string TorrerioAdControlUniId = "YOUR-AD-UNIT-ID";
            public const string OfficialProductName = "Beautiful Calendar 2";
            public const string FullVersionProductName = "Beautiful Calendar 2";
            /// <summary>
            /// App.Application_Launching uses this name to find, remove and re-add the periodic
            /// task, so changing it would leave a task registered under the old name untouched.
            /// </summary>
            public const string PeriodicTaskName = "SimpleCalendarPeriodicAgent";
            public const string PeriodicTaskDescription = "Periodically update tiles and reminders for " + FullVersionProductName;
            
            public const string DeepLink = "http://www.windowsphone.com/en-US/apps/2b589811-ab8d-4f74-8769-6d29d365d107";
            public const bool FreeVersion = false;
            /// <summary>
            /// Fourteen days, handed to LicenseChecker together with the app Id.
            /// </summary>
            public static readonly TimeSpan TrialTime = new TimeSpan(14, 0, 0, 0);
        }

        /// <summary>
        /// Key names and a function value used in page navigation query strings.
        /// </summary>
        public static class NavigationUrl
        {
            public const string FunctionKey = "function";
            public const string NavigateToDaysNoteFunction = "gotoDayNotes";
            public const string Parameter1Key = "p1";
            public const string DateTimeKey = "dateTime";
        }
    }
}
