/*
 * Shows a web privacy page in a WebView and adds a banner ad below it the first time a URL
 * containing "wixsite" finishes loading. Links beginning with "mail" are passed to the operating
 * system and kept out of the view. Two Navigated handlers run in subscription order. The first
 * replaces a timed-out or failed load with a bundled error page. The second tracks ad state in
 * mainSelect. The back button only steps back inside the WebView, and leaving the page reassigns
 * the current URL as the source.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace pacquiaovideo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Privacy : ContentPage
	{
        /// <summary>
        /// A value of 1 means no banner has been added yet. It becomes 3 after the banner is added
        /// and 2 after a load whose URL lacks "wixsite". Only 1 adds a banner, so at most one is
        /// ever added.
        /// </summary>
        private int mainSelect = 1;
        public Privacy ()
		{
			InitializeComponent ();

            // first load a local file
            webView.Source = "";
            
            webView.Source = "https://appmaker.wixsite.example/apps-privacy-policy";

            this.webView.Navigating += (s, e) =>
            {
                // This catches mailto links. Whether or not OpenUri throws, the navigation is
                // cancelled so the WebView never tries to load them.
                if (e.Url.StartsWith("mail"))
                {
                    try
                    {
                        Device.OpenUri(new Uri(e.Url));
                    }
                    catch (Java.Lang.Exception)
                    {
                        //nothing just cancel the action if not able to open uri
                    }
                    e.Cancel = true;
                }
                //start load event
            };

            this.webView.Navigated += (s, e) =>
            {
                //completed event
                switch (e.Result)
                {
                    case WebNavigationResult.Success:
                        //nothing to do. page should be displayed
                        break;
                    case WebNavigationResult.Cancel:
                        break;
                    //failure cases
                    case WebNavigationResult.Timeout:
                        // On timeout the source is cleared before the error page is set. On
                        // failure the error page is set directly.
                        webView.Source = "";
                        webView.Source = "file:///android_asset/error.html";
                        break;
                    case WebNavigationResult.Failure:
                        // Loading the error page raises Navigated again. Its URL lacks "wixsite",
                        // so mainSelect is set to 2.
                        webView.Source = "file:///android_asset/error.html";
                        break;
                    default:
                        break;
                }
            };

            this.webView.Navigated += OnNavigatedHandler;

            this.Disappearing += WebView_Disappearing;
        }

        //Facebook Banner
        private void AddFacebookAdsControl()
        {
            // A 50-unit banner, anchored to the bottom by EndAndExpand, is appended to the
            // StackLayoutAds container.
            var adsControl = new AdControlView();
            adsControl.HeightRequest = 50;
            adsControl.PlacementId = "YOUR_FACEBOOK_PLACEMENT_ID";
            adsControl.Size = AdControlView.FacebookAdSize.BannerHeight50;
            adsControl.VerticalOptions = LayoutOptions.EndAndExpand;
            StackLayoutAds.Children.Add(adsControl); //visible page
        }

        protected override bool OnBackButtonPressed()
        {
            webView.GoBack();
            // Returning true consumes the back press, so the page itself stays open.
            return true;
        }

        public void OnNavigatedHandler(object sender, WebNavigatedEventArgs args)
        {
            //url completed event
            if (args.Url.Contains("wixsite"))
            {
                //load ads
                if (mainSelect == 1)
                {
                    AddFacebookAdsControl(); //add ads first time
                    mainSelect = 3;
                }
            }
            else
            {
                mainSelect = 2;
            }
        }

        //clear the page
        private void WebView_Disappearing(object sender, EventArgs e)
        {
            // Assigning the string URL creates a new UrlWebViewSource for the same address.
            webView.Source = (webView.Source as UrlWebViewSource).Url;
        }
    }
}
