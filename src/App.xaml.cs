/*
 * Sets up the phone application. The constructor hooks the unhandled-exception handler, loads the
 * XAML and then builds the root frame. The frame is created at once but becomes the RootVisual
 * only after its first navigation, when a one-time Navigated handler assigns it and removes
 * itself. The lifecycle handlers are empty, and both failure handlers only break into a debugger
 * if one is attached.
 */
namespace PirateBrowserPhone
{
    using System.Diagnostics;
    using System.Resources;
    using System.Windows;
    using System.Windows.Navigation;
    using Microsoft.Phone.Controls;
    using Microsoft.Phone.Shell;
    
    public partial class App : Application
    {
        public PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// This flag guards InitializePhoneApplication, so a second call neither creates another
        /// frame nor subscribes the handlers twice.
        /// </summary>
        private bool phoneApplicationInitialized = false;

        public App()
        {
            UnhandledException += this.Application_UnhandledException;

            this.InitializeComponent();

            this.InitializePhoneApplication();
        }

        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
        }

        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
        }

        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
        }

        private void Application_Closing(object sender, ClosingEventArgs e)
        {
        }

        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // The exception is not marked handled here, so without a debugger the runtime's
            // default handling goes on.
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }

        #region Phone application initialization

        private void InitializePhoneApplication()
        {
            if (phoneApplicationInitialized)
                return;

            RootFrame = new PhoneApplicationFrame();
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            phoneApplicationInitialized = true;
        }

        /// <summary>
        /// Runs on the frame's first Navigated event, so the frame becomes the visible root only
        /// once it holds a page.
        /// </summary>
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // Unsubscribing makes this a one-time step, so later navigations never reassign
            // RootVisual.
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        #endregion
    }
}
