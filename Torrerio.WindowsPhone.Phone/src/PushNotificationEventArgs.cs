/*
 * Defines the event argument types raised by the push client: the raw notification body, the first
 * two values of a toast, the outcome of channel setup, and the outcome of registering with the
 * backend. Each type holds readonly fields set once in its constructor.
 */
using System;

namespace Torrerio.WindowsPhone.Phone
{
    ///<summary>
    /// Push raw notification
    ///</summary>
    public class PushRawNotificationEventArgs : EventArgs
    {
        public readonly string RawMessage;

        public PushRawNotificationEventArgs(string rawMessage)
        {
            RawMessage = rawMessage;
        }
    }
    
    ///<summary>
    /// Toast Http Notification
    ///</summary>
    public class PushToastNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// PhoneClient fills Message1 and Message2 from the first two toast values, in the order
        /// the toast collection enumerates its keys.
        /// </summary>
        public readonly string Message1;
        public readonly string Message2;

        public PushToastNotificationEventArgs(string message1, string message2)
        {
            Message1 = message1;
            Message2 = message2;
        }
    }
    
    ///<summary>
    /// Push channel setup status notification
    ///</summary>
    public class PushChannelSetupNotificationEventArgs : EventArgs
    {
        public readonly int ErrorAdditionalData;
        public readonly int ErrorCode;
        public readonly string Message;

        /// <summary>
        /// PhoneClient passes 0, 0 and null after a successful setup, and passes the channel's
        /// error code, extra data and message when the channel reports an error.
        /// </summary>
        public PushChannelSetupNotificationEventArgs(int errorCode, int addtionalError, string message)
        {
            ErrorCode = errorCode;
            ErrorAdditionalData = addtionalError;
            Message = message;
        }
    }

    ///<summary>
    /// Push client registration status notification
    ///</summary>
    public class PhoneClientRegisterNotificationEventArgs : EventArgs
    {
        public readonly Exception Error;
        public readonly bool Cancelled;
        /// <summary>
        /// The backend's response text, or an empty string when Error is set.
        /// </summary>
        public readonly string Result;

        public PhoneClientRegisterNotificationEventArgs(Exception error, bool cancelled, string result)
        {
            Error = error;
            Cancelled = cancelled;
            Result = result;
        }
    }
}
