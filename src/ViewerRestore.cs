/*
 * Lists restorable purchases as icons and exposes the root where the popup adds its buttons.
 * Construct spawns one restore item per product ID under _restoreRoot and sets the item's icon to
 * the sprite GetProductIcon picks. IDs it does not match get a null sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ViewerRestore : MonoBehaviour
{
    [SerializeField] private Transform _restoreRoot;
    [SerializeField] private Transform _buttonRoot;

    public Transform ButtonRoot
    {
        get { return this._buttonRoot; }
    }

    public void Construct(List<string> productIDs)
    {
        for (int i = 0; i < productIDs.Count; i++)
        {
            GameObject obj = SingletonScriptableObject<PrefabFactory>.Instance.RestoreItem.Create(this._restoreRoot);
            // The icon Image is expected on the item's first child.
            obj.transform.GetChild(0).GetComponent<Image>().sprite = this.GetProductIcon(productIDs[i]);
            obj.transform.SetSiblingIndex(obj.transform.childCount - 1);
        }
    }

    private Sprite GetProductIcon(string id)
    {
        if (id == ProductID.RemoveAds)
            return SingletonScriptableObject<SpriteFactory>.Instance.GetPermanentIcon(3);
        else if (id == ProductID.CharacterBuck)
            return SingletonScriptableObject<SpriteFactory>.Instance.GetCharacterAvatar(PlayerType.Clex);
        else if (id == ProductID.CharacterTony)
            return SingletonScriptableObject<SpriteFactory>.Instance.GetCharacterAvatar(PlayerType.Dlex);

        return null;
    }
}
