// Stands in for UnityEngine.Advertisements.ShowOptions (Unity Ads 3.x): the show call's result callback.
using System;

namespace UnityEngine.Advertisements
{
    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }
}
