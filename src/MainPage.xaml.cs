/*
 * Builds a side-drawer menu whose three entries each pair a title and icon with a page type, binds
 * it to the drawer list, and opens with a VideoSearch detail page. Picking an entry creates a
 * fresh instance of its page type by reflection, wraps it in a NavigationPage as the detail,
 * clears the selection and closes the drawer. A counter shared across selection events asks the
 * platform, through DependencyService, to show an interstitial ad on every twelfth count.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using pacquiaovideo.MenutItems;
using pacquiaovideo.Views;

namespace pacquiaovideo
{
	public partial class MainPage : MasterDetailPage
	{
        public List<MasterPageItem> menuList { get; set; }
        /// <summary>
        /// Starting at 1, the counter first reaches 12 on the eleventh selection event, and then
        /// again every twelve events after that.
        /// </summary>
        int eventCount = 1;
		public MainPage ()
		{
            InitializeComponent();

            //add list to page

            menuList = new List<MasterPageItem>();

            //creat our list
            var page1 = new MasterPageItem() { Title = "Search Video", Icon = "search.png", TargetType = typeof(VideoSearch) };
            var page2 = new MasterPageItem() { Title = "PTV4 Live", Icon = "broadcast.png", TargetType = typeof(Ptv4Live) } ;
            var page3 = new MasterPageItem() { Title = "Privacy", Icon = "privacy.png", TargetType = typeof(Privacy) };

            //add to the menu list
            menuList.Add(page1);
            menuList.Add(page2);
            menuList.Add(page3);

            //bind to the listview
            navigationDrawerList.ItemsSource = menuList;
            // The first detail page is created the same way that menu selections create theirs.
            Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(VideoSearch)));

            //when selected on the menu list
            navigationDrawerList.ItemSelected += OnMenuItemSelected;
        }
        
        private void OnMenuItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = (MasterPageItem)e.SelectedItem;
            // A null item skips navigation. Clearing SelectedItem below raises ItemSelected again
            // with a null item.
            if (item != null)
            {
                var page = item.TargetType;
                Detail = new NavigationPage((Page)Activator.CreateInstance(page));
                // Clearing the selection lets the same entry be picked again and still raise the
                // event.
                navigationDrawerList.SelectedItem = null;
                IsPresented = false;
            }

            // This runs for null-item events too, so the clearing event also advances the ad
            // counter.
            eventCount++;
            if (eventCount % 12 == 0) //show ads every 12th selection
            {
                var ads = DependencyService.Get<IFacebookInterstitialAds>();
                ads.ShowAds();
            }
        }
	}
}
