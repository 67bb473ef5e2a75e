// Stand-in for the Android platform's web view renderer: it loads the web view's source, keeps the
// history of the pages that loaded and raises Navigating and Navigated as Android's renderer does.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AndroidHost
{
    class WebViewRenderer
    {
        const string AssetPrefix = "file:///android_asset/";
        static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        readonly WebView webView;
        readonly List<string> history = new List<string>();
        bool settingSource;

        IWebViewController Controller => webView;

        public WebViewRenderer(WebView webView)
        {
            this.webView = webView;
            webView.PropertyChanged += OnPropertyChanged;
            Controller.GoBackRequested += OnGoBackRequested;
            LoadSource();
        }

        public string Url => (webView.Source as UrlWebViewSource)?.Url;

        public void Detach()
        {
            webView.PropertyChanged -= OnPropertyChanged;
            Controller.GoBackRequested -= OnGoBackRequested;
        }

        public void Post(string url, WebNavigationEvent navigationEvent) =>
            Device.BeginInvokeOnMainThread(() => Load(url, navigationEvent));

        void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == WebView.SourceProperty.PropertyName && !settingSource)
                LoadSource();
        }

        void LoadSource()
        {
            if (!string.IsNullOrEmpty(Url))
                Post(Url, WebNavigationEvent.NewPage);
        }

        /// <summary>
        /// Steps back through its own list of loaded URLs rather than a browser's back history.
        /// </summary>
        void OnGoBackRequested(object sender, EventArgs e)
        {
            if (history.Count < 2)
                return;
            history.RemoveAt(history.Count - 1);
            Post(history[history.Count - 1], WebNavigationEvent.Back);
        }

        void Load(string url, WebNavigationEvent navigationEvent)
        {
            var source = new UrlWebViewSource { Url = url };
            var navigating = new WebNavigatingEventArgs(navigationEvent, source, url);
            Controller.SendNavigating(navigating);
            if (navigating.Cancel)
            {
                Console.WriteLine("cancelled " + url);
                return;
            }

            var result = Fetch(url);
            if (result == WebNavigationResult.Success && navigationEvent != WebNavigationEvent.Back)
                history.Add(url);
            Controller.CanGoBack = history.Count > 1;

            settingSource = true;
            ((IElementController)webView).SetValueFromRenderer(WebView.SourceProperty, source);
            settingSource = false;
            Console.WriteLine($"navigated {result} {url}");
            Controller.SendNavigated(new WebNavigatedEventArgs(navigationEvent, source, url, result));
        }

        /// <summary>
        /// Only checks that the page can be reached and renders nothing, unlike Android's WebView:
        /// an asset must exist in an Assets folder beside the program, and an http or https URL
        /// must answer a success status; a timeout gives Timeout and any other scheme Failure.
        /// </summary>
        static WebNavigationResult Fetch(string url)
        {
            if (url.StartsWith(AssetPrefix))
                return File.Exists(Path.Combine(AppContext.BaseDirectory, "Assets", url.Substring(AssetPrefix.Length)))
                    ? WebNavigationResult.Success : WebNavigationResult.Failure;
            if (!url.StartsWith("http://") && !url.StartsWith("https://"))
                return WebNavigationResult.Failure;
            try
            {
                using (var response = Http.GetAsync(url).GetAwaiter().GetResult())
                    return response.IsSuccessStatusCode ? WebNavigationResult.Success : WebNavigationResult.Failure;
            }
            catch (TaskCanceledException)
            {
                return WebNavigationResult.Timeout;
            }
            catch (Exception)
            {
                return WebNavigationResult.Failure;
            }
        }
    }
}
