/*
 * Exposes the client id stored through SettingHelper as a device id, returning null instead of
 * throwing when it cannot be read.
 */
using Torrerio.WindowsPhone.Common;

namespace Torrerio.WindowsPhone.Phone
{
    public class PhoneInfoHelper
    {
        private const string c_clientIdFilename = "AC9561A0";
        private static object m_syncRoot = new object();
        
        public static string DeviceId
        {
            get
            {
                string deviceId = null;
                try
                {
                    // Any exception from SettingHelper is swallowed, so callers must expect null.
                    deviceId = SettingHelper.ClientId;
                }
                catch
                {
                    deviceId = null;
                } 
                return deviceId;
            }
        }
    }
}
