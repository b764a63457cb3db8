/*
 * Shows a resource amount whose text counts toward the real total over time. _resourceCount holds
 * the real total and AddResource changes it at once. _virtualResourceCount is the displayed value:
 * a delayed linear tween walks it toward the total, and ForceStopUpdateResource snaps it there.
 * Construct sets both values and wires an optional click handler.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ResourceBar2 : MonoBehaviour
{
    [SerializeField] protected Text _txtResource;
    [SerializeField] protected Transform _addResourceTarget;

    protected int _resourceCount;
    protected int _virtualResourceCount;

    private Tween _updateResourceTween;
    private Tween _waitForUpdateResourceTween;

    public Vector3 AddResourcePos => _addResourceTarget.position;

    protected virtual GameObject _resourcePrefab => null;

    public virtual void Construct(int resourceCount, Callback onClick = null)
    {
        _resourceCount = resourceCount;
        _virtualResourceCount = resourceCount;

        Button button = GetComponent<Button>();
        // Without a click handler the Button is made non-interactable and its Image, if any, is
        // hidden.
        button.interactable = onClick != null;
        if (GetComponent<Image>() != null)
            GetComponent<Image>().enabled = onClick != null;

        if (onClick != null)
        {
            button.onClick.AddListener(() =>
            {
                onClick.SafeInvoke();
            });
        }

        UpdateResourceText(_resourceCount);
    }

    protected virtual void AddResource(int resource, float delay, float duration)
    {
        _resourceCount += resource;

        // A new AddResource cancels any pending delayed start, so rapid adds restart the delay and
        // only the last one schedules a tween, which then counts to the summed total.
        _waitForUpdateResourceTween.SafeKill();
        _waitForUpdateResourceTween = DOVirtual.DelayedCall(delay, () =>
        {
            var newDuration = duration;
            // If the running count-up has more time left than the requested duration, the new
            // tween keeps that longer remainder; for example, 0.8 s left with a duration of 0.5
            // gives 0.8 s.
            if (_updateResourceTween != null && _updateResourceTween.Duration(true) - _updateResourceTween.Elapsed(true) > duration)
                newDuration = _updateResourceTween.Duration(true) - _updateResourceTween.Elapsed(true);
            _updateResourceTween.SafeKill();
            _updateResourceTween = DOTween.To(() => _virtualResourceCount, x =>
            {
                _virtualResourceCount = x;
                UpdateResourceText(x);
            },
            _resourceCount,
            newDuration).SetUpdate(true).SetEase(Ease.Linear);
        });
    }

    protected virtual void UpdateResourceText(int resource)
    {
        _txtResource.text = resource.ToString();
    }

    public virtual void ForceStopUpdateResource()
    {
        _waitForUpdateResourceTween.SafeKill();
        _updateResourceTween.SafeKill();
        _virtualResourceCount = _resourceCount;
        UpdateResourceText(_resourceCount);
    }

    protected virtual void OnDestroy()
    {
        _waitForUpdateResourceTween.SafeKill();
        _updateResourceTween.SafeKill();
    }
}
