// Stand-in for UnityEngine.SceneManagement.SceneManager: scene loads happen at the end of the frame; scenes have no content of their own.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// LoadScene asks for a load that Engine.Step performs at the end of the frame: every root object
    /// not kept by DontDestroyOnLoad is destroyed, sceneUnloaded is raised with the old scene, the
    /// new scene becomes active, and sceneLoaded is raised (a host may set up the scene's objects then).
    /// Build indices are given in the order scene names are first seen.
    /// </summary>
    public static class SceneManager
    {
        private static readonly List<string> s_buildOrder = new List<string>();
        private static Scene s_active = Make("");

        public static event UnityAction<Scene> sceneUnloaded;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => s_active;

        public static void LoadScene(string sceneName)
        {
            if (string.IsNullOrEmpty(sceneName))
            {
                Debug.LogError("Cannot load a scene with an empty name.");
                return;
            }
            Engine.RequestSceneLoad(sceneName);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= s_buildOrder.Count)
            {
                Debug.LogError("Cannot load scene: Invalid scene index " + sceneBuildIndex + ".");
                return;
            }
            Engine.RequestSceneLoad(s_buildOrder[sceneBuildIndex]);
        }

        internal static Scene KeptScene => new Scene("DontDestroyOnLoad", -1);

        internal static void SetActive(string sceneName) => s_active = Make(sceneName);

        /// <summary>Drops every handler, as in a fresh process (Engine.Reset).</summary>
        internal static void ClearHandlers()
        {
            sceneUnloaded = null;
            sceneLoaded = null;
        }

        internal static void RaiseUnloaded(Scene scene)
        {
            UnityAction<Scene> handlers = sceneUnloaded;
            if (handlers == null)
            {
                return;
            }
            foreach (UnityAction<Scene> handler in handlers.GetInvocationList())
            {
                try
                {
                    handler(scene);
                }
                catch (Exception e)
                {
                    Messages.Report(e);
                }
            }
        }

        internal static void RaiseLoaded(Scene scene)
        {
            UnityAction<Scene, LoadSceneMode> handlers = sceneLoaded;
            if (handlers == null)
            {
                return;
            }
            foreach (UnityAction<Scene, LoadSceneMode> handler in handlers.GetInvocationList())
            {
                try
                {
                    handler(scene, LoadSceneMode.Single);
                }
                catch (Exception e)
                {
                    Messages.Report(e);
                }
            }
        }

        private static Scene Make(string sceneName)
        {
            if (string.IsNullOrEmpty(sceneName))
            {
                return new Scene("", -1);
            }
            int index = s_buildOrder.IndexOf(sceneName);
            if (index < 0)
            {
                index = s_buildOrder.Count;
                s_buildOrder.Add(sceneName);
            }
            return new Scene(sceneName, index);
        }
    }
}
