/*
 * Singleton asset that stores the horizontal and vertical platform data lists and returns an entry
 * by index through HardGet.
 */
using UnityEngine;

public class SimplePlatformFactory : SingletonScriptableObject<SimplePlatformFactory>
{
    [SerializeField]
    private HPlatformData[] _horizontalPlatforms;

    [SerializeField]
    private VPlatformData[] _verticalPlatforms;

    public HPlatformData GetHData(int index)
    {
        return _horizontalPlatforms.HardGet(index);
    }

    public VPlatformData GetVData(int index)
    {
        return _verticalPlatforms.HardGet(index);
    }
}
