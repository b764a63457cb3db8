/*
 * Calls Facebook's app activation when online, running FB.Init first with activation as its
 * callback if the SDK is not yet initialized.
 */
using Facebook.Unity;
using UnityEngine;

public static class FBHelper
{
    public static void Init()
    {
        if (Helper.IsOnline())
        {
			if (FB.IsInitialized)
			{
				ActivateAppCallback();
			}
			else
			{
                FB.Init(ActivateAppCallback, OnHideUnity);
			}
        }
    }

    private static void OnHideUnity(bool isUnityShown)
    {
		// Freezes game time while Unity is hidden and restores normal speed when shown;
		// ActivateApp passes no such handler.
		Time.timeScale = isUnityShown ? 1 : 0;
    }

    public static void ActivateApp()
    {
        if (Helper.IsOnline())
        {
            if (FB.IsInitialized)
            {
                ActivateAppCallback();
            }
            else
            {
                FB.Init(ActivateAppCallback, null);
            }
        }
    }

    private static void ActivateAppCallback()
    {
        FB.ActivateApp();
    }
}
