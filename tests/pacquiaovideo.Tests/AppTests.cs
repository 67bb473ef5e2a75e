/*
 * Drives the whole app through the Android host and checks what it prints. Each test gets a fresh
 * Host, started with the console redirected into a StringWriter, and then sends commands through
 * Run, which clears the writer first so each result holds only that command's output. A loopback
 * HTTP listener is started once for the class and set as HttpClient's default proxy, so web loads
 * reach only this machine. Tests run one at a time, because Console.Out and the default proxy
 * belong to the whole process and parallel tests would overwrite each other's.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using AndroidHost;
using pacquiaovideo;
using pacquiaovideo.Views;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace pacquiaovideo.Tests
{
    public class AppTests
    {
        const string Index = "file:///android_asset/index.html";
        const string ErrorPage = "file:///android_asset/error.html";
        const string Banner = "banner YOUR_FACEBOOK_PLACEMENT_ID BannerHeight50";

        // Every http load goes to this listener, directly or as the proxy (https then fails): it
        // answers 200 to a GET whose URL has no "missing", else 404.
        static readonly string Server = StartServer();

        readonly StringWriter output = new StringWriter();
        readonly Host host = new Host();
        /// <summary>
        /// Output of Start alone, which is the first page's load and screen, kept before any Run
        /// clears the writer.
        /// </summary>
        readonly string started;

        public AppTests()
        {
            // Set before Start so the lines of the initial load are captured too.
            Console.SetOut(output);
            host.Start();
            started = output.ToString();
        }

        /// <summary>
        /// Port 0 lets the system pick a free port. The accept loop runs forever on a pool thread,
        /// serves one connection at a time and never stops the listener.
        /// </summary>
        static string StartServer()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    using (var client = await listener.AcceptTcpClientAsync())
                    {
                        var stream = client.GetStream();
                        var reader = new StreamReader(stream);
                        var request = reader.ReadLine();
                        // Skips the headers up to the blank line that ends them; a request body is
                        // never read.
                        while (!string.IsNullOrEmpty(reader.ReadLine()))
                        {
                        }
                        var status = request.StartsWith("GET") && !request.Contains("missing") ? "200 OK" : "404 Not Found";
                        // The body is empty and the connection is closed, so the client neither
                        // waits for more bytes nor reuses the socket.
                        var response = Encoding.ASCII.GetBytes($"HTTP/1.1 {status}\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                        stream.Write(response, 0, response.Length);
                    }
                }
            });
            var address = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
            // Any HttpClient without its own proxy sends here, whatever host the URL names. An
            // https load needs a tunnel, which the 404 to CONNECT refuses, so it fails.
            HttpClient.DefaultProxy = new WebProxy(address);
            return address;
        }

        string Run(string command)
        {
            output.GetStringBuilder().Clear();
            host.Execute(command);
            return output.ToString();
        }

        /// <summary>
        /// The page on top of the detail's navigation stack, whose title the host prints.
        /// </summary>
        Page Shown => ((NavigationPage)host.MainPage.Detail).CurrentPage;

        static string Screen(string title, string url, string banner) =>
            $"[{title}] {url}{Environment.NewLine}{banner}{Environment.NewLine}";

        [Fact]
        public void StartOpensTheDrawerPageOnSearchVideo()
        {
            Assert.IsType<VideoSearch>(Shown);
            // Carriage returns are dropped so the check holds with either newline style.
            Assert.Contains("1 Search Video (search.png)\n2 PTV4 Live (broadcast.png)\n3 Privacy (privacy.png)",
                Run("menu").Replace("\r", ""));
        }

        [Fact]
        public void TappingAnEntryOpensANewPageClearsTheSelectionAndClosesTheDrawer()
        {
            var first = Shown;
            Run("menu");
            Run("menu 1");
            var second = Shown;
            // A second tap on entry 1 while its page is shown still replaces that page with a new
            // one.
            Run("menu 1");

            Assert.IsType<VideoSearch>(second);
            Assert.NotSame(first, second);
            Assert.NotSame(second, Shown);
            // After a tap the drawer has no selected row and is closed.
            Assert.Null(((ListView)((ContentPage)host.MainPage.Master).Content).SelectedItem);
            Assert.False(host.MainPage.IsPresented);
            Run("menu 2");
            Assert.IsType<Ptv4Live>(Shown);
        }

        [Fact]
        public void TheSixthTapShowsTheInterstitialAdOnce()
        {
            // i % 3 + 1 gives entries 1, 2, 3, 1, 2, 3, so the ad depends on the total count of
            // taps, not on repeats of one entry.
            var taps = Enumerable.Range(0, 6).Select(i => Run($"menu {i % 3 + 1}")).ToList();

            Assert.DoesNotContain(taps.Take(5), tap => tap.Contains("interstitial ad"));
            Assert.Contains("interstitial ad", taps[5]);
        }

        [Fact]
        public void SearchVideoLoadsIndexWithOneBannerAndBackStaysOnThePage()
        {
            // The load of index.html finishes during Start, just before the first screen prints.
            Assert.EndsWith($"navigated Success {Index}{Environment.NewLine}" + Screen("Pacquiao Video", Index, Banner), started);
            // Back on the first page does not end the app: Execute shows the same screen again
            // instead of printing "app closed".
            Assert.EndsWith(Screen("Pacquiao Video", Index, Banner), Run("back"));
            Assert.IsType<VideoSearch>(Shown);
        }

        [Fact]
        public void Ptv4LiveLoadsPtv4WithOneBanner()
        {
            Assert.EndsWith(Screen("PTV4 LIVE", "file:///android_asset/ptv4.html", Banner), Run("menu 2"));
        }

        [Fact]
        public void PrivacyShowsTheErrorPageForTheUnreachablePolicyAndHandsMailLinksToTheSystem()
        {
            var shown = Run("menu 3");
            // The policy URL is https, so it fails through the local proxy, and the page then
            // falls back to the bundled error page.
            Assert.Contains("navigated Failure https://appmaker.wixsite.example/apps-privacy-policy", shown);
            Assert.EndsWith(Screen("Privacy Policy", ErrorPage, Banner), shown);

            var mail = Run("link mailto:someone@example.com");
            // The mailto link is opened by the system first, and its navigation in the web view is
            // then cancelled, so the error page stays shown.
            Assert.StartsWith("open mailto:someone@example.com" + Environment.NewLine + "cancelled mailto:someone@example.com", mail);
            Assert.EndsWith(Screen("Privacy Policy", ErrorPage, Banner), mail);
        }

        [Fact]
        public void TheLeavingPageReloadsItsCurrentUrl()
        {
            // The page being left reloads index.html from the main loop while its renderer is
            // still attached, so that load prints first.
            Assert.StartsWith($"navigated Success {Index}", Run("menu 2"));
        }

        [Theory]
        [InlineData("menu 1", "Pacquiao Video")]
        [InlineData("menu 2", "PTV4 LIVE")]
        [InlineData("menu 3", "Privacy Policy")]
        public void FailureAndTimeoutLoadTheErrorPage(string entry, string title)
        {
            Run(entry);
            // Reports a timed-out load without waiting for a real one. The page's reply is queued
            // and runs only when the next command runs the main loop.
            var webView = Shown.FindByName<WebView>("webView");
            ((IWebViewController)webView).SendNavigated(new WebNavigatedEventArgs(
                WebNavigationEvent.NewPage, webView.Source, Server + "/slow", WebNavigationResult.Timeout));
            // Any command runs the host's main loop, where the error page loads.
            Assert.Contains($"navigated Success {ErrorPage}", Run("menu"));

            var failed = Run($"link {Server}/missing");
            // The listener's 404 gives Failure, and the error page loads successfully right after
            // it.
            Assert.Contains($"navigated Failure {Server}/missing{Environment.NewLine}navigated Success {ErrorPage}", failed);
            Assert.Contains($"[{title}] {ErrorPage}", failed);
        }

        [Theory]
        [InlineData("menu 1", "Pacquiao Video", Index)]
        [InlineData("menu 2", "PTV4 LIVE", "file:///android_asset/ptv4.html")]
        public void TheBannerIsDetachedAwayFromTheLocalPageAndAttachedOnReturn(string entry, string title, string url)
        {
            Run(entry);
            // A remote URL shows no banner on the same page, and going back to the local page puts
            // the banner back.
            Assert.EndsWith(Screen(title, Server + "/other", "no banner"), Run($"link {Server}/other"));
            Assert.EndsWith(Screen(title, url, Banner), Run("back"));
        }

        [Fact]
        public void PrivacyAddsNoBannerOnceAnotherUrlHasLoaded()
        {
            // Built without the host, so no renderer loads anything and only the two Navigated
            // events raised here act on the page.
            var privacy = new Privacy();
            var webView = (IWebViewController)privacy.FindByName<WebView>("webView");
            foreach (var url in new[] { Server + "/other", "https://appmaker.wixsite.example/apps-privacy-policy" })
                webView.SendNavigated(new WebNavigatedEventArgs(
                    WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url, WebNavigationResult.Success));

            // After another URL has loaded, reaching the policy URL adds no banner.
            Assert.Empty(((IElementController)privacy).Descendants().OfType<AdControlView>());
        }
    }
}
