/*
 * Singleton ScriptableObject asset holding materials set in the inspector. It exposes them
 * read-only: a default sprite material, a flash material and two UI materials for the locked and
 * disabled states, alongside a serialized preload list.
 */
using UnityEngine;

public class MaterialFactory : SingletonScriptableObject<MaterialFactory>
{
    [Header("UI")]
    [SerializeField]
    [InspectorName("Locked")]
    private Material _uiLocked;

    [SerializeField]
    [InspectorName("Disabled")]
    private Material _uiDisabled;
    
    [SerializeField]
    private Material[] _preloads;

    [SerializeField]
    private Material _flash;

    [SerializeField]
    private Material _spriteDefault;

    public Material SpriteDefault
    {
        get { return _spriteDefault; }
    }

    public Material Flash
    {
        get { return _flash; }
    }

    public Material UILocked
    {
        get { return _uiLocked; }
    }

    public Material UIDisabled
    {
        get { return _uiDisabled; }
    }
}
