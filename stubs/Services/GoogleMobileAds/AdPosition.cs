// Stands in for GoogleMobileAds.Api.AdPosition (Google Mobile Ads SDK, pre-v5): banner placement.
namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Top,
        Bottom,
    }
}
