using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using Torrerio.WindowsPhone.AdControl;
using Torrerio.WindowsPhone.Common;
using Torrerio.WindowsPhone.Phone;

namespace Torrerio.WindowsPhone.SimpleCalendar
{
    public partial class App : Application
    {
        private PhoneClient        m_phoneClient;
        private MarketplaceHelper  m_marketPlace;
        private QuickList          m_favoriteDayList;
        private DateNoteLists      m_noteLists;
        /// <summary>
        /// Created lazily on first access, so the id and name are fixed at that point.
        /// </summary>
        public PhoneClient PhoneClient
        {
            get
            {
                if (m_phoneClient == null)
                {
                    m_phoneClient = new PhoneClient(ConstentValues.App.Id, ConstentValues.App.Name);
                }
                return m_phoneClient;
            }
        }

        public QuickList FavoriteDayList
        {
            get 
            {
                if (m_favoriteDayList == null)
                {
                    m_favoriteDayList = new QuickList();
                }
                return m_favoriteDayList;
            }
        }

        public DateNoteLists NoteLists
        {
            get
            {
                if (m_noteLists == null)
                {
                    m_noteLists = new DateNoteLists();
                }
                return m_noteLists; 
            }
        }

        /// <summary>
        /// Provides easy access to the root frame of the Phone Application.
        /// </summary>
        /// <returns>The root frame of the Phone Application.</returns>
        public PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// Constructor for the Application object.
        /// </summary>
        public App()
        {
            // Global handler for uncaught exceptions.
            UnhandledException += Application_UnhandledException;

            // Show graphics profiling information while debugging.
            if (Debugger.IsAttached)
            {
                // Display the current frame rate counters.
                Application.Current.Host.Settings.EnableFrameRateCounter = true;
            }

            // Standard Silverlight initialization
            InitializeComponent();

            // Phone-specific initialization
            InitializePhoneApplication();

            m_marketPlace = new MarketplaceHelper();
            // Eagerly creates the favourites list, so the lazy check in FavoriteDayList only
            // matters before this line runs.
            m_favoriteDayList = new QuickList();
        }

        // Code to execute when the application is launching (eg, from Start)
        // This code will not execute when the application is reactivated
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            // Handlers are attached before BeginSetup so that completion events raised during
            // setup aren't missed.
            PhoneClient.NotificationChannelSetupCompleted += new PushChannelSetupCompletedEventHandler(m_phoneClient_NotificationChannelSetupCompleted);
            PhoneClient.PhoneClientRegisterCompleted += new PhoneClientRegisterCompletedEventHandler(m_phoneClient_PhoneClientRegisterCompleted);
            PhoneClient.RawNotificationReceived += new PushRawNotificationEventHandler(m_phoneClient_RawNotificationReceived);
    
            PhoneClient.BeginSetup();
            // The live tile URI is built from the ClientId, so it relies on the PhoneClient
            // property having created the client.
            PhoneClient.BeginSetupLiveTile(new Uri(AgentConstentValues.WebServiceUrl.GetLiveTileUriString(PhoneClient.ClientId)));

            // Creates the local note database only on first launch; later launches reuse the
            // existing file.
            using (var db = new NoteEntityDataContext())
            {
                if (!db.DatabaseExists())
                {
                    db.CreateDatabase();
                }
            }

            try
            {
                PeriodicTask periodicTask = new PeriodicTask(ConstentValues.App.PeriodicTaskName)
                {
                    Description = ConstentValues.App.PeriodicTaskDescription
                };

                // An existing task with the same name is removed before adding, because adding a
                // duplicate name would fail.
                if (ScheduledActionService.Find(ConstentValues.App.PeriodicTaskName) != null)
                {
                    ScheduledActionService.Remove(ConstentValues.App.PeriodicTaskName);
                }
                ScheduledActionService.Add(periodicTask);               
            }
            catch (Exception ex)
            {
                // Registration can be refused, for example when background agents are turned off,
                // so failure is shown rather than stopping the launch.
                MessageBox.Show(ex.Message, "Can't register a perodic background agent", MessageBoxButton.OK);
            }
        }

        // Code to execute when the application is activated (brought to foreground)
        // This code will not execute when the application is first launched
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
        }

        // Code to execute when the application is deactivated (sent to background)
        // This code will not execute when the application is closing
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            // Deactivation may be followed by the process ending without Closing being raised, so
            // favourites are saved and tiles refreshed here too.
            DeInitialize();
        }

        // Code to execute when the application is closing (eg, user hit Back)
        // This code will not execute when the application is deactivated
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
            DeInitialize();
        }

        // Code to execute if a navigation fails
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // A navigation has failed; break into the debugger
                Debugger.Break();
            }
        }

        // Code to execute on Unhandled Exceptions
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                Debugger.Break();
            }
        }

        #region TorrerioPhoneClientStuff
        //Raw notification received   
        private void m_phoneClient_RawNotificationReceived(object sender, PushRawNotificationEventArgs eventArgs)
        {
        }

        //Register complete to be invoked   
        private void m_phoneClient_PhoneClientRegisterCompleted(object sender, PhoneClientRegisterNotificationEventArgs eventArgs)
        {
        }

        private void m_phoneClient_NotificationChannelSetupCompleted(object sender, PushChannelSetupNotificationEventArgs eventArgs)
        {
        }
        #endregion

        /// <summary>
        /// Writes favourite days to file before the tiles are refreshed, which may depend on the
        /// saved data.
        /// </summary>
        private void DeInitialize()
        {
            this.FavoriteDayList.FlushToFile();
            ShellTileHelper.UpdatePrimaryTile(true);
            ShellTileHelper.UpdateSecondaryTiles();
        }

        public void GotoMarketPlace()
        { 
            m_marketPlace.GotoMarketPlace();
        }

        #region Phone application initialization

        // Avoid double-initialization
        private bool phoneApplicationInitialized = false;

        // Do not add any additional code to this method
        private void InitializePhoneApplication()
        {
            if (phoneApplicationInitialized)
                return;

            // Create the frame but don't set it as RootVisual yet; this allows the splash
            // screen to remain active until the application is ready to render.
            RootFrame = new PhoneApplicationFrame();
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // Handle navigation failures
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            phoneApplicationInitialized = true;
        }

        // Do not add any additional code to this method
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // Set the root visual to allow the application to render
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // Remove this handler since it is no longer needed
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        #endregion
    }
}
