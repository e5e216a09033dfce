using Microsoft.Phone.Shell;

namespace Torrerio.WindowsPhone.Phone
{
    public static class IdleDetectionHelper
    {
        /// <summary>
        /// Returns false instead of throwing when the mode cannot be set; the reason for the
        /// failure is discarded.
        /// </summary>
        public static bool EnableApplicationIdleDetection(bool enable)
        {
            bool isSuccess = false;
            try
            {
                // On this platform application idle detection cannot be turned back on once
                // disabled; the resulting exception becomes a false return here.
                PhoneApplicationService.Current.ApplicationIdleDetectionMode = enable ?
                   IdleDetectionMode.Enabled : IdleDetectionMode.Disabled;
                isSuccess = true;
            }
            catch
            { }
            return isSuccess;
        }

        public static bool EnableApplicationIdleDetection()
        {
            return EnableApplicationIdleDetection(true);
        }

        public static bool DisableApplicationIdleDetection()
        {
            return EnableApplicationIdleDetection(false);
        }

        /// <summary>
        /// Unlike the setters, this reads PhoneApplicationService.Current without a try, so it
        /// throws when no service is present.
        /// </summary>
        public static bool ApplicationIdleDetectionEnabled
        {
            get
            {
                return PhoneApplicationService.Current.ApplicationIdleDetectionMode == IdleDetectionMode.Enabled;
            }
        }

        /// <summary>
        /// Same contract as the application variant: true on success, false on any exception.
        /// </summary>
        public static bool EnableUserIdleDetection(bool enable)
        {
            bool isSuccess = false;
            try
            {
                PhoneApplicationService.Current.UserIdleDetectionMode = enable ?
                IdleDetectionMode.Enabled : IdleDetectionMode.Disabled;
                isSuccess = true;
            }
            catch
            { }
            return isSuccess;
        }

        public static bool EnableUserIdleDetection()
        {
            return EnableUserIdleDetection(true);
        }

        public static bool DisableUserIdleDetection()
        {
            return EnableUserIdleDetection(false);
        }

        public static bool UserIdleDetectionEnabled
        {
            get
            {
                return PhoneApplicationService.Current.UserIdleDetectionMode == IdleDetectionMode.Enabled;
            }
        }
    }
}
