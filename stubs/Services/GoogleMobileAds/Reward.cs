// Stands in for GoogleMobileAds.Api.Reward (Google Mobile Ads SDK, pre-v5): the rewarded-video reward event args.
using System;

namespace GoogleMobileAds.Api
{
    public class Reward : EventArgs
    {
        public string Type { get; set; }

        public double Amount { get; set; }
    }
}
