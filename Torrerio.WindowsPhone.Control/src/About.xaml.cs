/*
 * Shows an app's about page: title, version, product name, notes, a web-site line, an email line
 * and a more-products line. The text setters copy each value into its TextBlock, while WebSite and
 * Email only store the targets that the tap handlers use. Tapping the web-site line opens the
 * phone's browser task, or passes the address to BrowsingWebCallback when one is set. Tapping the
 * email line opens a compose task addressed to Email, with a subject built from ProductName and
 * Version.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Torrerio.WindowsPhone.Phone;
using Microsoft.Phone.Tasks;

namespace Torrerio.WindowsPhone.Control
{
    public partial class AboutControl : UserControl
    {
        /// <summary>
        /// The getters return these defaults until the matching setter runs; the TextBlocks keep
        /// whatever the XAML gives them until then.
        /// </summary>
        private string m_title="About";
        private string m_version="1.0.0.0";
        private string m_product="Product";
        private string m_webSite="http://www.sample-site.example";
        private string m_email="contact@sample-site.example";
        private string m_noteTitle="Tips: ";
        private string m_note="*";
        private Uri m_backgroundImagePath;
        private System.Windows.Media.Brush m_textForeground;

        /// <summary>
        /// When assigned, taps on the web-site line go to this callback instead of the phone's
        /// browser task.
        /// </summary>
        public BrowseWebDelegate BrowsingWebCallback;

        public AboutControl()
        {
            InitializeComponent();
        }

        public string Title
        {
            get { return m_title; }
            set {
                m_title = value;
                tbkTitle.Text = m_title;
            }
        }
        public string Version
        {
            get { return m_version; }
            set { 
                m_version = value;
                tbkVersion.Text = m_version;
            }
        }
        public string ProductName
        {
            get { return m_product; }
            set { 
                m_product = value;
                tbkProduct.Text = m_product;
            }
        }
        /// <summary>
        /// Only stores the address the tap handler opens; the text on screen is set separately
        /// through WebSiteText, so the two can differ.
        /// </summary>
        public string WebSite
        {
            get { return m_webSite; }
            set{
                m_webSite = value;
            }
        }
        public string WebSiteText
        {
            get { return tbkWebSite.Text ; }
            set { 
                tbkWebSite.Text = value;
            }
        }
        /// <summary>
        /// As with WebSite, the address handed to the compose task is kept apart from the displayed
        /// EmailText.
        /// </summary>
        public string Email
        {
            get { return m_email; }
            set { 
                m_email = value;
            }
        }
        public string EmailText
        {
            get { return tbkEmail.Text; }
            set { 
                tbkEmail.Text=value;
            }
        }

        public string NoteTitle
        {
            get { return m_noteTitle; }
            set { 
                m_noteTitle = value;
                tbkNoteTitle.Text = m_noteTitle;
            }
        }

        public string Note
        {
            get { return m_note; }
            set { 
                m_note = value;
                tbkNote.Text = m_note;
            }
        }

        /// <summary>
        /// Builds a new ImageBrush from the Uri and assigns it to both the control and LayoutRoot,
        /// so both layers show the same picture.
        /// </summary>
        public Uri BackgroundImagePath
        {
            get { return m_backgroundImagePath; }
            set { 
                m_backgroundImagePath = value;

                ImageBrush ib = new ImageBrush();
                BitmapImage bitmapImage = new BitmapImage(m_backgroundImagePath);
                ib.ImageSource = bitmapImage;
                this.Background = ib;
                this.LayoutRoot.Background = this.Background;

            }
        }

        /// <summary>
        /// Declared on this class, it hides the inherited Foreground: the getter returns null until
        /// set, and the setter paints all seven TextBlocks rather than the control's own
        /// Foreground.
        /// </summary>
        public System.Windows.Media.Brush Foreground
        {
            get {    return m_textForeground;    }
            set {
                m_textForeground = value;

                tbkProduct.Foreground = m_textForeground;
                tbkTitle.Foreground = m_textForeground;
                tbkVersion.Foreground = m_textForeground;
                tbkWebSite.Foreground = m_textForeground;
                tbkEmail.Foreground = m_textForeground;

                tbkNoteTitle.Foreground = m_textForeground;
                tbkNote.Foreground = m_textForeground;
            }
        }

        /// <summary>
        /// With no callback the address must be absolute, or the Uri constructor throws
        /// UriFormatException; the callback path also accepts a relative address.
        /// </summary>
        private void tbkWebSite_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this.BrowsingWebCallback == null)
            {
                WebBrowserTask browseTask = new WebBrowserTask();
                browseTask.Uri = new Uri(this.WebSite, UriKind.Absolute);
                browseTask.Show();
            }
            else
            {               
                this.BrowsingWebCallback(new Uri(this.WebSite, UriKind.RelativeOrAbsolute));
            }
        }
   
        private void tbkEmail_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            TextBlock textLine = sender as TextBlock;
            if (textLine != null)
            {
                EmailComposeTask email = new EmailComposeTask();
                email.To = this.Email;
                email.Body = "";
                email.Subject = "Questions about " + this.ProductName + " " + this.Version;
                email.Show();
            }
        }

        /// <summary>
        /// Opens the marketplace product list through MarketplaceHelper; like the email handler, it
        /// acts only when the sender is a TextBlock.
        /// </summary>
        private void tbkMore_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            TextBlock textLine = sender as TextBlock;
            if (textLine != null)
            {
                MarketplaceHelper helper = new MarketplaceHelper();
                helper.ShowProducts();
            }    

        }    
    }


}
