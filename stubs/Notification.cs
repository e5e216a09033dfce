// Stand-in for the phone's push notification channel (Microsoft.Phone.Notification). Open() gives
// the channel a link on this machine and raises ChannelUriUpdated; Find returns a channel opened
// earlier in this process. PushService plays the push service: it delivers a raw or toast
// notification to the open channel a link names.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;

namespace Microsoft.Phone.Notification
{
    public class NotificationChannelUriEventArgs : EventArgs
    {
        public NotificationChannelUriEventArgs(Uri channelUri)
        {
            ChannelUri = channelUri;
        }

        public Uri ChannelUri { get; private set; }
    }

    public class NotificationChannelErrorEventArgs : EventArgs
    {
        public int ErrorCode { get; set; }
        public int ErrorAdditionalData { get; set; }
        public string Message { get; set; }
    }

    public class HttpNotification
    {
        public Stream Body { get; set; }
    }

    public class HttpNotificationEventArgs : EventArgs
    {
        public HttpNotificationEventArgs(HttpNotification notification)
        {
            Notification = notification;
        }

        public HttpNotification Notification { get; private set; }
    }

    public class NotificationEventArgs : EventArgs
    {
        public NotificationEventArgs(IDictionary<string, string> collection)
        {
            Collection = collection;
        }

        public IDictionary<string, string> Collection { get; private set; }
    }

    public class HttpNotificationChannel
    {
        private static readonly Dictionary<string, HttpNotificationChannel> c_openChannels = new Dictionary<string, HttpNotificationChannel>();

        /// <summary>
        /// serviceName is ignored here; on the phone it names an authenticated web service.
        /// </summary>
        public HttpNotificationChannel(string channelName, string serviceName)
        {
            ChannelName = channelName;
        }

        public event EventHandler<NotificationChannelUriEventArgs> ChannelUriUpdated;
        public event EventHandler<HttpNotificationEventArgs> HttpNotificationReceived;
        public event EventHandler<NotificationChannelErrorEventArgs> ErrorOccurred;
        public event EventHandler<NotificationEventArgs> ShellToastNotificationReceived;

        public string ChannelName { get; private set; }
        public Uri ChannelUri { get; private set; }
        public bool IsShellToastBound { get; private set; }
        public bool IsShellTileBound { get; private set; }

        public static HttpNotificationChannel Find(string channelName)
        {
            lock (c_openChannels)
            {
                HttpNotificationChannel channel;
                return c_openChannels.TryGetValue(channelName, out channel) ? channel : null;
            }
        }

        /// <summary>
        /// Here ChannelUriUpdated is raised before Open returns; on the phone it is raised later,
        /// asynchronously.
        /// </summary>
        public void Open()
        {
            ChannelUri = new Uri("http://127.0.0.1/push/" + Uri.EscapeDataString(ChannelName));
            lock (c_openChannels)
            {
                c_openChannels[ChannelName] = this;
            }
            if (ChannelUriUpdated != null)
            {
                ChannelUriUpdated(this, new NotificationChannelUriEventArgs(ChannelUri));
            }
        }

        public void BindToShellToast()
        {
            IsShellToastBound = true;
        }

        /// <summary>
        /// baseUri is ignored here; on the phone it lists the domains remote tile images may come
        /// from.
        /// </summary>
        public void BindToShellTile(Collection<Uri> baseUri)
        {
            IsShellTileBound = true;
        }

        internal void DeliverRaw(string body)
        {
            // Each handler gets a body of its own to read.
            foreach (EventHandler<HttpNotificationEventArgs> handler in HttpNotificationReceived?.GetInvocationList() ?? new Delegate[0])
            {
                handler(this, new HttpNotificationEventArgs(new HttpNotification { Body = new MemoryStream(Encoding.UTF8.GetBytes(body)) }));
            }
        }

        internal void DeliverToast(IDictionary<string, string> values)
        {
            if (ShellToastNotificationReceived != null)
            {
                ShellToastNotificationReceived(this, new NotificationEventArgs(values));
            }
        }

        internal static HttpNotificationChannel FindByUri(Uri channelUri)
        {
            lock (c_openChannels)
            {
                foreach (var channel in c_openChannels.Values)
                {
                    if (channel.ChannelUri == channelUri)
                    {
                        return channel;
                    }
                }
            }
            throw new InvalidOperationException("No open channel at " + channelUri);
        }
    }

    /// <summary>
    /// Plays the push service: sends a notification to the open channel at a channel link.
    /// </summary>
    public static class PushService
    {
        public static void SendRaw(Uri channelUri, string body)
        {
            HttpNotificationChannel.FindByUri(channelUri).DeliverRaw(body);
        }

        public static void SendToast(Uri channelUri, IDictionary<string, string> values)
        {
            HttpNotificationChannel.FindByUri(channelUri).DeliverToast(values);
        }
    }
}
