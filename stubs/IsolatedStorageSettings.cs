// Stand-in for the phone's IsolatedStorageSettings (not in .NET 10): the application's settings
// dictionary. Values live for the process.
using System.Collections.Generic;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings : Dictionary<string, object>
    {
        private static readonly IsolatedStorageSettings c_applicationSettings = new IsolatedStorageSettings();

        private IsolatedStorageSettings()
        {
        }

        public static IsolatedStorageSettings ApplicationSettings
        {
            get { return c_applicationSettings; }
        }

        public bool Contains(string key)
        {
            return ContainsKey(key);
        }
    }
}
