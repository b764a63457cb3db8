using UnityEngine;

/// <summary>
/// Drives an entity's Animator. A trigger set through Trigger is sent to the Animator on the next
/// Update, once per physics step, so only the last one set in a step is played; setting the same
/// trigger again plays it again.
/// </summary>
public class AnimationComponent
{
    private Animator _animator;
    private int _trigger;
    private bool _isTriggerDirty;

    public void Construct(Animator animator)
    {
        _animator = animator;
    }

    public Animator Animator
    {
        get { return _animator; }
    }

    public float Speed
    {
        get { return _animator != null ? _animator.speed : 1f; }
        set
        {
            if (_animator != null)
            {
                _animator.speed = value;
            }
        }
    }

    /// <summary>
    /// The last trigger hash set.
    /// </summary>
    public int Trigger
    {
        get { return _trigger; }
        set
        {
            _trigger = value;
            _isTriggerDirty = true;
        }
    }

    public void Update()
    {
        if (_isTriggerDirty && _animator != null)
        {
            _isTriggerDirty = false;
            _animator.SetTrigger(_trigger);
        }
    }
}
