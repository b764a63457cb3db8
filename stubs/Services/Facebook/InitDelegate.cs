// Stands in for Facebook.Unity.InitDelegate (Facebook SDK for Unity): called when FB.Init completes.
namespace Facebook.Unity
{
    public delegate void InitDelegate();
}
