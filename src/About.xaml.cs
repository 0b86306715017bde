/*
 * An about page that sends the user elsewhere. Tapping anywhere on the layout root opens the main
 * page, one button opens the store review task for this app, and another opens a store search.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;

namespace PirateBrowserPhone
{
    public partial class About : PhoneApplicationPage
    {
        public About()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This pushes a new navigation entry to the main page rather than going back to the
        /// earlier one.
        /// </summary>
        private void LayoutRoot_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }

        private void btnRate_Click(object sender, RoutedEventArgs e)
        {
            MarketplaceReviewTask task = new MarketplaceReviewTask();
            task.Show();
        }

        private void btnMoreApps_Click(object sender, RoutedEventArgs e)
        {
            MarketplaceSearchTask marketplaceSearchTask = new MarketplaceSearchTask();

            // This fixed term alone decides which store listings the search shows.
            marketplaceSearchTask.SearchTerms = "Sam Harlow";
            marketplaceSearchTask.Show();
        }
    }
}
