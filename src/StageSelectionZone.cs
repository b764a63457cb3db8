using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One zone page of the stage selection map. Its zone number is its page index, since page 0 is
/// the shop. A locked zone is covered by the LockZoneButton prefab; Unlock plays the cover away.
/// The stage buttons are placed under StageButtonRoot by StageSelectionZoneButtons.
/// </summary>
public class StageSelectionZone : MonoBehaviour
{
    private static readonly float UnlockShakeDuration = 0.4f;
    private static readonly float UnlockFadeDuration = 0.4f;
    private static readonly float UnlockScale = 1.3f;

    [SerializeField] private Transform _stageButtonRoot;

    private GameObject _lockCover;
    private Sequence _unlockSequence;
    private bool _stateSet;

    public int Zone
    {
        get { return transform.GetSiblingIndex(); }
    }

    public Transform StageButtonRoot
    {
        get { return _stageButtonRoot != null ? _stageButtonRoot : transform; }
    }

    /// <summary>
    /// Takes the lock state from the saved progress unless Lock or Unlock already set it.
    /// </summary>
    private void Start()
    {
        if (!_stateSet)
        {
            SetLocked(!StageDataManager.IsZoneUnlocked(Zone));
        }
    }

    /// <summary>
    /// Shows the zone locked at once (before an unlock animation, or for a zone not yet reached).
    /// </summary>
    public void Lock()
    {
        _stateSet = true;
        _unlockSequence.SafeKill();
        SetLocked(true);
    }

    /// <summary>
    /// Plays the lock cover away (it swells, shakes and fades), then calls onComplete. Only the look
    /// changes; the saved progress is not touched.
    /// </summary>
    public void Unlock(Callback onComplete)
    {
        _stateSet = true;
        _unlockSequence.SafeKill();
        if (_lockCover == null || !_lockCover.activeSelf)
        {
            SetLocked(false);
            onComplete.SafeInvoke();
            return;
        }

        SoundManager.PlaySound(SoundID.LevelPop);
        var cover = _lockCover.transform;
        var canvasGroup = GetCoverCanvasGroup();
        _unlockSequence = DOTween.Sequence().SetUpdate(true);
        _unlockSequence.Append(cover.DOScale(UnlockScale, UnlockShakeDuration).SetEase(Ease.OutBack));
        _unlockSequence.Append(canvasGroup.DOFade(0f, UnlockFadeDuration));
        _unlockSequence.OnComplete(() =>
        {
            _unlockSequence = null;
            SetLocked(false);
            onComplete.SafeInvoke();
        });
    }

    /// <summary>
    /// Unlocks the zone in the saved progress and on the map (a bought zone, or a zone from an
    /// offer): the page after it is added, the stage buttons are rebuilt, and input, blocked by
    /// StageSelection.UnlockZone, is enabled again before onComplete. With animate false the cover
    /// is removed at once.
    /// </summary>
    public void UnlockZone(bool animate, Callback onComplete)
    {
        int zone = Zone;
        StageDataManager.UnlockZone(zone);

        var stageSelection = StageSelection.Instance;
        stageSelection.UpdateZones();
        var zoneButtons = stageSelection.ZoneButtons;
        zoneButtons.HideZone(zone);
        zoneButtons.ReInitZoneButtons(zone - 1);

        Callback finish = () =>
        {
            zoneButtons.ShowZone(zone);
            stageSelection.EnableUI(true);
            onComplete.SafeInvoke();
        };

        if (animate)
        {
            Lock();
            Unlock(finish);
        }
        else
        {
            _stateSet = true;
            SetLocked(false);
            finish();
        }
    }

    private void SetLocked(bool locked)
    {
        if (locked)
        {
            if (_lockCover == null)
            {
                _lockCover = SingletonScriptableObject<PrefabFactory>.Instance.LockZoneButton.CreateUI(transform);
                var button = _lockCover.GetComponent<Button>();
                if (button != null)
                {
                    button.onClick.AddListener(OnClickLocked);
                }
            }
            // Drawn over the zone's stage buttons.
            _lockCover.transform.SetAsLastSibling();
            _lockCover.transform.localScale = Vector3.one;
            GetCoverCanvasGroup().alpha = 1f;
            _lockCover.SetActive(true);
        }
        else if (_lockCover != null)
        {
            _lockCover.SetActive(false);
        }
    }

    private CanvasGroup GetCoverCanvasGroup()
    {
        var canvasGroup = _lockCover.GetComponent<CanvasGroup>();
        if (canvasGroup == null)
        {
            canvasGroup = _lockCover.AddComponent<CanvasGroup>();
        }
        return canvasGroup;
    }

    private void OnClickLocked()
    {
        SoundManager.PlaySound(SoundID.ButtonLock);
    }

    private void OnDestroy()
    {
        _unlockSequence.SafeKill();
    }
}
