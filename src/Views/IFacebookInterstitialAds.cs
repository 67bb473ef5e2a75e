/*
 * Declares a parameterless call that platform code implements to show interstitial ads.
 */
namespace pacquiaovideo.Views
{
    public interface IFacebookInterstitialAds
    {
        void ShowAds();
    }
}
