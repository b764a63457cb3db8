/*
 * Opens this popup from its prefab under the main canvas. The background-click override is empty,
 * so tapping outside the popup does nothing.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdvertNewCharacterPopup : PopupBehaviour
{
    protected override void OnClickPopupBackground()
    {
        
    }

    public static AdvertNewCharacterPopup Create()
    {
        return PopupHelper.Open<AdvertNewCharacterPopup>(SingletonScriptableObject<PrefabFactory>.Instance.AdvertNewCharacterPopup,
            GameManager.MainCanvas.transform);
    }

}
