/*
 * Burned state: the owner stops, is hidden and cannot be damaged or grabbed, and a burn effect is
 * spawned at its position. An owner that is already dead plays the death burn, its object is
 * destroyed after one second, and no timer runs. Otherwise the effect lasts BurnTime, then it is
 * destroyed and the owner is reset.
 */
using System;
using UnityEngine;

public class Burned : Agent
{
    private GameObject _effect;
    private float _remainTime;
    /// <summary>
    /// Stays -1 until set. OnEnter clamps it to at least 0.01, so an unset or non-positive time
    /// still ends the burn after about one frame.
    /// </summary>
    private float _burnTime = -1f;

    public float BurnTime
    {
        set
        {
            _burnTime = value;
        }
    }

    public override bool Damageable
    {
        get
        {
            return false;
        }
    }

    public override bool CanBeOverlaped
    {
        get
        {
            return true;
        }
    }

    public override bool CanBeGrabbed
    {
        get
        {
            return false;
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();
        SoundManager.PlaySound(SoundID.EnemyBurned);

        _owner.StopMove();
        _owner.SetShow(false);
        GameObject go = SingletonScriptableObject<EffectFactory>.Instance.WolfBurned.Create(_owner.transform.parent, _owner.transform.position);

        if (_owner.Died)
        {
            go.GetComponentInChildren<Animator>().Play("BurnDie");
            go.AddComponent<AutoDestroyAnimation>().SetDelay(1.33333f);
            _remainTime = -1f;
            GameObject.Destroy(_owner.gameObject, 1);
        }
        else
        {
            _effect = go;
            _remainTime = Math.Max(_burnTime, 0.01f);
        }
    }

    public override void OnUpdate()
    {
        if (_remainTime > 0)
        {
            _remainTime -= Time.deltaTime;
            if (_remainTime <= 0)
            {
                GameObject.Destroy(_effect);
                _effect = null;

                if (!_owner.Died)
                {
                    _owner.OnReset();
                }
            }
        }
    }

    public override void OnExit()
    {
        if (_effect != null)
        {
            GameObject.Destroy(_effect);
        }
        // Shows the owner again on any exit, including an exit before the timer ran out.
        _owner.SetShow(true);
        base.OnExit();
    }
}
