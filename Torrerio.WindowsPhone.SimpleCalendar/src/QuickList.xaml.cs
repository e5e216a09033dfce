/*
 * Builds one tappable row for each favorite day in the app's shared QuickList and gives past days
 * their own styles. OnNavigatedTo rebuilds the rows each time the page is shown. It adds up the
 * heights of past rows so the list can open near the first day from today on. Each row's Tag holds
 * its day's ticks as text. Tapping a row turns those ticks back into a date, stores it in
 * CommonStaticData.SelectedTime and opens the day notes page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Torrerio.WindowsPhone.Common;
using Torrerio.WindowsPhone.Phone;

namespace Torrerio.WindowsPhone.SimpleCalendar
{
    public partial class QuickListPage : PhoneApplicationPage
    {
        QuickList m_favoriteList;
        double    m_scrollOffset;

        AdControlHelper m_adControl;

        public QuickListPage()
        {
            InitializeComponent();

            m_favoriteList = (Application.Current as App).FavoriteDayList;

            m_adControl = new AdControlHelper();
            m_adControl.SetAdControlForTrial("YOUR_AD_CENTER_APPLICATION_ID", "YOUR_AD_CENTER_UNIT_ID_QUICKLIST", ConstentValues.App.AdControlHeight, ConstentValues.App.AdControlWidth, cvsAdContainer.Children);
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Clears the old rows and resets the offset first, otherwise each return to the page
            // would add duplicate rows and grow the offset.
            pnlQuickListContent.Children.Clear();
            m_scrollOffset = 0;
            // Keys are day ticks; the offset sum treats every past row met in this order as lying
            // above the first current one.
            m_favoriteList.SortByKey();
            foreach (var item in m_favoriteList.SortedListByKey)
            {
                DateTime time = new DateTime(item.Key);
                string text = item.Value;

                CreateNoteItemOnPage(time, text, ref m_scrollOffset);
            }

            // Lays out the newly added rows before scrolling, so the scroll viewer knows the new
            // content height.
            sclQuickListPanel.UpdateLayout();
            // Backs off 100 so part of the last past day stays in view; for example, three past
            // rows of height 80 give 240, and the list scrolls to 140, while an offset of 0 stays
            // 0.
            sclQuickListPanel.ScrollToVerticalOffset((m_scrollOffset > 0) ? m_scrollOffset - 100 : m_scrollOffset);           
        }

        void CreateNoteItemOnPage(DateTime time, string text, ref double scrollOffset)
        {
            // container
            Canvas canvasContainer = new Canvas();
            canvasContainer.Style = Application.Current.Resources[(time < DateTimeHelper.Today) ? "styleQuickListItemCanvasExpired" : "styleQuickListItemCanvas"] as Style;
            // Stores the ticks as text; the tap handler reads them back with Convert.ToInt64.
            canvasContainer.Tag = time.Ticks.ToString();
            canvasContainer.MouseLeftButtonUp += new MouseButtonEventHandler(textBlock_MouseLeftButtonUp);
            
            // time
            TextBlock textBlockTime = new TextBlock();
            textBlockTime.Style = Application.Current.Resources[(time < DateTimeHelper.Today) ? "styleQuickListItemTimeExpired" : "styleQuickListItemTime"] as Style;            
            textBlockTime.Text = time.ToString("MM/dd/yyyy");
            canvasContainer.Children.Add(textBlockTime);

            // note
            TextBlock textBlockNote = new TextBlock();
            textBlockNote.Style = Application.Current.Resources[(time < DateTimeHelper.Today) ? "styleQuickListItemNoteExpired" : "styleQuickListItemNote"] as Style;
            textBlockNote.Text = text;
            canvasContainer.Children.Add(textBlockNote);

            // Each past day adds its style's height to the offset (the row is not laid out yet),
            // so the list can open at the first day from today on.
            if (time < DateTimeHelper.Today)
            {
                scrollOffset += (double)canvasContainer.GetValue(Canvas.HeightProperty);
            }

            pnlQuickListContent.Children.Add(canvasContainer);
        }

        private void textBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Canvas canvasContainer = sender as Canvas;
            if (canvasContainer != null)
            {
                // Rebuilds the exact day from the row's ticks for the day notes page to read.
                CommonStaticData.SelectedTime = new DateTime(Convert.ToInt64(canvasContainer.Tag));
                NavigationService.Navigate(new Uri("/DayNotes.xaml", UriKind.Relative));
            }
        }
    }
}
