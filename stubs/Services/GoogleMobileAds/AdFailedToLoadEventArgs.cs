// Stands in for GoogleMobileAds.Api.AdFailedToLoadEventArgs (Google Mobile Ads SDK, pre-v5): why a load failed.
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }
}
