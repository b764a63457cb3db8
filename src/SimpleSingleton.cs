using UnityEngine;

// Simple singleton - Will NOT create a new GameObject if the "singleton" does not exist.
// Will destroy itself if theres any duplicates
public class SimpleSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>
    /// The field is public, so outside code can overwrite the cached instance.
    /// </summary>
    public static T _instance;

    public static T Instance
    {
        get
        {
            // The lookup is lazy, and Unity's null check also treats a destroyed instance as
            // missing.
            if (SimpleSingleton<T>._instance == null)
            {
                // Search all of our instances
                // So we can locate... The... Singleton!
                SimpleSingleton<T>._instance = (T) FindObjectOfType(typeof(T));
            }

            return SimpleSingleton<T>._instance;
        }
    }

    protected virtual void Awake()
    {
        // The first instance to wake up, or one found earlier through Instance, wins.
        if (SimpleSingleton<T>._instance != null && SimpleSingleton<T>._instance != this)
        {
            // Destroy myself!
            // Because it's already exists!
            Destroy(gameObject);
        }
        else
        {
            SimpleSingleton<T>._instance = this as T;
        }
    }

    protected virtual void OnDestroy()
    {
        if (SimpleSingleton<T>._instance == this)
        {
            SimpleSingleton<T>._instance = null;
        }
    }
}
