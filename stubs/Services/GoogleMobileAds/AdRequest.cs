// Stands in for GoogleMobileAds.Api.AdRequest (Google Mobile Ads SDK, pre-v5): an ad request and its builder.
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }
}
