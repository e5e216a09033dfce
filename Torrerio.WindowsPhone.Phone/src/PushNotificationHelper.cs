/*
 * Sets up a push notification channel for the app, registers the device with a backend web
 * service, and relays incoming notifications as events. BeginSetup queues SetupPushChannel on the
 * thread pool, which finds or creates the named channel and wires its events. A new channel is
 * opened and continues through ChannelUriUpdated, while an existing one continues at once. Both
 * paths end in OnPushChannelSetup, which sends the registration request, binds toast and tile, and
 * raises NotificationChannelSetupCompleted. The registration reply arrives later through
 * PhoneClientRegisterCompleted.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Net;
using System.Threading;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Notification;
using Microsoft.Phone.Shell;
using Torrerio.WindowsPhone.Common;
using System.Windows;
using System.IO.IsolatedStorage;

namespace Torrerio.WindowsPhone.Phone
{
    public delegate void PushRawNotificationEventHandler(object sender, PushRawNotificationEventArgs eventArgs);
    public delegate void PushToastNotificationDEventHandler(object sender, PushToastNotificationEventArgs eventArgs);
    public delegate void PushChannelSetupCompletedEventHandler(object sender, PushChannelSetupNotificationEventArgs eventArgs);
    public delegate void PhoneClientRegisterCompletedEventHandler(object sender, PhoneClientRegisterNotificationEventArgs eventArgs);

    public class PhoneClient
    {
        private const string m_clientIdFilename = "AC9561A0";
        private const string m_urllFilename = "040CE099";
        /// <summary>
        /// The placeholders are filled in SubscribeToService. {5} is the bool written as True or
        /// False, and {5} and {6} are inserted without escaping.
        /// </summary>
        private const string m_urlFormat = "http://phoneclient.example/services/phoneclientservice/Default.aspx?function=Register&clientId={0}&appId={1}&appName={2}&pushUrl={3}&clientTime={4}&isTrial={5}&dataBlob={6}";
        private const string m_pushServiceName = "Torrerio_PushService";

        /// <summary>
        /// The channel name is appId plus "_PushChannel". HttpNotificationChannel.Find looks it up,
        /// so the same app id reuses the same channel.
        /// </summary>
        private string m_channelName;
        private HttpNotificationChannel m_httpChannel;

        string m_appId;
        string m_appName;
        string m_clientId;
        string m_defaultDataBlob;

        Uri m_tileRemoteBackgroundImageUrl;
        ShellTileSchedule m_shellTileSchedule;
        LicenseInformation m_licenseInformation;
        bool m_isTrial = false;

        public event PushRawNotificationEventHandler RawNotificationReceived;
        public event PushToastNotificationDEventHandler ToastNotificationReceived;
        public event PushChannelSetupCompletedEventHandler NotificationChannelSetupCompleted;
        public event PhoneClientRegisterCompletedEventHandler PhoneClientRegisterCompleted;

        /// <summary>
        /// The value is read from SettingHelper once and kept. If the read gives null, the next
        /// access reads again.
        /// </summary>
        public string ClientId
        {
            get
            {
                if(m_clientId == null)
                {
                    m_clientId = SettingHelper.ClientId;
                }
                return m_clientId;
            }
        }

        public Uri TileRemoteBackgroundImageUrl
        {
            get
            {
                return m_tileRemoteBackgroundImageUrl;
            }
        }

        /// <summary>
        /// The license is queried on the first read only, and that answer holds for the life of
        /// this instance.
        /// </summary>
        public bool IsTrial
        {
            get
            {
                if (m_licenseInformation == null)
                {
                    m_licenseInformation = new LicenseInformation();
                    m_isTrial = m_licenseInformation.IsTrial();
                }
                return m_isTrial;
            }
        }

        /// <summary>
        /// Only stores identifiers; no channel or network work happens until BeginSetup.
        /// </summary>
        public PhoneClient(string appId, string appName)
        {
            m_defaultDataBlob = "defaultDataBlob";
            m_channelName = appId + "_PushChannel";
            m_appId = appId;
            m_appName = appName;
        }
        
        /// <summary>
        /// Returns at once; the results come back through NotificationChannelSetupCompleted and
        /// PhoneClientRegisterCompleted, on threads other than the caller's.
        /// </summary>
        public void BeginSetup()
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(SetupPushChannel));
        }
        
        /// <summary>
        /// Reads the URI stored by BeginSetupLiveTile just before queuing. The schedule starts now
        /// and fetches the remote tile image every hour.
        /// </summary>
        private void SetupLiveTile(object o)
        {
            m_shellTileSchedule = new ShellTileSchedule();
            m_shellTileSchedule.Recurrence = UpdateRecurrence.Interval;
            m_shellTileSchedule.Interval = UpdateInterval.EveryHour;
            m_shellTileSchedule.StartTime = System.DateTime.Now;
            m_shellTileSchedule.RemoteImageUri = m_tileRemoteBackgroundImageUrl;
            m_shellTileSchedule.Start();
        }
        
        public void BeginSetupLiveTile(Uri liveTileImageUri)
        {
            // Stored before queuing so the worker sees it. SubscribeToNotifications also uses it
            // to allow tile images, but only when channel setup reaches binding after this call.
            m_tileRemoteBackgroundImageUrl = liveTileImageUri;
            ThreadPool.QueueUserWorkItem(new WaitCallback(SetupLiveTile));
        }
        
        private HttpNotificationChannel PushChannel
        {
            get
            {
                return m_httpChannel;
            }
        }

        /// <summary>
        /// Builds the registration URL and starts a GET without waiting. The reply is handled in
        /// client_DownloadStringCompleted. clientTime is the local DateTime.Now in the current
        /// culture's format.
        /// </summary>
        private void SubscribeToService()
        {
            // When no channel exists, a fixed placeholder push URL is sent so the backend still
            // records the client. Each text value is escaped for the query string.
            string url = string.Format(m_urlFormat, 
                Uri.EscapeDataString(ClientId), // clientId={0}
                Uri.EscapeDataString(m_appId), // appId={1}
                Uri.EscapeDataString(m_appName), // appName={2}
                Uri.EscapeDataString(m_httpChannel == null ? "http://fake.phoneclient.example" : m_httpChannel.ChannelUri.ToString()), // pushUrl={3}
                Uri.EscapeDataString(DateTime.Now.ToString()), //clientTime={4}
                IsTrial, //isTrial={5}
                m_defaultDataBlob
                );

            // A new WebClient is made for each registration, so repeated setups send repeated
            // requests, and each one raises its own completion event.
            WebClient client = new WebClient();
            client.DownloadStringCompleted += client_DownloadStringCompleted;
            client.DownloadStringAsync(new Uri(url));
        }
        
        /// <summary>
        /// Result is read only when Error is null, because reading Result after a failed request
        /// throws.
        /// </summary>
        private void client_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            if (PhoneClientRegisterCompleted != null)
            {
                PhoneClientRegisterCompleted(this, new PhoneClientRegisterNotificationEventArgs(e.Error, e.Cancelled, e.Error == null ? e.Result : string.Empty));
            }
        }
        
        /// <summary>
        /// Toast and tile are bound in separate try blocks, so a failure in one does not stop the
        /// other, and each is skipped when the channel is already bound.
        /// </summary>
        private void SubscribeToNotifications()
        {
            if (m_httpChannel != null)
            {
                try
                {
                    if (!m_httpChannel.IsShellToastBound)
                    {
                        m_httpChannel.BindToShellToast();
                    }
                }
                catch (Exception)
                {
                }
                try
                {
                    if (!m_httpChannel.IsShellTileBound)
                    {
                        // The list allows tile images from the live-tile URL only when
                        // BeginSetupLiveTile ran before this point; otherwise it is empty.
                        Collection<Uri> imageUris = new Collection<Uri>();
                        if (m_tileRemoteBackgroundImageUrl != null)
                        {
                            imageUris.Add(m_tileRemoteBackgroundImageUrl);
                        }
                        m_httpChannel.BindToShellTile(imageUris);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        
        /// <summary>
        /// Fires whenever the channel URI changes, including when a new channel first opens, so
        /// registration, binding and the success event repeat with the new URI.
        /// </summary>
        private void httpChannel_ChannelUriUpdated(object sender, NotificationChannelUriEventArgs e)
        {
            OnPushChannelSetup();
        }
        
        /// <summary>
        /// Channel errors go out through the same event as a successful setup, so handlers tell
        /// them apart by ErrorCode and Message; success carries 0, 0 and null.
        /// </summary>
        private void httpChannel_ExceptionOccurred(object sender, NotificationChannelErrorEventArgs e)
        {
            if (NotificationChannelSetupCompleted != null)
            {
                NotificationChannelSetupCompleted(this, new PushChannelSetupNotificationEventArgs(e.ErrorCode, e.ErrorAdditionalData, e.Message));
            }
        }

        private void httpChannel_HttpNotificationReceived(object sender, HttpNotificationEventArgs e)
        {
            // The body is read to the end and the reader disposed even when no handler is
            // attached.
            using (var reader = new StreamReader(e.Notification.Body))
            {
                if (RawNotificationReceived != null)
                {
                    RawNotificationReceived(this, new PushRawNotificationEventArgs(reader.ReadToEnd()));
                }
            }
        }

        private void httpChannel_ShellToastNotificationReceived(object sender, NotificationEventArgs e)
        {
            // Copies the toast values in key enumeration order. Only the first two are forwarded,
            // and a toast with fewer than two values raises nothing.
            String[] sArray = new string[e.Collection.Keys.Count];
            int i = 0;
            
            foreach (string s in e.Collection.Keys)
            {
                sArray[i++] = e.Collection[s];
            }
            
            if (sArray.Length >= 2 && ToastNotificationReceived != null)
            {
                ToastNotificationReceived(this, new PushToastNotificationEventArgs(sArray[0], sArray[1]));
            }
        }
        
        /// <summary>
        /// Order: send the registration, then bind toast and tile, then report success. The success
        /// event does not wait for the registration reply.
        /// </summary>
        private void OnPushChannelSetup()
        {
            SubscribeToService();
            SubscribeToNotifications();
            
            if (NotificationChannelSetupCompleted != null)
            {
                NotificationChannelSetupCompleted(this, new PushChannelSetupNotificationEventArgs(0, 0, null));
            }
        }
        
        /// <summary>
        /// Runs on a thread-pool thread. Once a channel is held, later calls do nothing, so
        /// repeated BeginSetup calls after success are no-ops.
        /// </summary>
        private void SetupPushChannel(object o)
        {
            try
            {
                if (m_httpChannel == null)
                {
                    bool isNewChannel = false;

                    // Find returns a channel the app opened earlier under this name, keeping its
                    // existing URI.
                    m_httpChannel = HttpNotificationChannel.Find(m_channelName);
                    
                    if (m_httpChannel == null)
                    {
                        isNewChannel = true;
                        m_httpChannel = new HttpNotificationChannel(m_channelName, m_pushServiceName);
                    }
                    m_httpChannel.ChannelUriUpdated += new EventHandler<NotificationChannelUriEventArgs>(httpChannel_ChannelUriUpdated);
                    m_httpChannel.HttpNotificationReceived += new EventHandler<HttpNotificationEventArgs>(httpChannel_HttpNotificationReceived);
                    m_httpChannel.ErrorOccurred += new EventHandler<NotificationChannelErrorEventArgs>(httpChannel_ExceptionOccurred);
                    m_httpChannel.ShellToastNotificationReceived += new EventHandler<NotificationEventArgs>(httpChannel_ShellToastNotificationReceived);

                    // A new channel has no URI until Open completes, so setup continues from
                    // ChannelUriUpdated; a found channel is treated as ready now.
                    if (isNewChannel)
                    {
                        m_httpChannel.Open();
                    }
                    else
                    {
                        OnPushChannelSetup();
                    }
                }
            }
            catch (Exception)
            {
                // A channel that failed before it got its URI is dropped, so a later BeginSetup
                // tries again. Registration is still attempted, with the placeholder URL if no
                // channel is held; a second failure is dropped.
                if (m_httpChannel != null && m_httpChannel.ChannelUri == null)
                {
                    m_httpChannel = null;
                }
                try
                {
                    OnPushChannelSetup();
                }
                catch (Exception)
                { 
                }
            }
        }
    }
}
