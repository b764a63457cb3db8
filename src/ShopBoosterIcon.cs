/*
 * Sets up a booster badge for a given sprite and count: it shows that many copies of the sprite,
 * labels the last copy with the count, and sizes the glow to span the whole icon row.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopBoosterIcon : MonoBehaviour
{
    private static readonly string NumberFormat = "x{0}";

    public void Construct(Sprite sprite, int count)
    {
        // Forces a layout pass so the rect widths and positions read below are current.
        Canvas.ForceUpdateCanvases();

        Transform iconRoot = transform.GetChild("IconRoot", true);

        Transform effect = transform.GetChild("Glow", true);

        int i = 0;
        // Walks the children from last to first while i counts up, so only the last count children
        // stay active; with 3 children and count 2, children 2 and 1 show and child 0 hides.
        for (int c = iconRoot.childCount - 1; c >= 0; c--)
        {
            iconRoot.GetChild(c).GetComponent<Image>().sprite = sprite;
            iconRoot.GetChild(c).gameObject.SetActive(i < count);

            i++;
        }

        iconRoot.GetChild(iconRoot.childCount - 1).GetComponentInChildren<Text>().text = string.Format(NumberFormat, count);

        RectTransform first = iconRoot.GetChild(0).GetComponent<RectTransform>();
        RectTransform last = iconRoot.GetChild(iconRoot.childCount - 1).GetComponent<RectTransform>();

        // Measures from the first child's left edge to the last child's right edge, whether or not
        // those children are active.
        float width = Mathf.Abs(first.localPosition.x - first.rect.width * 0.5f - (last.localPosition.x + last.rect.width * 0.5f));

        effect.SetUIWidth(width + 15f);
    }
}
