/*
 * A phone user control that shows the player's own scores and per-level leader boards in a pivot,
 * and uploads those scores to a web score service. Setting MyScoreList draws the own-score rows.
 * SubmitScore either uploads right away through the shared m_postScoreClient or, when no user name
 * is stored yet, queues the submit and opens the name panel, whose confirm handler then runs it.
 * DownloadLeaderScores rebuilds one pivot item per level and starts one WebClient per level,
 * counting them in m_leaderBoarddownloadingClientNumber. When that count returns to zero, the
 * progress panel is hidden and OnDownloadCompleted is raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using System.Collections;
using Microsoft.Phone.Info;
using Torrerio.WindowsPhone.Common;

namespace Torrerio.WindowsPhone.Control
{
    public partial class ScoreBoard : UserControl
    {
        /// <summary>
        /// Reports whether the user-name panel was just shown (Visible) or hidden (Collapsed).
        /// </summary>
        public class SettingUxEventArgs : EventArgs
        {
            public Visibility Visibility { get; set; }
            public SettingUxEventArgs(Visibility visibility)
            {
                Visibility = visibility;
            }
        }

        public delegate void SettingUxEventHandler(object sender, SettingUxEventArgs e);

        /// <summary>
        /// Actions that can wait in m_pendingActionQueue until a name is confirmed; only
        /// SubmitScore is queued and handled, and any other dequeued value throws
        /// NotSupportedException.
        /// </summary>
        private enum ScoreBoardActionType
        {
            ShowSettingUx,
            HideSettingUx,
            SubmitScore,
            DownloadScore,
        }

        private const string c_scoreServicePostFormat = "http://scoreservice.example/services/scoreboardservice/ScoreService.aspx?function=PostScore&appId={0}&appName={1}&appVersion={2}&deviceId={3}&userName={4}&gameLevel={5}&gameScore={6}";
        /// <summary>
        /// {0} is the app id and {1} one level name; each leader-board request asks for 20 entries
        /// starting at 0.
        /// </summary>
        private const string c_scoreServiceQueryFormat = "http://scoreservice.example/services/scoreboardservice/ScoreService.aspx?function=QueryScore&appId={0}&level={1}&start=0&relative=false&count=20";
        /// <summary>
        /// {0} receives the Base64 text of the score XML built in SubmitScoreInternal.
        /// </summary>
        private const string c_scoreServicePostFormat2 = "http://scoreservice.example/services/scoreboardservice/ScoreService.aspx?function=PostScore2&data={0}";

        private const string c_leaderBoardItemHeader = "Leader Board";
        private const string c_myScoreBoardItemHeader = "My Scores";
        /// <summary>
        /// Filled in the constructor with SettingHelper.UserName.MinLength and MaxLength.
        /// </summary>
        private const string c_inputUserNameTextFormat = "User name: (The length is between {0} and {1})";
        private const string c_submittalProgressText = "Uploading data to server ...";
        private const string c_downloadingProgressText = "Downloading data from server ...";

        /// <summary>
        /// Pairs of level name (Key) and score text (Value), drawn in the My Scores rows and
        /// uploaded by SubmitScoreInternal.
        /// </summary>
        private ICollection<KeyValuePair<string, string>> m_myScoreList;
        private Style m_textStyle;
        /// <summary>
        /// A single client reused for every upload; its IsBusy flag stops a second submit from
        /// starting while one is in flight.
        /// </summary>
        private WebClient m_postScoreClient;
        /// <summary>
        /// Levels from the last DownloadLeaderScores call; each becomes one pivot item and one
        /// download request.
        /// </summary>
        private IEnumerable<string> m_levelList;

        private string m_appId;
        private string m_appName;
        private string m_appVersion;
        /// <summary>
        /// Null or empty means SubmitScore must ask for a name before uploading.
        /// </summary>
        private string m_userName;

        /// <summary>
        /// Leader-board requests still in flight, raised once per level started and lowered once
        /// per completion; zero also allows a new DownloadLeaderScores.
        /// </summary>
        private int m_leaderBoarddownloadingClientNumber;
        private Queue<ScoreBoardActionType> m_pendingActionQueue; 


        public event SettingUxEventHandler OnSettingUxStateChanged;

        /// <summary>
        /// Row layout in pixels; positions are derived from these in CreateScoreItem.
        /// </summary>
        double c_scoreItemWidth = 480;
        double c_scoreItemHeight = 80;
        double c_scoreNameWidth = 200;
        double c_scoreItemLeftMarging = 20;
        double c_scoreItemRightMarging = 40;
        double c_scoreValueWidth = 200;
        double c_scoreUserNameWidth = 200;

        /// <summary>
        /// Length passed to SafeRemove when a user name is drawn in a leader-board row.
        /// </summary>
        int c_scoreUserNameMaxLength = 10;

        public ScoreBoard()
        {
            InitializeComponent();

            m_pendingActionQueue = new Queue<ScoreBoardActionType>();

            m_postScoreClient = new WebClient(); 
            m_postScoreClient.DownloadStringCompleted += new DownloadStringCompletedEventHandler(m_postScoreClient_DownloadStringCompleted);
           
            // Only the stored name counts; a generated name below is just prefilled text, so
            // m_userName stays empty and the first SubmitScore still opens the name panel.
            m_userName = SettingHelper.UserName.Value;

            tbkInputUserName.Text = string.Format(c_inputUserNameTextFormat, SettingHelper.UserName.MinLength, SettingHelper.UserName.MaxLength);
            tbxUserName.MaxLength = SettingHelper.UserName.MaxLength;
            tbxUserName.Text = string.IsNullOrEmpty(m_userName) ? SettingHelper.UserName.GenerateUserName() : m_userName;
            
            // No handlers can be attached yet, so this initial hide raises no
            // OnSettingUxStateChanged.
            HideSettingUx();
            HideProgress();
        }

        /// <summary>
        /// Runs when an upload finishes and raises OnSubmitCompleted whether the request succeeded,
        /// failed or was cancelled; the response body is not read.
        /// </summary>
        void m_postScoreClient_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            HideProgress();

            if (OnSubmitCompleted != null)
            {
                OnSubmitCompleted(this, new SubmitCompletedEventArg());
            }
        }

        public ICollection<KeyValuePair<string, string>> MyScoreList
        {
            get
            {
                return m_myScoreList;
            }

            // Replaces the list and redraws every My Scores row, with the level at the left and
            // the score at the right and no user name column.
            set
            {
                m_myScoreList = value;

                cvsMyScore.Children.Clear();

                foreach (KeyValuePair<string, string> myScore in m_myScoreList)
                {
                    CreateScoreItem(cvsMyScore.Children, myScore.Key, myScore.Value, null);
                }
            }
        }

        public Brush Background
        {
            get
            {
                return pvtMaster.Background;
            }

            set
            {
                pvtMaster.Background = value;
            }
        }

        public Style TextStyle
        {
            get
            {
                return m_textStyle;
            }

            // Restyles text blocks already in My Scores rows; rows created later take TextStyle in
            // CreateScoreItem, and leader-board rows are not touched here.
            set
            {
                m_textStyle = value;
                
                foreach (UIElement itemElement in cvsMyScore.Children)
                {
                    Canvas canvas = itemElement as Canvas;

                    foreach (UIElement textElement in canvas.Children)
                    {
                        TextBlock textBlock = textElement as TextBlock;

                        if (textBlock != null)
                        {
                            textBlock.Style = m_textStyle;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores the app identity that SubmitScoreInternal reads later, so it must be set before a
        /// queued submit runs from the confirm handler.
        /// </summary>
        public void SubmitScore(string appId, string appName, string appVersion)
        {
            m_appId = appId;
            m_appName = appName;
            m_appVersion = appVersion;

            if (string.IsNullOrEmpty(m_userName))
            {
                m_pendingActionQueue.Enqueue(ScoreBoardActionType.SubmitScore);
                ShowSettingUx();
            }
            else
            {
                SubmitScoreInternal();
            }
        }

        public class DownloadCompletedEventArg : EventArgs
        { }
        public delegate void DownloadCompletedEventHandler(object sender, DownloadCompletedEventArg e);

        public class DownloadStartingEventArg : EventArgs
        { }
        public delegate void DownloadStartingEventHandler(object sender, DownloadStartingEventArg e);

        public class SubmitStartingEventArg : EventArgs
        { }
        public delegate void SubmitStartingEventHandler(object sender, SubmitStartingEventArg e);

        public class SubmitCompletedEventArg : EventArgs
        { }
        public delegate void SubmitCompletedEventHandler(object sender, SubmitCompletedEventArg e);

        public event DownloadCompletedEventHandler OnDownloadCompleted;
        public event DownloadStartingEventHandler OnDownloadStarting;
        public event SubmitCompletedEventHandler OnSubmitCompleted;
        public event SubmitStartingEventHandler OnSubmitStarting;
        /// <summary>
        /// Does nothing unless the pivot holds at most one item and no request is pending; once
        /// level items have been added, later calls return at once.
        /// </summary>
        public void DownloadLeaderScores(string appId, IEnumerable<string> levelList)
        {
            if ((pvtMaster.Items.Count <= 1) && m_leaderBoarddownloadingClientNumber == 0)
            {
                if (OnDownloadStarting != null)
                {
                    OnDownloadStarting(this, new DownloadStartingEventArg());
                }

                m_appId = appId;
                m_levelList = levelList;

                ShowProgress(c_downloadingProgressText);
                CreateLeaderBoards();

                foreach (var level in m_levelList)
                {
                    WebClient downloadScoreClient = new WebClient();
                    downloadScoreClient.DownloadStringCompleted += new DownloadStringCompletedEventHandler(downloadScoreClient_DownloadStringCompleted);
                    // The level is passed as user state because the clients finish independently
                    // and in any order, and the handler needs it to find the pivot item to fill.
                    downloadScoreClient.DownloadStringAsync(new Uri(string.Format(c_scoreServiceQueryFormat, m_appId, level), UriKind.Absolute), level);

                    m_leaderBoarddownloadingClientNumber++;    
                }

            }
        }

        public void ShowSettingUx()
        {
            UIElementHelper.Show(cvsUserName);

            if (OnSettingUxStateChanged != null)
            {
                OnSettingUxStateChanged(this, new SettingUxEventArgs(System.Windows.Visibility.Visible));
            }
        }

        public void HideSettingUx()
        {
            UIElementHelper.Hide(cvsUserName);

            if (OnSettingUxStateChanged != null)
            {
                OnSettingUxStateChanged(this, new SettingUxEventArgs(System.Windows.Visibility.Collapsed));
            }
        }

        /// <summary>
        /// Builds one fixed-size row canvas. My Scores rows pass a level and no user name, while
        /// leader-board rows pass a null level and a user name, which moves the score to the left
        /// column.
        /// </summary>
        private void CreateScoreItem(UIElementCollection containerCollection, string level, string score, string userName)
        {
            Canvas itemCanvas = new Canvas();
            itemCanvas.Width = c_scoreItemWidth;
            itemCanvas.Height = c_scoreItemHeight;

            if (level != null)
            {
                TextBlock levelTextBlock = new TextBlock();
                levelTextBlock.Text = level;
                levelTextBlock.Width = c_scoreNameWidth;
                levelTextBlock.SetValue(Canvas.LeftProperty, c_scoreItemLeftMarging);
                levelTextBlock.Style = TextStyle;
                itemCanvas.Children.Add(levelTextBlock);
            }

            TextBlock scoreTextBlock = new TextBlock();
            scoreTextBlock.Text = score;
            scoreTextBlock.Width = c_scoreValueWidth;
            // With a level, the score sits at 480 - 200 - 40 = 240; without one, it sits at the
            // left margin of 20.
            scoreTextBlock.SetValue(Canvas.LeftProperty, (level != null) ? c_scoreItemWidth - c_scoreValueWidth - c_scoreItemRightMarging : c_scoreItemLeftMarging);
            scoreTextBlock.Style = TextStyle;
            itemCanvas.Children.Add(scoreTextBlock);

            if (userName != null)
            {
                TextBlock userNameTextBlock = new TextBlock();
                userNameTextBlock.Text = userName.SafeRemove(c_scoreUserNameMaxLength);
                userNameTextBlock.Width = c_scoreUserNameWidth;
                // The user name takes the right column at 480 - 200 - 40 = 240.
                userNameTextBlock.SetValue(Canvas.LeftProperty, c_scoreItemWidth - c_scoreUserNameWidth - c_scoreItemRightMarging);
                userNameTextBlock.Style = TextStyle;
                itemCanvas.Children.Add(userNameTextBlock);
            }

            containerCollection.Add(itemCanvas);
        }

        private void CreateLeaderBoards()
        {
            for (int i = 0; i < pvtMaster.Items.Count; i ++)
            {
                if (((PivotItem)pvtMaster.Items[i]).Header.ToString() != c_myScoreBoardItemHeader)
                {
                    pvtMaster.Items.Remove(pvtMaster.Items[i]);
                }
            }

            // Each level gets a pivot item tagged and titled with its name, holding a ScrollViewer
            // around a StackPanel; GetScoreContainerByTag unwraps exactly this nesting.
            foreach (string level in m_levelList)
            {
                PivotItem innerPivotItem = new PivotItem();
                innerPivotItem.Tag = level;
                innerPivotItem.Header = level;
                ScrollViewer scrollViewer = new ScrollViewer();
                innerPivotItem.Content = scrollViewer;
                StackPanel panel = new StackPanel();
                scrollViewer.Content = panel;
                pvtMaster.Items.Add(innerPivotItem);
            }
        }

        /// <summary>
        /// Linear search by Tag; if several items match, the last one wins, and null is returned
        /// when none match.
        /// </summary>
        PivotItem GetPivotItemByTag(string levelName)
        {
            PivotItem foundItem = null;
            foreach (PivotItem pivotItem in pvtMaster.Items)
            {
                if (pivotItem.Tag != null && pivotItem.Tag.ToString() == levelName)
                {
                    foundItem = pivotItem;
                }
            }

            return foundItem;
        }

        Panel GetScoreContainerByTag(string levelName)
        {
            PivotItem item = GetPivotItemByTag(levelName);

            return (item.Content as ScrollViewer).Content as Panel;
        }

        /// <summary>
        /// Clears the level's panel and adds one score-and-name row per item, in the order given.
        /// </summary>
        private void FillLeaderBoard(string levelName, IEnumerable<ScoreItem> items)
        {
            Panel panel = GetScoreContainerByTag(levelName);
            panel.Children.Clear();
            
            foreach (ScoreItem item in items)
            {
                CreateScoreItem(panel.Children, null, item.GameScore, item.UserName);
            }
        }

        private void pvtMaster_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }

        private void downloadScoreClient_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            // Lowered before any checks so that failed, cancelled or empty replies still count as
            // finished; otherwise the progress panel would never be hidden.
            m_leaderBoarddownloadingClientNumber--;
            if (!e.Cancelled && e.Error == null && !string.IsNullOrEmpty(e.Result))
            {
                // This is the level set as user state when the request was started.
                string level = e.UserState as string;
                ScoreItem[] scoreItemArray = ScoreItem.CreateFromXml(e.Result);

                if (scoreItemArray != null)
                {
                    // Only entries for this level are kept, sorted by score in descending order.
                    // GameScore is text on ScoreItem, so it is compared as a number: 100 ranks
                    // above 9.
                    IEnumerable<ScoreItem> ordered = scoreItemArray.Where(k => (k.GameLevel == level)).OrderByDescending(k => StringHelper.ConvertStringToInt(k.GameScore));

                    FillLeaderBoard(level, ordered);

                    // Each good reply selects its own level, so the reply that arrives last
                    // decides which page is shown.
                    pvtMaster.SelectedItem = GetPivotItemByTag(level);
                }
            }

            // Only the last outstanding reply hides progress and raises OnDownloadCompleted.
            if (m_leaderBoarddownloadingClientNumber == 0)
            {
                HideProgress();

                if (OnDownloadCompleted != null)
                {
                    OnDownloadCompleted(this, new DownloadCompletedEventArg());
                }
            }
        }

        /// <summary>
        /// Takes the entered text through SafePadRandom with the minimum length, then saves the
        /// result both to settings and to m_userName and writes it back into the text box.
        /// </summary>
        private void imgUserNameConfirm_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            m_userName = tbxUserName.Text.SafePadRandom(SettingHelper.UserName.MinLength);
            SettingHelper.UserName.Value = m_userName;

            tbxUserName.Text = m_userName;

            HideSettingUx();

            // At most one queued action runs per confirmation.
            if (m_pendingActionQueue.Count > 0)
            {
                var actionType = m_pendingActionQueue.Dequeue();

                if (actionType == ScoreBoardActionType.SubmitScore)
                {
                    SubmitScoreInternal();
                }
                else
                {
                    throw new NotSupportedException();
                }
            }
        }

        private void imgUserNameCancel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A submit queued for the name is dropped with the dialog.
            m_pendingActionQueue.Clear();
            HideSettingUx();
        }

        private void tbxUserName_KeyDown(object sender, KeyEventArgs e)
        {
            var textBox = sender as TextBox;

            if (textBox != null && e.Key == Key.Enter)
            {
                textBox.Visibility = System.Windows.Visibility.Collapsed;
                textBox.Visibility = System.Windows.Visibility.Visible;

                imgUserNameConfirm.CaptureMouse();
                // Marking the key handled keeps Enter from reaching other handlers.
                e.Handled = true;
            }
        }

        private void tbxUserName_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var textBox = sender as TextBox;

            if (textBox != null)
            {
                // Tapping selects the whole name, so typing replaces it.
                textBox.SelectAll();
            }
        }

        private void ShowProgress(string s)
        {
            tbkProgress.Text = s;
            UIElementHelper.Show(cvsProgress);
        }

        private void HideProgress()
        {
            UIElementHelper.Hide(cvsProgress);
        }

        /// <summary>
        /// Turns every My Scores entry into a ScoreItem whose first argument is a running index (0,
        /// 1, 2 and so on), then serialises the whole list to XML and Base64-encodes it into one
        /// request URL.
        /// </summary>
        private void SubmitScoreInternal()
        {
            int index = 0;
            var itemList = new List<ScoreItem> ();
            foreach (KeyValuePair<string, string> myScore in MyScoreList)
            {
                itemList.Add(new ScoreItem((index++).ToString(), m_appId, m_appName, m_appVersion, SettingHelper.ClientId, m_userName, myScore.Key, myScore.Value));
            }

            // With no scores, nothing is sent and no events are raised.
            if (itemList.Count > 0)
            {
                string encodedXml = Base64Coder.Encode(ScoreItem.ToXml(itemList));

                Uri uri = new Uri(string.Format(c_scoreServicePostFormat2, encodedXml), UriKind.Absolute);
                // If an upload is already running, this submit is dropped without raising
                // OnSubmitStarting or showing progress.
                if (!m_postScoreClient.IsBusy)
                {
                    if (OnSubmitStarting != null)
                    {
                        OnSubmitStarting(this, new SubmitStartingEventArg());
                    }

                    ShowProgress(c_submittalProgressText);
                    m_postScoreClient.DownloadStringAsync(uri);
                }
            }
        }
    }
}
