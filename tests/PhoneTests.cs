/*
 * Drives the phone-side helpers: trial licensing, the buy dialog, push notification setup and
 * delivery, the live tile schedule, shared data, holiday events, launchers, idle detection,
 * orientation, sound, and ad and score feeds. Most checks read what the message box and launchers
 * print to the console, through Store.Printed or a redirect by hand. Static state that a test
 * changes is restored in finally blocks. The push test points the default web proxy at a
 * RegistrationService, so the client's registration reaches it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Notification;
using Microsoft.Phone.Shell;
using Torrerio.Stubs;
using Torrerio.WindowsPhone.Common;
using Torrerio.WindowsPhone.Phone;
using Torrerio.WindowsPhone.SimpleCalendar;
using Xunit;

namespace Torrerio.Tests
{
    public class PhoneTests
    {
        /// <summary>
        /// This is the file LicenseChecker reads for the first use, so writing it sets the trial
        /// start.
        /// </summary>
        private const string c_historyFile = "AppUseHistory" + ConstentValues.App.Id;

        [Fact]
        public void TrialExpiresAfterFourteenDaysUntilBought()
        {
            Store.Delete(c_historyFile);
            using (var history = new LongStringPairSore(c_historyFile))
            {
                // Marks the first use 15 days back, one day beyond the fourteen-day trial.
                history[DateTime.Now.AddDays(-15).Ticks] = "First";
                history.FlushToFile();
            }
            var checker = CommonStaticData.LicenseHelper;
            Assert.True(checker.IsExpired);
            // The expired check shows a message box and then the app's own marketplace page,
            // printed as "this app" because no identifier is set.
            string shown = Store.Printed(checker.Check);
            Assert.Contains("Oops, trial has expired.", shown);
            Assert.Contains("[marketplace] details of this app", shown);

            Store.Delete(c_historyFile);
            Assert.False(new LicenseChecker(ConstentValues.App.Id, ConstentValues.App.TrialTime).IsExpired);

            // Bought is static, so it is reset in finally to keep later tests from running as
            // bought. The same checker then reports not expired, and Check prints nothing.
            LicenseInformation.Bought = true;
            try
            {
                Assert.False(checker.IsExpired);
                Assert.Equal(string.Empty, Store.Printed(checker.Check));
            }
            finally
            {
                LicenseInformation.Bought = false;
            }
        }

        [Fact]
        public void BuyDialogOpensTheProductSearch()
        {
            var checker = new LicenseChecker();
            System.Windows.MessageBoxResult result = System.Windows.MessageBoxResult.None;
            // MessageBox.Show answers OK here, so the dialog goes on to search the marketplace for
            // the full version's name.
            string shown = Store.Printed(() => result = checker.CheckForTrial(ConstentValues.App.FullVersionProductName, false));
            Assert.Equal(System.Windows.MessageBoxResult.OK, result);
            Assert.Contains("We need your support", shown);
            Assert.Contains("[marketplace] search \"" + ConstentValues.App.FullVersionProductName + "\"", shown);

            // Once the app is not a trial, the check returns Cancel; PopBuyDialog with null opens
            // the details page.
            checker.IsTrial = false;
            Assert.Equal(System.Windows.MessageBoxResult.Cancel, checker.CheckForTrial("x", false));
            Assert.Contains("[marketplace] details", Store.Printed(() => checker.PopBuyDialog(null)));
        }

        [Fact]
        public void PushClientSetsUpRegistersAndReceives()
        {
            // The default proxy is process-wide, so the old one is restored in finally.
            var previousProxy = WebRequest.DefaultWebProxy;
            using (var backend = new RegistrationService())
            {
                WebRequest.DefaultWebProxy = new WebProxy(backend.ProxyAddress);
                try
                {
                    // The app ID holds a space and an ampersand, and the backend must receive it
                    // intact.
                    var client = new PhoneClient("push &test", ConstentValues.App.Name);
                    var setup = new List<PushChannelSetupNotificationEventArgs>();
                    PhoneClientRegisterNotificationEventArgs registered = null;
                    var raw = new List<string>();
                    var toasts = new List<string>();
                    // Handlers may run on other threads, so the setup list is locked and the
                    // second client's counter uses Interlocked.
                    client.NotificationChannelSetupCompleted += (sender, e) => { lock (setup) { setup.Add(e); } };
                    client.PhoneClientRegisterCompleted += (sender, e) => registered = e;
                    client.RawNotificationReceived += (sender, e) => raw.Add(e.RawMessage);
                    client.ToastNotificationReceived += (sender, e) => toasts.Add(e.Message1 + "|" + e.Message2);

                    client.BeginSetup();
                    // Setup and registration finish asynchronously, so the test waits up to ten
                    // seconds for both.
                    Assert.True(SpinWait.SpinUntil(() => setup.Count == 1 && registered != null, 10000));
                    Assert.Equal(0, setup[0].ErrorCode);
                    // The channel is named after the app ID with "_PushChannel" appended and is
                    // bound for both toasts and tiles.
                    var channel = HttpNotificationChannel.Find("push &test_PushChannel");
                    Assert.True(channel.IsShellToastBound && channel.IsShellTileBound);
                    Assert.Null(registered.Error);
                    // Registration succeeds with the client's ID as its result, and the backend
                    // holds exactly one entry, which carries the channel URI.
                    Assert.Equal(client.ClientId, registered.Result);
                    var registration = Assert.Single(backend.Registrations);
                    Assert.Equal("push &test", registration.AppId);
                    Assert.Equal(channel.ChannelUri.ToString(), registration.PushUrl);

                    // A second client with the same app ID reuses the channel found under that
                    // name instead of opening another.
                    var second = new PhoneClient("push &test", ConstentValues.App.Name);
                    int secondSetups = 0;
                    second.NotificationChannelSetupCompleted += (sender, e) => Interlocked.Increment(ref secondSetups);
                    second.BeginSetup();
                    Assert.True(SpinWait.SpinUntil(() => secondSetups == 1, 10000));
                    Assert.Same(channel, HttpNotificationChannel.Find("push &test_PushChannel"));

                    // Notifications arrive during the send calls. A toast without Text2 raises no
                    // event, so only one toast is recorded.
                    PushService.SendRaw(channel.ChannelUri, "hello");
                    PushService.SendToast(channel.ChannelUri, new Dictionary<string, string> { { "wp:Text1", "Title" }, { "wp:Text2", "Body" } });
                    PushService.SendToast(channel.ChannelUri, new Dictionary<string, string> { { "wp:Text1", "Alone" } });
                    Assert.Equal(new[] { "hello" }, raw);
                    Assert.Equal(new[] { "Title|Body" }, toasts);
                }
                finally
                {
                    WebRequest.DefaultWebProxy = previousProxy;
                }
            }
        }

        [Fact]
        public void LiveTileScheduleStartsHourly()
        {
            // The tile schedule prints asynchronously, so the console stays redirected while the
            // test polls for the hourly line.
            var original = Console.Out;
            var printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                new PhoneClient("tile-test", ConstentValues.App.Name).BeginSetupLiveTile(new Uri("http://images.example/tile.png"));
                Assert.True(SpinWait.SpinUntil(() => printed.ToString().Contains("[tile schedule] Interval EveryHour"), 10000));
                Assert.Contains("http://images.example/tile.png", printed.ToString());
            }
            finally
            {
                Console.SetOut(original);
            }
        }

        [Fact]
        public void SharedDataIsCachedUntilFlushed()
        {
            // SaveData writes straight into the phone's application state. GetData returns the
            // default for a missing key and throws when the stored type differs, as when an int is
            // read as a long.
            var direct = new StaticDataDicionary();
            direct.SaveData("direct", 5);
            Assert.Equal(5, PhoneApplicationService.Current.State["direct"]);
            Assert.Equal(5, direct.GetData("direct", 0));
            Assert.Equal(7L, direct.GetData("missing", 7L));
            Assert.Throws<InvalidCastException>(() => direct.GetData("direct", 0L));

            // With caching on, SaveData leaves the settings untouched until FlushCacheToStore,
            // while ClearData removes the key from the settings as well.
            var cached = new PersistedDataDicionary(true);
            cached.SaveData("cached", "value");
            Assert.False(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings.Contains("cached"));
            cached.FlushCacheToStore();
            Assert.Equal("value", System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings["cached"]);
            cached.ClearData("cached");
            Assert.Null(cached.GetData("cached"));
            Assert.False(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings.Contains("cached"));

            Assert.Equal(DateTime.Today, CommonStaticData.SelectedTime);
            CommonStaticData.CurrentTime = new DateTime(2026, 3, 1);
            Assert.Equal(new DateTime(2026, 3, 1), CommonStaticData.CurrentTime);
        }

        [Fact]
        public void YearEventsAreFoundByDay()
        {
            var holidays = new YearUsHolidayEventHelper(2012);
            // The file name and the web service URI both span the whole year, and the URI escapes
            // the slashes, spaces and colons of the dates.
            Assert.Equal("USHoliday-20120101T000000Z-20121231T000000Z", holidays.EventFilename);
            Assert.EndsWith("CalendarName=USHoliday&startTime=01%2F01%2F2012%2000%3A00%3A00&endTime=12%2F31%2F2012%2000%3A00%3A00", holidays.EventWebServiceUri.AbsoluteUri);
            // Seeds the year's event file with one event. Its day then matches whatever the time,
            // while 6 July lies outside it.
            EventXmlHelper.SetEventXml(holidays.EventFilename,
                "<events><group><item EventStartTime='2012-07-04' EventEndTime='2012-07-05' EventSummary='Independence Day'/></group></events>");
            Assert.Equal("Independence Day", holidays.GetDateEvent(new DateTime(2012, 7, 4, 12, 0, 0)));
            Assert.Null(holidays.GetDateEvent(new DateTime(2012, 7, 6)));
            // A year with no event data, or an empty file name, gives null.
            Assert.Null(new YearUsHolidayEventHelper(2013).GetDateEvent(new DateTime(2013, 7, 4)));
            Assert.Null(EventXmlHelper.GetEvent(DateTime.Today, DateTime.Today, string.Empty));
        }

        [Fact]
        public void LaunchersAndDeviceHelpers()
        {
            string shown = Store.Printed(() =>
            {
                // ShareApp mails the deep link under a fixed subject, Send with a null recipient
                // prints an empty To, and ShowProducts searches for the publisher name.
                MailHelper.ShareApp(ConstentValues.App.DeepLink, ConstentValues.App.Name);
                MailHelper.Send(null, "body", "subject");
                new MarketplaceHelper().GotoMarketPlace("product-1");
                new MarketplaceHelper().ShowProducts();
            });
            Assert.Contains("subject: Checkout this app: SimpleCalendar body: " + ConstentValues.App.DeepLink, shown);
            Assert.Contains("[mail] to:  subject: subject body: body", shown);
            Assert.Contains("[marketplace] details of product-1", shown);
            Assert.Contains("[marketplace] search \"publisher.example\"", shown);

            // User idle detection can be switched both ways. Application idle detection stays off
            // once disabled: enabling it returns false.
            Assert.True(IdleDetectionHelper.DisableUserIdleDetection());
            Assert.False(IdleDetectionHelper.UserIdleDetectionEnabled);
            Assert.True(IdleDetectionHelper.EnableUserIdleDetection());
            Assert.True(IdleDetectionHelper.UserIdleDetectionEnabled);
            Assert.True(IdleDetectionHelper.DisableApplicationIdleDetection());
            Assert.False(IdleDetectionHelper.EnableApplicationIdleDetection());
            Assert.False(IdleDetectionHelper.ApplicationIdleDetectionEnabled);

            // Landscape left gives 90, landscape right 270 and portrait down 180, while the
            // general Landscape value gives 0.
            Assert.Equal(90, OrientationHelper.GetAngleFromPageOrientation(PageOrientation.LandscapeLeft));
            Assert.Equal(270, OrientationHelper.GetAngleFromPageOrientation(PageOrientation.LandscapeRight));
            Assert.Equal(180, OrientationHelper.GetAngleFromPageOrientation(PageOrientation.PortraitDown));
            Assert.Equal(0, OrientationHelper.GetAngleFromPageOrientation(PageOrientation.Landscape));
            // A missing sound file fails with FileNotFoundException when its stream is opened.
            Assert.Throws<FileNotFoundException>(() => XnaMediaHelper.PlaySound("missing.wav"));
        }

        [Fact]
        public void AdAndScoreFeedsAreRead()
        {
            // Items are found at any depth, inside a page or directly under ads, and a missing
            // AdClientId reads as an empty string.
            var ads = Torrerio.WindowsPhone.AdControl.AdContentItem.CreateFromXml("<ads><page><item AdClientId='c1' AdContentId='a1'/></page><item AdContentId='a2'/></ads>");
            Assert.Equal(new[] { "c1", "" }, ads.ConvertAll(ad => ad.AdClientId));
            Assert.Equal(new[] { "a1", "a2" }, ads.ConvertAll(ad => ad.AdContentId));
            Assert.Empty(Torrerio.WindowsPhone.AdControl.AdContentItem.CreateFromXml("<ads/>"));
            // Text that is not XML gives null instead of an exception, while an empty ads element
            // gives an empty list.
            Assert.Null(Torrerio.WindowsPhone.AdControl.AdContentItem.CreateFromXml("<html><body>Server Error"));

            var scores = new[] { new Torrerio.WindowsPhone.Control.ScoreItem("1", "app", "Game", "1.0", "device", "player1", "Hard", "42") };
            // Writing scores to XML and reading them back keeps all eight fields, in constructor
            // order.
            var read = Torrerio.WindowsPhone.Control.ScoreItem.CreateFromXml(Torrerio.WindowsPhone.Control.ScoreItem.ToXml(scores));
            var score = Assert.Single(read);
            Assert.Equal(new[] { "1", "app", "Game", "1.0", "device", "player1", "Hard", "42" },
                new[] { score.ID, score.AppId, score.AppName, score.AppVersion, score.DeviceId, score.UserName, score.GameLevel, score.GameScore });
        }
    }
}
