// Stand-in for the Android platform that hosts the app: it starts it as its activity would, shows
// the detail page with its web view renderers and turns typed commands into the user's touches.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using pacquiaovideo;
using pacquiaovideo.MenutItems;

namespace AndroidHost
{
    public class Host
    {
        const string Usage = "usage: menu | menu N | link URL | back | quit";

        Page shownDetail;
        List<WebViewRenderer> renderers = new List<WebViewRenderer>();

        public App App { get; private set; }

        public MainPage MainPage => (MainPage)App.MainPage;

        ListView Drawer => (ListView)((ContentPage)MainPage.Master).Content;

        public static void Main()
        {
            var host = new Host();
            host.Start();
            string line;
            while ((line = Console.ReadLine()) != null && host.Execute(line.Trim()))
            {
            }
        }

        public void Start()
        {
            Device.PlatformServices = new PlatformServices();
            Device.Info = new PhoneInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            App = new App();
            Show();
        }

        /// <summary>Runs one command; false when the app has ended.</summary>
        public bool Execute(string line)
        {
            var items = (IList<MasterPageItem>)Drawer.ItemsSource;
            if (line == "quit")
                return false;
            if (line == "back")
            {
                if (!App.MainPage.SendBackButtonPressed())
                {
                    Console.WriteLine("app closed");
                    return false;
                }
            }
            else if (line == "menu")
            {
                MainPage.IsPresented = true;
                for (var i = 0; i < items.Count; i++)
                    Console.WriteLine($"{i + 1} {items[i].Title} ({items[i].Icon})");
            }
            else if (line.StartsWith("menu ") && int.TryParse(line.Substring(5), out var n) && n >= 1 && n <= items.Count)
            {
                Drawer.NotifyRowTapped(0, n - 1, null);
            }
            else if (line.StartsWith("link "))
            {
                renderers[0].Post(line.Substring(5).Trim(), WebNavigationEvent.NewPage);
            }
            else
            {
                Console.WriteLine(Usage);
                return true;
            }
            Show();
            return true;
        }

        void Show()
        {
            var detail = MainPage.Detail;
            var leaving = new List<WebViewRenderer>();
            if (detail != shownDetail)
            {
                leaving = renderers;
                shownDetail?.SendDisappearing();
                detail.SendAppearing();
                renderers = ((IElementController)detail).Descendants().OfType<VideoWebView>()
                    .Select(webView => new WebViewRenderer(webView)).ToList();
                shownDetail = detail;
            }
            PlatformServices.RunUntilIdle();
            leaving.ForEach(renderer => renderer.Detach());

            var page = ((NavigationPage)detail).CurrentPage;
            Console.WriteLine($"[{page.Title}] {renderers.FirstOrDefault()?.Url}");
            var banners = ((IElementController)page).Descendants().OfType<AdControlView>().ToList();
            foreach (var banner in banners)
                Console.WriteLine($"banner {banner.PlacementId} {banner.Size}");
            if (banners.Count == 0)
                Console.WriteLine("no banner");
        }
    }
}
