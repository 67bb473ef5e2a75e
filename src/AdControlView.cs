using Xamarin.Forms;

namespace pacquiaovideo
{
    /// <summary>
    /// A Facebook banner: the ads SDK's renderer draws it from PlacementId and Size; it draws nothing itself.
    /// </summary>
    public class AdControlView : View
    {
        public enum FacebookAdSize
        {
            BannerHeight50
        }

        public string PlacementId { get; set; }

        public FacebookAdSize Size { get; set; }
    }
}
