/*
 * Looks up mission icons from ten sprite arrays set in the inspector, one big and one mini array
 * for each mission action, each indexed directly by target id. GetIcon and GetMiniIcon pick the
 * array by action and hand it to Get, which checks the index. A missing array, an action outside
 * the five cases or an out-of-range id gives null instead of throwing.
 */
using UnityEngine;

/// <summary>
/// Mission icons, big and mini, by mission action and target id (the target enum's value).
/// </summary>
public class MissionSpriteFactory : SingletonScriptableObject<MissionSpriteFactory>
{
    /// <summary>
    /// Each array's order must follow its action's target enum, because the target id is used as
    /// the index.
    /// </summary>
    [Header("Icons, indexed by target id")]
    [SerializeField] private Sprite[] _defeatIcons;
    [SerializeField] private Sprite[] _collectIcons;
    [SerializeField] private Sprite[] _skillIcons;
    [SerializeField] private Sprite[] _discoverIcons;
    [SerializeField] private Sprite[] _miscIcons;

    /// <summary>
    /// These are indexed the same way as the big arrays; a shorter array gives null for the ids
    /// past its end.
    /// </summary>
    [Header("Mini icons, indexed by target id")]
    [SerializeField] private Sprite[] _defeatMiniIcons;
    [SerializeField] private Sprite[] _collectMiniIcons;
    [SerializeField] private Sprite[] _skillMiniIcons;
    [SerializeField] private Sprite[] _discoverMiniIcons;
    [SerializeField] private Sprite[] _miscMiniIcons;

    /// <summary>
    /// Null when the action has no icon for the target.
    /// </summary>
    public Sprite GetIcon(MissionAction action, int targetId)
    {
        switch (action)
        {
            case MissionAction.Defeat:
                return Get(_defeatIcons, targetId);
            case MissionAction.Collect:
                return Get(_collectIcons, targetId);
            case MissionAction.Skill:
                return Get(_skillIcons, targetId);
            case MissionAction.Discover:
                return Get(_discoverIcons, targetId);
            case MissionAction.Misc:
                return Get(_miscIcons, targetId);
            default:
                return null;
        }
    }

    public Sprite GetMiniIcon(MissionAction action, int targetId)
    {
        switch (action)
        {
            case MissionAction.Defeat:
                return Get(_defeatMiniIcons, targetId);
            case MissionAction.Collect:
                return Get(_collectMiniIcons, targetId);
            case MissionAction.Skill:
                return Get(_skillMiniIcons, targetId);
            case MissionAction.Discover:
                return Get(_discoverMiniIcons, targetId);
            case MissionAction.Misc:
                return Get(_miscMiniIcons, targetId);
            default:
                return null;
        }
    }

    /// <summary>
    /// With three sprites, ids 0 to 2 return entries and 3 or -1 return null; an empty slot also
    /// returns null.
    /// </summary>
    private static Sprite Get(Sprite[] sprites, int index)
    {
        if (sprites == null || index < 0 || index >= sprites.Length)
        {
            return null;
        }
        return sprites[index];
    }
}
