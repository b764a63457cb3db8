using UnityEngine;

/// <summary>
/// Applies an enemy skin: every sprite renderer below this object whose sprite has the same name
/// as a skin sprite shows the skin sprite instead. Renderers with no matching name keep theirs.
/// </summary>
public class SkinController : MonoBehaviour
{
    public void SetSkin(Sprite[] skin)
    {
        if (skin == null || skin.Length == 0)
        {
            return;
        }

        var renderers = GetComponentsInChildren<SpriteRenderer>(true);
        for (int i = 0; i < renderers.Length; i++)
        {
            var current = renderers[i].sprite;
            if (current == null)
            {
                continue;
            }
            for (int j = 0; j < skin.Length; j++)
            {
                if (skin[j] != null && skin[j].name == current.name)
                {
                    renderers[i].sprite = skin[j];
                    break;
                }
            }
        }
    }
}
