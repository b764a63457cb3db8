/*
 * Keeps an object drawn over the character above it during a player skill. Reset, which Unity
 * calls when the component is added or reset in the editor, puts it on the ignore-all layer, adds
 * a trigger box fitted to its sprite and sets sorting layer index 1. Skill start raises its
 * sorting order to just below SpecialSkillOverlay, and skill end restores it.
 */
using UnityEngine;

// 角色覆盖的物体 如报纸角色
public class OverlapCharacter : MonoBehaviour, IPlayerSkillListener
{
    private RendererAdapterReserver _rendererAdapterReserver;

    private void Reset()
    {
        gameObject.layer = LayerMasks.LayerIgnoreAll;
        //setting collider
        BoxCollider2D collider = gameObject.GetOrAddComponent<BoxCollider2D>();
        collider.isTrigger = true;
        SpriteRenderer spriteRenderer = gameObject.GetComponentInChildren<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            collider.Fit(spriteRenderer);//根据图片大小调整collider
        }

        RendererAdapter spriteLayerManager = RendererAdapter.Get(transform);
        if (spriteLayerManager != null)
        {
            spriteLayerManager.SortingLayerIndex = 1;//place this in layer 1
        }
    }

    void IPlayerSkillListener.OnPlayerSkillStart()
    {
        _rendererAdapterReserver = new RendererAdapterReserver(transform);
        _rendererAdapterReserver.SetSortingOrder(SortingOrder.SpecialSkillOverlay - 1);
    }

    void IPlayerSkillListener.OnPlayerSkillFinished()
    {
        // Finishing without a prior start finds no reserver and does nothing.
        if (_rendererAdapterReserver != null)
        {
            _rendererAdapterReserver.ResetSortingOrder();
            _rendererAdapterReserver = null;
        }
    }
}
