using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The stage buttons of every zone page. Each page gets a StageButtonGroup holding one StageButton
/// per stage, each with its number (StageButtonText), its stars (StageButtonStars, one child per
/// star) and a checkpoint mark (StageButtonCheckpoint). A button is drawn from the saved progress:
/// unlocked or locked, stars earned, saved checkpoint. Pressing an unlocked stage opens its stage
/// menu.
/// </summary>
public class StageSelectionZoneButtons : MonoBehaviour
{
    private static readonly float UnlockPopScale = 1.3f;
    private static readonly float UnlockPopDuration = 0.2f;

    private class StageButtonView
    {
        public GameObject Root;
        public Image Image;
        public Text Text;
        public GameObject Stars;
        public GameObject Checkpoint;
        /// <summary>
        /// Drawn locked whatever the progress says, until its unlock animation plays.
        /// </summary>
        public bool ForcedLocked;
    }

    private class ZoneEntry
    {
        public GameObject Group;
        public StageButtonView[] Stages;
    }

    private readonly Dictionary<int, ZoneEntry> _zones = new Dictionary<int, ZoneEntry>();

    /// <summary>
    /// Builds the buttons of the zone pages that have none yet; called after pages are added.
    /// </summary>
    public void Construct()
    {
        var root = StageSelection.Instance.HorizontalScrollSnap.ScrollRoot;
        var pages = root.GetComponentsInChildren<StageSelectionZone>(true);
        for (int i = 0; i < pages.Length; i++)
        {
            int zone = pages[i].Zone;
            if (!_zones.ContainsKey(zone))
            {
                _zones.Add(zone, BuildZone(pages[i], zone));
                ReInitZoneButtons(zone - 1);
            }
        }
    }

    /// <summary>
    /// Draws every zone's buttons from the saved progress.
    /// </summary>
    public void Init()
    {
        foreach (int zone in _zones.Keys)
        {
            RefreshZone(zone);
        }
    }

    public void ShowZone(int zone)
    {
        SetShowZone(zone, true);
    }

    public void HideZone(int zone)
    {
        SetShowZone(zone, false);
    }

    /// <summary>
    /// Draws a stage locked although it is unlocked, so PlayUnlockStage can reveal it.
    /// </summary>
    public void LockStage(int zone, int stage)
    {
        var view = GetView(zone, stage);
        if (view != null)
        {
            view.ForcedLocked = true;
            Refresh(zone, stage, view);
        }
    }

    /// <summary>
    /// After the configured delay the button pops and turns unlocked; onComplete follows.
    /// </summary>
    public void PlayUnlockStage(int zone, int stage, TweenCallback onComplete)
    {
        var view = GetView(zone, stage);
        if (view == null)
        {
            if (onComplete != null)
            {
                onComplete();
            }
            return;
        }

        var button = view.Root.transform;
        var sequence = DOTween.Sequence().SetUpdate(true);
        sequence.AppendInterval(SingletonScriptableObject<UITransitionConfig>.Instance.DelayBeforePlayUnlockStage);
        sequence.Append(button.DOScale(UnlockPopScale, UnlockPopDuration).SetEase(Ease.OutQuad));
        sequence.AppendCallback(() =>
        {
            view.ForcedLocked = false;
            Refresh(zone, stage, view);
            SoundManager.PlaySound(SoundID.LevelPop);
        });
        sequence.Append(button.DOScale(1f, UnlockPopDuration).SetEase(Ease.OutBack));
        sequence.OnComplete(() =>
        {
            if (onComplete != null)
            {
                onComplete();
            }
        });
    }

    /// <summary>
    /// Redraws one stage, e.g. after its checkpoint was deleted.
    /// </summary>
    public void ReInitStageButton(int zone, int stage)
    {
        var view = GetView(zone, stage);
        if (view != null)
        {
            Refresh(zone, stage, view);
        }
    }

    /// <summary>
    /// Redraws the buttons of one zone from the saved progress, clearing any LockStage.
    /// zoneIndex is 0-based (zone 1 is 0).
    /// </summary>
    public void ReInitZoneButtons(int zoneIndex)
    {
        ZoneEntry entry;
        if (!_zones.TryGetValue(zoneIndex + 1, out entry))
        {
            return;
        }
        for (int i = 0; i < entry.Stages.Length; i++)
        {
            entry.Stages[i].ForcedLocked = false;
        }
        RefreshZone(zoneIndex + 1);
    }

    private ZoneEntry BuildZone(StageSelectionZone page, int zone)
    {
        var prefabFactory = SingletonScriptableObject<PrefabFactory>.Instance;
        var entry = new ZoneEntry();
        entry.Group = prefabFactory.StageButtonGroup.CreateUI(page.StageButtonRoot);
        // Kept below the zone's lock cover.
        entry.Group.transform.SetAsFirstSibling();

        int count = GetStageCount(zone);
        entry.Stages = new StageButtonView[count];
        for (int i = 0; i < count; i++)
        {
            int stage = i + 1;
            var view = new StageButtonView();
            view.Root = prefabFactory.StageButton.CreateUI(entry.Group.transform);
            view.Image = view.Root.GetComponent<Image>();
            view.Text = prefabFactory.StageButtonText.CreateUI(view.Root.transform).GetComponentInChildren<Text>();
            view.Text.text = stage.ToString();
            view.Stars = prefabFactory.StageButtonStars.CreateUI(view.Root.transform);
            view.Checkpoint = prefabFactory.StageButtonCheckpoint.CreateUI(view.Root.transform);
            view.Root.GetComponent<Button>().onClick.AddListener(() => OnClickStage(zone, stage));
            entry.Stages[i] = view;
        }
        return entry;
    }

    private void RefreshZone(int zone)
    {
        var entry = _zones[zone];
        for (int i = 0; i < entry.Stages.Length; i++)
        {
            Refresh(zone, i + 1, entry.Stages[i]);
        }
    }

    private void Refresh(int zone, int stage, StageButtonView view)
    {
        var spriteFactory = SingletonScriptableObject<SpriteFactory>.Instance;
        var data = StageDataManager.GetStageData(zone, stage);
        bool unlocked = data.IsUnlocked && !view.ForcedLocked;

        if (view.Image != null)
        {
            view.Image.sprite = unlocked ? spriteFactory.StageButtonNormal : spriteFactory.StageButtonLocked;
        }
        view.Text.color = unlocked ? spriteFactory.StageNormalColor : spriteFactory.StageLockedColor;

        // One child per star; as many are lit as the stage has earned.
        view.Stars.SetActive(unlocked);
        int starCount = unlocked ? data.StarCount : 0;
        var stars = view.Stars.transform;
        for (int i = 0; i < stars.childCount; i++)
        {
            stars.GetChild(i).gameObject.SetActive(i < starCount);
        }

        view.Checkpoint.SetActive(unlocked && StageDataManager.GetCurrentCheckpoint(zone, stage) != null);
    }

    private void OnClickStage(int zone, int stage)
    {
        var view = GetView(zone, stage);
        if (view == null || view.ForcedLocked || !StageDataManager.GetStageData(zone, stage).IsUnlocked)
        {
            SoundManager.PlaySound(SoundID.ButtonLock);
            return;
        }
        SoundManager.PlaySound(SoundID.ButtonClick);
        StageSelection.Instance.OpenStageMenu(zone, stage);
    }

    private void SetShowZone(int zone, bool show)
    {
        ZoneEntry entry;
        if (_zones.TryGetValue(zone, out entry))
        {
            entry.Group.SetActive(show);
        }
    }

    private StageButtonView GetView(int zone, int stage)
    {
        ZoneEntry entry;
        if (!_zones.TryGetValue(zone, out entry) || stage < 1 || stage > entry.Stages.Length)
        {
            return null;
        }
        return entry.Stages[stage - 1];
    }

    /// <summary>
    /// Same count as StageDataManager: Configs.ZoneStages, at most Configs.MaxStage.
    /// </summary>
    private static int GetStageCount(int zone)
    {
        if (zone < 1 || zone > Configs.ZoneStages.Length)
        {
            return 0;
        }
        return Mathf.Min(Configs.ZoneStages[zone - 1], Configs.MaxStage);
    }
}
