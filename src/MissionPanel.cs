using UnityEngine;

/// <summary>
/// The current mission in the stage selection: a full panel (description, progress, rewards,
/// replace and finish buttons) and a mini panel, one shown at a time. A completed mission pays its
/// coins and chest keys, and the next mission from MissionManager takes its place.
/// </summary>
public class MissionPanel : MonoBehaviour
{
    private static readonly float RewardDelay = 0.5f;
    private static readonly float KeyFlyDuration = 1.5f;
    private static readonly float NextMissionShowTime = 1f;

    private static MissionPanel _instance;

    private FullMissionPanel _fullPanel;
    private MiniMissionPanel _miniPanel;
    private Mission _mission;
    private Callback _onEnded;
    private bool _isCompleting;

    /// <summary>
    /// The latest panel; null once it is destroyed.
    /// </summary>
    public static MissionPanel Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Whether the full panel is open.
    /// </summary>
    public bool Showing
    {
        get { return _fullPanel != null && _fullPanel.Showing; }
    }

    /// <summary>
    /// Makes the panel object stretched over parent, holding both views from PrefabFactory, hidden.
    /// </summary>
    public static MissionPanel Create(Transform parent)
    {
        var go = new GameObject("MissionPanel", typeof(RectTransform));
        var rectTransform = (RectTransform)go.transform;
        rectTransform.SetParent(parent, false);
        rectTransform.anchorMin = Vector2.zero;
        rectTransform.anchorMax = Vector2.one;
        rectTransform.offsetMin = Vector2.zero;
        rectTransform.offsetMax = Vector2.zero;

        var panel = go.AddComponent<MissionPanel>();
        var prefabFactory = SingletonScriptableObject<PrefabFactory>.Instance;
        panel._fullPanel = prefabFactory.FullMissionPanel.CreateUI(go.transform).GetComponent<FullMissionPanel>();
        panel._miniPanel = prefabFactory.MiniMissionPanel.CreateUI(go.transform).GetComponent<MiniMissionPanel>();
        panel._fullPanel.HideImmediately();
        panel._miniPanel.HideImmediately();
        return panel;
    }

    private void Awake()
    {
        _instance = this;
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    /// <summary>
    /// Shows the mission. A mission already completed (in the stage just played) is paid out first.
    /// onEnded runs once, when the panel is settled.
    /// </summary>
    public void Construct(Mission mission, Callback onEnded)
    {
        _onEnded = onEnded;
        SetMission(mission);

        if (mission.IsCompleted)
        {
            OnComplete(null);
        }
        else
        {
            _miniPanel.Show(null);
            EndFlow();
        }
    }

    /// <summary>
    /// Pays out the current mission if it has been completed meanwhile (for example by liking the
    /// page in the settings).
    /// </summary>
    public void CheckComplete()
    {
        if (_mission != null && _mission.IsCompleted && !_isCompleting)
        {
            OnComplete(null);
        }
    }

    /// <summary>
    /// Folds the full panel away at once (when the shop opens). Nothing changes while a completed
    /// mission is being paid out.
    /// </summary>
    public void ForceMinimize()
    {
        if (_isCompleting || _mission == null || !_fullPanel.Showing)
        {
            return;
        }
        _fullPanel.HideImmediately();
        _miniPanel.Show(null);
    }

    /// <summary>
    /// The completed mission's payout: the full panel opens, the reward coins spread to the coin
    /// bar, the keys fly to the mission chest (as many as it accepts now, MissionChest.GetMaxKey),
    /// then the next mission replaces it and the panel folds back to the mini view. Input is blocked
    /// meanwhile. onDone runs at the end.
    /// </summary>
    public void OnComplete(Callback onDone)
    {
        if (_isCompleting || _mission == null)
        {
            return;
        }
        _isCompleting = true;

        EnableUI(false);
        _miniPanel.HideImmediately();
        _fullPanel.Show(() =>
        {
            _fullPanel.SetTouchEnabled(false);
            gameObject.DelayCall(RewardDelay, () => GiveReward(onDone));
        });
    }

    /// <summary>
    /// Called by a view when it has been hidden: the other view is shown.
    /// </summary>
    public void OnPanelHidden(MissionPanelBehaviour panel)
    {
        if (_isCompleting || _mission == null)
        {
            return;
        }
        if (panel == _fullPanel)
        {
            _miniPanel.Show(null);
        }
        else if (panel == _miniPanel)
        {
            _fullPanel.Show(null);
        }
    }

    private void SetMission(Mission mission)
    {
        _mission = mission;
        _fullPanel.Construct(mission);
        _fullPanel.ReplaceDelegate = Replace;
        _miniPanel.Construct(mission);
    }

    /// <summary>
    /// Replace button of the full panel (paid by coins or a video there).
    /// </summary>
    private bool Replace()
    {
        if (_isCompleting || !MissionManager.ReplaceMission())
        {
            return false;
        }
        SetMission(MissionManager.CurrentMission);
        SoundManager.PlaySound(SoundID.MissionChange);
        return true;
    }

    private void GiveReward(Callback onDone)
    {
        var reward = SingletonScriptableObject<MissionConfig>.Instance.GetReward(_mission.Level);
        SoundManager.PlaySound(SoundID.MissionFinish);

        if (reward.Coin > 0)
        {
            Manager.AddCoinPos(reward.Coin, _fullPanel.SpawnCoinPosition);
        }

        int key = reward.Key;
        var chest = MissionChest.Instance;
        if (chest != null)
        {
            // -1 (chest locked) gives no key; keys past what the chest takes are dropped.
            key = Mathf.Max(chest.GetMaxKey(key), 0);
        }

        var stageSelection = StageSelection.Instance;
        if (key > 0 && chest != null && stageSelection != null)
        {
            // PlayAddKey adds each key to GamePrefs.MissionChestKey as it reaches the chest.
            stageSelection.PlayAddKey(key, _fullPanel.SpawnKeyPosition, chest.KeyPosition, KeyFlyDuration, () => NextMission(onDone));
        }
        else
        {
            GamePrefs.MissionChestKey += key;
            NextMission(onDone);
        }
    }

    private void NextMission(Callback onDone)
    {
        var finished = _mission;
        if (MissionManager.ReplaceMission() && MissionManager.CurrentMission != finished)
        {
            SetMission(MissionManager.CurrentMission);
            SoundManager.PlaySound(SoundID.MissionChange);
            gameObject.DelayCall(NextMissionShowTime, () =>
            {
                _fullPanel.Hide(() =>
                {
                    _miniPanel.Show(null);
                    FinishComplete(onDone);
                });
            });
        }
        else
        {
            // No next mission: the paid mission is dropped so it cannot pay twice.
            _mission = null;
            _fullPanel.Hide(() => FinishComplete(onDone));
        }
    }

    private void FinishComplete(Callback onDone)
    {
        _isCompleting = false;
        EnableUI(true);
        onDone.SafeInvoke();
        EndFlow();
    }

    private void EndFlow()
    {
        var onEnded = _onEnded;
        _onEnded = null;
        onEnded.SafeInvoke();
    }

    private static void EnableUI(bool enable)
    {
        if (StageSelection.Instance != null)
        {
            StageSelection.Instance.EnableUI(enable);
        }
    }
}
