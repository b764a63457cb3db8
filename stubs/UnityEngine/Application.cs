// Stand-in for UnityEngine.Application and RuntimePlatform: a running Android player whose data folder is Engine.DataPath.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11
    }

    public static class Application
    {
        public static string persistentDataPath => Engine.DataPath;

        public static bool isPlaying => true;

        public static RuntimePlatform platform => RuntimePlatform.Android;

        /// <summary>Engine.Version: the GAME_VERSION environment variable, else "1.0".</summary>
        public static string version => Engine.Version;

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>The device's connection: reachable unless a test (stand-in only) sets it.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>Sends OnApplicationQuit to every live script; Engine's Run methods stop after it.</summary>
        public static void Quit() => Engine.Quit();

        /// <summary>No browser here: the address is written to the log.</summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }
}
