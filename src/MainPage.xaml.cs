/*
 * A browser page that opens a start page and lets the user type an address or search words. While
 * the piratizer toggle is on, it injects a bundled script into each finished page by evaluating it
 * through the browser control. MainPage_Loaded reads the script text once, and the LoadCompleted
 * handler reuses it on every page. The Navigated handler copies the current address into the
 * address box. Toggling the piratizer swaps the button icon and reloads the typed address, so the
 * new setting applies to the page on screen.
 */
namespace PirateBrowserPhone
{
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Navigation;
    using Microsoft.Phone.Controls;
    using Microsoft.Phone.Shell;
    using System.Windows.Resources;
    using System.Windows.Input;
    using Microsoft.Advertising.Mobile.UI;

    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Read by the LoadCompleted handler on every page load and flipped only by the app bar
        /// toggle.
        /// </summary>
        bool isPiratizerOn = true;

        /// <summary>
        /// Empty until MainPage_Loaded fills it from the bundled script resource.
        /// </summary>
        string pirateTalkJS = "";
        string searchPage = "http://bing.com";

        // Constructor
        public MainPage()
        {
            AdControl.TestMode = false;
            InitializeComponent();
            Loaded += new RoutedEventHandler(MainPage_Loaded);            
        }

        void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing means that if this instance loads again, it neither renavigates to the
            // start page nor attaches the browser handlers a second time.
            Loaded -= MainPage_Loaded;
            webBrowser1.Navigate(new Uri(searchPage));
            webBrowser1.LoadCompleted += new LoadCompletedEventHandler(webBrowser1_LoadCompleted);
            webBrowser1.Navigated += new EventHandler<NavigationEventArgs>(webBrowser1_Navigated);

            // The script is read on the first load and reused for every later page, so changes to
            // pirateTalk.js take effect only after restart.
            StreamResourceInfo resource = Application.GetResourceStream(new Uri("html/pirateTalk.js", UriKind.Relative));

            using (StreamReader reader = new StreamReader(resource.Stream))
            {
                pirateTalkJS = reader.ReadToEnd();
            }
            
            
        }

        void webBrowser1_Navigated(object sender, NavigationEventArgs e)
        {
            // Source may be null, and then the address box keeps its previous text.
            if (webBrowser1.Source != null)
            {
                txtURL.Text = webBrowser1.Source.ToString();
            }
        }

        private void btnAbout_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/About.xaml", UriKind.Relative));
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {

        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            // Goes back to the same start page opened when the page first loads.
            webBrowser1.Navigate(new Uri(searchPage));
        }

        private void txtURL_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                LoadPage();
            }
        }

        private void btnGo_Click(object sender, RoutedEventArgs e)
        {
            LoadPage();
        }

        private void LoadPage()
        {
            string page = txtURL.Text;

            Uri uri;
            if (page.Contains(".") && Uri.TryCreate(page.Contains("http://") || page.Contains("https://") ? page : "http://" + page, UriKind.Absolute, out uri))
            {
                this.webBrowser1.Navigate(uri);
            }
            else
            {
                page = "http://www.bing.com/search?q=" + Uri.EscapeDataString(page);
                this.webBrowser1.Navigate(new Uri(page));
            }
        }


        private void webBrowser1_LoadCompleted(object sender, NavigationEventArgs e)
        {

            // Add translator if on
            if (isPiratizerOn)
            {
                // Any exception from injection is swallowed, so a page that rejects the script
                // still shows untranslated.
                try
                {
                    AddTranslatorScript();
                }
                catch
                {

                }
            }
        }

        private void AddTranslatorScript()
        {
            // Hands the whole script text to the page's eval, so it runs inside the loaded
            // document.
            webBrowser1.InvokeScript("eval", new string[] { this.pirateTalkJS });
        }

        private void btnPiratize_Click(object sender, EventArgs e)
        {
            ApplicationBarIconButton btn = sender as ApplicationBarIconButton;

            
            if (isPiratizerOn)
            {
                btn.IconUri = new Uri("/Images/Off.png", UriKind.Relative);
                
                isPiratizerOn = false;
                // Reloading the typed address gives a fresh page, and with the flag now off,
                // LoadCompleted skips injection.
                LoadPage();
            }
            else
            {
                btn.IconUri = new Uri("/Images/On.png", UriKind.Relative);

                isPiratizerOn = true;
                // The reload lets LoadCompleted inject the script into a fresh copy of the page.
                LoadPage();
            }
            
            
        }

        private void txtURL_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting all on focus lets new typing replace the whole address.
            txtURL.SelectAll();
        }

    }
}
