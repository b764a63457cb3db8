/*
 * Builds and manages the skill tab of the shop. Init creates one ShopSkillButton per skill index
 * plus a coming-soon button, and OnSwitchCharacter hides, redraws and reorders them for the
 * selected character. A button click calls SelectSkill, and a successful purchase calls BuySkill,
 * which raises the GamePrefs level and opens a before-and-after popup. Notification badges and
 * unlock popups are refreshed from messenger events and from Focus. Both Init and
 * OnSwitchCharacter index _skillButtons, so Init must create the buttons before a character switch
 * or level change reaches this tab.
 */
using UnityEngine;

public class ShopSkill : ShopTab
{
    private static readonly SkillType[] HeroSkillOrder = new SkillType[]
    {
        SkillType.GroundAttack,
        SkillType.AirAttack,
        SkillType.HoldThrow,
        SkillType.Shooting,
        SkillType.DoubleJump,
        SkillType.RunAttack,
        SkillType.HoldAction
    };

    private ShopSkillButton[] _skillButtons;
    private ShopBaseButton _comingSoonButton;
    private PlayerType _playerType;

    private SkillType _focusingSkill = SkillType.None;

    private static Callback btn;

    private void Start()
    {
        Messenger.AddListener(EventID.ShopNotificationUpdated, OnShopNotificationUpdated);
        Messenger.AddListener<int>(EventID.PlayerLevelChanged, OnPlayerLevelChanged);

        // Applies the current notification state at once instead of waiting for the first message.
        OnShopNotificationUpdated();
        SimpleSingleton<ShopManager>.Instance.OnFocusItem += OnFocusItem;
        ShopManager.SelectCharacter.OnSwitchCharacter += index => OnSwitchCharacter(index);
    }

    private void OnPlayerLevelChanged(int unused)
    {
        // A level change can unlock skills, so the current character is laid out again with
        // forceUpdate, bypassing the same-type check.
        OnSwitchCharacter(ShopManager.SelectCharacter.PlayerIndex, true);
    }

    private void OnSwitchCharacter(int characterIndex, bool forceUpdate = false)
    {
        var type = (PlayerType)characterIndex;
        if (!forceUpdate && type == _playerType)
        {
            return;
        }

        _playerType = type;

        CheckNotification(characterIndex);

        // One less than the skill count: for Alex and Clex the button at the last skill index
        // stays hidden.
        var totalSkill = Configs.TotalSkill - 1;

        switch (type)
        {
            case PlayerType.Alex:
                // Buttons are rebuilt from saved levels and placed in skill-index order, except
                // the last index, which is hidden.
                for (int i = 0; i < Configs.TotalSkill; i++)
                {
                    if (i >= totalSkill)
                    {
                        _skillButtons[i].SetShow(false);
                    }
                    else
                    {
                        _skillButtons[i].ConstructUI();
                    }

                    _skillButtons[i].transform.SetSiblingIndex(i);
                }

                _comingSoonButton.transform.SetAsLastSibling();
                _comingSoonButton.SetShow(true);

                break;

            case PlayerType.Dlex:
            case PlayerType.Clex:
                // Dlex shows every skill button, so totalSkill is raised back to the full count
                // and the coming-soon slot is hidden. Clex keeps the last button hidden and the
                // coming-soon slot shown.
                if (type == PlayerType.Dlex)
                {
                    totalSkill++;
                    _comingSoonButton.SetShow(false);
                }
                else
                {
                    _comingSoonButton.SetShow(true);
                }

                for (int i = 0; i < _skillButtons.Length; i++)
                {
                    if (i >= totalSkill)
                    {
                        _skillButtons[i].SetShow(false);
                    }
                    else
                    {
                        _skillButtons[i].SetShow(true);
                        // These characters show each visible skill as maxed, with an icon chosen
                        // per character and skill.
                        _skillButtons[i].ConstructMaxLevelUI(
                            SingletonScriptableObject<ShopConfig>.Instance.SkillConfig.GetSkillIcon(type, (SkillType)i));
                    }
                }

                // The skill at position i of HeroSkillOrder moves to sibling index i, so skills
                // absent from the list end up after the listed ones.
                for (var i = 0; i < HeroSkillOrder.Length; i++)
                {
                    _skillButtons[(int)HeroSkillOrder[i]].transform.SetSiblingIndex(i);
                }

                _comingSoonButton.transform.SetAsLastSibling();
                break;
        }

        // The show animation is replayed only while the tab is visible; SetEnabled replays it when
        // the tab opens.
        if (_root.activeInHierarchy)
        {
            for (int i = 0; i < _skillButtons.Length; i++)
            {
                _skillButtons[i].PlayShow();
            }

            _comingSoonButton.PlayShow();
        }
    }


    public override void Init()
    {
        // The enum value doubles as the array index, which BuySkill and OnShopNotificationUpdated
        // rely on.
        _skillButtons = new ShopSkillButton[Configs.TotalSkill];

        var scrollList = SingletonScriptableObject<PrefabFactory>.Instance.ShopGroupGrid.Create(_rootContent.transform).transform;

        for (int i = 0; i < Configs.TotalSkill; i++)
        {
            _skillButtons[i] = SingletonScriptableObject<PrefabFactory>.Instance.ShopSkillButton.Create(scrollList).GetComponent<ShopSkillButton>();
            _skillButtons[i].Init((SkillType)i);
            // The delay grows with the index so buttons appear one after another, with the
            // coming-soon button after the last skill.
            _skillButtons[i].SetShowDelay(i);
        }

        _comingSoonButton = SingletonScriptableObject<PrefabFactory>.Instance.ShopComingSoonButton.Create(scrollList).GetComponent<ShopBaseButton>();
        _comingSoonButton.SetShowDelay(Configs.TotalSkill);

        _playerType = GamePrefs.PlayerType.IsHero() ? PlayerType.Alex : PlayerType.Clex;
        OnSwitchCharacter((int)GamePrefs.PlayerType);

        base.Init();
    }

    protected override void SetEnabled(bool enabled)
    {
        // Checked before base.SetEnabled changes the root, so the animation plays only on a
        // hidden-to-shown change.
        if (!_root.activeInHierarchy && enabled)
        {
            for (int i = 0; i < _skillButtons.Length; i++)
            {
                _skillButtons[i].PlayShow();
            }

            _comingSoonButton.PlayShow();
        }

        base.SetEnabled(enabled);

        // Clearing focus lets the next SelectSkill inspect even the skill that was focused before.
        _focusingSkill = SkillType.None;
    }

    private void OnShopNotificationUpdated()
    {
        // Skips the last skill index. Badges show only for Alex, on skills whose upgradeable state
        // hasn't been notified.
        for (int i = 0; i < Configs.TotalSkill - 1; i++)
        {
            var skill = (SkillType)i;

            if (ShopNotificationManager.IsAlex)
            {
                _skillButtons[i].SetUpgradeable(!skill.UpgradeableNotified());
            }
            else
            {
                _skillButtons[i].SetUpgradeable(false);
            }

        }
    }

    private void CheckNotification(int characterIndex)
    {
        // Unlock popups appear only for character index 0, on stage page 0, with a notification
        // pending and the stage UI enabled.
        if (characterIndex != 0)
        {
            return;
        }

        if (StageSelection.Instance.PageIndex != 0)
        {
            return;
        }

        if (ShopNotificationManager.NumNotificationNormal <= 0 && ShopNotificationManager.NumNotificationHigh <= 0)
        {
            return;
        }

        if (!StageSelection.Instance.UIEnabled)
        {
            return;
        }

        // Skills are walked in index order. The first whose unlock hasn't been shown gets a popup,
        // is marked shown, and ends the loop, while the skills before it refresh their badge.
        // Closing the popup calls Focus, which runs this check again, so pending unlocks appear
        // one popup at a time.
        for (int i = 0; i < Configs.TotalSkill - 1; i++)
        {
            var skill = (SkillType)i;

            if (!skill.UnlockNewShowed())
            {
                var data = SingletonScriptableObject<ShopConfig>.Instance.SkillConfig.GetSkillData(skill);

                var popup = ShopUnlockPopup.Create(_skillButtons[i].Icon.transform, data.Icon, SingletonScriptableObject<SpriteFactory>.Instance.FrameLocked, data.Icon, SingletonScriptableObject<SpriteFactory>.Instance.FrameLocked, true, true);
                popup.OnClosed += Focus;
                skill.SetUnlockNewShowed();

                ShopNotificationManager.Update();
                break;
            }
            else
            {
                _skillButtons[i].SetUpgradeable(!skill.UpgradeableNotified());
            }
        }
    }

    public override void Focus()
    {
        base.Focus();

        // Unlock checks run only while the stage scroll snap rests on page 0.
        if (StageSelection.Instance.HorizontalScrollSnap.PageIndex != 0)
        {
            return;
        }

        CheckNotification((int)_playerType);
    }

    private void OnFocusItem(bool isFocus)
    {
        // Losing shop focus clears _focusingSkill so the same skill can be selected again.
        if (!isFocus)
        {
            _focusingSkill = SkillType.None;
        }
    }

    public void BuySkill(SkillType skill)
    {
        var button = _skillButtons[(int)skill];

        var config = SingletonScriptableObject<ShopConfig>.Instance.SkillConfig;

        // Icon and frame are read at the old level, before the increment, and the popup below
        // pairs them with the frame for the new level. isUnlock is true when the skill was at
        // level 0.
        var icon = config.GetSkillData(skill).Icon;
        var frame = GetFrame(skill, skill.GetLevel());
        var isUnlock = skill.GetLevel() == 0;

        switch (skill)
        {
            case SkillType.GroundAttack:
                GamePrefs.GroundAttackLevel++;
                break;
            case SkillType.AirAttack:
                GamePrefs.AirAttackLevel++;
                break;
            case SkillType.DoubleJump:
                GamePrefs.DoubleJumpLevel++;
                break;
            case SkillType.HoldThrow:
                GamePrefs.HoldThrowLevel++;
                break;
            case SkillType.Shooting:
                GamePrefs.ShootingAttackLevel++;
                break;
            case SkillType.SpecialSkill:
                GamePrefs.SpecialSkillLevel++;
                break;
            case SkillType.RunAttack:
                GamePrefs.RunAttackLevel++;
                break;
            // Any other skill, HoldAction included, returns without changing a level or opening a
            // popup.
            default:
                return;
        }

        var popup = ShopUnlockPopup.Create(button.Icon.transform, icon,
            frame,
            config.GetSkillData(skill).Icon,
            GetFrame(skill, skill.GetLevel()),
            isUnlock, false);

        // Closing the popup redraws the button at its new level and then reports the upgrade to
        // MissionManager.
        popup.OnClosed += button.ConstructUI;
        SelectSkill(skill, button.transform);
        ShopManager.ShopMisc.RefreshShopBooster();
        // Called directly because SelectSkill returns early when this skill is already focused.
        ShopManager.Inspector.InspectSkill(skill, skill.GetLevel(), false);

        // The notify state is stored as true when another purchase is possible and false
        // otherwise, and notifications are then recomputed.
        if (SingletonScriptableObject<ShopConfig>.Instance.SkillConfig.GetBuyData(skill).CanBuy)
        {
            skill.SetNotifyState(true);
        }
        else
        {
            skill.SetNotifyState(false);
        }

        ShopNotificationManager.Update();

        popup.OnClosed += MissionManager.OnUpgradeSkill;
    }

    public void SelectSkill(SkillType skill, Transform target)
    {
        // Reselecting the focused skill does nothing, so repeated clicks don't inspect, focus or
        // preview again.
        if (skill == _focusingSkill)
        {
            return;
        }

        _focusingSkill = skill;

        ShopManager.Inspector.InspectSkill(skill, skill.GetLevel(), true);
        SimpleSingleton<ShopManager>.Instance.FocusItem(target);

        ShopManager.PreviewManager.PreviewSkill(skill, skill.GetLevel(1));

        // Selecting a skill counts as seeing its badge, so it is marked notified once.
        if (!skill.UpgradeableNotified())
        {
            skill.SetNotifyState(true);
            ShopNotificationManager.Update();
        }
    }

    public Sprite GetFrame(SkillType skill, int level)
    {
        // A maxed skill gets the maxed frame whatever level is passed. Otherwise level 0 or less
        // gets the locked frame, and level 3 gets Frames[2].
        if (skill.IsMaxLevel())
        {
            return SingletonScriptableObject<SpriteFactory>.Instance.FrameMaxed;
        }
        else
        {
            if (level <= 0)
            {
                return SingletonScriptableObject<SpriteFactory>.Instance.FrameLocked;
            }
            else
            {
                return SingletonScriptableObject<SpriteFactory>.Instance.Frames[level - 1];
            }
        }
    }
}
