using UnityEngine;

// Persistent singleton - Will create a new GameObject if the "singleton" does not exist.
// Will destroy itself if theres any duplicates
// Will not destroyed until Destroy() is called
// Will not destroyed when the scene is changed
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>
    /// Per closed type: each T gets its own static field.
    /// </summary>
    protected static T _instance;

    public static T Instance
    {
        get
        {
            if (Singleton<T>._instance == null)
            {
                // Search all of our instances if any of them is T
                // So we can locate... The... Singleton!
                Singleton<T>._instance = (T) FindObjectOfType(typeof(T));

                // If there are no Singleton at all
                // Create a new GameObject and
                // add T component to the GameObject
                if (Singleton<T>._instance == null)
                {
                    // Create a new GameObject
                    var go = new GameObject(typeof(T).Name);

                    // Add T into it as a new component :D
                    Singleton<T>._instance = go.AddComponent<T>();

                    // Dont destroy it!
                    DontDestroyOnLoad(Singleton<T>._instance.gameObject);
                }
            }

            return Singleton<T>._instance;
        }
    }

    /// <summary>
    /// Checks without creating anything, which is useful in teardown code where calling Instance
    /// could bring a new object into being.
    /// </summary>
    public static bool Active => Singleton<T>._instance != null;

    protected virtual void Awake()
    {
        if (Singleton<T>._instance == null)
        {
            // Make itself as instance..... Yeah......
            Singleton<T>._instance = this as T;

            // Don't destroy it! You killed me last time......
            DontDestroyOnLoad(gameObject);

            // Duplicates are destroyed without running OnAwake, so set-up code belongs in OnAwake,
            // not in an override of Awake.
            OnAwake();
        }
        else if (Singleton<T>._instance != this)
        {
            // No more duplicated instance
            // Destroy myself!
            Destroy(gameObject);
        }
    }

    protected virtual void OnAwake()
    {
    }

    protected virtual void OnDestroy()
    {
        if (Singleton<T>._instance == this)
        {
            Singleton<T>._instance = null;
        }
    }
}
