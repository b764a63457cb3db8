// Stand-in only (not a Unity type): the frame loop and settings that a host or a test drives the engine stand-in with.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Runs the engine's frame loop by hand. Frame order in Step(): Start for components not yet
    /// started; fixed steps (FixedUpdate, WaitForFixedUpdate coroutines, Physics2D triggers) while
    /// the scaled-time accumulator holds a fixedDeltaTime; Update; coroutines; Updated; LateUpdate;
    /// LateUpdated; WaitForEndOfFrame coroutines; due Invoke calls; end-of-frame destroys; then a
    /// scene load if one was asked for.
    /// </summary>
    public static class Engine
    {
        private struct PendingDestroy
        {
            public Object Target;
            public double Time;
        }

        private struct PendingInvoke
        {
            public MonoBehaviour Target;
            public string Method;
            public double Time;
        }

        private static readonly List<GameObject> s_gameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> s_frameBuffer = new List<MonoBehaviour>();
        private static readonly List<Object> s_assets = new List<Object>();
        private static readonly List<MonoBehaviour> s_startQueue = new List<MonoBehaviour>();
        private static readonly List<PendingDestroy> s_destroys = new List<PendingDestroy>();
        private static readonly List<PendingInvoke> s_invokes = new List<PendingInvoke>();
        private static readonly List<AsyncOperation> s_operations = new List<AsyncOperation>();
        private static string s_pendingScene;
        private static bool s_compactNeeded;
        private static bool s_quit;
        private static bool s_launching = true;
        private static bool s_stepping;
        private static double s_fixedAccumulator;
        private static string s_dataPath;
        private static string s_resourcesPath;
        private static string s_version;

        /// <summary>Unscaled length of one Step() in seconds (default 1/60).</summary>
        public static float FrameTime { get; set; } = 1f / 60f;

        /// <summary>
        /// Application.persistentDataPath, where PlayerPrefs keeps its file. Defaults to the
        /// GAME_DATA_PATH environment variable, else a folder under the local application-data folder.
        /// </summary>
        public static string DataPath
        {
            get
            {
                if (s_dataPath == null)
                {
                    string fromEnvironment = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                    s_dataPath = !string.IsNullOrEmpty(fromEnvironment)
                        ? fromEnvironment
                        : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameData");
                }
                return s_dataPath;
            }
            set
            {
                s_dataPath = value;
                PlayerPrefs.Reload();
            }
        }

        /// <summary>
        /// Root folder of the data assets Resources.Load reads. Defaults to the GAME_RESOURCES_PATH
        /// environment variable, else ./Resources.
        /// </summary>
        public static string ResourcesPath
        {
            get
            {
                if (s_resourcesPath == null)
                {
                    string fromEnvironment = Environment.GetEnvironmentVariable("GAME_RESOURCES_PATH");
                    s_resourcesPath = !string.IsNullOrEmpty(fromEnvironment) ? fromEnvironment : Path.GetFullPath("Resources");
                }
                return s_resourcesPath;
            }
            set => s_resourcesPath = value;
        }

        /// <summary>Application.version: the GAME_VERSION environment variable, else "1.0".</summary>
        public static string Version
        {
            get
            {
                if (s_version == null)
                {
                    string fromEnvironment = Environment.GetEnvironmentVariable("GAME_VERSION");
                    s_version = !string.IsNullOrEmpty(fromEnvironment) ? fromEnvironment : "1.0";
                }
                return s_version;
            }
            set => s_version = value;
        }

        /// <summary>True once Application.Quit() was called (until Reset); the Run methods then stop.</summary>
        public static bool HasQuit => s_quit;

        /// <summary>Raised each frame after all Update calls and Update-phase coroutines.</summary>
        public static event Action Updated;

        /// <summary>Raised each frame after all LateUpdate calls.</summary>
        public static event Action LateUpdated;

        public static void Step()
        {
            if (s_stepping)
            {
                throw new InvalidOperationException("Engine.Step was called from inside a frame.");
            }
            s_stepping = true;
            try
            {
                RunFrame();
            }
            finally
            {
                s_stepping = false;
                Time.s_inFixedStep = false;
            }
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames && !s_quit; i++)
            {
                Step();
            }
        }

        /// <summary>Runs as many frames as cover the seconds of unscaled time.</summary>
        public static void RunFor(float seconds)
        {
            Run((int)Math.Ceiling(seconds / FrameTime - 1e-4));
        }

        /// <summary>Steps until done() is true (checked before each frame) or maxSeconds of unscaled time pass.</summary>
        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            double elapsed = 0;
            while (true)
            {
                if (done())
                {
                    return true;
                }
                if (s_quit || elapsed >= maxSeconds - 1e-6)
                {
                    return false;
                }
                Step();
                elapsed += FrameTime;
            }
        }

        /// <summary>
        /// Destroys every object (kept ones too) with OnDisable/OnDestroy, clears pending coroutines,
        /// invokes, destroys, loads and loaded assets, resets Time, rereads PlayerPrefs from its file,
        /// drops the SceneManager.sceneLoaded/sceneUnloaded handlers (subscribe after Reset), and
        /// makes sceneName the active scene. As in a new run, nothing is subscribed to Updated and
        /// LateUpdated any more.
        /// </summary>
        public static void Reset(string sceneName = "")
        {
            Updated = null;
            LateUpdated = null;
            s_launching = true;
            for (int pass = 0; pass < 10; pass++)
            {
                List<Object> alive = new List<Object>();
                foreach (GameObject go in LiveGameObjects())
                {
                    if (go._transform._parent == null)
                    {
                        alive.Add(go);
                    }
                }
                foreach (Object asset in s_assets)
                {
                    if (!asset._destroyed)
                    {
                        alive.Add(asset);
                    }
                }
                if (alive.Count == 0)
                {
                    break;
                }
                foreach (Object obj in alive)
                {
                    Lifecycle.DestroyNow(obj);
                }
            }
            foreach (GameObject go in s_gameObjects)
            {
                go._destroyed = true;
                foreach (Component c in go._components)
                {
                    c._destroyed = true;
                }
            }
            foreach (Object asset in s_assets)
            {
                asset._destroyed = true;
            }
            s_gameObjects.Clear();
            s_behaviours.Clear();
            s_assets.Clear();
            s_startQueue.Clear();
            s_destroys.Clear();
            s_invokes.Clear();
            s_operations.Clear();
            Coroutines.Clear();
            s_pendingScene = null;
            s_quit = false;
            s_fixedAccumulator = 0;
            Time.Reset();
            Resources.ClearCache();
            PlayerPrefs.Reload();
            SceneManager.ClearHandlers();
            SceneManager.SetActive(sceneName ?? "");
        }

        /// <summary>
        /// A prefab asset, as a host sets up what the engine would load from the project: it and the
        /// objects put under it stay out of every scene, get no messages, and live on across scene
        /// loads; Instantiate makes live copies of it.
        /// </summary>
        public static GameObject CreatePrefab(string name)
        {
            GameObject prefab = new GameObject(name);
            prefab._isPrefab = true;
            return prefab;
        }

        /// <summary>Sends OnApplicationPause(paused) to every MonoBehaviour of the active objects.</summary>
        public static void SendApplicationPause(bool paused)
        {
            foreach (MonoBehaviour behaviour in s_behaviours.ToArray())
            {
                if (!behaviour._destroyed && behaviour._gameObject.activeInHierarchy)
                {
                    Messages.Call(behaviour, "OnApplicationPause", paused);
                }
            }
        }

        private static void RunFrame()
        {
            float frameTime = FrameTime;
            Time.s_frameCount++;
            Time.s_unscaledDeltaTime = frameTime;
            Time.s_unscaledTime += frameTime;
            // Unlike Unity, which caps Time.deltaTime at its maximum delta time, nothing caps it
            // here, so a long FrameTime runs every fixed step it covers in one frame.
            Time.s_deltaTime = frameTime * Time.timeScale;
            Time.s_time += Time.s_deltaTime;

            CompleteOperations();
            RunStarts();

            s_fixedAccumulator += Time.s_deltaTime;
            while (s_fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                float step = Time.fixedDeltaTime;
                s_fixedAccumulator -= step;
                Time.s_fixedTime += step;
                Time.s_inFixedStep = true;
                try
                {
                    ForEachBehaviour(b => b._fixedUpdate);
                    // WaitForFixedUpdate coroutines resume here, before Physics2D.Step; in Unity
                    // they resume after the physics step and its trigger and collision messages.
                    Coroutines.RunFixedPhase();
                    Physics2D.Step();
                }
                finally
                {
                    Time.s_inFixedStep = false;
                }
            }

            RunStarts();
            ForEachBehaviour(b => b._update);
            Coroutines.RunUpdatePhase();
            Raise(Updated);
            ForEachBehaviour(b => b._lateUpdate);
            Raise(LateUpdated);
            Input.EndFrame();
            Coroutines.RunEndOfFramePhase();
            RunInvokes();
            RunDestroys();
            if (s_pendingScene != null)
            {
                LoadPendingScene();
            }
            Compact();
        }

        private static void RunStarts()
        {
            while (s_startQueue.Count > 0)
            {
                MonoBehaviour[] batch = s_startQueue.ToArray();
                s_startQueue.Clear();
                foreach (MonoBehaviour behaviour in batch)
                {
                    behaviour._startQueued = false;
                    if (behaviour._destroyed || behaviour._started || !behaviour._live)
                    {
                        continue;
                    }
                    behaviour._started = true;
                    // As the application launches, the scripts of its first scene get
                    // OnApplicationPause(false) as they start.
                    if (s_launching && Messages.Has(behaviour, "OnApplicationPause"))
                    {
                        Messages.Call(behaviour, "OnApplicationPause", false);
                    }
                    Messages.Call(behaviour, "Start");
                }
            }
        }

        private static void ForEachBehaviour(Func<MonoBehaviour, Action> pick)
        {
            s_frameBuffer.Clear();
            s_frameBuffer.AddRange(s_behaviours);
            foreach (MonoBehaviour behaviour in s_frameBuffer)
            {
                if (behaviour._destroyed || !behaviour._started || !behaviour._live)
                {
                    continue;
                }
                Action message = pick(behaviour);
                if (message == null)
                {
                    continue;
                }
                try
                {
                    message();
                }
                catch (Exception e)
                {
                    Messages.Report(e);
                }
            }
            s_frameBuffer.Clear();
        }

        private static void Raise(Action handlers)
        {
            if (handlers == null)
            {
                return;
            }
            foreach (Action handler in handlers.GetInvocationList())
            {
                try
                {
                    handler();
                }
                catch (Exception e)
                {
                    Messages.Report(e);
                }
            }
        }

        private static void RunInvokes()
        {
            double now = Time.s_time;
            List<PendingInvoke> due = new List<PendingInvoke>();
            foreach (PendingInvoke invoke in s_invokes)
            {
                if (invoke.Time <= now)
                {
                    due.Add(invoke);
                }
            }
            if (due.Count == 0)
            {
                return;
            }
            s_invokes.RemoveAll(i => i.Time <= now);
            due.Sort((a, b) => a.Time.CompareTo(b.Time));
            foreach (PendingInvoke invoke in due)
            {
                if (!invoke.Target._destroyed)
                {
                    Messages.Call(invoke.Target, invoke.Method);
                }
            }
        }

        private static void RunDestroys()
        {
            for (int round = 0; round < 100; round++)
            {
                double now = Time.s_time;
                List<Object> due = new List<Object>();
                foreach (PendingDestroy destroy in s_destroys)
                {
                    if (destroy.Time <= now)
                    {
                        due.Add(destroy.Target);
                    }
                }
                if (due.Count == 0)
                {
                    return;
                }
                s_destroys.RemoveAll(d => d.Time <= now);
                foreach (Object obj in due)
                {
                    obj._destroyPending = false;
                    if (!obj._destroyed)
                    {
                        Lifecycle.DestroyNow(obj);
                    }
                }
            }
        }

        private static void LoadPendingScene()
        {
            string sceneName = s_pendingScene;
            s_pendingScene = null;
            Scene old = SceneManager.GetActiveScene();
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in LiveGameObjects())
            {
                if (go._transform._parent == null && !go._keepOnLoad && !go._isPrefab)
                {
                    roots.Add(go);
                }
            }
            foreach (GameObject root in roots)
            {
                Lifecycle.DestroyNow(root);
            }
            SceneManager.RaiseUnloaded(old);
            s_launching = false;
            SceneManager.SetActive(sceneName);
            SceneManager.RaiseLoaded(SceneManager.GetActiveScene());
        }

        private static void CompleteOperations()
        {
            if (s_operations.Count == 0)
            {
                return;
            }
            AsyncOperation[] ready = s_operations.ToArray();
            s_operations.Clear();
            foreach (AsyncOperation operation in ready)
            {
                operation.Complete();
            }
        }

        private static void Compact()
        {
            if (!s_compactNeeded)
            {
                return;
            }
            s_compactNeeded = false;
            s_gameObjects.RemoveAll(go => go._destroyed);
            s_behaviours.RemoveAll(b => b._destroyed);
            s_assets.RemoveAll(a => a._destroyed);
        }

        internal static void RegisterGameObject(GameObject go) => s_gameObjects.Add(go);

        internal static void RegisterBehaviour(MonoBehaviour behaviour)
        {
            behaviour._update = Messages.Bind(behaviour, "Update");
            behaviour._fixedUpdate = Messages.Bind(behaviour, "FixedUpdate");
            behaviour._lateUpdate = Messages.Bind(behaviour, "LateUpdate");
            s_behaviours.Add(behaviour);
        }

        internal static void RegisterAsset(Object asset) => s_assets.Add(asset);

        internal static void UnregisterAsset(Object asset) => s_compactNeeded = true;

        internal static void NoteDestroyed()
        {
            s_compactNeeded = true;
            if (!s_stepping)
            {
                Compact();
            }
        }

        internal static IEnumerable<GameObject> LiveGameObjects()
        {
            for (int i = 0; i < s_gameObjects.Count; i++)
            {
                GameObject go = s_gameObjects[i];
                if (!go._destroyed)
                {
                    yield return go;
                }
            }
        }

        /// <summary>
        /// Live objects of the type in creation order: components on active objects, or every object
        /// (inactive ones and assets too) when includeInactive.
        /// </summary>
        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            bool components = type.IsInterface || typeof(Component).IsAssignableFrom(type) || type.IsAssignableFrom(typeof(Component));
            bool gameObjects = type.IsAssignableFrom(typeof(GameObject));
            if (components || gameObjects)
            {
                for (int i = 0; i < s_gameObjects.Count; i++)
                {
                    GameObject go = s_gameObjects[i];
                    if (go._destroyed || (!includeInactive && !go.activeInHierarchy))
                    {
                        continue;
                    }
                    if (gameObjects)
                    {
                        yield return go;
                    }
                    if (components)
                    {
                        foreach (Component c in go._components.ToArray())
                        {
                            if (!c._destroyed && type.IsInstanceOfType(c))
                            {
                                yield return c;
                            }
                        }
                    }
                }
            }
            if (includeInactive && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
            {
                for (int i = 0; i < s_assets.Count; i++)
                {
                    Object asset = s_assets[i];
                    if (!asset._destroyed && type.IsInstanceOfType(asset))
                    {
                        yield return asset;
                    }
                }
            }
        }

        internal static void QueueStart(MonoBehaviour behaviour)
        {
            if (!behaviour._startQueued)
            {
                behaviour._startQueued = true;
                s_startQueue.Add(behaviour);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (delay <= 0f)
            {
                if (obj._destroyPending)
                {
                    return;
                }
                obj._destroyPending = true;
                s_destroys.Add(new PendingDestroy { Target = obj, Time = double.NegativeInfinity });
            }
            else
            {
                s_destroys.Add(new PendingDestroy { Target = obj, Time = Time.s_time + delay });
            }
        }

        internal static void ScheduleInvoke(MonoBehaviour target, string method, float delay)
        {
            s_invokes.Add(new PendingInvoke { Target = target, Method = method, Time = Time.s_time + Math.Max(delay, 0f) });
        }

        internal static void CancelInvokes(MonoBehaviour target, string method)
        {
            s_invokes.RemoveAll(i => i.Target == (object)target && (method == null || i.Method == method));
        }

        internal static void AddOperation(AsyncOperation operation) => s_operations.Add(operation);

        internal static void RequestSceneLoad(string sceneName) => s_pendingScene = sceneName;

        internal static void Quit()
        {
            foreach (MonoBehaviour behaviour in s_behaviours.ToArray())
            {
                if (!behaviour._destroyed && behaviour._gameObject.activeInHierarchy)
                {
                    Messages.Call(behaviour, "OnApplicationQuit");
                }
            }
            // Only the flag is set: objects stay alive with no OnDisable or OnDestroy, whereas
            // Unity tears the scene down after OnApplicationQuit.
            s_quit = true;
        }
    }
}
