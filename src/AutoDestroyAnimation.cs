using UnityEngine;

/// <summary>
/// Destroys its object once its animation has played: after the delay given to SetDelay, or else
/// after the longest clip of the Animator in its children (at once when there is none).
/// </summary>
public class AutoDestroyAnimation : AutoDestroyBehaviour
{
    private float _remainTime = -1f;
    private bool _isDelaySet;

    /// <summary>
    /// Counts from this call, on scaled time.
    /// </summary>
    public void SetDelay(float delay)
    {
        _isDelaySet = true;
        _remainTime = delay;
    }

    private void Start()
    {
        if (!_isDelaySet)
        {
            _remainTime = GetAnimationLength();
        }
    }

    private void Update()
    {
        if (_remainTime < 0f)
        {
            return;
        }

        _remainTime -= Time.deltaTime;
        if (_remainTime <= 0f)
        {
            _remainTime = -1f;
            OnFinish();
        }
    }

    private float GetAnimationLength()
    {
        var animator = GetComponentInChildren<Animator>();
        if (animator == null || animator.runtimeAnimatorController == null)
        {
            return 0f;
        }

        var length = 0f;
        var clips = animator.runtimeAnimatorController.animationClips;
        for (int i = 0; i < clips.Length; i++)
        {
            if (clips[i] != null && clips[i].length > length)
            {
                length = clips[i].length;
            }
        }
        // A slowed or sped-up animator plays its clips for proportionally longer or shorter.
        if (animator.speed > 0f)
        {
            length /= animator.speed;
        }
        return length;
    }
}
