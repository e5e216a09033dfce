/*
 * Shows a month calendar page: a grid of bordered day cells is filled starting from the Sunday on
 * or before the first of the month, styled per month, and each cell's date is kept in its Tag. A
 * vertical flick moves to the next or previous month. Tapping a cell selects it and lists its
 * holiday, its history entry and its first note below the grid; tapping the selected cell again
 * opens DayNotes. The event XML for the shown year is looked for in a memory cache, then on disk,
 * and only then downloaded, and each completed download refills the grid. The shown month and the
 * selected date are shared with other pages through CommonStaticData.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Torrerio.WindowsPhone.Common;
using Torrerio.WindowsPhone.Phone;
using System.Windows.Media.Imaging;
using System.Net;

namespace Torrerio.WindowsPhone.SimpleCalendar
{
    public partial class CalendarPage : PhoneApplicationPage
    {
        /// <summary>
        /// Prefixes written into the mark column beside each event line, so the user can tell
        /// holiday, history and note entries apart.
        /// </summary>
        const string m_holidayMark = "E:";
        const string m_todayInHistoryMark = "H:";
        const string m_noteMark = "N:";

        private Torrerio.WindowsPhone.Common.GestureHelper m_gestureHelper;

        /// <summary>
        /// The month on display; only Year and Month are read, and the day part can be any day of
        /// that month.
        /// </summary>
        private DateTime m_currentDateTime;

        /// <summary>
        /// The selected cell, or null when none is selected; its font size and border style are
        /// changed while selected.
        /// </summary>
        private TextBlock m_selectedDateText;
        /// <summary>
        /// The cell last marked as today; UnsetToday restores its look but keeps the reference.
        /// </summary>
        private TextBlock m_textToday;

        /// <summary>
        /// Two clients, so the holiday download and the history download can run at the same time;
        /// a WebClient runs only one request at a time.
        /// </summary>
        private WebClient m_webClient;
        private WebClient m_todayInHistoryWebClient;

        /// <summary>
        /// The border style the selected cell had before selection, restored by DeselectDay; for
        /// today's cell this is the today border.
        /// </summary>
        private Style m_originalBorderSytle;

        private DateNoteLists m_noteLists;

        private LicenseChecker m_licenseChecker;

        private AdControlHelper m_adControl;
        private AdControlHelper m_adControl2;

        /// <summary>
        /// Indexed by month minus one (0 for January to 11 for December), like every per-month
        /// array in this class.
        /// </summary>
        private string[] m_monthBgImage = { 
                                              "images/calenderbg-01.png", "images/calenderbg-02.png",
                                              "images/calenderbg-03.png", "images/calenderbg-04.png",
                                              "images/calenderbg-05.png", "images/calenderbg-06.png",
                                              "images/calenderbg-07.png", "images/calenderbg-08.png",
                                              "images/calenderbg-09.png", "images/calenderbg-10.png",
                                              "images/calenderbg-11.png", "images/calenderbg-12.png"
                                          };
        private ImageBrush[] m_bgImageBrush;

        public CalendarPage()
        {
            InitializeComponent();
            // One brush per month is built up front, so changing month only swaps the canvas
            // background.
            m_bgImageBrush = new ImageBrush[12];
            for (int iCounter = 0; iCounter < m_bgImageBrush.Length; iCounter++)
            {
                m_bgImageBrush[iCounter] = new ImageBrush();
                m_bgImageBrush[iCounter].ImageSource = new BitmapImage(new Uri(m_monthBgImage[iCounter], UriKind.Relative));
            }

            m_webClient = new WebClient();
            m_webClient.DownloadStringCompleted += new DownloadStringCompletedEventHandler(m_webClient_DownloadStringCompleted);

            m_todayInHistoryWebClient = new WebClient();
            m_todayInHistoryWebClient.DownloadStringCompleted += new DownloadStringCompletedEventHandler(m_todayInHistoryWebClient_DownloadStringCompleted);

            m_gestureHelper = new Common.GestureHelper();

            this.textMonth.MouseLeftButtonUp += new MouseButtonEventHandler(textMonth_MouseLeftButtonUp);
            this.textYear.MouseLeftButtonUp += new MouseButtonEventHandler(textYear_MouseLeftButtonUp);

            // Passing true makes these handlers run even when a child day cell has already marked
            // the manipulation as handled, so a flick that starts on a date still changes the
            // month.
            this.canvasBackground.AddHandler(UIElement.ManipulationStartedEvent, new EventHandler<ManipulationStartedEventArgs>(canvasCalendar_ManipulationStarted), true);
            this.canvasBackground.AddHandler(UIElement.ManipulationDeltaEvent, new EventHandler<ManipulationDeltaEventArgs>(canvasCalendar_ManipulationDelta), true);
            this.canvasBackground.AddHandler(UIElement.ManipulationCompletedEvent, new EventHandler<ManipulationCompletedEventArgs>(CanvasCalendar_ManipulationCompleted), true);

            this.m_noteLists = ((App)Application.Current).NoteLists;

            this.m_licenseChecker = CommonStaticData.LicenseHelper;

            // Every Border in the grid must hold a TextBlock, or the cast yields null and
            // attaching the handler throws.
            foreach (UIElement childElement in gridCalendar.Children)
            {
                if (childElement is Border)
                {
                    Border border = childElement as Border;
                    TextBlock textBlock = border.Child as TextBlock;
                    textBlock.MouseLeftButtonDown += new MouseButtonEventHandler(text_MouseLeftButtonDown);
                    textBlock.MouseLeftButtonUp += new MouseButtonEventHandler(text_MouseLeftButtonUp);
                }
            }

            m_adControl = new AdControlHelper();

            m_adControl2 = new AdControlHelper();
            m_adControl2.SetAdControlForTrial("YOUR_AD_APPLICATION_ID", "YOUR_AD_UNIT_ID", ConstentValues.App.AdControlHeight, ConstentValues.App.AdControlWidth, this.canvasBottomAd.Children);
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            QueryStringHelper queryStringHelper = new QueryStringHelper(this.NavigationContext.QueryString);
            string action = queryStringHelper.GetValue("function");
            string currentDateStr = queryStringHelper.GetValue("dateTime");
            // With no dateTime query value, the month of the shared current time is used, starting
            // on its first day. A parsed value keeps its day, which is harmless because only its
            // month and year are read.
            m_currentDateTime = string.IsNullOrEmpty(currentDateStr) ? DateTimeHelper.GetMonthFirstDay(CommonStaticData.CurrentTime) : DateTime.Parse(currentDateStr);

            // Downloads start here without waiting, so the first fill may have no events; each
            // completion handler fills the grid again.
            this.DownloadEventFilesIfNotExists();
            this.FillCalendar();

            switch (action)
            {
                // This action opens the day's notes straight away. FillCalendar has just selected
                // today if it is in the grid, which sets the shared selected date. Coming Back
                // from DayNotes brings the same query, so the notes open only on a new arrival.
                case "gotoDayNotes":
                    if (e.NavigationMode != System.Windows.Navigation.NavigationMode.Back)
                    {
                        this.NavigationService.Navigate(new Uri("/DayNotes.xaml", UriKind.Relative));
                    }
                    break;
                default:
                    break;
            }
        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            // The license check runs on each back press; the event is not cancelled, so back
            // navigation goes ahead.
            this.m_licenseChecker.Check();
        }

        private Uri GetEventWebServiceUri()
        {
            // Each helper is built from the year on display, not from the year of the date passed
            // in, so cells from a neighboring year in the grid are looked up in the shown year's
            // data.
            YearUsHolidayEventHelper helper = new YearUsHolidayEventHelper(this.m_currentDateTime.Year);

            return helper.EventWebServiceUri;
        }

        private string GetEventFilename()
        {
            YearUsHolidayEventHelper helper = new YearUsHolidayEventHelper(this.m_currentDateTime.Year);
            return helper.EventFilename;
        }

        private string GetDateEvent(DateTime dateTime)
        {
            YearUsHolidayEventHelper helper = new YearUsHolidayEventHelper(this.m_currentDateTime.Year);
            return helper.GetDateEvent(dateTime);
        }

        private Uri GetTodayInHistoryEventWebServiceUri()
        {
            YearTodayInHistoryWorldEventHelper helper = new YearTodayInHistoryWorldEventHelper(this.m_currentDateTime.Year);

            return helper.EventWebServiceUri;
        }

        private string GetTodayInHistoryEventFilename()
        {
            YearTodayInHistoryWorldEventHelper helper = new YearTodayInHistoryWorldEventHelper(this.m_currentDateTime.Year);
            return helper.EventFilename;
        }

        private string GetTodayInHistoryDateEvent(DateTime dateTime)
        {
            YearTodayInHistoryWorldEventHelper helper = new YearTodayInHistoryWorldEventHelper(this.m_currentDateTime.Year);
            return helper.GetDateEvent(dateTime);
        }

        /// <summary>
        /// Each of the two event sets is found in three steps: the in-memory cache, then the file
        /// on disk (which is copied into the cache), then a download. A download happens only when
        /// both earlier steps give an empty string.
        /// </summary>
        private void DownloadEventFilesIfNotExists()
        {
            string eventXml = EventXmlHelper.GetEventXml(GetEventFilename());
            if (string.IsNullOrEmpty(eventXml))
            {
                ////need to download events
                eventXml = FileHelper.ReadFromNE(GetEventFilename());
                if (string.IsNullOrEmpty(eventXml))
                {
                    ////is not on disk
                    this.StartDownloadEvents();
                }
                else
                {
                    ////is on disk
                    EventXmlHelper.SetEventXml(GetEventFilename(), eventXml);
                }
            }

            string todayInHistoryEventXml = EventXmlHelper.GetEventXml(GetTodayInHistoryEventFilename());
            if (string.IsNullOrEmpty(todayInHistoryEventXml))
            {
                ////need to download events
                todayInHistoryEventXml = FileHelper.ReadFromNE(GetTodayInHistoryEventFilename());
                if (string.IsNullOrEmpty(todayInHistoryEventXml))
                {
                    ////is not on disk
                    this.StartDownloadTodayInHistoryEvents();
                }
                else
                {
                    ////is on disk
                    EventXmlHelper.SetEventXml(GetTodayInHistoryEventFilename(), todayInHistoryEventXml);
                }
            }
        }

        void textYear_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The displayed month is stored before leaving, so the year and month pickers start
            // from it.
            CommonStaticData.CurrentTime = this.m_currentDateTime;
            this.NavigationService.Navigate(new Uri("/ChooseYear.xaml", UriKind.Relative));
        }

        void textMonth_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            CommonStaticData.CurrentTime = this.m_currentDateTime;
            this.NavigationService.Navigate(new Uri("/ChooseMonth.xaml", UriKind.Relative));
        }

        void canvasCalendar_ManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
        }

        void canvasCalendar_ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
        }

        void CanvasCalendar_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            // Only a flick counts; a slow drag ends without a month change and is left unhandled.
            // A downward flick moves forward a month and an upward flick moves back.
            if (m_gestureHelper.IsFlick(e.FinalVelocities))
            {
                if (m_gestureHelper.IsMovingDown(e.TotalManipulation))
                {
                    ////moving down
                    this.MoveToNextMonth();
                }
                else if (m_gestureHelper.IsMovingUp(e.TotalManipulation))
                {
                    ////moving up
                    this.MoveToPreviousMonth();
                }

                e.Handled = true;
            }
        }

        void text_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        void text_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A second tap on the already selected cell opens the notes page, which reads the date
            // that SelectTextBlock stored in CommonStaticData.SelectedTime.
            if (this.m_selectedDateText == sender)
            {
                ////switch to day note page
                this.NavigationService.Navigate(new Uri("/DayNotes.xaml", UriKind.Relative));
            }
            else
            {
                this.SelectTextBlock(sender as TextBlock);
            }

        }

        private void FillCalendar()
        {
            // The month shown is kept, so coming back to this page shows it again.
            CommonStaticData.CurrentTime = this.m_currentDateTime;
            // This cached XML only decides the holiday styling of cells; the event texts shown
            // under the grid come from the year helpers in SelectTextBlock.
            string eventXml = EventXmlHelper.GetEventXml(GetEventFilename());
            this.textYear.Text = this.m_currentDateTime.Year.ToString();
            // Month is 1 to 12, so Month - 1 indexes the twelve-entry style arrays.
            this.textYear.Style = this.m_YearStyles[m_currentDateTime.Month - 1];
            this.textYearMontherSeperator.Style = this.m_YearStyles[m_currentDateTime.Month - 1];
            this.textMonth.Text = ((MonthEnum)(m_currentDateTime.Month)).ToString();
            this.textMonth.Style = this.m_MonthStyles[m_currentDateTime.Month - 1];
            this.textWeekDaySunday.Style = this.m_WeekEndDayNameStyles[m_currentDateTime.Month - 1];
            this.textWeekDayMonday.Style = this.m_WeekDayNameStyles[m_currentDateTime.Month - 1];
            this.textWeekDayTuesday.Style = this.m_WeekDayNameStyles[m_currentDateTime.Month - 1];
            this.textWeekDayWednsday.Style = this.m_WeekDayNameStyles[m_currentDateTime.Month - 1];
            this.textWeekDayThursday.Style = this.m_WeekDayNameStyles[m_currentDateTime.Month - 1];
            this.textWeekDayFriday.Style = this.m_WeekDayNameStyles[m_currentDateTime.Month - 1];
            this.textWeekDaySaturday.Style = this.m_WeekEndDayNameStyles[m_currentDateTime.Month - 1];

            this.SetBgForMonth(m_currentDateTime);

            DateTime firstDay = DateTimeHelper.GetMonthFirstDay(m_currentDateTime);
            // DayOfWeek counts Sunday as 0, so this is how many days the grid starts before the
            // first. If the first falls on a Wednesday, addValue is 3 and the first cell is the
            // Sunday three days earlier; if it falls on a Sunday, the grid starts on the first
            // itself.
            int addValue = (int)firstDay.DayOfWeek;
            DateTime firstDateInCalendar = firstDay - new TimeSpan(addValue, 0, 0, 0);

            // Both earlier highlights are undone before the loop, so the enlarged font and the
            // today underline do not carry over into the new month.
            this.UnsetToday();
            this.DeselectDay();
            int counter = 0;
            TextBlock todayTextBlock = null;
            // Dates go to cells in the order the Borders appear in gridCalendar.Children, so that
            // order must match the visual layout.
            foreach (UIElement element in gridCalendar.Children)
            {
                if (element is Border)
                {
                    Border border = element as Border;
                    TextBlock text = border.Child as TextBlock;
                    DateTime currentDate = firstDateInCalendar + new TimeSpan(counter++, 0, 0, 0);
                    text.Text = (currentDate.Day).ToString();
                    // The date is kept as a short date string and parsed back by SelectTextBlock,
                    // so both steps rely on the same current culture.
                    text.Tag = currentDate.ToShortDateString();

                    // A cell with any event gets the holiday style whatever its month; otherwise
                    // its style depends on whether it belongs to the shown month or spills over
                    // from a neighboring one.
                    text.Style = (Style)App.Current.Resources[string.IsNullOrEmpty(EventXmlHelper.GetEvent(currentDate, currentDate, eventXml)) ? (currentDate.Month == this.m_currentDateTime.Month ? "styleThisMonthDay" : "styleOtherMonthDay") : "styleHoliday"];

                    if (DateTimeHelper.IsToday(currentDate))
                    {
                        SetToday(text);

                        todayTextBlock = text;
                    }
                    else
                    {
                        // The event lines are cleared for each non-today cell, so when today is
                        // not in the grid the lines stay empty and no cell is selected.
                        this.textEvent1.Text = null;
                        this.textMark1.Text = null;
                        this.textEvent2.Text = null;
                        this.textMark2.Text = null;
                        this.textEvent3.Text = null;
                        this.textMark3.Text = null;

                        border.Style = (Style)App.Current.Resources["styleMonthDayBorder"];
                    }
                }
            }

            // Today is selected only after the loop, so its event lines are written after the
            // clearing done for other cells.
            if (todayTextBlock != null)
                this.SelectTextBlock(todayTextBlock);
        }

        private void SelectDay(TextBlock textBlock)
        {
            // Only one cell is highlighted at a time: the previous selection is restored before
            // the new one is saved.
            this.DeselectDay();

            Border border = textBlock.Parent as Border;

            m_selectedDateText = textBlock;
            this.m_selectedOriginalFontSize = m_selectedDateText.FontSize;
            // A 20-point date becomes 26 points while selected; the original size is saved first
            // so DeselectDay can put it back.
            m_selectedDateText.FontSize *= 1.3;

            m_originalBorderSytle = border.Style;
            border.Style = (Style)App.Current.Resources["styleSelectedDayBorder"];
        }

        private void DeselectDay()
        {
            if (this.m_selectedDateText != null)
            {
                m_selectedDateText.FontSize = this.m_selectedOriginalFontSize;

                Border border = m_selectedDateText.Parent as Border;

                border.Style = this.m_originalBorderSytle;
                m_selectedDateText = null;
            }
        }

        private void SelectTextBlock(TextBlock textBlock)
        {
            this.SelectDay(textBlock);
            // The date is rebuilt from the Tag written by FillCalendar.
            DateTime currentDate = DateTime.Parse(textBlock.Tag.ToString());

            TextBlock textBlockEvent = this.textEvent1;
            TextBlock textBlockMark = this.textMark1;

            this.textEvent1.Text = null;
            this.textMark1.Text = null;
            this.textEvent2.Text = null;
            this.textMark2.Text = null;
            this.textEvent3.Text = null;
            this.textMark3.Text = null;

            string holidayText = this.GetDateEvent(currentDate);
            if (!string.IsNullOrEmpty(holidayText))
            {
                textBlockEvent.Text = holidayText;
                textBlockEvent.Style = this.m_HolidayNotestyles[currentDate.Month - 1];

                textBlockMark.Text = m_holidayMark;
                textBlockMark.Style = this.m_HolidayNotestyles[currentDate.Month - 1];
            }
            // A pair is free when its mark is empty, since every filled pair gets a mark.
            if (string.IsNullOrEmpty(textMark1.Text))
            {
                textBlockEvent = this.textEvent1;
                textBlockMark = this.textMark1;
            }
            else
            {
                textBlockEvent = this.textEvent2;
                textBlockMark = this.textMark2;
            }

            string todayInHistoryText = this.GetTodayInHistoryDateEvent(currentDate);
            if (!string.IsNullOrEmpty(todayInHistoryText))
            {
                textBlockEvent.Text = todayInHistoryText;
                textBlockEvent.Style = this.m_HolidayNotestyles[currentDate.Month - 1];

                textBlockMark.Text = m_todayInHistoryMark;
                textBlockMark.Style = this.m_HolidayNotestyles[currentDate.Month - 1];
            }
            if (string.IsNullOrEmpty(textMark1.Text))
            {
                textBlockEvent = this.textEvent1;
                textBlockMark = this.textMark1;
            }
            else if (string.IsNullOrEmpty(textMark2.Text))
            {
                textBlockEvent = this.textEvent2;
                textBlockMark = this.textMark2;
            }
            else
            {
                textBlockEvent = this.textEvent3;
                textBlockMark = this.textMark3;
            }

            IEnumerable<NoteEntity> currentDateNotes = this.m_noteLists.GetForCurrentDay(currentDate);
            // Only the subject of the first note for the day is shown; a null or empty list leaves
            // the note line blank.
            NoteEntity note = (currentDateNotes != null) && (currentDateNotes.Count() > 0) ? currentDateNotes.ElementAtOrDefault(0) : null;
            string text = (note == null) ? null : note.Subject;
            if (!string.IsNullOrEmpty(text))
            {
                textBlockEvent.Text = text;
                textBlockEvent.Style = this.m_HolidayNotestyles[currentDate.Month - 1];

                textBlockMark.Text = m_noteMark;
                textBlockMark.Style = this.m_HolidayNotestyles[currentDate.Month - 1];
            }

            // Set last, so the notes page and the Info button always act on the cell that was just
            // selected.
            CommonStaticData.SelectedTime = currentDate;
        }

        private void SetToday(TextBlock textBlock)
        {
            // Any earlier today cell is restored before the new one is marked.
            UnsetToday();

            Border border = textBlock.Parent as Border;

            m_textToday = textBlock;
            m_textToday.TextDecorations = TextDecorations.Underline;

            border.Style = (Style)App.Current.Resources["styleTodayDayBorder"];
        }

        private void UnsetToday()
        {
            if (this.m_textToday != null)
            {
                m_textToday.TextDecorations = null;

                Border border = m_textToday.Parent as Border;

                // The border is reset to the plain month style, not to what it had before, so a
                // selected today cell loses both highlights at once.
                border.Style = (Style)App.Current.Resources["styleMonthDayBorder"];
            }
        }

        private void MoveToNextMonth()
        {
            // AddMonths keeps the day when it can and otherwise takes the last day of the new
            // month: day 31 plus one month gives day 30 in a 30-day month. Only month and year are
            // used, so this drift has no effect on the grid.
            m_currentDateTime = m_currentDateTime.AddMonths(1);

            FillCalendar();
        }

        private void MoveToPreviousMonth()
        {
            m_currentDateTime = m_currentDateTime.AddMonths(-1);

            FillCalendar();
        }

        private void SetBgForMonth(DateTime dateTime)
        {
            this.canvasBackground.Background = m_bgImageBrush[dateTime.Month - 1];
        }

        private void StartDownloadEvents()
        {
            // A call while the client is busy is ignored, because WebClient does not accept a
            // second request while one is running.
            if (!this.m_webClient.IsBusy)
            {
                // The file name goes along as the user state, so the completion handler stores the
                // result under the name of the year that was requested, even if the page has moved
                // to another year since.
                this.m_webClient.DownloadStringAsync(this.GetEventWebServiceUri(), this.GetEventFilename());
            }
        }

        private void m_webClient_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            // Result is read only after success, since reading it after an error or cancel throws.
            // A failed download leaves neither cache nor file, so the next navigation to this page
            // tries again.
            if (!e.Cancelled && (e.Error == null))
            {
                EventXmlHelper.SetEventXml(e.UserState.ToString(), e.Result);
                FileHelper.WriteToNE(e.UserState.ToString(), e.Result);

                this.FillCalendar();
            }
        }

        private void StartDownloadTodayInHistoryEvents()
        {
            if (!this.m_todayInHistoryWebClient.IsBusy)
            {
                this.m_todayInHistoryWebClient.DownloadStringAsync(this.GetTodayInHistoryEventWebServiceUri(), this.GetTodayInHistoryEventFilename());
            }
        }

        private void m_todayInHistoryWebClient_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            if (!e.Cancelled && (e.Error == null))
            {
                EventXmlHelper.SetEventXml(e.UserState.ToString(), e.Result);
                FileHelper.WriteToNE(e.UserState.ToString(), e.Result);

                this.FillCalendar();
            }
        }

        private void ApplicationBarIconButton_Click_Today(object sender, EventArgs e)
        {
            // Today's date is used as is, not moved to the first of the month; FillCalendar then
            // selects today's cell.
            this.m_currentDateTime = DateTimeHelper.Today;
            this.FillCalendar();
        }

        private void ApplicationBarIconButton_Click_Count(object sender, EventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/CountDays.xaml", UriKind.Relative));
        }

        private void ApplicationBarIconButton_Click_About(object sender, EventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/About.xaml", UriKind.Relative));
        }

        private void ApplicationBarIconButton_Click_RemoveAd(object sender, EventArgs e)
        {
            ((App)Application.Current).GotoMarketPlace();
        }

        private void ApplicationBarMenuItem_Click_Favorite(object sender, EventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/QuickList.xaml", UriKind.Relative));
        }

        private void ApplicationBarIconButton_Click_Info(object sender, EventArgs e)
        {
            // Does nothing while no cell is selected, for example after moving to a month that
            // does not contain today.
            if (this.m_selectedDateText != null)
                ////switch to day note page
                this.NavigationService.Navigate(new Uri("/DayNotes.xaml", UriKind.Relative));
        }

        #region Month & Year Styles

        /// <summary>
        /// Field initializers run while the page is constructed, before the constructor body, so
        /// these resources must already be loaded into the application. A missing key leaves a null
        /// entry because of the as cast.
        /// </summary>
        private Style[] m_YearStyles = new Style[]{
            App.Current.Resources["styleYearForJan"] as Style,
            App.Current.Resources["styleYearForFeb"] as Style,
            App.Current.Resources["styleYearForMar"] as Style,
            App.Current.Resources["styleYearForApr"] as Style,
            App.Current.Resources["styleYearForMay"] as Style,
            App.Current.Resources["styleYearForJun"] as Style,
            App.Current.Resources["styleYearForJul"] as Style,
            App.Current.Resources["styleYearForAug"] as Style,
            App.Current.Resources["styleYearForSep"] as Style,
            App.Current.Resources["styleYearForOct"] as Style,
            App.Current.Resources["styleYearForNov"] as Style,
            App.Current.Resources["styleYearForDec"] as Style};

        private Style[] m_MonthStyles = new Style[]{
            App.Current.Resources["styleMonthForJan"] as Style,
            App.Current.Resources["styleMonthForFeb"] as Style,
            App.Current.Resources["styleMonthForMar"] as Style,
            App.Current.Resources["styleMonthForApr"] as Style,
            App.Current.Resources["styleMonthForMay"] as Style,
            App.Current.Resources["styleMonthForJun"] as Style,
            App.Current.Resources["styleMonthForJul"] as Style,
            App.Current.Resources["styleMonthForAug"] as Style,
            App.Current.Resources["styleMonthForSep"] as Style,
            App.Current.Resources["styleMonthForOct"] as Style,
            App.Current.Resources["styleMonthForNov"] as Style,
            App.Current.Resources["styleMonthForDec"] as Style};

        private Style[] m_WeekDayNameStyles = new Style[]{
            App.Current.Resources["styleWeekDayNameForJan"] as Style,
            App.Current.Resources["styleWeekDayNameForFeb"] as Style,
            App.Current.Resources["styleWeekDayNameForMar"] as Style,
            App.Current.Resources["styleWeekDayNameForApr"] as Style,
            App.Current.Resources["styleWeekDayNameForMay"] as Style,
            App.Current.Resources["styleWeekDayNameForJun"] as Style,
            App.Current.Resources["styleWeekDayNameForJul"] as Style,
            App.Current.Resources["styleWeekDayNameForAug"] as Style,
            App.Current.Resources["styleWeekDayNameForSep"] as Style,
            App.Current.Resources["styleWeekDayNameForOct"] as Style,
            App.Current.Resources["styleWeekDayNameForNov"] as Style,
            App.Current.Resources["styleWeekDayNameForDec"] as Style};

        private Style[] m_WeekEndDayNameStyles = new Style[]{
            App.Current.Resources["styleWeekEndDayNameForJan"] as Style,
            App.Current.Resources["styleWeekEndDayNameForFeb"] as Style,
            App.Current.Resources["styleWeekEndDayNameForMar"] as Style,
            App.Current.Resources["styleWeekEndDayNameForApr"] as Style,
            App.Current.Resources["styleWeekEndDayNameForMay"] as Style,
            App.Current.Resources["styleWeekEndDayNameForJun"] as Style,
            App.Current.Resources["styleWeekEndDayNameForJul"] as Style,
            App.Current.Resources["styleWeekEndDayNameForAug"] as Style,
            App.Current.Resources["styleWeekEndDayNameForSep"] as Style,
            App.Current.Resources["styleWeekEndDayNameForOct"] as Style,
            App.Current.Resources["styleWeekEndDayNameForNov"] as Style,
            App.Current.Resources["styleWeekEndDayNameForDec"] as Style};

        private Style[] m_HolidayNotestyles = new Style[]{
            App.Current.Resources["styleHolidayNoteForJan"] as Style,
            App.Current.Resources["styleHolidayNoteForFeb"] as Style,
            App.Current.Resources["styleHolidayNoteForMar"] as Style,
            App.Current.Resources["styleHolidayNoteForApr"] as Style,
            App.Current.Resources["styleHolidayNoteForMay"] as Style,
            App.Current.Resources["styleHolidayNoteForJun"] as Style,
            App.Current.Resources["styleHolidayNoteForJul"] as Style,
            App.Current.Resources["styleHolidayNoteForAug"] as Style,
            App.Current.Resources["styleHolidayNoteForSep"] as Style,
            App.Current.Resources["styleHolidayNoteForOct"] as Style,
            App.Current.Resources["styleHolidayNoteForNov"] as Style,
            App.Current.Resources["styleHolidayNoteForDec"] as Style};

        #endregion

        /// <summary>
        /// Valid only while m_selectedDateText is not null; it is written in SelectDay and read
        /// back in DeselectDay.
        /// </summary>
        private double m_selectedOriginalFontSize;
    }
}
