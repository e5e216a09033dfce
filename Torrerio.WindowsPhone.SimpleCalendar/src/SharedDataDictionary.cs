/*
 * Process-wide state and holiday-event lookup built on StaticDataDicionary. CommonStaticData keeps
 * the calendar's current and selected dates and some page flags, and lazily creates one
 * LicenseChecker. YearEventHelper derives two things for one year and category: the key under
 * which event XML is kept, and the web-service URI. EventXmlHelper stores XML under that key and
 * scans it for the item whose time range covers a requested date. The two subclasses only fix the
 * category.
 */
using System;
using System.Globalization;
using Torrerio.WindowsPhone.Common;
using Torrerio.WindowsPhone.Phone;
using System.Linq;
using System.Xml.Linq;

namespace Torrerio.WindowsPhone.SimpleCalendar
{
    public static class CommonStaticData
    {
        public static DateTime CurrentTime
        {
            // Returns the saved value, or DateTimeHelper.Today when nothing has been saved yet;
            // the getter never stores that default.
            get
            {
                var result = _staticDataDicionary.GetData("CurrentTime");
                if (result != null)
                {
                    return (DateTime)result;
                }
                return DateTimeHelper.Today;
            }
            set
            {
                _staticDataDicionary.SaveData("CurrentTime", value);
            }
        }

        public static DateTime SelectedTime
        {
            get
            {
                var result = _staticDataDicionary.GetData("SelectedTime");
                if (result != null)
                {
                    return (DateTime)result;
                }
                return DateTimeHelper.Today;
            }
            set
            {
                _staticDataDicionary.SaveData("SelectedTime", value);
            }
        }


        /// <summary>
        /// Plain static fields, not kept in the StaticDataDicionary like the dates above.
        /// </summary>
        public static class CountDaysPage
        {
            public static bool ChoosingStartDate;
            public static bool ChoosingEndDate;
        }

        public static class DatePicker
        {
            public static DateTime? Value;
        }

        public static class TimePicker
        {
            public static DateTime? Value;
        }

        private static StaticDataDicionary _staticDataDicionary = new StaticDataDicionary();


        private static LicenseChecker _licenseHelper = null;

        public static LicenseChecker LicenseHelper
        {
            get
            {
                if (_licenseHelper == null)
                {
                    // Created on first access and then reused, built from the app Id and the
                    // 14-day trial length.
                    _licenseHelper = new LicenseChecker(ConstentValues.App.Id, ConstentValues.App.TrialTime);
                }
                return _licenseHelper;
            }
        }
    }



    public static class EventXmlHelper
    {
        /// <summary>
        /// This is a separate StaticDataDicionary instance from the one held by CommonStaticData.
        /// </summary>
        private static StaticDataDicionary _staticDataDicionary = new StaticDataDicionary();

        public static string GetEventXml(string eventCategory)
        {
            // Yields null when nothing is stored under the key or when the stored value is not a
            // string.
            return _staticDataDicionary.GetData(eventCategory) as string;
        }

        public static void SetEventXml(string eventCategory, string xml)
        {
            _staticDataDicionary.SaveData(eventCategory, xml);
        }

        /// <summary>
        /// Returns the summary of the first item element, in document order, whose EventStartTime
        /// to EventEndTime range contains both start and end. Returns null when xml is null or
        /// empty or when no item matches.
        /// </summary>
        public static string GetEvent(DateTime start, DateTime end, string xml)
        {
            string result = null;
            if (!string.IsNullOrEmpty(xml))
            {
                var xElement = XElement.Parse(xml);
                var queryResult = from c in xElement.Descendants("item")
                                  select new
                                     {
                                         startTime = c.Attribute("EventStartTime").Value,
                                         endTime = c.Attribute("EventEndTime").Value,
                                         summary = c.Attribute("EventSummary").Value
                                     };
                foreach (var eventItem in queryResult)
                {
                    // Attribute text is parsed with DateTime.Parse under the current culture. For
                    // example, an item running from 4 July 00:00:00 to 4 July 23:59:59 matches a
                    // lookup with start and end both at 4 July midnight.
                    if (start >= DateTime.Parse(eventItem.startTime) && end <= DateTime.Parse(eventItem.endTime))
                    {
                        result = eventItem.summary;
                        break;
                    }
                }
            }

            return result;
        }
    }

    public class YearEventHelper
    {
        private const string m_eventWebServiceUriFormat = "http://calendar-service.example/services/CalendarService/QueryCalendar.aspx?function=GetCalendarEvent&CalendarName={0}&startTime={1}&endTime={2}";
        private const string m_eventFilenameFormat = "{0}-{1}-{2}";
        private DateTime m_currentDateTime;
        private string m_currentHolidayCategory;
   
        public YearEventHelper(int year, string holidayCategory)
        {
            // Only the year matters; the year's first and last days come from DateTimeHelper
            // whenever a key or URI is built.
            m_currentDateTime = new DateTime(year, 1, 1);
            m_currentHolidayCategory = holidayCategory;
        }

        public string EventFilename
        {
            get
            {
                return GetEventFilename(m_currentHolidayCategory, DateTimeHelper.GetYearFirstDay(m_currentDateTime), DateTimeHelper.GetYearLastDay(m_currentDateTime));
            }
        }

        private string GetEventFilename(string eventCategory, DateTime startTime, DateTime endTime)
        {
            // The key is the category, the year's start and the year's end, joined by hyphens.
            return string.Format(m_eventFilenameFormat, eventCategory, DateTimeHelper.ToyyyyMMddTHHmmssZ(startTime), DateTimeHelper.ToyyyyMMddTHHmmssZ(endTime));
        }

        public string GetDateEvent(DateTime dateTime)
        {
            // Passing the same instant as start and end asks for the item whose range contains
            // that moment. Returns null until XML for this year and category has been stored
            // through SetEventXml.
            return EventXmlHelper.GetEvent(dateTime, dateTime, EventXmlHelper.GetEventXml(EventFilename));
        }

        public Uri EventWebServiceUri
        {
            // Formats the dates using the invariant culture's default string, escaped, whatever the
            // phone's culture; not the yyyyMMdd form used for the cache key.
            get { return new Uri(string.Format(m_eventWebServiceUriFormat, m_currentHolidayCategory, Uri.EscapeDataString(DateTimeHelper.GetYearFirstDay(m_currentDateTime).ToString(CultureInfo.InvariantCulture)), Uri.EscapeDataString(DateTimeHelper.GetYearLastDay(m_currentDateTime).ToString(CultureInfo.InvariantCulture)))); }
        }
    }

    public class YearUsHolidayEventHelper : YearEventHelper
    {
        /// <summary>
        /// Fixes the category to USHoliday, which appears in both the storage key and the service
        /// query.
        /// </summary>
        public YearUsHolidayEventHelper(int year)
            : base(year, "USHoliday")
        { 
        }
    }

    public class YearTodayInHistoryWorldEventHelper : YearEventHelper
    {
        public YearTodayInHistoryWorldEventHelper(int year)
            : base(year, "TodayInHistoryWorld") 
        { 
        }
    }
}
