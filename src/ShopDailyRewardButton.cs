/*
 * Runs the shop's daily reward slot, a button that offers one reward picked from the shop config.
 * It shows a countdown until the reward can be claimed. The chosen reward index and its start time
 * are kept in GamePrefs. UpdateReward works out the remaining time from that stored time and
 * switches the slot between its countdown and collect states. A clock tick counts the time down
 * once per second. Collecting grants the reward, clears the index, and calls UpdateReward again,
 * which picks the next reward and restarts the wait.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ShopDailyRewardButton : ShopBaseButton
{
    [SerializeField]
    private Image _icon;

    [SerializeField]
    private GameObject _collectRoot;
    
    [SerializeField]
    private GameObject _countDownRoot;

    [SerializeField]
    private Text _txtValue;

    /// <summary>
    /// Read on each access rather than cached, so it always reflects ShopConfig.Instance.
    /// </summary>
    private ShopMiscConfig _config
    {
        get { return ShopConfig.Instance.MiscConfig; }
    }

    private Text _txtCountDown;

    /// <summary>
    /// True only while waiting; OnTick does nothing unless it is set.
    /// </summary>
    private bool _countDown;

    private GameObject _freeObj;

    /// <summary>
    /// Seconds left before the reward can be claimed. UpdateReward computes it and OnTick lowers it
    /// by one second per tick.
    /// </summary>
    private TimeSpan _remainTime;
    private Transform _tooltipIcon;

    private void Awake()
    {
        // Child 0 of the created tooltip button is kept as the anchor the inspector popup is
        // placed against.
        _tooltipIcon = PrefabFactory.Instance.ShopTooltipButton.CreateLocal(transform).transform.GetChild(0);
        _tooltipIcon.GetComponentInParent<Button>().onClick.AddListener(OnClickTooltip);
        

        GetComponent<Button>().onClick.AddListener(OnClickSelect);
        _txtCountDown = _countDownRoot.GetComponentInChildren<Text>();
        _collectRoot.GetComponent<Button>().onClick.AddListener(OnClickCollect);
        _countDownRoot.GetComponentInChildren<UIClock>().OnTick += OnTick;

        UpdateReward();
    }

    private void UpdateReward()
    {
        // A negative index means no reward is pending. A new one is chosen, and the current time
        // becomes the start of its wait.
        if (GamePrefs.CurrentDailyRewardIndex < 0)
        {
            GamePrefs.DailyRewardTime = DateTime.Now;
            GamePrefs.CurrentDailyRewardIndex = GetRandomDailyReward();
        }

        UpdateUI(_config.DailyRewards[GamePrefs.CurrentDailyRewardIndex]);

        TimeSpan l;
        if (GamePrefs.DailyRewardTime.HasValue)
        {
            DateTime n = DateTime.Now;
            l = n.Subtract(GamePrefs.DailyRewardTime.Value);
        }
        else
        {
            // With no stored start time, Configs.DailyRewardTime seconds are treated as already
            // elapsed.
            l = TimeSpan.FromSeconds(Configs.DailyRewardTime);
        }

        TimeSpan amount = l;

        // Remaining time is the wait length minus elapsed time. For example, 86400 - 86000 leaves
        // 400 seconds, so the slot stays locked; once elapsed passes the wait length, the result
        // is zero or negative and the reward becomes claimable.
        _remainTime = TimeSpan.FromSeconds(_config.DailyRewardSec).Subtract(amount);
        // Rounded to whole seconds so the one-second ticks in OnTick reach exactly zero.
        _remainTime = TimeSpan.FromSeconds(Mathf.Round((float)_remainTime.TotalSeconds));

        bool claimAble = _remainTime.TotalSeconds <= 0;

        _countDownRoot.SetActive(!claimAble);
        _collectRoot.SetActive(claimAble);

        // While locked, the random icon replaces the reward icon that UpdateUI just set, and the
        // amount text is hidden, so the pending reward is not revealed.
        if (!claimAble)
        {
            _txtValue.gameObject.SetActive(false);
            _icon.sprite = SpriteFactory.Instance.IconRandom;

            if (_freeObj != null)
            {
                Destroy(_freeObj);
            }
        }
        else if (_freeObj == null)
        {
            // The free marker is created only once; a later call while claimable keeps the
            // existing one.
            _freeObj = PrefabFactory.Instance.ShopFreeObj.CreateWithLocalPosition(transform);
        }

        _countDown = !claimAble;

        UpdateTimeText();
    }

    private void UpdateUI(DailyReward dailyReward)
    {
        _icon.sprite = dailyReward.Icon;

        switch (dailyReward.Type)
        {
            case DailyReward.RewardType.BoosterDamage:
            case DailyReward.RewardType.BoosterShield:
            case DailyReward.RewardType.BoosterMana:
                _txtValue.gameObject.SetActive(false);
                break;
            // Only coin and gem rewards show their amount; boosters show just the icon.
            case DailyReward.RewardType.Coin:
            case DailyReward.RewardType.Gem:
                _txtValue.gameObject.SetActive(true);
                _txtValue.text = dailyReward.Value.ToString();
                break;
        }
    }

    private void OnClickTooltip()
    {
        var reward = _config.DailyRewards[GamePrefs.CurrentDailyRewardIndex];

        // While waiting, the tooltip gives the generic wait text. Once claimable, it fills in the
        // amount and type, and adds "s" when the amount is above 1.
        if (_remainTime.TotalSeconds > 0)
        {
            ShopManager.Inspector.InspectMisc(
                Configs.TextDailyRewardTitle,
                Configs.TextDailyRewardContentWait,
                _tooltipIcon);
        }
        else
        {
            ShopManager.Inspector.InspectMisc(
                Configs.TextDailyRewardTitle,
                string.Format(
                    Configs.TextDailyRewardContentFormat,
                    reward.Value,
                    reward.Type,
                    reward.Value > 1 ? "s" : string.Empty),

                _tooltipIcon);
        }
    }

    private void OnClickSelect()
    {
    }

    /// <summary>
    /// The reward is granted before the index is reset to -1. UpdateReward then draws the next
    /// reward and stamps a new start time, which restarts the countdown.
    /// </summary>
    private void OnClickCollect()
    {
        Manager.LogEventGetDailyReward();
        CollectReward(_config.DailyRewards[GamePrefs.CurrentDailyRewardIndex]);
        GamePrefs.CurrentDailyRewardIndex = -1;
        UpdateReward();
        OnClickSelect();
        ShopNotificationManager.Update();

        MissionManager.OnGetDailyReward();
    }

    /// <summary>
    /// Each reward is granted from the icon's world position.
    /// </summary>
    private void CollectReward(DailyReward dailyReward)
    {
        switch (dailyReward.Type)
        {
            case DailyReward.RewardType.BoosterDamage:
                Manager.AddBoosterPos(dailyReward.Value, Booster.Damage, _icon.transform.position);
                break;
            case DailyReward.RewardType.BoosterShield:
                Manager.AddBoosterPos(dailyReward.Value, Booster.Shield, _icon.transform.position);
                break;
            case DailyReward.RewardType.BoosterMana:
                Manager.AddBoosterPos(dailyReward.Value, Booster.Mana, _icon.transform.position);
                break;
            case DailyReward.RewardType.Coin:
                Manager.AddCoinPos(dailyReward.Value, _icon.transform.position);
                break;
            case DailyReward.RewardType.Gem:
                Manager.AddGemPos(dailyReward.Value, _icon.transform.position);
                break;
        }
    }

    private void OnTick()
    {
        if (!_countDown) return;

        _remainTime = _remainTime.Subtract(TimeSpan.FromSeconds(1));

        if (_remainTime.TotalSeconds <= 0)
        {
            // At zero, the state is rebuilt from the stored start time instead of being flipped
            // directly, which switches the slot to its collect state.
            UpdateReward();
        }
        else
        {
            UpdateTimeText();
        }
    }

    private void UpdateTimeText()
    {
        _txtCountDown.text = ((float) _remainTime.TotalSeconds).ToShortTimeString();
    }

    private int GetRandomDailyReward()
    {
        if (Configs.IsSkillUnlockUse(GamePrefs.SpecialSkillLevel))
        {
            // With the skill unlocked, any configured reward can be drawn.
            return Random.Range(0, _config.DailyRewards.Length);
        }

        // Otherwise only BoosterMana rewards are excluded. The remaining indices are shuffled and
        // the first is taken.
        var dailyRewards = new List<int>();

        for (int i = 0; i < _config.DailyRewards.Length; i++)
        {
            if (_config.DailyRewards[i].Type != DailyReward.RewardType.BoosterMana)
            {
                dailyRewards.Add(i);
            }
        }

        dailyRewards.Shuffle();

        return dailyRewards[0];
    }
}
