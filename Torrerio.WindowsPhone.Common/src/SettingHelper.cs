/*
 * Wraps the app-wide isolated storage settings. It offers a lookup that returns null for a missing
 * key, a persisted client id and a stored user name with length rules and a generator.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows;

namespace Torrerio.WindowsPhone.Common
{
    public static class SettingHelper 
    {
        const string c_userNamePrefix = "User_";

        static IsolatedStorageSettings m_userSettings = IsolatedStorageSettings.ApplicationSettings;
        public static IsolatedStorageSettings Settings
        {
            get
            {
                return m_userSettings;
            }
        }

        /// <summary>
        /// A missing key and a stored null both come back as null.
        /// </summary>
        public static object SafeGet(string keyName)
        {
            if (!SettingHelper.Settings.Contains(keyName))
                return null;
            else
                return SettingHelper.Settings[keyName];
        }

        public static string ClientId
        {
            get
            {
                var result = SafeGet("ClientId") as string;
                if (string.IsNullOrEmpty(result))
                    result = Guid.NewGuid().ToString();
                // The value is written back on every read, so the first read stores a new GUID and
                // later reads return that same one.
                Settings["ClientId"] = result;
                return result;
            }
        }

        public static class UserName
        {
            public const int MaxLength = 10;
            public const int MinLength = 6;

            public static string Value
            {
                get
                {
                    return SettingHelper.SafeGet("UserName") as string;
                }
                set
                {
                    SettingHelper.Settings["UserName"] = value;
                }
            }

            public static bool IsValidUserName(string userName)
            {
                // The valid length runs from 6 to 10 characters, both ends included.
                return userName != null && userName.Length >= MinLength && userName.Length <= MaxLength;
            }

            public static string GenerateUserName()
            {
                // The prefix is 5 characters, and SafeRemove keeps the first 10 - 5 = 5 characters
                // of the GUID text, so the result is always 10 characters long and passes
                // IsValidUserName.
                return c_userNamePrefix + StringHelper.SafeRemove(Guid.NewGuid().ToString(), MaxLength - c_userNamePrefix.Length);
            }
        }
    }
}
