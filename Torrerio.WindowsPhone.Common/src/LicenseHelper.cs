using System;
using System.Windows;

namespace Torrerio.WindowsPhone.Common
{
    
    /// <summary>
    /// Decides whether a trial has expired, by the number of recorded uses or by the time since the first use.
    /// </summary>
    public class LicenseHelper
    {
        UseHistory m_UseHistory;

        TimeSpan m_allowedTime;
        int m_allowedCounts;

        public LicenseHelper(string appId, TimeSpan timeAllowed, int allowedCount)
        {
            // With an empty appId no history is read, so IsExpired is always false.
            m_UseHistory = string.IsNullOrEmpty(appId) ? null : new UseHistory(appId);
            m_allowedTime = timeAllowed;
            m_allowedCounts = allowedCount;
        }

        /// <summary>
        /// A count of -1 turns off the count check.
        /// </summary>
        public LicenseHelper(string appId, TimeSpan timeAllowed) : this(appId,timeAllowed,-1)
        {

        }

        /// <summary>
        /// A time span of zero turns off the age check.
        /// </summary>
        public LicenseHelper(string appId, int allowedCount) : this(appId,new TimeSpan(0), allowedCount)
        {
        }

        public bool IsExpired
        {
            get
            {
                if (m_UseHistory != null)
                {
                    // use Count to determine whether expired or not
                    if (m_allowedCounts >= 0 && m_UseHistory.Count > m_allowedCounts)
                    {
                        return true;
                    }

                    // use time to determine whether expired or not
                    if (m_allowedTime.Ticks > 0 && m_UseHistory.FirstToToday > m_allowedTime)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
