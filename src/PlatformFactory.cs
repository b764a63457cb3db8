/*
 * Singleton asset listing platform styles; GetData returns the entry at an index through HardGet.
 */
using UnityEngine;

public class PlatformFactory : SingletonScriptableObject<PlatformFactory>
{
    [SerializeField]
    private PlatformData[] _platforms;

    public PlatformData GetData(int index)
    {
        return _platforms.HardGet(index);
    }
}
