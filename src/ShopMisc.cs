/*
 * Builds and runs the miscellaneous shop tab: Init creates a title and grid for each Group value,
 * then fills boosters, gems, coins, permanent items and stars, plus a booster inventory strip and
 * a special offer button. The coin, gem and star groups each show four packs. They are chosen by
 * mapping what the player still has to buy (unowned costumes, unmaxed skills, coming levels) onto
 * the first pack that covers it, then padding with random packs. _shopBaseButtons holds every
 * button per group in display order, and the show animations, GetRightPackIndex and
 * RefreshPermanentGroup all index into it. Each button's buy callback logs the attempt, hands on
 * the reward or refocuses the pack.
 */
using DG.Tweening;
using UnityEngine;

using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

public class ShopMisc : ShopTab
{
    public enum Group
    {
        Booster,
        Gem,
        Misc,
        Coin,
        Star
    }
    [SerializeField]
    [Header("UI References")]
    Transform _boosterRoot;
    [SerializeField]
    Transform _specialOfferRoot;

    /// <summary>
    /// Inventory button for the Mana booster, kept so its visibility can follow the unlock test in
    /// InitBoosterInventory and RefreshShopBooster.
    /// </summary>
    GameObject _manaBoosterInventory;
    /// <summary>
    /// Shop button for Mana, locked by ConstructBoosterGroup and unlocked by RefreshShopBooster.
    /// </summary>
    ShopMiscButton _manaBoosterButton;

    /// <summary>
    /// Config indexes of the coin packs on display, in button order; GetRightPackIndex reads pack
    /// values through this list.
    /// </summary>
    List<int> _coinPackIndexes;
    #region tween
    /// <summary>
    /// Scale pulse from FocusGroup, killed before a new one starts so pulses do not stack.
    /// </summary>
    Tween _focusTween;
    #endregion

    /// <summary>
    /// Title and grid objects, both indexed by (int)Group.
    /// </summary>
    private GameObject[] _titles;
    private GameObject[] _groups;

    /// <summary>
    /// Buttons per group in display order, as [group][position].
    /// </summary>
    private ShopBaseButton[][] _shopBaseButtons;
    private List<int> _gemPackIndexes;
    /// <summary>
    /// Creates one inventory button per booster under the first child of _boosterRoot, then shows
    /// the Mana one only once the special skill level allows it or any hero is unlocked.
    /// </summary>
    void InitBoosterInventory()
    {
        for (int i = 0; i < BoosterHelper.NumBooster; i++)
        {
            Booster type = (Booster)i;
            if (type == Booster.Mana)
            {
                _manaBoosterInventory = CreateBoosterButtonInventory(type);
            }
            else
            {
                CreateBoosterButtonInventory(type);
            }
        }
        // The same unlock test appears in RefreshShopBooster and ConstructBoosterGroup, so a
        // change to it has to be made in all three places.
        _manaBoosterInventory.SetActive(Configs.IsSkillUnlockUse(GamePrefs.SpecialSkillLevel) || GamePrefs.AnyHeroUnlocked);
    }
    /// <summary>
    /// Re-applies the Mana unlock test after Init; it can hide the inventory entry again, but it
    /// only ever unlocks the shop button.
    /// </summary>
    public void RefreshShopBooster()
    {
        bool instantActive = Configs.IsSkillUnlockUse(GamePrefs.SpecialSkillLevel) || GamePrefs.AnyHeroUnlocked;
        _manaBoosterInventory.SetActive(instantActive);
        if (instantActive)
        {
            _manaBoosterButton.UnlockItem();
        }
    }
    GameObject CreateBoosterButtonInventory(Booster type)
    {
        GameObject booster = ExtensionMethods.Create(SingletonScriptableObject<PrefabFactory>.Instance.BoosterButton, _boosterRoot.GetChild(0));
        booster.GetComponent<BoosterButton>().Init(type, null);
        return booster;
    }

    /// <summary>
    /// Booster grid layout: slot 0 is the daily reward button and slots 1..n are booster buttons in
    /// enum order, which is why FocusGroup adds 1 to the index for this group.
    /// </summary>
    void ConstructBoosterGroup()
    {
        int group = (int)Group.Booster;
        // One less than the number of Booster enum values, so the last enum value gets no shop
        // button; with five values, boosters 0 to 3 are sold.
        int booster = System.Enum.GetValues(typeof(Booster)).Length - 1;
        _shopBaseButtons[group] = new ShopBaseButton[1 + booster];
        // _groups[0] is the Booster grid because Group.Booster is 0.
        _shopBaseButtons[group][0] = ExtensionMethods.Create(SingletonScriptableObject<PrefabFactory>.Instance.ShopDailyRewardButton, _groups[0].transform, false).GetComponent<ShopBaseButton>();
        for (int i = 0; i < booster; i++)
        {
            Booster type = (Booster)i;
            GameObject button = CreateBoosterButton(type);
            if (type == Booster.Mana)
                _manaBoosterButton = button.GetComponent<ShopMiscButton>();

            _shopBaseButtons[group][i + 1] = button.GetComponent<ShopBaseButton>();
        }
        // Locks Mana when the unlock test fails; RefreshShopBooster undoes this later.
        if (!Configs.IsSkillUnlockUse(GamePrefs.SpecialSkillLevel) && !GamePrefs.AnyHeroUnlocked)
        {
            _manaBoosterButton.LockItem();
        }
    }
    GameObject CreateBoosterButton(Booster type)
    {
        GameObject button = ExtensionMethods.Create(SingletonScriptableObject<PrefabFactory>.Instance.ShopMiscButton, _groups[0].transform, false);
        BuyData buyData = _config.GetBoosterBuyData(type);
        // Logs every attempt, failed ones included, and on success adds one booster of this type,
        // passing the button's world position.
        Callback<bool> buyCallback = (success) =>
        {
            Manager.LogEventBuyBooster(type, success);
            if(success)
                Manager.AddBoosterPos(1, type, button.transform.position);
        };

        Callback<Transform> tooltipCallback = (target) =>
        {
            ShopManager.Inspector.InspectBooster(type, target);
        };
        button.GetComponent<ShopMiscButton>().Init(buyData, buyCallback, tooltipCallback, SingletonScriptableObject<SpriteFactory>.Instance.IconBooster(type), true);

        return button;
    }
    void ConstructCoinGroup()
    {
        int group = (int)Group.Coin;

        _coinPackIndexes = GetCoinPackIndexes();
        // After the ascending sort, the fourth slot is overwritten with the last configured pack,
        // so the last button always offers it; for example, chosen {5,0,2,1} with 8 packs becomes
        // {0,1,2,7}. This needs the list to hold at least four entries.
        _coinPackIndexes.Sort();
        _coinPackIndexes[3] = _config.CoinPacks.Length - 1;

        _shopBaseButtons[group] = new ShopBaseButton[_coinPackIndexes.Count];

        for (int i = 0; i < _coinPackIndexes.Count; i++)
        {
            var miscButton = ExtensionMethods.Create(SingletonScriptableObject<PrefabFactory>.Instance.ShopMiscButton, _groups[(int)Group.Coin].transform, false).GetComponent<ShopMiscButton>();
            var coinPack = _config.CoinPacks[_coinPackIndexes[i]];
            _shopBaseButtons[group][i] = miscButton;

            // Per-iteration copy so that each closure keeps its own button position; the for-loop
            // variable itself is shared by all closures.
            int index = i;
            Callback<bool> buyCallback = (success) =>
            {
                // Only non-IAP attempts are logged here, whether they succeed or fail.
                if (coinPack.BuyData.Type != BuyType.IAP)
                    Manager.LogEventBuyCoin(coinPack.Value, success);

                if (success)
                {
                    // IAP success goes through the AddCoinPos event and refocuses this pack's
                    // button, while other currencies call Manager.AddCoinPos directly.
                    if (coinPack.BuyData.Type == BuyType.IAP)
                    {
                        Messenger.Broadcast<int, Vector3>(EventID.AddCoinPos, coinPack.Value, miscButton.transform.position);
                        SimpleSingleton<ShopManager>.Instance.FocusMisc(Group.Coin, index);
                    }
                    else
                    {
                        Manager.AddCoinPos(coinPack.Value, miscButton.transform.position);
                    }
                }

            };

            Callback<Transform> tooltipCallback = (target) =>
            {
                ShopManager.Inspector.InspectCoinPack(coinPack, target);
            };
            miscButton.InitConsumable(coinPack.BuyData, buyCallback, tooltipCallback, coinPack.Icon,coinPack.Value);
        }
    }
    /// <summary>
    /// Picks up to four distinct coin pack indexes: packs covering the cheapest instant buy and the
    /// cheapest unowned skill, costume piece and combo, then random packs the current gem balance
    /// can pay for, then any remaining packs. The Cheapest helpers return -1 when nothing is left
    /// to buy.
    /// </summary>
    List<int> GetCoinPackIndexes()
    {
        List<int> indexes = new List<int>();
        int cheapestSkill = CheapestSkill();
        int cheapestCostume = CheapestCostume();
        int cheapestCostumeCombo = CheapestCostumeCombo();

        // Cheapest thing the player can buy now: the lower of skill and costume when both exist,
        // whichever exists when only one does, otherwise the cheapest booster.
        int cheapestInstant = 0;
        if (cheapestCostume < 0 && cheapestSkill < 0)
        {
            cheapestInstant = CheapestBooster();
        }
        else if (cheapestCostume < 0)
            cheapestInstant = cheapestSkill;
        else if (cheapestSkill < 0)
            cheapestInstant = cheapestCostume;
        else
            cheapestInstant = MathHelper.GetMinValue(cheapestSkill, cheapestCostume);


        // Example: skill 300, costume 500 and combo 1200 with pack values [100, 400, 1000, 2500]
        // give instant 300 → pack 1, skill → pack 1 again (skipped), costume → pack 2 and combo →
        // pack 3, leaving one slot for the random fill. Costs of 0 or below add nothing.
        if (cheapestInstant > 0)
            indexes.AddIfNotExist(GetCoinPack(cheapestInstant));

        if (cheapestSkill > 0)
            indexes.AddIfNotExist(GetCoinPack(cheapestSkill));

        if (cheapestCostume > 0)
            indexes.AddIfNotExist(GetCoinPack(cheapestCostume));

        if (cheapestCostumeCombo > 0)
            indexes.AddIfNotExist(GetCoinPack(cheapestCostumeCombo));

        int size = 4 - indexes.Count;
        // random if not enough 
        if (size > 0)
        {
            List<int> validIndexes = new List<int>();
            // check remaining coin
            for (int i = 0; i < _config.CoinPacks.Length; i++)
            {
                // The first fill only uses packs whose gem price the player can already pay.
                if (!indexes.Contains(i) && GamePrefs.Gem >= _config.CoinPacks[i].BuyData.GemValue())
                    validIndexes.Add(i);
            }
            validIndexes.Shuffle();
            for (int i=0;i< size; i++)
            {
                if (i >= validIndexes.Count)
                    break;

                indexes.Add(validIndexes[i]);
            }
            size = 4 - indexes.Count;
            // The second fill takes any unused pack and indexes remainingIndexes up to size, so
            // the config needs at least four coin packs.
            if (size > 0)
            {
                List<int> remainingIndexes = new List<int>();
                for (int i = 0; i < _config.CoinPacks.Length; i++)
                {
                    if (!indexes.Contains(i))
                        remainingIndexes.Add(i);
                }

                remainingIndexes.Shuffle();
                for (int i = 0; i < size; i++)
                {
                    indexes.Add(remainingIndexes[i]);
                }
            }
        }
        return indexes;
    }

    /// <summary>
    /// Returns the first pack in config order whose value reaches coinValue, falling back to the
    /// last pack; with values [100, 400, 1000], 450 gives 2 and 5000 also gives 2.
    /// </summary>
    int GetCoinPack(int coinValue)
    {
        for (int i = 0; i < _config.CoinPacks.Length; i++)
        {
            if (_config.CoinPacks[i].Value >= coinValue)
                return i;
        }

        return _config.CoinPacks.Length - 1;
    }

    /// <summary>
    /// Read from the ShopConfig singleton on every access rather than cached.
    /// </summary>
    ShopMiscConfig _config
    {
        get
        {
            return SingletonScriptableObject<ShopConfig>.Instance.MiscConfig;
        }
    }

    /// <summary>
    /// The groups must exist before any Construct call, since each call parents its buttons to
    /// _groups, and ConstructBoosterGroup must run before RefreshShopBooster is used. Show delays
    /// are set by position within each group, so every group animates in from its first entry.
    /// </summary>
    public override void Init()
    {
        int total = System.Enum.GetValues(typeof(Group)).Length;
        _titles = new GameObject[total];
        _groups = new GameObject[total];
        _shopBaseButtons = new ShopBaseButton[total][];

        for (int i = 0; i < total; i++)
        {
            CreateGroup((Group)i);
        }
     
        InitBoosterInventory();
        ConstructBoosterGroup();
        ConstructGemGroup();
        ConstructCoinGroup();
        ConstructMiscGroup();
        // ConstructStarGroup also applies the max-level state once by calling
        // OnPlayerLevelChanged.
        ConstructStarGroup();

        ConstructSpecialOfferGroup();

        // Star buttons are updated whenever the player level changes.
        Messenger.AddListener<int>(EventID.PlayerLevelChanged, OnPlayerLevelChanged, false);

        for (int i = 0; i < _shopBaseButtons.Length; i++)
        {
            for (int j = 0; j < _shopBaseButtons[i].Length; j++)
            {
                _shopBaseButtons[i][j].SetShowDelay(j);
            }
        }
        base.Init();
    }

    /// <summary>
    /// Show animations replay only when the tab is enabled while its root is still inactive, which
    /// is a real switch from hidden to shown; the special offer and booster roots are toggled with
    /// the tab on every call.
    /// </summary>
    protected override void SetEnabled(bool enabled)
    {
        if(!_root.activeInHierarchy)
        {
            if (enabled)
            {
                for (int i = 0; i < _shopBaseButtons.Length; i++)
                {
                    for (int j = 0; j < _shopBaseButtons[i].Length; j++)
                    {
                        _shopBaseButtons[i][j].PlayShow();
                    }
                }
            }
        }
        base.SetEnabled(enabled);
        _specialOfferRoot.gameObject.SetActive(enabled);
        _boosterRoot.gameObject.SetActive(enabled);
    }

    /// <summary>
    /// After the base focus, and only while the stage selection scroll snap is on page 0, a
    /// negative OfferState is reset to 0 and shop notifications are refreshed.
    /// </summary>
    public override void Focus()
    {
        base.Focus();

        if (StageSelection.Instance.HorizontalScrollSnap.PageIndex != 0)
            return;
        if (GamePrefs.OfferState < 0)
        {
            GamePrefs.OfferState = 0;
            ShopNotificationManager.Update();
        }
    }

    /// <summary>
    /// Returns a display position, not a config index: the first shown pack whose value reaches
    /// missingValue, otherwise the last position. With shown coin values [400, 1000, 2500, 5000],
    /// 1200 returns 2 and 9000 returns 3. The last entry is never tested and only serves as the
    /// fallback. Groups other than Coin and Gem return 0.
    /// </summary>
    public int GetRightPackIndex(int missingValue, Group productGroup)
    {
        List<int> indexes;
        ShopProduct[] product;
        switch (productGroup)
        {
            case Group.Coin:
                indexes = _coinPackIndexes;
                product = _config.CoinPacks;
                break;
            case Group.Gem:
                indexes = _gemPackIndexes;
                product = _config.GemPacks;
                break;
            default:
                return 0;
        }

        for (int i = 0; i < indexes.Count-1; i++)
        {
            if (product[indexes[i]].Value >= missingValue)
                return i;
        }

        return indexes.Count - 1;
    }

    /// <summary>
    /// Adds a title and then a grid to _rootContent, so sections appear in Group enum order:
    /// Booster, Gem, Misc, Coin, Star.
    /// </summary>
    void CreateGroup(Group group)
    {
        int groupIndex = (int)group;
        _titles[groupIndex] = ExtensionMethods.Create(SingletonScriptableObject<PrefabFactory>.Instance.ShopTitle, _rootContent.transform, false);
        _groups[groupIndex] = ExtensionMethods.Create(SingletonScriptableObject<PrefabFactory>.Instance.ShopGroupGrid, _rootContent.transform, false);

        string groupTitle = string.Empty;
        switch(group)
        {
            case Group.Booster:
                groupTitle = "BOOSTERS";
                break;
            case Group.Gem:
                groupTitle = "GEMS";
                break;
            case Group.Coin:
                groupTitle = "COINS";
                break;
            case Group.Misc:
                groupTitle = "MISC";
                break;
            case Group.Star:
                groupTitle = "STARS";
                break;
        }

        _titles[groupIndex].GetComponentInChildren<Text>().text = groupTitle;
    }

    /// <summary>
    /// Scrolls to the group's title plus a 40 offset, invokes the target button's onClick, and then
    /// pulses that button.
    /// </summary>
    public void FocusGroup(Group group, int index = 0)
    {
        ScrollTo(_titles[(int)group].transform.localPosition.y + 40f);
        Transform child = null;
        switch(group)
        {
            case Group.Booster:
                // Child 0 of the booster grid is the daily reward button, so booster index n is
                // child n + 1.
                child = _groups[(int)group].transform.GetChild(1 + index);
                child.GetComponent<Button>().onClick.Invoke();
                break;
            default:
                child = _groups[(int)group].transform.GetChild(index);
                child.GetComponent<Button>().onClick.Invoke();
                break;
        }

        _focusTween.SafeKill(true);
        // Scales to 110% of the current x scale on all axes over 0.2 s and back again (two yoyo
        // loops), after a 0.3 s delay.
        _focusTween = child.DOScale(child.localScale.x * 1.1f, 0.2f).SetLoops(2, LoopType.Yoyo).SetDelay(0.3f);
    }
    /// <summary>
    /// Unlike coins and stars, the gem slots are only sorted; the last slot is not forced to the
    /// last pack.
    /// </summary>
    void ConstructGemGroup()
    {
        int group = (int)Group.Gem;
        _gemPackIndexes = GetGemPackIndexes();
        _gemPackIndexes.Sort();
        _shopBaseButtons[group] = new ShopBaseButton[_gemPackIndexes.Count];

        for (int i = 0; i < _gemPackIndexes.Count; i++)
        {
            var miscButton = ExtensionMethods.Create(SingletonScriptableObject<PrefabFactory>.Instance.ShopMiscButton, _groups[group].transform, false).GetComponent<ShopMiscButton>();
            _shopBaseButtons[group][i] = miscButton;
            int index = i;
            var gemPack = _config.GemPacks[_gemPackIndexes[i]];
            // Every successful gem buy broadcasts AddGemPos, and an IAP success also refocuses
            // this pack.
            Callback<bool> buyCallback = (success) =>
            {
                if (success)
                {
                    Messenger.Broadcast<int, Vector3>(EventID.AddGemPos, gemPack.Value, miscButton.transform.position);
                    if (gemPack.BuyData.Type == BuyType.IAP)
                        SimpleSingleton<ShopManager>.Instance.FocusMisc(Group.Gem, index);
                }
            };

            Callback<Transform> tooltipCallback = (target) =>
            {
                ShopManager.Inspector.InspectGemPack(gemPack, target);
            };
            miscButton.InitConsumable(gemPack.BuyData, buyCallback, tooltipCallback, gemPack.Icon,gemPack.Value);
        }
    }

    /// <summary>
    /// Four targets in coin terms: the cheapest unowned combo; that combo, or else the cheapest
    /// unmaxed skill; that combo, or else the most expensive skill; the most expensive combo, or
    /// else all unmaxed skills together. If CoinsPerGem were 10 with gem packs [20, 50, 100, 300],
    /// no combos and skills from 300 to 900 totalling 2000, the result is packs 1, 2 and 3 plus one
    /// random pack.
    /// </summary>
    List<int> GetGemPackIndexes()
    {
        List<int> indexes = new List<int>();
        int cheapestCombo = CheapestCostumeCombo();
        int cheapestSkill = CheapestSkill();

        int mostExpCombo = MostExpensiveCostumeCombo();
        int mostExpSkill = MostExpensiveSkill();

        int totalSkillPrice = TotalSkillPrice();

        if (cheapestCombo > 0)
            indexes.AddIfNotExist(GetGemPack(cheapestCombo));

        if (cheapestCombo > 0 || cheapestSkill > 0)
            indexes.AddIfNotExist(GetGemPack(cheapestCombo>0?cheapestCombo:(cheapestSkill>0?cheapestSkill:0)));

        if (cheapestCombo > 0 || mostExpSkill > 0)
            indexes.AddIfNotExist(GetGemPack(cheapestCombo>0?cheapestCombo:(mostExpSkill>0?mostExpSkill:0)));

        if (mostExpCombo > 0 || totalSkillPrice > 0)
            indexes.AddIfNotExist(GetGemPack(mostExpCombo>0?mostExpCombo:(totalSkillPrice)));

        int size = 4 - indexes.Count;
        //random if not enough
        if (size > 0)
        {
            // The random fill takes any unused pack with no affordability check, so it needs at
            // least four gem packs.
            List<int> remainingIndexes = new List<int>();

            for (int i = 0; i < _config.GemPacks.Length; i++)
            {
                if (!indexes.Contains(i))
                    remainingIndexes.Add(i);
            }

            remainingIndexes.Shuffle();
            for (int i = 0; i < size;i++)
            {
                indexes.Add(remainingIndexes[i]);
            }
        }

        return indexes;
    }

    /// <summary>
    /// Compares coinValue against each gem pack's value times Configs.CoinsPerGem, so the argument
    /// is a coin price; returns the first match in config order, otherwise the last pack.
    /// </summary>
    int GetGemPack(int coinValue)
    {
        for (int i = 0; i < _config.GemPacks.Length; i++)
        {
            if (_config.GemPacks[i].Value * Configs.CoinsPerGem >= coinValue)
                return i;
        }

        return _config.GemPacks.Length - 1;
    }

    /// <summary>
    /// Starts from the Damage booster's coin cost and compares boosters 1 and up; unlike the other
    /// helpers it never returns -1.
    /// </summary>
    int CheapestBooster()
    {
        int cheapest = _config.GetBoosterBuyData(Booster.Damage).CoinValue(); // value to be returned

        for (int i = 1; i < BoosterHelper.NumBooster; i++)
        {
            int coinValue = _config.GetBoosterBuyData((Booster)i).CoinValue();
            if (coinValue < cheapest)
                cheapest = coinValue;
        }

        return cheapest;
    }
    /// <summary>
    /// Each combo's hat and shirt are priced separately and only unowned pieces count; -1 means
    /// every piece is owned.
    /// </summary>
    int CheapestCostume()
    {
        ShopCostumeConfig config = SingletonScriptableObject<ShopConfig>.Instance.CostumeConfig;
        int cheapest = -1;
        for (int i = 0; i < config.Combos.Length; i++)
        {
            if (!GamePrefs.IsHatOwned(i))
            {
                if (cheapest<0 || config.Combos[i].HatBuyData.CoinValue() < cheapest)
                    cheapest = config.Combos[i].HatBuyData.CoinValue();
            }
            if (!GamePrefs.IsShirtOwned(i))
            {
                if (cheapest < 0 || config.Combos[i].ShirtBuyData.CoinValue() < cheapest)
                    cheapest = config.Combos[i].ShirtBuyData.CoinValue();
            }
        }
        return cheapest;
    }
    /// <summary>
    /// Returns -1 when every combo is owned.
    /// </summary>
    int CheapestCostumeCombo()
    {
        ShopCostumeConfig config = SingletonScriptableObject<ShopConfig>.Instance.CostumeConfig;
        int cheapest = -1;
        for (int i = 0; i < config.Combos.Length; i++)
        {
            if (!GamePrefs.IsComboOwned(i))
            {
                if (cheapest<0 || config.Combos[i].ComboBuyData.CoinValue() < cheapest)
                    cheapest = config.Combos[i].ComboBuyData.CoinValue();
            }
        }
        return cheapest;
    }
    /// <summary>
    /// Returns -1 when every combo is owned, since only costs above the -1 start replace it.
    /// </summary>
    int MostExpensiveCostumeCombo()
    {
        ShopCostumeConfig config = SingletonScriptableObject<ShopConfig>.Instance.CostumeConfig;
        int mostExp = -1;
        for (int i = 0; i < config.Combos.Length; i++)
        {
            if (!GamePrefs.IsComboOwned(i))
            {
                if (config.Combos[i].ComboBuyData.CoinValue() > mostExp)
                    mostExp = config.Combos[i].ComboBuyData.CoinValue();
            }
        }
        return mostExp;
    }

    /// <summary>
    /// Skips skills at max level and stops before index TotalSkill - 1, the same range
    /// MostExpensiveSkill and TotalSkillPrice use; returns -1 when no skill qualifies.
    /// </summary>
    int CheapestSkill()
    {
        ShopSkillConfig skillConfig = SingletonScriptableObject<ShopConfig>.Instance.SkillConfig;
        int cheapest = -1;
        for (int i = 0; i < Configs.TotalSkill-1; i++)
        {
            SkillType type = (SkillType)i;
            if (type.IsMaxLevel())
                continue;
            int coinValue = skillConfig.GetSkillData(type).BuyData.CoinValue();
            if (cheapest < 0 || coinValue < cheapest)
                cheapest = coinValue;
        }

        return cheapest;
    }

    int MostExpensiveSkill()
    {
        ShopSkillConfig skillConfig = SingletonScriptableObject<ShopConfig>.Instance.SkillConfig;
        int mostExpensive = -1;
        for (int i = 0; i < Configs.TotalSkill-1; i++)
        {
            SkillType type = (SkillType)i;
            if (type.IsMaxLevel())
                continue;

            int coinValue = skillConfig.GetSkillData(type).BuyData.CoinValue();
            if (coinValue > mostExpensive)
                mostExpensive = coinValue;
        }

        return mostExpensive;
    }

    /// <summary>
    /// Returns 0 rather than -1 when no skill qualifies, and the &gt; 0 test in GetGemPackIndexes
    /// treats that as nothing to buy.
    /// </summary>
    int TotalSkillPrice()
    {
        ShopSkillConfig skillConfig = SingletonScriptableObject<ShopConfig>.Instance.SkillConfig;
        int totalCoinPrice = 0;
        for (int i = 0; i < Configs.TotalSkill-1; i++)
        {
            SkillType type = (SkillType)i;
            if (type.IsMaxLevel())
                continue;

            totalCoinPrice += skillConfig.GetSkillData(type).BuyData.CoinValue();
        }

        return totalCoinPrice;
    }
    /// <summary>
    /// Creates one non-consumable button per Permanent value in enum order, using config Permanents
    /// entry i for type i. A successful buy sets the permanent flag, and the current flag is passed
    /// as the start value so owned items show as purchased.
    /// </summary>
    void ConstructMiscGroup()
    {
        int group = (int)Group.Misc;
        int permanent = PermanentHelper.NumPermanent;
        _shopBaseButtons[group] = new ShopBaseButton[permanent];
        for (int i = 0; i < permanent; i++)
        {
            // Local copy so that each closure sets its own type.
            Permanent type = (Permanent)i;
            _shopBaseButtons[group][i] = CreateNonComsumableButton(() =>
            {
                PermanentHelper.SetValue(type, true);
            }, PermanentHelper.GetTitle(type), PermanentHelper.GetContent(type), _config.Permanents[i], PermanentHelper.GetValue(type));
        }
    }

    /// <summary>
    /// Marks buttons of permanents that are already set as purchased, relying on button i matching
    /// Permanent i; it never reverts a button.
    /// </summary>
    public void RefreshPermanentGroup()
    {
        int miscIndex = (int)Group.Misc;
        for (int i = 0; i < PermanentHelper.NumPermanent; i++)
        {
            if(PermanentHelper.GetValue((Permanent)i))
            {
                _shopBaseButtons[miscIndex][i].GetComponent<ShopMiscButton>().SetPurchasedUI();
            }
        }
    }

    /// <summary>
    /// Logs every attempt with spaces in the title replaced by underscores ("A B" becomes "A_B"),
    /// and runs onBuySuccess only on success.
    /// </summary>
    ShopBaseButton CreateNonComsumableButton(Callback onBuySuccess, string inspectTitle, string inspectContent, ShopProduct product, bool startValue)
    {
        var miscButton = ExtensionMethods.Create(SingletonScriptableObject<PrefabFactory>.Instance.ShopMiscButton, _groups[(int)Group.Misc].transform, false).GetComponent<ShopMiscButton>();
        Callback<bool> buyCallback = (success) =>
        {
            Manager.LogEventBuyMisc(inspectTitle.Replace(' ', '_'), success);
            if(success)
                onBuySuccess.SafeInvoke();
        };

        Callback<Transform> tooltipCallback = (target) =>
        {
            ShopManager.Inspector.InspectMisc(inspectTitle, inspectContent, target);
        };
        miscButton.InitNonConsumable(product.BuyData, buyCallback, tooltipCallback, product.Icon, startValue);
        return miscButton.GetComponent<ShopBaseButton>();
    }

    /// <summary>
    /// Null until Init has run ConstructSpecialOfferGroup.
    /// </summary>
    public ShopOfferButton OfferButton
    {
        get
        {
            return _offerButton;
        }
    }

    void ConstructSpecialOfferGroup()
    {
        _offerButton = ExtensionMethods.CreateLocal(SingletonScriptableObject<PrefabFactory>.Instance.ShopOfferButton, _specialOfferRoot).GetComponent<ShopOfferButton>();
    }

    ShopOfferButton _offerButton;

    /// <summary>
    /// The level argument is ignored and PCInfo.IsMaxLevel decides; at max level, each star
    /// button's buy button is destroyed and a max-level object is put in its place.
    /// </summary>
    void OnPlayerLevelChanged(int unused)
    {
        int starGroup = (int)Group.Star;
        if (PCInfo.IsMaxLevel)
        {
            for (int i = 0; i < _shopBaseButtons[starGroup].Length; i++)
            {
                Destroy(_shopBaseButtons[starGroup][i].GetComponentInChildren<ShopBuyButton>().gameObject);
                ExtensionMethods.CreateLocal(SingletonScriptableObject<PrefabFactory>.Instance.ShopMaxLevelObj, _shopBaseButtons[starGroup][i].transform);
            }
        }
    }

    /// <summary>
    /// Same layout rule as coins: sorted, with the fourth slot forced to the last configured star
    /// pack.
    /// </summary>
    void ConstructStarGroup()
    {
        int group = (int)Group.Star;

        List<int> starPackIndex = GetStarPackIndexes();
        starPackIndex.Sort();
        starPackIndex[3] = _config.StarPacks.Length - 1;

        _shopBaseButtons[group] = new ShopBaseButton[starPackIndex.Count];

        for (int i = 0; i < starPackIndex.Count; i++)
        {
            var miscButton = ExtensionMethods.Create(SingletonScriptableObject<PrefabFactory>.Instance.ShopMiscButton, _groups[(int)Group.Star].transform, false).GetComponent<ShopMiscButton>();
            var starPack = _config.StarPacks[starPackIndex[i]];
            _shopBaseButtons[group][i] = miscButton;

            int index = i;
            Callback<bool> buyCallback = (success) =>
            {
                // Non-IAP attempts are logged and, on success, credit stars directly through
                // PCInfo.AddStar; an IAP success only refocuses this pack.
                if (starPack.BuyData.Type != BuyType.IAP)
                    Manager.LogEventBuyStar(starPack.Value, success);

                if (success)
                {
                    if (starPack.BuyData.Type == BuyType.IAP)
                    {
                        SimpleSingleton<ShopManager>.Instance.FocusMisc(Group.Star, index);
                    }
                    else
                    {
                        PCInfo.AddStar(starPack.Value);
                    }
                }
            };

            Callback<Transform> tooltipCallback = (target) =>
            {
                ShopManager.Inspector.InspectStarPack(starPack, target);
            };
            miscButton.InitConsumable(starPack.BuyData, buyCallback, tooltipCallback, starPack.Icon, starPack.Value);
        }

        OnPlayerLevelChanged(0); ;
    }

    /// <summary>
    /// Targets the star packs covering PCInfo.TotalStarToLevelUp(1) through (4) and skips
    /// duplicates. It then fills to four with random affordable packs at or after the last chosen
    /// index, and finally with unused packs among the last four in config.
    /// </summary>
    List<int> GetStarPackIndexes()
    {
        List<int> indexes = new List<int>();

        for (int i = 1; i <= 4; i++)
        {
            indexes.AddIfNotExist(GetStarPack(PCInfo.TotalStarToLevelUp(i)));
        }

        int size = 4 - indexes.Count;
        if (size > 0)
        {
            // Example: if the targets give indexes {2, 3}, the affordable search starts at 3, so
            // only packs 4 onward can be drawn.
            int lastStar = indexes.Count > 0 ? indexes[indexes.Count - 1] : 0;
            List<int> starPackPurchaseable = new List<int>();
            for (int i = lastStar; i < _config.StarPacks.Length; i++)
            {
                if (!indexes.Contains(i) && GamePrefs.Gem >= _config.StarPacks[i].BuyData.GemValue())
                    starPackPurchaseable.Add(i);
            }

            starPackPurchaseable.Shuffle();
            for (int i = 0; i < size; i++)
            {
                if (i >= starPackPurchaseable.Count)
                    break;
                indexes.Add(starPackPurchaseable[i]);
            }


            size = 4 - indexes.Count;
            if (size > 0)
            {
                List<int> starPackPurchaseableBackup = new List<int>();
                // The backup draws only from the last four packs, so with 10 packs the candidates
                // are 6 to 9; the config needs at least four star packs.
                for (int i = _config.StarPacks.Length - 4; i < _config.StarPacks.Length; i++)
                {
                    if (!indexes.Contains(i))
                        starPackPurchaseableBackup.Add(i);
                }

                starPackPurchaseableBackup.Shuffle();
                for (int i = 0; i < size; i++)
                {
                    indexes.Add(starPackPurchaseableBackup[i]);
                }
            }
        }
        return indexes;
    }

    /// <summary>
    /// Returns the first star pack in config order whose value reaches star, otherwise the last
    /// pack.
    /// </summary>
    int GetStarPack(int star)
    {
        for (int i = 0; i < _config.StarPacks.Length; i++)
        {
            if (_config.StarPacks[i].Value >= star)
                return i;
        }

        return _config.StarPacks.Length - 1;
    }
}
