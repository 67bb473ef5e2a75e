/*
 * A WebView subclass that adds no members and has an empty constructor.
 */
using Xamarin.Forms;

namespace pacquiaovideo
{
    public class VideoWebView : WebView
    {
        public VideoWebView()
        {}
    }
}
