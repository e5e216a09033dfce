/*
 * Acts as the entry page and forwards to the calendar page, carrying over any function value from
 * its own query string. If the license has not expired, it forwards at once on its first
 * navigation. If the license has expired, it shows a trial panel with ads instead. The Continue
 * button on that panel is enabled by whichever comes first, the first posted ad or a five-second
 * timer. The other buttons open the marketplace product list, the rating page and a mail share.
 */
using Microsoft.Phone.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Torrerio.WindowsPhone.Common;
using Torrerio.WindowsPhone.Phone;
using System.Windows.Threading;
using Torrerio.WindowsPhone.AdControl;
using System.Windows.Navigation;

namespace Torrerio.WindowsPhone.SimpleCalendar
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Seconds to wait before Continue is enabled even if no ad has been posted.
        /// </summary>
        const int c_timeoutBeforeContinueShows = 5;

        /// <summary>
        /// Set in the constructor and cleared after the first OnNavigatedTo, so the automatic
        /// forward happens once per page instance and not when the user navigates back here.
        /// </summary>
        bool _newInstance;
        MarketplaceHelper _marketplaceHelper;

        DispatcherTimer _enableContinueTimer;
        LicenseChecker _licenseHelper;

        AdControlHelper _adControl;
        bool _adVersion;

        // 构造函数
        public MainPage()
        {
            InitializeComponent();
            _newInstance = true;

            _marketplaceHelper = new MarketplaceHelper();
            _licenseHelper = CommonStaticData.LicenseHelper;

            _enableContinueTimer = new DispatcherTimer();
            _enableContinueTimer.Interval = TimeSpan.FromSeconds(c_timeoutBeforeContinueShows);
            _enableContinueTimer.Tick += new EventHandler(_enableContinueTimer_Tick);

            // An expired license selects the ad version, and only that version starts ads and the
            // timer.
            _adVersion = _licenseHelper.IsExpired;
            if (_adVersion)
            {
                // Stays disabled until either the timer tick or the first ad post enables it.
                btnContinue.IsEnabled = false;
                wpadcControl.ApplicationId = "YOUR_AD_APPLICATION_ID";
                wpadcControl.AdUnitId = "YOUR_AD_UNIT_ID";
                wpadcControl.AdContentPosted += new AdContentPostedEventHandler(wpadcControl_AdContentPosted);
                wpadcControl.Start();
                _enableContinueTimer.Start();

                _adControl = new AdControlHelper();
                _adControl.SetAdControl("YOUR_AD_CENTER_APPLICATION_ID", "YOUR_AD_CENTER_UNIT_ID_MAIN", ConstentValues.App.AdControlHeight, ConstentValues.App.AdControlWidth, cvsAdContainer.Children);
            }

            cvsTrialVersionPanel.Visibility = _adVersion ? Visibility.Visible : Visibility.Collapsed;
            cvsFullVersionPanel.Visibility = _adVersion ? Visibility.Collapsed : Visibility.Visible;
        }

        void _enableContinueTimer_Tick(object sender, EventArgs e)
        {
            // Stopped on its first tick so the timer fires only once.
            _enableContinueTimer.Stop();            
            btnContinue.IsEnabled = true;
        }

        void wpadcControl_AdContentPosted(AdContentPostedArgs args)
        {
            // Only the first posted ad enables the button; later posts change nothing.
            if (args.AdPostedCount == 1)
            {
                btnContinue.IsEnabled = true;
            }

        }
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            if (_newInstance)
            {
                // In the ad version the user leaves through Continue instead.
                if (!_adVersion)
                {
                    NavigateToCalendarpage();
                }

                _newInstance = false;
            }
        }

        /// <summary>
        /// Hands this page's function (a reminder's gotoDayNotes) on to the calendar page.
        /// </summary>
        void NavigateToCalendarpage()
        {
            // If the function value is empty, the plain calendar page is opened; otherwise the
            // value is passed on under the same key.
            string function = new QueryStringHelper(NavigationContext.QueryString).GetValue(ConstentValues.NavigationUrl.FunctionKey);
            this.NavigationService.Navigate(new Uri(string.IsNullOrEmpty(function) ? "/CalendarPage.xaml"
                : QueryStringHelper.FormNavigationUri("CalendarPage.xaml", ConstentValues.NavigationUrl.FunctionKey, function), UriKind.Relative));
        }

        private void btnBuyFullVersion_Click(object sender, RoutedEventArgs e)
        {
            _marketplaceHelper.ShowProducts("Beautiful Calendar 2");
        }

        private void btnContinue_Click(object sender, RoutedEventArgs e)
        {               
            NavigateToCalendarpage();            
        }

        private void btnRateApp_Click(object sender, RoutedEventArgs e)
        {
            _marketplaceHelper.GotoMarketPlace();
        }

        private void btnShareApp_Click(object sender, RoutedEventArgs e)
        {            
            MailHelper.ShareApp("http://www.windowsphone.com/en-US/apps/YOUR_STORE_APP_ID", "Beautiful Calendar 2");
        }
    }
}
