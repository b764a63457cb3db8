/*
 * Draws one skill slot in the shop and forwards its clicks. ConstructUI derives the slot's state
 * from the saved skill level, the player's level and the skill config, then attaches an overlay
 * prefab for that state: a lock, a buy button or a max marker. ClearUI destroys earlier overlays
 * first, so each rebuild starts from a bare icon and frame. Clicks select the skill through
 * ShopManager.ShopSkill, and a successful purchase from the buy button goes to its BuySkill. The
 * upgradeable badge is kept apart from these overlays and survives rebuilds.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopSkillButton : ShopBaseButton
{
    private static readonly string LevelFormat = "Lv.{0}";

    [Header("UI Reference")]
    [SerializeField] private Image _icon;
    [SerializeField] private Image _frame;
    [SerializeField] private Text _txtLevel;

    private GameObject _buttonPurchase;
    private GameObject _lockObj;
    private GameObject _maxObj;
    private GameObject _upgradeableObj;

    public Image Icon
    {
        get { return _icon; }
    }

    private SkillType _skill;

    private ShopSkillConfig _config
    {
        get { return SingletonScriptableObject<ShopConfig>.Instance.SkillConfig; }
    }

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnClickSelect);
    }

    public void Init(SkillType skill)
    {
        _skill = skill;
        ConstructUI();
    }

    public void ConstructUI()
    {
        var level = _skill.GetLevel();
        var isMaxed = _skill.IsMaxLevel();
        var skillData = _config.GetSkillData(_skill);
        // Without config data the method returns before ClearUI, leaving the previous overlays in
        // place.
        if (skillData == null)
        {
            return;
        }

        ClearUI();

        _icon.sprite = skillData.Icon;
        // Level 3 shows as "Lv.3".
        _txtLevel.text = string.Format(LevelFormat, level);
        _frame.sprite = ShopManager.ShopSkill.GetFrame(_skill, level);

        // A player level below the skill's unlock level gives the lock overlay. Otherwise maxed,
        // never bought (level 0) and upgradable each get their own state.
        if (GamePrefs.PlayerLevel >= skillData.UnlockLevel)
        {
            if (isMaxed)
            {
                SetMaxLevel();
            }
            else
            {
                if (level <= 0)
                {
                    SetUnlocked(_config.GetBuyData(_skill));
                }
                else
                {
                    SetPurchase(_config.GetBuyData(_skill));
                }
            }
        }
        else
        {
            SetLock();
        }
    }

    /// <summary>
    /// Shows the slot as maxed whatever the saved level; the icon comes from the caller.
    /// </summary>
    public void ConstructMaxLevelUI(Sprite sprite)
    {
        ClearUI();

        _icon.sprite = sprite;
        _frame.sprite = SingletonScriptableObject<SpriteFactory>.Instance.FrameMaxed;
        SetMaxLevel();
    }

    private void ClearUI()
    {
        if (_buttonPurchase != null)
        {
            Destroy(_buttonPurchase);
        }
        if (_lockObj != null)
        {
            Destroy(_lockObj);
        }
        if (_maxObj != null)
        {
            Destroy(_maxObj);
        }

        _buttonPurchase = null;
        _lockObj = null;
        _maxObj = null;
    }

    private void SetLock()
    {
        if (_lockObj == null)
        {
            _lockObj = SingletonScriptableObject<PrefabFactory>.Instance.ShopLockObj.Create(transform);
            // The prefab asset's own position is reused as the local offset inside this button.
            _lockObj.transform.localPosition = SingletonScriptableObject<PrefabFactory>.Instance.ShopLockObj.transform.position;
        }

        _icon.material = SingletonScriptableObject<MaterialFactory>.Instance.UILocked;
        _txtLevel.transform.parent.gameObject.SetActive(false);
    }

    private void SetUnlocked(BuyData buyData)
    {
        SetPurchase(buyData);

        // Same buy button as an upgrade, but the icon keeps the locked material and the level
        // label stays hidden until the first purchase.
        _icon.material = SingletonScriptableObject<MaterialFactory>.Instance.UILocked;
        _txtLevel.transform.parent.gameObject.SetActive(false);
    }

    private void SetPurchase(BuyData buyData)
    {
        if (_buttonPurchase == null)
        {
            _buttonPurchase = SingletonScriptableObject<PrefabFactory>.Instance.ShopBuyButton.Create(transform);
            _buttonPurchase.transform.localPosition = SingletonScriptableObject<PrefabFactory>.Instance.ShopBuyButton.transform.position;
            _buttonPurchase.GetComponent<ShopBuyButton>().Init(buyData, OnBuySkill);
        }

        // Clearing the material restores the icon's normal look after a locked state.
        _icon.material = null;
        _txtLevel.transform.parent.gameObject.SetActive(true);
    }

    private void SetMaxLevel()
    {
        if (_maxObj == null)
        {
            _maxObj = SingletonScriptableObject<PrefabFactory>.Instance.ShopMaxLevelObj.Create(transform);
            _maxObj.transform.localPosition = SingletonScriptableObject<PrefabFactory>.Instance.ShopMaxLevelObj.transform.position;
        }

        _icon.material = null;
        _txtLevel.transform.parent.gameObject.SetActive(false);
    }

    public void SetUpgradeable(bool enabled)
    {
        // The badge is created or destroyed only on a change, so repeated calls with the same
        // value do nothing.
        if (enabled && _upgradeableObj == null)
        {
            _upgradeableObj = SingletonScriptableObject<PrefabFactory>.Instance.ShopUpgradeableObj.CreateWithLocalPosition(transform);
        }
        else if (!enabled && _upgradeableObj != null)
        {
            Destroy(_upgradeableObj);
            _upgradeableObj = null;
        }
    }

    private void OnClickSelect()
    {
        // A locked slot shakes its lock but is still selected, so it can still be inspected.
        if (_lockObj != null)
        {
            _lockObj.GetComponent<ButtonShake>().ManualShake();
        }

        ShopManager.ShopSkill.SelectSkill(_skill, transform);
    }

    private void OnBuySkill(bool success)
    {
        // Every purchase attempt is logged, failed ones included; only a success raises the level.
        Manager.LogEventBuySkill(_skill, _skill.GetLevel(1), success);

        if (!success)
        {
            return;
        }

        ShopManager.ShopSkill.BuySkill(_skill);
    }
}
