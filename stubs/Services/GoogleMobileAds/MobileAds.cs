// Stands in for GoogleMobileAds.Api.MobileAds (Google Mobile Ads SDK, pre-v5): SDK start-up.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        private static string _appId;

        public static void Initialize(string appId)
        {
            _appId = appId;
            Debug.Log("[MobileAds] initialized with app id " + _appId);
        }
    }
}
