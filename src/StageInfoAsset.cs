using UnityEngine;

/// <summary>
/// The data asset holding every stage's StageInfo (Resources/Data/StageInfo.json).
/// </summary>
public class StageInfoAsset : ScriptableObject
{
    [SerializeField] private StageInfo[] _stages;

    public StageInfo[] Stages
    {
        get { return _stages; }
    }
}
