/*
 * Shows a small banner with the current mission's icon and progress bar. It slides down from above
 * when the mission's progress changes, and slides back up after a few seconds or on a tap. One
 * reusable tween moves it both ways, and its completion and rewind callbacks end each transition.
 * Update runs the timers only while the banner is fully shown: the bar animates after a short
 * delay, and once it finishes the banner hides within a second. A static instance lets
 * MissionNotification.Init create the prefab if needed and bind it to
 * MissionManager.CurrentMission.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class MissionNotification : MonoBehaviour, IPointerDownHandler
{
    [SerializeField]
    private Image _icon;
    [SerializeField]
    private ProgressBar _progressBar;

    /// <summary>
    /// DeltaY is the hidden offset above the resting position y = 0; the durations are in seconds.
    /// </summary>
    private static readonly float DeltaY = 120f;
    private static readonly float TransitionDuration = 0.1f;
    private static readonly float ShowDuration = 5f;
    private static readonly float ProgressDelay = 0.2f;
    private static readonly float ProgressFinishDuration = 1f;

    private Mission _mission;
    private RectTransform _rectTransform;
    private Tweener _showHideTweener;
    private bool _isShowing;
    private bool _isTransitioning;
    private float _remainingShowTime;
    /// <summary>
    /// These countdowns are started by OnDidShow, and Update ticks them with scaled delta time.
    /// </summary>
    private float _remainingProgressDelayTime;

    private static MissionNotification _instance;
    public static MissionNotification Instance { get { return _instance; } }

    public bool Showing { get { return _isShowing; } }

    public event Callback OnShow;
    public event Callback OnHidden;

    private void Awake()
    {
        _instance = this;
        _rectTransform = GetComponent<RectTransform>();
        // The banner starts at the hidden position and inactive, so the first Show slides it in.
        _rectTransform.SetAnchoredPositionY(DeltaY);
        _progressBar.ChangeSoundId = SoundID.MissionChange;
        _progressBar.FinishSoundId = SoundID.MissionFinish;

        gameObject.SetShow(false);
        // The subscription stays active while the object is inactive, so a progress change can
        // bring the banner up.
        Messenger.AddListener<Mission>(EventID.MissionProgressChanged, OnMissionProgressChanged);
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener<Mission>(EventID.MissionProgressChanged, OnMissionProgressChanged);
        // The tween is not auto-killed, so it must be killed here.
        _showHideTweener.SafeKill();
        _instance = null;
    }

    public static void Init()
    {
        Mission mission = MissionManager.CurrentMission;
        if (mission != null)
        {
            if (_instance == null)
            {
                // The next line needs _instance, which the new object's Awake sets.
                SingletonScriptableObject<PrefabFactory>.Instance.MissionNotification.Create(GameManager.MainCanvas);
            }
            _instance.Construct(mission);
        }
    }

    private void Construct(Mission mission)
    {
        _mission = mission;

        if (mission != null)
        {
            var spriteFactory = SingletonScriptableObject<MissionSpriteFactory>.Instance;
            _icon.sprite = spriteFactory.GetIcon(mission.Action, mission.TargetId);
            _progressBar.Construct(mission.Total, mission.Count, true);
        }
    }

    private void OnMissionProgressChanged(Mission mission)
    {
        // This switches to the broadcasting mission, for example after a replacement, before
        // reading its count.
        if (_mission != mission) Construct(mission);
        _progressBar.NextCount = _mission.Count;

        if (_isShowing)
        {
            // While the banner is fully shown, each change restarts the show timer. During a
            // slide, the timer is left for OnDidShow to set.
            if (!_isTransitioning) _remainingShowTime = ShowDuration;
        }
        else
        {
            Show();
        }
    }

    private void InitShowHideTweener()
    {
        if (_showHideTweener == null)
        {
            Vector2 position = _rectTransform.anchoredPosition;
            _showHideTweener = DOTween.To(y =>
            {
                position.y = y;
                _rectTransform.anchoredPosition = position;
            }, DeltaY, 0f, TransitionDuration).SetAutoKill(false).Pause().SetUpdate(true);
            _showHideTweener.onComplete = OnDidShow;
            _showHideTweener.onRewind = OnDidHide;
        }
    }

    public void Show()
    {
        MissionPanel missionPanel = MissionPanel.Instance;
        // No banner is shown while the mission panel is open.
        if (missionPanel != null && missionPanel.Showing) return;
        if (_isShowing) return;

        _isShowing = true;
        // If a hide slide is running, the object is still active, and PlayForward just reverses
        // the slide.
        if (!_isTransitioning)
        {
            _isTransitioning = true;
            gameObject.SetShow(true);
        }
        InitShowHideTweener();
        _showHideTweener.PlayForward();
        OnShow.SafeInvoke();
    }

    public void Hide()
    {
        if (!_isShowing) return;
        _isShowing = false;
        _isTransitioning = true;
        InitShowHideTweener();
        // OnDidHide deactivates the object when the rewind ends.
        _showHideTweener.PlayBackwards();
    }

    private void OnDidShow()
    {
        _isTransitioning = false;
        _remainingShowTime = ShowDuration;
        _remainingProgressDelayTime = ProgressDelay;
    }

    private void OnDidHide()
    {
        _isTransitioning = false;
        gameObject.SetShow(false);
        OnHidden.SafeInvoke();
    }

    void IPointerDownHandler.OnPointerDown(PointerEventData data)
    {
        // Taps during a slide are ignored. In the main game, taps count only when it is not
        // paused.
        if (_isShowing && !_isTransitioning)
        {
            if (MainGame.Active)
            {
                if (!MainGame.Instance.Paused)
                {
                    Hide();
                }
            }
            else
            {
                Hide();
            }
        }
    }

    private void Update()
    {
        // The timers use scaled time, so with a time scale of 0 the banner stays up.
        if (!_isShowing || _isTransitioning)
            return;

        bool updateProgress = false;
        bool hideAfterProgress = false;

        if (_remainingProgressDelayTime > 0f)
        {
            _remainingProgressDelayTime -= Time.deltaTime;
            if (_remainingProgressDelayTime <= 0f) updateProgress = true;
        }
        else
        {
            updateProgress = true;
        }

        if (updateProgress)
        {
            _progressBar.OnUpdate();
            if (_progressBar.IsFinished)
            {
                hideAfterProgress = true;
                // Once the bar finishes, at most one second remains. For example, if it finishes
                // 0.5 s after the banner is shown, the 4.5 s left becomes 1 s.
                _remainingShowTime = Mathf.Min(_remainingShowTime, ProgressFinishDuration);
            }
        }

        // The banner hides only after the bar has finished. If the timer has already run out, it
        // hides on the first frame the bar reports finished.
        if (_remainingShowTime > 0f)
        {
            _remainingShowTime -= Time.deltaTime;
            if (_remainingShowTime <= 0f)
            {
                if (hideAfterProgress) Hide();
            }
        }
        else
        {
            if (hideAfterProgress) Hide();
        }
    }
}
