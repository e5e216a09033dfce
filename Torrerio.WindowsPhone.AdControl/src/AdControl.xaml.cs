using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;

namespace Torrerio.WindowsPhone.AdControl {
    /// <summary>
    /// ad content posted event args
    /// </summary>
    /// <param name="args">parameter uses in ad content posted</param>
    public delegate void AdContentPostedEventHandler(AdContentPostedArgs args);
    /// <summary>
    /// user control that displays ads
    /// </summary>
    public partial class AdControl : UserControl {
        /// <summary>
        /// root address of web service
        /// </summary>
        private const string c_webSvrRootAddress = "http://ads.example/services/adplatservice/QueryAd.aspx?";
        /// <summary>
        /// web address format to get ad content list
        /// </summary>
        private const string c_adContentWebUrlFormat = "http://ads.example/services/adplatservice/QueryAd.aspx?fn=qa&ap={0}&au={1}&start={2}&number=100&relative=true&lcnm={3}";
        /// <summary>
        /// web address format to get ad image
        /// </summary>
        private const string c_adContentImageUrlFormat = "http://ads.example/services/adplatservice/QueryAd.aspx?fn=qi&ap={0}&au={1}&ad={2}";
        /// <summary>
        /// web address format used when an ad action has performed
        /// </summary>
        private const string c_adContentClickedUrlFormat = "http://ads.example/services/adplatservice/QueryAd.aspx?clickedAd={0}";
        /// <summary>
        /// interval milliseconds when ad display
        /// </summary>
        private const int c_adDisplayInterval = 5000;
        /// <summary>
        /// the number of child image controls in this container
        /// </summary>
        private const int c_adImageCount = 2;

        /// <summary>
        /// web client used to download from internet
        /// </summary>
        private WebClient _webClient;
        /// <summary>
        /// next index to download ad content
        /// </summary>
        private int _indexOfAdInDatabase;
        /// <summary>
        /// index in ad content list
        /// </summary>
        private int _cursorInContentList;
        /// <summary>
        /// ad content item downloaded from service
        /// </summary>
        private List<AdContentItem> _listAdContentItem;
        /// <summary>
        /// ad display timer
        /// </summary>
        private DispatcherTimer _adDisplayTimer;
        /// <summary>
        /// ad content image container
        /// </summary>
        private Image[] _adImages;
        /// <summary>
        /// screen index currently displayed
        /// </summary>
        private UInt64 _currentDisplayScreenIndex;
        /// <summary>
        /// thread safe lock object
        /// </summary>
        private object _syncRoot;

        /// <summary>
        /// event raised when an ad posted
        /// </summary>
        public event AdContentPostedEventHandler AdContentPosted;
        /// <summary>
        /// total ad content posted count
        /// </summary>
        private UInt64 _adContentPostedCount;

        /// <summary>
        /// construct an ad control
        /// </summary>
        public AdControl() {
            InitializeComponent();

            _syncRoot = new object();

            // The two images take turns: one slides out while the other slides in, and the display
            // index picks which is which.
            _adImages = new Image[AdControl.c_adImageCount];
            _adImages[0] = imgAdContent0;
            _adImages[1] = imgAdContent1;

            _indexOfAdInDatabase = 0;
            _cursorInContentList = 0;
            _currentDisplayScreenIndex = 0;
            _adContentPostedCount = 0;

            _webClient = new WebClient();
            // One client is reused for every list request; BeginDownloadContentList skips a
            // request while it is busy, so only one list download runs at a time.
            _webClient.DownloadStringCompleted += new DownloadStringCompletedEventHandler(_webClient_DownloadStringCompleted);

            _adDisplayTimer = new DispatcherTimer();
            _adDisplayTimer.Interval = TimeSpan.FromMilliseconds(AdControl.c_adDisplayInterval);
            _adDisplayTimer.Tick += new EventHandler(_adDisplayTimer_Tick);

            cvsContainer.MouseLeftButtonUp += new MouseButtonEventHandler(cvsContainer_MouseLeftButtonUp);
        }

        private void cvsContainer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            // Ticks, taps and download completions all run on the UI thread; the lock keeps the
            // cursor and list consistent if that ever changes.
            lock (_syncRoot) {
                TakeActionForCurrentContent();
            }
        }

        /// <summary>
        /// event handler of ad display timer tick
        /// </summary>
        private void _adDisplayTimer_Tick(object sender, EventArgs e) {
            lock (_syncRoot) {
                // Advance only while another item is left in the current list; after the last one,
                // the next page is fetched instead. Example: with 3 items, cursor 2 triggers a
                // download.
                if (_listAdContentItem != null && _cursorInContentList + 1 < _listAdContentItem.Count) {
                    _cursorInContentList++;
                    ShowImageToDisplayScreen(BuildImageUri());
                } else {
                    BeginDownloadContentList();
                }
            }
        }

        /// <summary>
        /// event handler of ad content list load complete
        /// </summary>
        private void _webClient_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e) {
            lock (_syncRoot) {
                // On failure, cancellation or an empty reply the old list and cursor stay as they
                // are, and the timer still restarts below, so the next tick retries. A reply that
                // is not xml leaves no list, so the next tick downloads again.
                if (!e.Cancelled && e.Error == null && !string.IsNullOrEmpty(e.Result)) {
                    _listAdContentItem = AdContentItem.CreateFromXml(e.Result);
                    if (_listAdContentItem != null) {
                        _cursorInContentList = 0;
                        
                        if (_listAdContentItem.Count > 0) {
                            ShowImageToDisplayScreen(BuildImageUri());

                            // The next request starts after the adverts already received. Example:
                            // start 0 with 100 returned gives start 100.
                            _indexOfAdInDatabase += _listAdContentItem.Count;
                        } else {
                            // An empty page means the end was reached, so the next request goes
                            // back to the first advert.
                            _indexOfAdInDatabase = 0;
                        }
                    }
                }

                HideProgress();
                // The timer restarts here whether or not the download succeeded, which keeps the
                // control retrying every interval.
                _adDisplayTimer.Start();
            }
        }

        /// <summary>
        /// identify which application run this control
        /// </summary>
        public string ApplicationId { get; set; }
        /// <summary>
        /// identify which advertising slots run on this timer
        /// </summary>
        public string AdUnitId { get; set; }

        /// <summary>
        /// start ad control
        /// </summary>
        public void Start() {
            lock (_syncRoot) {
                if (string.IsNullOrEmpty(ApplicationId)) {
                    throw new InvalidOperationException("ApplicationId must be set before start");
                }
                if (string.IsNullOrEmpty(AdUnitId)) {
                    throw new InvalidOperationException("AdUnitId must be set before start");
                }

                // The clip follows the control's size, so an image sliding above or below the
                // frame stays hidden. Width and Height must be set, or they are NaN.
                rgImageFrame.Rect = new Rect(0, 0, Width, Height);

                ShowProgress();
                BeginDownloadContentList();
            }
        }

        /// <summary>
        /// start download ad content list from web service
        /// </summary>
        private void BeginDownloadContentList() {
            if (!_webClient.IsBusy) {
                // The timer stays stopped while the list downloads, so a tick cannot start a
                // second request; the completion handler starts it again.
                _adDisplayTimer.Stop();
                _webClient.DownloadStringAsync(new Uri(string.Format(AdControl.c_adContentWebUrlFormat, ApplicationId, AdUnitId, _indexOfAdInDatabase, CultureInfo.CurrentCulture.Name.ToLowerInvariant()), UriKind.Absolute));
            }
        }

        /// <summary>
        /// show advertising image on container
        /// </summary>
        /// <param name="imageUri">advertising image uri</param>
        private void ShowImageToDisplayScreen(Uri imageUri) {
            // An even display index means image 0 leaves and image 1 enters, and an odd index the
            // reverse.
            Image outImage = _adImages[_currentDisplayScreenIndex % AdControl.c_adImageCount];
            Image inImage = _adImages[(_currentDisplayScreenIndex + 1) % AdControl.c_adImageCount];

            // Clearing the source first keeps the previous advert from flashing in the incoming
            // image before the new bitmap loads.
            inImage.Source = null;
            BitmapImage image = new BitmapImage(imageUri);
            // IgnoreImageCache makes each advert image be fetched again instead of served from the
            // cache.
            image.CreateOptions = BitmapCreateOptions.DelayCreation | BitmapCreateOptions.IgnoreImageCache;
            inImage.Source = image;

            // Stopping first lets the targets and values be changed if a previous slide is still
            // running.
            sbShowNextAd.Stop();

            Storyboard.SetTargetName(dmnImageMoveOut, outImage.Name);
            dmnImageMoveOut.From = 0;
            // The old image slides down by its own height, 80 in the default layout, while the new
            // one comes down from -80 to 0.
            dmnImageMoveOut.To = outImage.Height;

            Storyboard.SetTargetName(dmnImageMoveIn, inImage.Name);
            dmnImageMoveIn.From = -inImage.Height;
            dmnImageMoveIn.To = 0;

            sbShowNextAd.Begin();

            // The index is advanced after the animation is set up, so the image that just came in
            // becomes the next outgoing one.
            _currentDisplayScreenIndex++;

            if (AdContentPosted != null) {
                AdContentPosted(new AdContentPostedArgs(++_adContentPostedCount));
            }
        }

        /// <summary>
        /// construct advertising image uri
        /// </summary>
        /// <returns>absolute uri of ad image</returns>
        private Uri BuildImageUri() {
            // Uses the item under the cursor, so callers must have a non-empty list and a valid
            // cursor.
            return new Uri(string.Format(AdControl.c_adContentImageUrlFormat, ApplicationId, AdUnitId, _listAdContentItem[_cursorInContentList].AdContentId), UriKind.Absolute);
        }

        /// <summary>
        /// do something when ad content perform succeed, such as goto specified market to buy specified app.
        /// </summary>
        private void TakeActionForCurrentContent() {
            // The bounds check lets a tap before the first list arrives do nothing.
            if (_listAdContentItem != null && _cursorInContentList < _listAdContentItem.Count) {
                WebBrowserTask wb = new WebBrowserTask { URL = new Uri(string.Format(AdControl.c_adContentClickedUrlFormat, _listAdContentItem[_cursorInContentList].AdContentId), UriKind.Absolute).ToString() };
                wb.Show();
            }           
        }

        /// <summary>
        /// show ad progress bar overlay child ad image
        /// </summary>
        private void ShowProgress() {
            txtProgress.Visibility = System.Windows.Visibility.Visible;
            txtProgress.SetValue(Canvas.ZIndexProperty, 100);            
        }
        /// <summary>
        /// do not display ad progress bar
        /// </summary>
        private void HideProgress() {
            txtProgress.Visibility = System.Windows.Visibility.Collapsed;
            txtProgress.SetValue(Canvas.ZIndexProperty, 0);            
        }
    }
}
