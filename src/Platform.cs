/*
 * Base for tiled platforms: it reports which sides collide and, while a player skill runs, can
 * lift its sprites to just below the skill overlay. The top is always collidable, and the other
 * sides are too unless IsOneway returns true, either from _isOneway or from a subclass override.
 * With _overCharacter set, skill start gathers the transforms visited by TraverseChildren that
 * carry no Entity into a reserver that raises their sorting order, and skill end restores it.
 */
using System.Collections.Generic;
using UnityEngine;

[SelectionBase]
public class Platform : TiledBehaviour, ICollidable, IPlayerSkillListener
{
    [SerializeField]
    [InspectorName("Oneway")]
    protected bool _isOneway;

    [SerializeField]
    [CheckChange("OnOverCharacterChanged")]
    protected bool _overCharacter;
    public bool OverCharacter
    {
        get
        {
            return _overCharacter;
        }
    }

    private RendererAdapterReserver _rendererAdapterReserver;
    [SerializeField]
    protected bool _layerEnabled = true;

    public int TopSortingOrder
    {
        get
        {
            // With layer 2 this is 2 * PlatformLayerStep + PlatformTop, the same top order the
            // subclasses give their top sprites.
            return _layer * SortingOrder.PlatformLayerStep + SortingOrder.PlatformTop;
        }
    }

    public virtual bool IsOneway()
    {
        return _isOneway;
    }
    //All Platform must implements ICollidable

    public bool IsCollidableTop()
    {
        return true;
    }

    public bool IsCollidableBottom()
    {
        return !IsOneway();
    }

    public bool IsCollidableRight()
    {
        return !IsOneway();
    }

    public bool IsCollidableLeft()
    {
        return !IsOneway();
    }

    void IPlayerSkillListener.OnPlayerSkillStart()
    {
        if (_overCharacter)
        {
            List<Transform> children = new List<Transform>();
            transform.TraverseChildren((transform2) =>
            {
                if (transform2.HasComponent<Entity>())
                {
                    return false;
                }
                children.Add(transform2);
                return true;
            });
            _rendererAdapterReserver = new RendererAdapterReserver(children);
            _rendererAdapterReserver.SetSortingOrder(SortingOrder.SpecialSkillOverlay - 1);
        }
    }
    void IPlayerSkillListener.OnPlayerSkillFinished()
    {
        if (_rendererAdapterReserver != null)
        {
            _rendererAdapterReserver.ResetSortingOrder();
            _rendererAdapterReserver = null;
        }
    }
}
