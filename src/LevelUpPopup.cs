/*
 * Plays a level-up reveal once the popup's show transition completes, then fills in the stat gains
 * for the level given to Create. OnPopupShow builds a DOTween sequence. The star animation runs
 * while the previous level is shown, the level text switches to the new level partway through, and
 * a flash plays. ShowLevelUpStats then fills the HP, mana and damage bars, the bonus coin text and
 * any newly unlocked skill image. Background clicks are ignored until ShowLevelUpStats sets
 * _levelUpFinished, so the popup cannot be dismissed mid-animation.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LevelUpPopup : PopupBehaviour
{
    [SerializeField] private Animator _starAppearAnimator;
    [SerializeField] private Image _imgFlash, _imgNewUpgrade;
    [SerializeField] private GameObject _rootLevelUp;
    [SerializeField] private Transform _rootInfoBar, _glowTransform;

    [SerializeField, Space] private InfoBar _hpBar, _manaBar, _dmgBar;
    [SerializeField, Space] private Text _txtHP, _txtMana, _txtDmg, _txtBonusCoin;
    [SerializeField] private Text[] _txtLevels;

    private int _currentLevel;
    private bool _levelUpFinished = false;

    public int Level
    {
        set { this._currentLevel = value; }
    }

    protected override void Awake()
    {
        base.Awake();
        // Hidden here and activated only in ShowLevelUpStats, so the stats panel stays out of view
        // during the star and flash animation.
        this._rootLevelUp.SetActive(false);
    }

    protected override void OnClickPopupBackground()
    {
        if (!this._levelUpFinished)
            return;

        base.OnClickPopupBackground();
    }

    protected override void OnPopupShow()
    {
        base.OnPopupShow();

        Sequence sequence = DOTween.Sequence();

        // Shows the level before the gain first, and the delayed callback below swaps in the new
        // one: Level 5 first shows 4, then 5.
        this.SetLevelText(this._currentLevel - 1);

        this._starAppearAnimator.SetShow(true);
        float starAppearTime = this._starAppearAnimator.GetLength("LevelStarAppear");

        SoundManager.PlaySound(SoundID.LevelCharge);

        float flashTime = SingletonScriptableObject<UITransitionConfig>.Instance.FlashDuration;

        // Fires at 70% of the star clip's length, e.g. 0.7s into a 1.0s clip, so the number
        // changes while the star is still appearing; the charge sound is stopped here and replaced
        // by the pop sound.
        sequence.Append(this.gameObject.DelayCall(starAppearTime * 0.7f, () =>
        {
            this.SetLevelText(this._currentLevel);

            SoundManager.StopSound(SoundID.LevelCharge);
            SoundManager.PlaySound(SoundID.LevelPop);
        }));

        // Two yoyo loops take the flash image up to full alpha and back down, each leg lasting
        // flashTime, after the configured delay.
        sequence.Append(this._imgFlash.DOFade(1, flashTime)
        .SetLoops(2, LoopType.Yoyo)
        .SetDelay(SingletonScriptableObject<UITransitionConfig>.Instance.DelayBeforeFlash)
        .OnStart(() =>
        {
            this._imgFlash.SetShow(true);
        }));

        // Joined rather than appended, so this timer runs alongside the flash step and the stats
        // appear after flashTime instead of after the whole flash.
        sequence.Join(this.gameObject.DelayCall(flashTime, this.ShowLevelUpStats));
    }

    private void SetLevelText(int level)
    {
        for (int i = 0; i < this._txtLevels.Length; i++)
        {
            this._txtLevels[i].text = level.ToString();
        }
    }

    private void ShowLevelUpStats()
    {
        PlayerLevelConfig config = SingletonScriptableObject<PlayerLevelConfig>.Instance;

        // Each gain is the config value at the new level minus the one at the previous level, e.g.
        // HP 120 at level 5 and 100 at level 4 gives +20.
        int HP_Plus = (config.GetHP(this._currentLevel) - config.GetHP(this._currentLevel - 1));
        int Mana_Plus = (config.GetMana(this._currentLevel) - config.GetMana(this._currentLevel - 1));
        int Dmg_Plus = (config.GetDamage(this._currentLevel) - config.GetDamage(this._currentLevel - 1));


        SoundManager.PlaySound(SoundID.LevelUp);

        this._starAppearAnimator.SetShow(false);
        this._rootLevelUp.SetActive(true);

        // Spins the glow 90 degrees every 0.8 seconds without end; Incremental loops keep adding
        // rotation instead of snapping back.
        this._glowTransform.DOLocalRotate(new Vector3(0, 0, 90), 0.8f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);

        // A bar is filled only when its stat grew, otherwise it is hidden, while its "+N" text
        // below is still written in every case.
        if (HP_Plus > 0)
        {
            // The bar starts at the old value against the stat's maximum, and the virtual value
            // marks the new value it grows to.
            this._hpBar.InitInfoBar(config.GetHP(this._currentLevel - 1), config.GetMaxHP(), Configs.HPPerSeed);
            this._hpBar.SetVirtualValue(config.GetHP(this._currentLevel));
        }
        else
        {
            this._hpBar.SetShow(false);
        }

        // Mana also needs the special skill to be unlocked, so without it the mana bar stays
        // hidden even when mana grew.
        if (Configs.IsSkillUnlockUse(GamePrefs.SpecialSkillLevel) && Mana_Plus > 0)
        {
            this._manaBar.InitInfoBar(config.GetMana(this._currentLevel - 1), config.GetMaxMana(), Configs.ManaPerSeed);
            this._manaBar.SetVirtualValue(config.GetMana(this._currentLevel));
        }
        else
        {
            this._manaBar.SetShow(false);
        }

        if (Dmg_Plus > 0)
        {
            this._dmgBar.InitInfoBar(config.GetDamage(this._currentLevel - 1), config.GetMaxDamage(), Configs.DamagePerSeed);
            this._dmgBar.SetVirtualValue(config.GetDamage(this._currentLevel));
        }
        else
        {
            this._dmgBar.SetShow(false);
        }

        this._txtHP.text = string.Format("+{0}", HP_Plus);
        this._txtMana.text = string.Format("+{0}", Mana_Plus);
        this._txtDmg.text = string.Format("+{0}", Dmg_Plus);

        this._txtBonusCoin.text = string.Format("+{0}", SingletonScriptableObject<PlayerLevelConfig>.Instance.GetBonus(this._currentLevel));

        Sprite skill = SingletonScriptableObject<ShopConfig>.Instance.SkillConfig.GetNewSkillUnlock(this._currentLevel);

        if (skill != null)
        {
            this._imgNewUpgrade.SetShow(true);
            this._imgNewUpgrade.sprite = skill;
        }
        else
        {
            this._imgNewUpgrade.SetShow(false);
            // With no skill image the info bars move up 150 units to take its space; each call
            // adds another 150, and this runs once per show.
            this._rootInfoBar.localPosition += Vector3.up * 150;
        }

        this._levelUpFinished = true;
    }

    public static void Create(Callback onClose, int level)
    {
        LevelUpPopup popup = PopupHelper.Open<LevelUpPopup>(SingletonScriptableObject<PrefabFactory>.Instance.LevelUpPopup, GameManager.MainCanvas.transform);

        // Level is set after Open returns, and OnPopupShow reads it only when the show transition
        // finishes.
        popup.Level = level;
        popup.OnClosed += () => onClose.SafeInvoke();
    }
}
