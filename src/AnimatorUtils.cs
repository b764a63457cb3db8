/*
 * Switches sprite sorting orders between inspector-configured presets: SetOrder(index) copies each
 * listed renderer's stored order into its sortingOrder.
 */
using UnityEngine;

public class AnimatorUtils : MonoBehaviour
{
    [System.Serializable]
    public class RendererOrderGroup
    {
        public RendererOrder[] renderOrder;
    }

    [System.Serializable]
    public class RendererOrder
    {
        public SpriteRenderer sprite;
        public int order;
    }

    public RendererOrderGroup[] renderOrderGroups;

    public void SetOrder(int orderGroupIndex)
    {
        // An index past the last group is ignored, so with two groups SetOrder(2) leaves every
        // sorting order unchanged.
        if (orderGroupIndex > renderOrderGroups.Length-1)
        {
            return;
        }
            

        var group = renderOrderGroups[orderGroupIndex];

        foreach (var item in group.renderOrder)
        {
            item.sprite.sortingOrder = item.order;
        }
    }
}
