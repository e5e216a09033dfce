/*
 * Hosts a WebBrowser above an optional ad panel, keeps its own back history and shows a progress
 * bar while pages load. Navigated pushes each visited Uri onto m_history, except for the
 * navigation that GoBack starts, which it marks with m_isNavigatingBack. GoBack pops the current
 * page and browses to the one beneath it. The browser's height is the control's height minus the
 * ad panel's, and the ad panel is placed on the Canvas directly below the browser.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Torrerio.WindowsPhone.Phone;
using Torrerio.WindowsPhone.Common;

namespace Torrerio.WindowsPhone.Control
{
    public partial class WebViewerControl : UserControl
    {
        private const string c_defaultSearchEngine = "http://www.bing.com";
        

        public WebViewerControl()
        {
            InitializeComponent();

            m_history = new Stack<Uri>();

            webBrowser.IsScriptEnabled = true;

            webBrowser.Navigated += new EventHandler<System.Windows.Navigation.NavigationEventArgs>(webBrowser_Navigated);
            webBrowser.Navigating += new EventHandler<NavigatingEventArgs>(webBrowser_Navigating);
            webBrowser.LoadCompleted += new System.Windows.Navigation.LoadCompletedEventHandler(webBrowser_LoadCompleted);

            this.SizeChanged += new SizeChangedEventHandler(WebViewerControl_SizeChanged);

            // The default engine has no trailing slash, which SearchOnWeb relies on when it
            // appends "/search".
            this.SearchEngine = c_defaultSearchEngine;
        }       

        #region Control status
        private void webBrowser_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            HideProgressBar();
        }

        private void WebViewerControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.UpdateWebBrowserSize();
        }

        private void webBrowser_Navigating(object sender, NavigatingEventArgs e)
        {
            this.ResetProgressBar();

            this.ShowProgressBar();
        }

        /// <summary>
        /// A back navigation clears the flag instead of pushing, so the page returned to is not
        /// stored twice. The bar is then hidden, reset and shown again; LoadCompleted's
        /// HideProgressBar is what later hides it.
        /// </summary>
        private void webBrowser_Navigated(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            if (!m_isNavigatingBack)
            {
                m_history.Push(e.Uri);
            }
            else
            {
                m_isNavigatingBack = false;
            }

            HideProgressBar();

            this.ResetProgressBar();

            this.ShowProgressBar();
        }        

        private void UpdateWebBrowserSize()
        {
            // Uses the laid-out size, so a host sized by its parent's layout is followed too.
            // Before the first layout it is 0, and SizeChanged sets the real size.
            webBrowser.Height = Math.Max(0, this.ActualHeight - panelAdControl.Height);
            webBrowser.Width = this.ActualWidth;

            panelAdControl.SetValue(Canvas.LeftProperty, 0.0);
            panelAdControl.SetValue(Canvas.TopProperty, webBrowser.Height);
        }

        private void ResetProgressBar()
        {
            progressBar.Value = 0;
        }

        private void ShowProgressBar()
        {
            UIElementHelper.Show(this.StatusPanel);
            this.progressBar.Opacity = 1.0;
            MoveProgressBar.Begin();
        }

        private void HideProgressBar()
        {
            HideSatusPanelSotoryBaord.Begin();
        } 
        #endregion

        /// <summary>
        /// The panel is sized before UpdateWebBrowserSize runs, so the new ad height is subtracted:
        /// with ActualHeight 800 and height 80, the browser gets 720 and the panel's top is 720.
        /// </summary>
        public void SetAdControl(string appId, string unitId, double height, double width)
        {
            this.m_adControl = new AdControlHelper();
            panelAdControl.Width = width;
            panelAdControl.Height = height;
            m_adControl.SetAdControl(appId, unitId, height, width, panelAdControl.Children);

            UpdateWebBrowserSize();

            this.InvalidateMeasure();
            this.InvalidateArrange();
        }  

        #region Pbulic Methods
        public void GoHome()
        {
            // Checks the property but browses the backing field; both refer to the same value.
            if (this.HomePage != null)
            {
                this.Browse(m_homePage);
            }
        }

        /// <summary>
        /// The top of the stack is the current page, so at least two entries are needed. With
        /// history A, B, C, the method pops C and browses to B, which stays on the stack.
        /// </summary>
        public void GoBack()
        {
            if (m_history.Count > 1)
            {
                webBrowser.IsScriptEnabled = true;
                m_isNavigatingBack = true;
                m_history.Pop();
                this.Browse(m_history.Peek());
            }
        }

        public void Browse(Uri uri)
        {
            webBrowser.Source = uri;
        }

        public void Browse(string webAddress)
        {
            if (!webAddress.ToLowerInvariant().StartsWith("http"))
            {
                webAddress = "http://" + webAddress;
            }
            this.Browse(new Uri(webAddress, UriKind.Absolute));
        }

        public void SearchOnWeb(string keywords)
        {
            // Keywords are escaped, so "a b" becomes "q=a%20b"; null searches with an empty query.
            this.Browse(this.SearchEngine + "/search?q=" + Uri.EscapeDataString(keywords ?? string.Empty));
        }
        #endregion

        /// <summary>
        /// Back stack of visited pages, with the current page on top; it is only filled by
        /// webBrowser_Navigated.
        /// </summary>
        private Stack<Uri> m_history;
        private AdControlHelper m_adControl;

        private bool m_isNavigatingBack = false;

        private Uri m_homePage;
        public Uri HomePage
        {
            get
            {
                return m_homePage;
            }
            set
            {
                m_homePage = value;
            }
        }

        public string SearchEngine { get; set; }
    }
}
