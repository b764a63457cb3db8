using System;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Device, time and platform helpers.
/// </summary>
public static class Helper
{
    /// <summary>
    /// Store pages opened by OpenAppStore (placeholder app ids).
    /// </summary>
    private const string AppStoreURL = "https://apps.apple.com/app/id0000000000";
    private const string PlayStoreURL = "https://play.google.com/store/apps/details?id=com.example.sidescroller";

    /// <summary>
    /// Screens with at least this diagonal (inches), or this square-ish, lay out as tablets.
    /// </summary>
    private const float TabletMinDiagonalInches = 7f;
    private const float TabletMaxAspect = 1.6f;

    /// <summary>
    /// The density that GetValueByDpi takes as its unit (one pixel per unit at 160 dpi).
    /// </summary>
    private const float BaseDpi = 160f;

    /// <summary>
    /// The device's local time; every saved timer (PlayerPrefs and cloud) is written with it.
    /// </summary>
    public static DateTime CurrentTime
    {
        get { return DateTime.Now; }
    }

    /// <summary>
    /// Frame time not scaled by Time.timeScale, for effects that run while the game is paused or
    /// slowed.
    /// </summary>
    public static float UnscaledDeltaTime
    {
        get { return Time.unscaledDeltaTime; }
    }

    public static bool IsOnline()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public static bool IsTablet()
    {
        float width = Mathf.Max(Screen.width, Screen.height);
        float height = Mathf.Min(Screen.width, Screen.height);
        if (height <= 0f)
        {
            return false;
        }
        if (Screen.dpi > 0f)
        {
            var diagonal = Mathf.Sqrt(width * width + height * height) / Screen.dpi;
            if (diagonal >= TabletMinDiagonalInches)
            {
                return true;
            }
        }
        return width / height <= TabletMaxAspect;
    }

    /// <summary>
    /// Converts a length in screen pixels to density-independent pixels (160 dpi), so a swipe is
    /// measured the same on every screen. Unchanged when the dpi is unknown.
    /// </summary>
    public static float GetValueByDpi(float pixels)
    {
        var dpi = Screen.dpi;
        return dpi > 0f ? pixels * BaseDpi / dpi : pixels;
    }

    /// <summary>
    /// The Android API level read from the OS description ("... API-26 ..."); 0 on other systems.
    /// </summary>
    public static int GetAndroidSDKLevel()
    {
        var match = Regex.Match(Environment.OSVersion.VersionString, @"API-(\d+)");
        int level;
        return match.Success && int.TryParse(match.Groups[1].Value, out level) ? level : 0;
    }

    public static int GetEnumCount<T>() where T : struct, Enum
    {
        return Enum.GetValues(typeof(T)).Length;
    }

    /// <summary>
    /// A width x height texture filled with one colour.
    /// </summary>
    public static Texture2D CreateTexture(int width, int height, Color color)
    {
        var texture = new Texture2D(width, height);
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                texture.SetPixel(x, y, color);
            }
        }
        texture.Apply();
        return texture;
    }

    /// <summary>
    /// Opens the game's store page: the App Store on Apple platforms, otherwise Google Play.
    /// </summary>
    public static void OpenAppStore()
    {
        var platform = Application.platform;
        var isApple = platform == RuntimePlatform.IPhonePlayer || platform == RuntimePlatform.OSXPlayer;
        Application.OpenURL(isApple ? AppStoreURL : PlayStoreURL);
    }
}
