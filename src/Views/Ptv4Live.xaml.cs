/*
 * Shows a local HTML page from the Android assets in a WebView and manages a banner ad container
 * around it. The first Navigated handler swaps a timed-out or failed load for a bundled error
 * page. The second handler runs after it and uses mainSelect to add the banner once and to detach
 * or reattach the ad container. It detaches the container when the loaded URL lacks "ptv4" and
 * reattaches it on return. A helper can also build an HtmlWebViewSource from an embedded copy of
 * the page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace pacquiaovideo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Ptv4Live : ContentPage
	{
        /// <summary>
        /// A value of 1 means no banner yet, 3 means the ads are shown, and 2 means the ad
        /// container is detached. For example, ptv4.html loads (1→3, banner added), a link
        /// elsewhere loads (container removed, 2), then going back reloads ptv4 (container
        /// re-added, 3).
        /// </summary>
        private int mainSelect = 1;
		public Ptv4Live ()
		{
			InitializeComponent ();

            // first load a local file
            webView.Source = "";

            // This URL contains "ptv4", so a successful load takes the ad-adding branch of
            // OnNavigatedHandler.
            webView.Source = "file:///android_asset/ptv4.html";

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
                        webView.Source = "";
                        webView.Source = "file:///android_asset/error.html";
                        break;
                    // The error page URL lacks "ptv4", so its load detaches the ad container.
                    case WebNavigationResult.Failure:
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
            var adsControl = new AdControlView();
            adsControl.HeightRequest = 50;
            adsControl.PlacementId = "YOUR_FACEBOOK_PLACEMENT_ID";
            adsControl.Size = AdControlView.FacebookAdSize.BannerHeight50;
            adsControl.VerticalOptions = LayoutOptions.EndAndExpand;
            StackLayoutAds.Children.Add(adsControl); //visible page
        }

        //load local html from the embedded resource
        private HtmlWebViewSource LoadHTMLFileFromResource()
        {
            var source = new HtmlWebViewSource();
            // The resource is looked up in the assembly holding VideoSearch. The name must match
            // the embedded resource's manifest name exactly.
            var assembly = typeof(VideoSearch).GetTypeInfo().Assembly;
            Stream stream = assembly.GetManifestResourceStream("pacquiaovideo.Html.ptv4.html");
            // Disposing the reader also disposes the resource stream.
            using (var reader = new StreamReader(stream))
            {
                source.Html = reader.ReadToEnd();
            }
            return source;
        }

        protected override bool OnBackButtonPressed()
        {
            webView.GoBack();
            return true;
        }

        public void OnNavigatedHandler(object sender, WebNavigatedEventArgs args)
        {
            //url completed event
            if (args.Url.Contains("ptv4"))
            {
                //load ads
                if (mainSelect == 1)
                {
                    AddFacebookAdsControl(); //add ads first time
                    mainSelect = 3;
                }
                else if (mainSelect == 2)
                {
                    // Re-adding appends StackLayoutAds as the last child of StackLayoutMap,
                    // whatever its earlier position.
                    StackLayoutMap.Children.Add(StackLayoutAds); //show ads
                    mainSelect = 3;
                }
            }
            else
            {
                // Removing a child that is already absent simply returns false, so repeated
                // non-ptv4 loads are harmless.
                StackLayoutMap.Children.Remove(StackLayoutAds); //remove ads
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
