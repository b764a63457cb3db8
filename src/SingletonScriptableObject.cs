/*
 * Gives a ScriptableObject type a single shared instance. It is found among loaded assets on first
 * access, or set ahead of time by Preload, which loads it asynchronously from Resources.
 */
using System;
using UnityEngine;

public class SingletonScriptableObject<T> : ScriptableObject where T : ScriptableObject
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            // Uses Unity's bool conversion, so an unset or destroyed asset triggers a new search.
            // The search takes the first loaded asset of the type.
            if (!_instance)
            {
                _instance = Resources.FindObjectsOfTypeAll<T>().First();
            }

            return _instance;
        }
    }

    public static void Preload(string path, Action callback)
    {
        // The resource name is the full type name, including any namespace, under the given
        // folder. If nothing loads, the instance is null and the next Instance access falls back
        // to the search.
        var request = Resources.LoadAsync<T>($"{path}/{typeof(T)}");

        request.completed += operation =>
        {
            _instance = (T) request.asset;
            callback();
        };
    }
}
