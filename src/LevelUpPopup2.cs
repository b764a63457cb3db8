/*
 * Shows a level-up summary whose rows animate in on a shared timeline, and then needs two Close
 * calls: the first plays each stat row's PlusBack step, the second closes. Construct spawns a
 * LevelUpStats row for each stat that grew, each starting 0.2 seconds after the previous one. It
 * then schedules the bonus coin and the unlocked-skill reveal after the rows. _state moves through
 * Construct, WaitToPlusBack, PlusBack and WaitToClose as delayed calls fire, and Close acts only
 * in the two waiting states.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class LevelUpPopup2 : PopupBehaviour
{
    [SerializeField, Header("Level Up")] private Animator _levelUpAnimator;
    [SerializeField] private Text _txtPreviousLevel, _txtLevel;

    [SerializeField, Header("UI Reference")] private LevelUpStats _bonusCoin;
    [SerializeField] private GameObject _unlockedRoot;
    [SerializeField] private Transform _root;

    private readonly static float DelayBetweenStats = 0.2f;
    private readonly static float DelayUnlocked = 0.6f;
    private readonly static float DelayAnimation = 0.3f;

    private State _state = State.Construct;
    private List<LevelUpStats> _stats = new List<LevelUpStats>();

    /// <summary>
    /// Left empty so no base scale transition is joined; only the background fade remains in the
    /// show sequence.
    /// </summary>
    protected override void InitTransitionTween() { }

    public void Construct(int level, bool flyIn = true)
    {
        PlayerLevelConfig config = SingletonScriptableObject<PlayerLevelConfig>.Instance;

        int previousLevel = level - 1;
        this._state = State.Construct;

        // Without the fly-in the animator jumps straight to the LevelUp state, and only that
        // clip's length counts toward the delay.
        if (!flyIn)
            this._levelUpAnimator.Play(HashDictionary.LevelUp);

        // Running start time for everything that follows, e.g. a 0.5s Appear clip and a 1.0s
        // LevelUp clip give 1.5s.
        float delay = (flyIn ? this._levelUpAnimator.GetLength("Appear") : 0) + this._levelUpAnimator.GetLength("LevelUp");

        int HP_Plus = (config.GetHP(level) - config.GetHP(previousLevel));
        int Mana_Plus = (config.GetMana(level) - config.GetMana(previousLevel));
        int Dmg_Plus = (config.GetDamage(level) - config.GetDamage(previousLevel));

        // add stats
        if (HP_Plus > 0)
            this.AddLevelUpStats(ShopInspectorStatsType.HP, config.GetHP(previousLevel), HP_Plus, ref delay);

        // Each added row takes the current delay and pushes it 0.2 later, e.g. three rows start at
        // 1.5, 1.7 and 1.9 and leave delay at 2.1 for the bonus coin.
        if (Configs.IsSkillUnlockUse(GamePrefs.SpecialSkillLevel) && Mana_Plus > 0)
            this.AddLevelUpStats(ShopInspectorStatsType.Mana, config.GetMana(previousLevel), Mana_Plus, ref delay);

        if (Dmg_Plus > 0)
            this.AddLevelUpStats(ShopInspectorStatsType.Damage, config.GetDamage(previousLevel), Dmg_Plus, ref delay);

        this._txtPreviousLevel.text = previousLevel.ToString();
        this._txtLevel.text = level.ToString();

        this._bonusCoin.ConstructSpecial(config.GetBonus(level), delay);

        Sprite skill = SingletonScriptableObject<ShopConfig>.Instance.SkillConfig.GetNewSkillUnlock(level);

        // Hidden before the check so it stays off when no skill unlocks at this level.
        this._unlockedRoot.SetActive(false);

        //skill is not null
        if (skill != null)
        {
            // The true argument lets this find the Image even though its root was just
            // deactivated.
            this._unlockedRoot.GetComponentInChildren<Image>(true).sprite = skill;
            DOVirtual.DelayedCall(delay + LevelUpPopup2.DelayUnlocked, () =>
            {
                this._unlockedRoot.SetActive(true);
            });
        }

        // Construct finishes 0.9 seconds after delay, e.g. at 3.0s when delay is 2.1, whether or
        // not a skill unlocked; until then Close does nothing.
        DOVirtual.DelayedCall(delay + LevelUpPopup2.DelayUnlocked + LevelUpPopup2.DelayAnimation, OnFinishConstruct);
    }

    private void PlusBack()
    {
        this._state = State.PlusBack;

        for (int i = 0; i < this._stats.Count; i++)
        {
            // Rows reverse 0.2 seconds apart: with three rows the last starts at 0.4 and the state
            // changes at 0.6, and with no rows it changes after a zero delay.
            this._stats[i].PlusBack(i * LevelUpPopup2.DelayBetweenStats);
        }

        DOVirtual.DelayedCall(this._stats.Count * LevelUpPopup2.DelayBetweenStats, this.OnFinishPlusBack);
    }

    private void OnFinishConstruct()
    {
        this._state = State.WaitToPlusBack;
    }

    private void OnFinishPlusBack()
    {
        this._state = State.WaitToClose;
    }

    public override void Close()
    {
        if (this._state == State.WaitToPlusBack)
            this.PlusBack();
        else if (this._state == State.WaitToClose)
            base.Close();
    }

    private void AddLevelUpStats(ShopInspectorStatsType type, int baseValue, int plusValue, ref float delay)
    {
        LevelUpStats stats = SingletonScriptableObject<PrefabFactory>.Instance.LevelUpStats
            .Create(this._root, false).GetComponent<LevelUpStats>();

        // After Create the row is the last child; index childCount - 3 moves it ahead of the two
        // children that were last before it, so those stay after every row.
        stats.transform.SetSiblingIndex(this._root.childCount - 3);

        stats.Construct(type, baseValue, plusValue, delay);

        this._stats.Add(stats);
        delay += LevelUpPopup2.DelayBetweenStats;
    }

    /// <summary>
    /// Construct runs right after Open, so its delayed calls count from creation, not from the end
    /// of the show transition.
    /// </summary>
    public static LevelUpPopup2 Create(int level, bool flyIn = true)
    {
        LevelUpPopup2 popup = PopupHelper.Open<LevelUpPopup2>(SingletonScriptableObject<PrefabFactory>.Instance.LevelUpPopup, GameManager.MainCanvas.transform);

        popup.Construct(level, flyIn);
        return popup;
    }

    private enum State
    {
        Construct,
        WaitToPlusBack,
        PlusBack,
        WaitToClose,
    }
}
