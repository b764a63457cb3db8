// Stands in for Facebook.Unity.HideUnityDelegate (Facebook SDK for Unity): called when the SDK hides or shows the game.
namespace Facebook.Unity
{
    public delegate void HideUnityDelegate(bool isUnityShown);
}
