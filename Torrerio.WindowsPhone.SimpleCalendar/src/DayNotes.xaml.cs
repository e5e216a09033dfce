/*
 * Shows one day's notes in a fixed set of canvas slots and lets the user select, create, edit,
 * complete and remove them, flick between days, add the day to a quick list and pin it to Start.
 * FillItems redraws the whole page from m_currentTime; every day change goes through it after
 * CommonStaticData.SelectedTime is updated to match. Each slot canvas stores its note's Guid in
 * Tag, and its TextBlock stores the completion flag in Tag. Note changes are written into the
 * shared DateNoteLists from the App, and the editor dialog's OK and Cancel paths both end in
 * QuitEditNote, which saves, refreshes the slot and may jump to another day.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Phone.Controls;
using System.Linq;
using Microsoft.Phone.Shell;
using System.Windows.Input;
using Torrerio.WindowsPhone.Common;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Torrerio.WindowsPhone.Phone;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;

namespace Torrerio.WindowsPhone.SimpleCalendar
{
    public partial class DayNotes : PhoneApplicationPage
    {
        /// <summary>
        /// Placeholder text for an empty slot. The code also compares titles against it to decide
        /// that a slot holds no note, so a note whose subject is exactly this text is treated as
        /// empty.
        /// </summary>
        private const string m_emptyNote = "<tap to add>";
        /// <summary>
        /// Labels for the single app bar toggle button. The label names the state the next tap will
        /// apply, so "complete" marks the note done and "incomplete" marks it not done.
        /// </summary>
        private const string m_noteDoneText = "complete";
        private const string m_noteToDoText = "incomplete";

        /// <summary>
        /// Shared by all page instances and swapped into imgAddToFavorite to show whether the
        /// current day is in the quick list.
        /// </summary>
        private static BitmapImage s_imgAdddedToFavoriteList = new BitmapImage(new Uri("images/InFavovrite.png", UriKind.Relative));
        private static BitmapImage s_imgRemovedFromFavoriteList = new BitmapImage(new Uri("images/NotInFavovrite.png", UriKind.Relative));

        /// <summary>
        /// The day on screen. Every change also writes CommonStaticData.SelectedTime, so the two
        /// stay equal.
        /// </summary>
        private DateTime m_currentTime;

        private IApplicationBarIconButton m_appBarDone;
        private GestureHelper m_gestureHelper;
        private DateNoteLists m_noteLists;
        private Canvas m_selectedCanvas;
        /// <summary>
        /// Note slot canvases in panel order, rebuilt on each FillItems. Index 0 is also the
        /// fallback slot in UpDateFavoriateList.
        /// </summary>
        private List<Canvas> m_cvsNoteArray;

        private QuickList m_favoriteList;
        private bool m_addedInFavoriteList;

        private AdControlHelper m_adControl;

        public DayNotes()
        {
            InitializeComponent();

            // Gesture
            m_gestureHelper = new GestureHelper();
            // The last argument, handledEventsToo = true, makes these handlers run even when a
            // child control has already handled the manipulation, so a flick over a note still
            // changes the day.
            LayoutRoot.AddHandler(Grid.ManipulationStartedEvent, new EventHandler<ManipulationStartedEventArgs>(LayoutRoot_ManipulationStarted), true);
            LayoutRoot.AddHandler(Grid.ManipulationDeltaEvent, new EventHandler<ManipulationDeltaEventArgs>(LayoutRoot_ManipulationDelta), true);
            LayoutRoot.AddHandler(Grid.ManipulationCompletedEvent, new EventHandler<ManipulationCompletedEventArgs>(LayoutRoot_ManipulationCompleted), true);

            // Load notes
            m_noteLists = ((App)Application.Current).NoteLists;

            m_adControl = new AdControlHelper();
            m_adControl.SetAdControlForTrial("YOUR_AD_APPLICATION_ID", "YOUR_AD_UNIT_ID", ConstentValues.App.AdControlHeight, ConstentValues.App.AdControlWidth, cvsAdContainer.Children);
        }

        /// <summary>
        /// A "dateTime" query value takes priority over the stored selected time. A malformed value
        /// makes DateTime.Parse throw.
        /// </summary>
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            var _paramHelper = new QueryStringHelper(NavigationContext.QueryString);

            var _function = _paramHelper.GetValue("function");

            var _dt = _paramHelper.GetValue("dateTime");

            if (string.IsNullOrEmpty(_dt))
            {
                m_currentTime = CommonStaticData.SelectedTime;
            }
            else
            {
                m_currentTime = DateTime.Parse(_dt);
            }

            CommonStaticData.SelectedTime = m_currentTime;

            FillItems();
        }

        protected override void OnNavigatingFrom(System.Windows.Navigation.NavigatingCancelEventArgs e)
        {
        }

        /// <summary>
        /// Resets every slot to the placeholder, then fills slots in order with the day's notes.
        /// Notes beyond the number of slots are not shown. It also hides the app bar, so any
        /// earlier selection loses its toolbar.
        /// </summary>
        private void FillItems()
        {
            // date info
            txtDate.Text = m_currentTime.ToString("MM/dd/yyyy") + "  " + m_currentTime.DayOfWeek.ToString();

            // time info
            var _dayDiff = (m_currentTime - DateTimeHelper.Today).Days;

            // Example: a day 3 days after today gives _dayDiff 3, so the page shows "Since Today"
            // and 3. A day 2 days before today gives -2, so it shows "To Today" and 2.
            // TimeSpan.Days truncates toward zero.
            txtToTodayTitle.Text = _dayDiff > 0 ? "Since Today" : "To Today";
            txtToTodayDays.Text = Math.Abs(_dayDiff).ToString();

            // favorite
            m_favoriteList = ((App)Application.Current).FavoriteDayList;

            // notes
            m_cvsNoteArray = new List<Canvas>();

            var _index = 0;

            foreach (var _element in splNotePanel.Children)
            {
                var _cvs = _element as Canvas;

                if (_cvs != null)
                {
                    // Clearing the Guid here keeps a slot from pointing at the previous day's note
                    // when the new day has fewer notes.
                    _cvs.Tag = null;

                    m_cvsNoteArray.Add(_cvs);

                    var _txt = _cvs.GetFirst<TextBlock>();
                    _txt.Text = m_emptyNote;

                    _txt.Tag = null;

                    SetNoteTextBlockStyle(_txt);
                }
            }

            _index = 0;

            foreach (var _note in m_noteLists.GetForCurrentDay(m_currentTime))
            {
                if (_index >= m_cvsNoteArray.Count)
                {
                    break;
                }

                m_cvsNoteArray[_index].Tag = _note.ID;

                ShowNoteOnCanvas(m_cvsNoteArray[_index]);

                _index++;
            }


            // other information

            // The second line is cleared first, since only one of the two lines may be set below.
            txtInfor2.Text = null;
            var _txtInforCurrent = txtInfor1;

            _txtInforCurrent.Text = new YearUsHolidayEventHelper(m_currentTime.Year).GetDateEvent(m_currentTime);

            if (!string.IsNullOrEmpty(_txtInforCurrent.Text))
            {
                _txtInforCurrent = txtInfor2;
            }

            _txtInforCurrent.Text = new YearTodayInHistoryWorldEventHelper(m_currentTime.Year).GetDateEvent(m_currentTime);

            // favorite

            m_addedInFavoriteList = m_favoriteList.GetNote(m_currentTime) != null;

            imgAddToFavorite.Source = m_addedInFavoriteList ? s_imgAdddedToFavoriteList : s_imgRemovedFromFavoriteList;

            // applicationBar

            foreach (IApplicationBarIconButton _iconButtion in this.ApplicationBar.Buttons)
            {
                // Finds the completion toggle button by its label so SelectNote and the Done
                // handler can relabel it later.
                if (_iconButtion.Text.ToLowerInvariant() == "done" ||
                    _iconButtion.Text == "to do")
                {
                    m_appBarDone = _iconButtion;
                }
            }

            ApplicationBar.IsVisible = false;
        }

        private void MoveToNextDay()
        {
            m_currentTime = m_currentTime.AddDays(1);

            CommonStaticData.SelectedTime = m_currentTime;

            FillItems();
        }

        private void MoveToPreviousDay()
        {
            m_currentTime = m_currentTime.AddDays(-1);

            CommonStaticData.SelectedTime = m_currentTime;

            FillItems();
        }

        /// <summary>
        /// Only redraws when the calendar date differs, so saving or cancelling without changing
        /// the date costs no refresh. The stored time is cut to midnight.
        /// </summary>
        private void MoveToDay(DateTime dateTime)
        {
            if (m_currentTime.Date != dateTime.Date)
            {
                m_currentTime = dateTime.Date;

                CommonStaticData.SelectedTime = m_currentTime;

                FillItems();
            }
        }

        private void LayoutRoot_ManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {

        }

        private void LayoutRoot_ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
        }

        /// <summary>
        /// A flick moving down goes to the next day and a flick moving up goes to the previous day.
        /// A flick in neither direction is still marked handled.
        /// </summary>
        private void LayoutRoot_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            if (m_gestureHelper.IsFlick(e.FinalVelocities))
            {
                if (m_gestureHelper.IsMovingDown(e.TotalManipulation))
                {
                    MoveToNextDay();
                }
                else if (m_gestureHelper.IsMovingUp(e.TotalManipulation))
                {
                    MoveToPreviousDay();
                }

                e.Handled = true;
            }
        }

        /// <summary>
        /// The empty check runs first, so a placeholder slot gets the empty style even when its Tag
        /// is true. After that, a true Tag selects the completed style and anything else the normal
        /// style.
        /// </summary>
        private void SetNoteTextBlockStyle(TextBlock textBlock)
        {
            if (string.IsNullOrEmpty(textBlock.Text) ||
                textBlock.Text == m_emptyNote)
            {
                textBlock.Style = (Style)App.Current.Resources["styleNoteItemTextBlockEmpty"];
            }
            else if (textBlock.Tag != null &&
                    (bool)textBlock.Tag)
            {
                textBlock.Style = (Style)App.Current.Resources["styleNoteItemTextBlockComplete"];
            }
            else
            {
                textBlock.Style = (Style)App.Current.Resources["styleNoteItemTextBlock"];

            }
        }

        /// <summary>
        /// Loads the subject and completion flag of the note whose Guid is in the canvas Tag. If
        /// the note is missing or its subject is blank, the placeholder is shown and that Guid is
        /// removed from the store.
        /// </summary>
        private void ShowNoteOnCanvas(Canvas canvas)
        {
            var _txt = canvas.GetFirst<TextBlock>();

            if (_txt != null)
            {
                if (canvas.Tag != null)
                {
                    var _noteID = (Guid)canvas.Tag;
                    var _entity = m_noteLists[_noteID];
                    var _subject = _entity == null ? null : _entity.Subject;


                    if (!string.IsNullOrEmpty(_subject))
                    {
                        _txt.Text = _subject;
                        _txt.Tag = _entity.Complete;
                    }
                    else
                    {
                        _txt.Text = m_emptyNote;
                        _txt.Tag = true;

                        m_noteLists.Remove(_noteID);
                    }
                }
                else
                {
                    _txt.Text = m_emptyNote;
                    _txt.Tag = true;
                }

                SetNoteTextBlockStyle(_txt);
            }

        }

        /// <summary>
        /// Only styles the canvas and sets the toggle label. Callers assign m_selectedCanvas
        /// themselves. A null or true completion flag makes the label "incomplete", so the next tap
        /// marks the note undone.
        /// </summary>
        private void SelectNote(Canvas canvas)
        {
            canvas.Style = (Style)App.Current.Resources["styleNoteItemCanvasSelected"];

            var _txtAdd = canvas.GetFirst<TextBox>();
            var _txtTitle = canvas.GetFirst<TextBlock>();

            var _isCompleteNote = _txtTitle.Tag == null || (bool)_txtTitle.Tag;

            m_appBarDone.Text = _isCompleteNote ? m_noteToDoText : m_noteDoneText;

            ApplicationBar.IsVisible = true;
        }

        private void DeselectNote()
        {
            if (m_selectedCanvas != null)
            {
                m_selectedCanvas.Style = (Style)App.Current.Resources["styleNoteItemCanvas"];
                m_selectedCanvas = null;

                ApplicationBar.IsVisible = false;
            }
        }

        private void EditNote(Canvas canvas)
        {
            EditNote(canvas, false);
        }

        /// <summary>
        /// Loads the dialog only when it is collapsed, so a dialog already open keeps what has been
        /// typed. A slot with a Guid copies that note's recurrence, reminder and completion
        /// settings. With cleanNote true, or on a placeholder slot, the title box starts empty.
        /// </summary>
        private void EditNote(Canvas canvas, bool cleanNote)
        {
            var _dlg = csvNoteEditorDialog as FrameworkElement;
            var _txtNoteTitleEdit = tbxNoteTitle;
            var _txtNoteTitle = canvas.GetFirst<TextBlock>();

            if (_dlg.Visibility == Visibility.Collapsed)
            {
                if (canvas.Tag != null)
                {
                    var _entity = m_noteLists[(Guid)canvas.Tag];

                    lpkNoteRecurrence.SelectedIndex = (int)_entity.RecurrenceType;

                    tglNoteReminder.IsChecked = _entity.IsReminderSet;

                    if (_entity.IsReminderSet)
                    {
                        tpkNoteReminder.Visibility = Visibility.Visible;
                        tpkNoteReminder.Value = _entity.ReminderTime;
                    }
                    else
                    {
                        tpkNoteReminder.Visibility = Visibility.Collapsed;
                    }

                    tglNoteComplete.IsChecked = _entity.Complete;
                }
                else
                {
                    // An empty slot starts as a new note, not with the last edited note's settings.
                    lpkNoteRecurrence.SelectedIndex = (int)NoteRecurrenceType.None;
                    tglNoteReminder.IsChecked = false;
                    tpkNoteReminder.Visibility = Visibility.Collapsed;
                    tglNoteComplete.IsChecked = false;
                }

                // The date picker starts on the shown day. QuitEditNote uses this value as the
                // note's StartDate, so changing it moves the note and the view to another day.
                dpkNoteReminder.Value = m_currentTime.Date;

                _txtNoteTitleEdit.Text = cleanNote || _txtNoteTitle.Text == m_emptyNote ? string.Empty : _txtNoteTitle.Text;

                _dlg.Show();

                _txtNoteTitleEdit.Focus();
            }

            ApplicationBar.IsVisible = false;
        }

        private void NewNote(Canvas canvas)
        {
            EditNote(canvas, true);
        }

        /// <summary>
        /// Setting the placeholder text makes UpdateNote treat the slot as empty and delete the
        /// stored note.
        /// </summary>
        private void RemoveNote(Canvas canvas)
        {
            var _txtNoteTitle = canvas.GetFirst<TextBlock>();

            _txtNoteTitle.Text = m_emptyNote;

            UpdateNote(canvas);
        }

        /// <summary>
        /// Does nothing for a slot without a Guid. A blank or placeholder title deletes the note
        /// and clears both Tags. Otherwise the title is written back as the stored subject and the
        /// completion style is reapplied. Both paths then refresh the quick list entry.
        /// </summary>
        private void UpdateNote(Canvas canvas)
        {
            var _txtNoteTitle = canvas.GetFirst<TextBlock>();

            if (canvas.Tag != null)
            {
                var _guid = (Guid)canvas.Tag;

                if (string.IsNullOrEmpty(_txtNoteTitle.Text.Trim()) ||
                    _txtNoteTitle.Text == m_emptyNote)
                {
                    m_noteLists.Remove(_guid);

                    _txtNoteTitle.Text = m_emptyNote;
                    _txtNoteTitle.Tag = null;

                    canvas.Tag = null;
                }
                else
                {
                    canvas.Tag = _guid;

                    var _newText = _txtNoteTitle.Text;

                    _txtNoteTitle.Style = (Style)App.Current.Resources["styleNoteItemTextBlock"];

                    SetNoteComplete(_txtNoteTitle, m_noteLists[_guid].Complete);

                    m_noteLists[_guid].Subject = _newText;
                }

                SetNoteTextBlockStyle(_txtNoteTitle);

                UpDateFavoriateList();
            }

        }

        /// <summary>
        /// Set the note edited is complete or not
        /// </summary>
        /// <param name="complete">true if to do complete, false if to do incomplete</param>
        private void SetNoteComplete(TextBlock textNote, bool complete)
        {
            textNote.Tag = complete;

            SetNoteTextBlockStyle(textNote);
        }

        /// <summary>
        /// Set the note is complete or not, call this function when click "complete" or "incomplete" in the application bar
        /// </summary>
        /// <param name="done">true if to do complete, false if to do incomplete</param>
        private void MarkNoteDone(Canvas canvas, bool done)
        {
            // Has no effect on an empty slot, because there is no Guid to update in the store.
            if (canvas.Tag != null)
            {
                var _guid = (Guid)canvas.Tag;

                var _txtNote = canvas.GetFirst<TextBlock>();

                SetNoteComplete(_txtNote, done);

                m_noteLists.Complete(_guid, done);
            }
        }

        /// <summary>
        /// Runs only while a slot is selected and the editor is visible, so the repeated Cancel
        /// calls from tap handlers are harmless. On save, an empty slot receives the new entity's
        /// ID as its Guid, and an existing slot keeps its Guid as the key for InsertOrUpdate. When
        /// cancelled, _selectedTime stays on the current day, so MoveToDay does nothing.
        /// </summary>
        private void QuitEditNote(bool cancelAction)
        {
            if (m_selectedCanvas != null &&
                csvNoteEditorDialog.Visibility == Visibility.Visible)
            {
                var _txtNoteTitleEdit = tbxNoteTitle;
                var _txtNoteTitle = m_selectedCanvas.GetFirst<TextBlock>();

                csvNoteEditorDialog.Hide();

                var _selectedTime = m_currentTime;

                if (!cancelAction && !string.IsNullOrEmpty(_txtNoteTitleEdit.Text))
                {
                    var _newEntity = new NoteEntity(_txtNoteTitleEdit.Text);
                    _newEntity.Subject = _txtNoteTitleEdit.Text;

                    _newEntity.ReminderTime = tpkNoteReminder.Value.HasValue ? tpkNoteReminder.Value.Value : DateTime.Now;
                    _newEntity.IsReminderSet = tglNoteReminder.IsChecked.HasValue && tglNoteReminder.IsChecked.Value;
                    _newEntity.Complete = tglNoteComplete.IsChecked.HasValue && tglNoteComplete.IsChecked.Value;
                    _newEntity.StartDate = dpkNoteReminder.Value.HasValue ? dpkNoteReminder.Value.Value : DateTime.Today;
                    // Converts the recurrence picker's selected item text into the enum through
                    // the GetValue extension, so item texts must match NoteRecurrenceType names.
                    _newEntity.RecurrenceType = lpkNoteRecurrence.SelectedItem.ToString().GetValue<NoteRecurrenceType>();

                    _selectedTime = _newEntity.StartDate;

                    if (m_selectedCanvas.Tag == null)
                    {
                        m_selectedCanvas.Tag = _newEntity.ID;
                    }

                    m_noteLists.InsertOrUpdate((Guid)m_selectedCanvas.Tag, _newEntity);

                    _txtNoteTitle.Text = _txtNoteTitleEdit.Text;
                    _txtNoteTitle.Tag = _newEntity.Complete;
                }

                _txtNoteTitle.Visibility = Visibility.Visible;
                _txtNoteTitle.CaptureMouse();


                UpdateNote(m_selectedCanvas);

                // If the StartDate differs from the shown day, the page jumps there and FillItems
                // rebuilds all slots. The slot just edited is then filled again from the store.
                MoveToDay(_selectedTime);
            }
        }

        /// <summary>
        /// Syncs the quick list with m_addedInFavoriteList. The description comes from the selected
        /// slot, or from the first slot when nothing is selected, and is null when that slot has no
        /// note.
        /// </summary>
        private void UpDateFavoriateList()
        {
            var _canvas = m_selectedCanvas == null ? m_cvsNoteArray[0] : m_selectedCanvas;

            var _noteDescription = _canvas.Tag == null ? null : m_noteLists[(Guid)_canvas.Tag].Subject;

            if (m_addedInFavoriteList)
            {
                m_favoriteList.AddDay(m_currentTime, _noteDescription);

                imgAddToFavorite.Source = s_imgAdddedToFavoriteList;
            }
            else
            {
                m_favoriteList.RemoveDay(m_currentTime);

                imgAddToFavorite.Source = s_imgRemovedFromFavoriteList;
            }
        }

        private void ShowNoteEditor()
        {

        }

        /// <summary>
        /// The first tap on a slot cancels any open edit and selects it. A second tap on the same
        /// slot opens the editor. Marking the event handled tells LayoutRoot_MouseLeftButtonUp not
        /// to deselect.
        /// </summary>
        private void cvsNote_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (m_selectedCanvas != sender)
            {
                QuitEditNote(true);

                DeselectNote();

                m_selectedCanvas = sender as Canvas;

                SelectNote(m_selectedCanvas);
            }
            else
            {
                EditNote(sender as Canvas);
            }

            e.Handled = true;
        }

        private void LayoutRoot_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only taps that no note canvas handled get here, so tapping outside the notes cancels
            // editing and clears the selection.
            if (!e.Handled)
            {
                QuitEditNote(true);
                DeselectNote();
            }
        }

        private void ApplicationBarIconButton_Click_New(object sender, EventArgs e)
        {
            if (m_selectedCanvas != null)
            {
                NewNote(m_selectedCanvas);
            }
        }

        private void ApplicationBarIconButton_Click_Edit(object sender, EventArgs e)
        {
            if (m_selectedCanvas != null)
            {
                EditNote(m_selectedCanvas);
            }
        }

        private void ApplicationBarIconButton_Click_Remove(object sender, EventArgs e)
        {
            if (m_selectedCanvas != null)
            {
                RemoveNote(m_selectedCanvas);
            }
        }

        private void ApplicationBarIconButton_Click_Done(object sender, EventArgs e)
        {
            if (m_selectedCanvas != null)
            {
                // Example: the label reads "complete", so the note is marked done and the label
                // flips to "incomplete" for the next tap.
                bool isCompleteNote = m_appBarDone.Text == m_noteDoneText;

                MarkNoteDone(m_selectedCanvas, isCompleteNote);

                m_appBarDone.Text = isCompleteNote ? m_noteToDoText : m_noteDoneText;
            }
        }

        private void imgAddToFavorite_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var _result = MessageBox.Show("", "Add to Quick List ?", MessageBoxButton.OKCancel);

            if (_result == MessageBoxResult.OK)
            {
                // Confirming toggles membership, so the same dialog both adds and removes the day.
                // Only adding navigates to the quick list page.
                m_addedInFavoriteList = !m_addedInFavoriteList;

                UpDateFavoriateList();

                if (m_addedInFavoriteList)
                {
                    NavigationService.Navigate(new Uri("/QuickList.xaml", UriKind.Relative));
                }
            }
        }

        private void imgPinToStart_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var _result = MessageBox.Show("", "Pin to Start ?", MessageBoxButton.OKCancel);

            if (_result == MessageBoxResult.OK)
            {
                PinWebPageToStart();
            }
        }

        private void PinWebPageToStart()
        {
            // Creates a secondary Start tile for the shown date that targets this page.
            ShellTileHelper.CreateSecondaryTile(m_currentTime, "DayNotes.xaml");
        }

        private void btnNoteEditorOK_Click(object sender, RoutedEventArgs e)
        {
            QuitEditNote(false);
        }

        private void btnNoteEditorCancel_Click(object sender, RoutedEventArgs e)
        {
            QuitEditNote(true);
        }

        private void tbxNoteTitle_GotFocus(object sender, RoutedEventArgs e)
        {
            tbxNoteTitle.SelectAll();
        }

        private void tglNoteReminder_Click(object sender, RoutedEventArgs e)
        {
            if (tglNoteReminder.IsChecked != null &&
                tglNoteReminder.IsChecked.Value)
            {
                tpkNoteReminder.Visibility = Visibility.Visible;
                // Turning the reminder on resets its time to one hour from now, replacing any time
                // loaded from the note.
                tpkNoteReminder.Value = DateTime.Now + TimeSpan.FromHours(1);
            }
            else
            {
                tpkNoteReminder.Visibility = Visibility.Collapsed;
            }
        }

        private void tbxNoteTitle_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves focus from the title box to the OK button. It does not save; saving
            // still needs the OK click.
            if (e.Key == Key.Enter)
            {
                this.imbNoteEditorOK.Focus();
            }
        }

    }
}
