// Stands in for GoogleMobileAds.Api.AdSize (Google Mobile Ads SDK, pre-v5): banner sizes.
namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);

        private readonly int _width;
        private readonly int _height;

        private AdSize(int width, int height)
        {
            _width = width;
            _height = height;
        }
    }
}
