/*
 * Shows a bundled HTML page in a web view and sends failed or timed-out loads to a bundled error
 * page. A Facebook banner is shown only while the current address contains "index". Two Navigated
 * handlers run in subscription order: the first redirects on failure, and the second attaches or
 * detaches the ad layout. mainSelect records whether the banner has ever been built. The back
 * button steps the web view back instead of leaving the page.
 */
using System;
using System.IO;
using System.Reflection;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace pacquiaovideo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoSearch : ContentPage
    {
        /// <summary>
        /// 1 until the first index page loads, 3 while the ad layout is attached, and 2 after it
        /// has been detached.
        /// </summary>
        int mainSelect = 1;
        public VideoSearch()
        {
            InitializeComponent();

            webView.Source = "";
            webView.Source = "file:///android_asset/index.html";

            webView.Navigated += (s, e) =>
            {
                switch (e.Result)
                {
                    case WebNavigationResult.Failure:
                        webView.Source = "file:///android_asset/error.html";
                        break;
                    case WebNavigationResult.Timeout:
                        // Clearing first makes the next assignment count as a change even if
                        // Source already holds the error page.
                        webView.Source = "";
                        webView.Source = "file:///android_asset/error.html";
                        break;
                }
            };

            webView.Navigated += OnNavigatedHandler;
            Disappearing += WebView_Disappearing;
        }

        void AddFacebookAdsControl()
        {
            var view = new AdControlView
            {
                Size = AdControlView.FacebookAdSize.BannerHeight50,
                PlacementId = "YOUR_FACEBOOK_PLACEMENT_ID",
                HeightRequest = 50,
                VerticalOptions = LayoutOptions.EndAndExpand,
            };
            StackLayoutAds.Children.Add(view);

        }

        private HtmlWebViewSource LoadHTMLFileFromResource()
        {
            var htmlSource = new HtmlWebViewSource();
            var assembly = typeof(VideoSearch).GetTypeInfo().Assembly;
            using (StreamReader reader = new StreamReader(assembly.GetManifestResourceStream("pacquiaovideo.Html.index.html")))
            {
                htmlSource.Html = reader.ReadToEnd();
            }
            return htmlSource;
        }

        protected override bool OnBackButtonPressed()
        {
            webView.GoBack();
            // Returning true stops the page from being popped, even when the web view has no
            // history to go back to.
            return true;
        }

        public void OnNavigatedHandler(object sender, WebNavigatedEventArgs args)
        {
            // Example: index.html loads with mainSelect 1, so the banner is built and mainSelect
            // becomes 3. Then error.html detaches the banner and sets 2. Returning to index
            // reattaches it and sets 3.
            if (args.Url.Contains("index"))
            {
                if (mainSelect == 1)
                {
                    AddFacebookAdsControl();
                    mainSelect = 3;
                }
                else if (mainSelect == 2)
                {
                    StackLayoutMap.Children.Add(StackLayoutAds);
                    mainSelect = 3;
                }
            }
            else
            {
                StackLayoutMap.Children.Remove(StackLayoutAds);
                mainSelect = 2;
            }
        }

        void WebView_Disappearing(object sender, EventArgs e)
        {
            webView.Source = (webView.Source as UrlWebViewSource).Url;
        }
    }
}
