/*
 * Runs a looping animated demo of one character skill inside the shop. PreviewSkill resets the
 * stage and calls one Preview* method. That method builds a button-hint sequence with a
 * ConstructPreviewButton* helper and one DOTween sequence for each actor, and FinishInitActing
 * joins them into _actingSequence, which repeats until it is killed. The player and the four enemy
 * actors are PreviewEntity objects shared by every skill, so each tween's Start callback resets
 * positions and animator triggers at the head of every loop. Spawned effects and bullets live
 * under _effectRoot and _bulletRoot and are cleared between previews. ShopManager events
 * subscribed in Awake and Start drive character switches, tab changes and focus loss, and
 * _scaleTween animates this object's scale between previews.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using Cydavia.Entity.PC;

public class PreviewManager : MonoBehaviour
{
    #region Field

    /// <summary>
    /// Actor wrappers shared by every skill preview. Awake binds the enemies to their serialized
    /// transforms, and _player is rebuilt around a newly created character object each time
    /// OnSwitchCharacter runs.
    /// </summary>
    private readonly PreviewEntity _player = new PreviewEntity();
    private readonly PreviewEntity _wolf1 = new PreviewEntity();
    private readonly PreviewEntity _wolf2 = new PreviewEntity();
    private readonly PreviewEntity _bird = new PreviewEntity();
    private readonly PreviewEntity _monkey = new PreviewEntity();

    /// <summary>
    /// Button-hint sequence from the ConstructPreviewButton* methods. FinishInitActing joins
    /// whatever this holds into _actingSequence, so each Preview* method must build its hints
    /// before calling FinishInitActing.
    /// </summary>
    private DG.Tweening.Sequence _buttonSequence;
    /// <summary>
    /// Pool for hint buttons. It is created in Awake, so it exists before any preview asks for a
    /// button.
    /// </summary>
    private BasePool _previewButtonPool;
    /// <summary>
    /// Effect spawned on each air-attack forward swing. It is destroyed on the following backward
    /// move, and again by the OnKill handler when the loop is killed mid-swing.
    /// </summary>
    private GameObject _airAttackEffect;
    /// <summary>
    /// Cached by PreviewAirAttack because the tween callbacks read level and hit count later, on
    /// every loop, rather than when the tweens are built.
    /// </summary>
    private int _airAttackLevel;
    private int _airAttackTotalHit;

    [SerializeField]
    private Transform _bulletRoot;

    [SerializeField]
    private Transform _effectRoot;

    [SerializeField]
    private Transform _wolf1Transform;

    [SerializeField]
    private Transform _wolf2Transform;

    [SerializeField]
    private Transform _birdTransform;

    [SerializeField]
    private Transform _monkeyTransform;

    [SerializeField]
    [Space]
    private Transform _actionButtonRoot;

    /// <summary>
    /// Master looping sequence for the current preview. FinishInitActing, ResetPreview and
    /// OnDestroy kill it without completing, which runs any OnKill cleanup that a Preview* method
    /// attached.
    /// </summary>
    private DG.Tweening.Sequence _actingSequence;
    /// <summary>
    /// Created once in InitTween and reused in both directions: PlayBackwards when a preview opens,
    /// PlayForward when it closes.
    /// </summary>
    private DG.Tweening.Tween _scaleTween;
    /// <summary>
    /// Taken from the current character object. It may be null, so every use checks it first.
    /// </summary>
    private PlayerSkinComponent _playerSkinCmp;

    /// <summary>
    /// Level being previewed. NavigatePreview clamps it to 1..max, and PreviewSkill sets it to the
    /// skill's max level for heroes.
    /// </summary>
    private int _currentLevel;
    private SkillType _currentSkill = SkillType.None;
    private PlayerType _playerType;

    /// <summary>
    /// Air-attack layout in local units and seconds. Each hit moves the player by (150,-150) and
    /// then (-100,150), a net (+50,0). With 2 hits the player starts at x=-100, ends the hits at
    /// x=0, and drops back to y=0 there.
    /// </summary>
    private readonly Vector3 AirAttackPlayerStartPos = new Vector3(-100, 0, 0);
    private readonly float AirAttackStartDuration = 1f;
    private readonly float AirAttackEndDuration = 1f;
    private readonly float AirAttackJumpDuration = 0.2f;
    private readonly float AirAttackDuration = 0.2f;
    private readonly float AirAttackJumpHeight = 200;
    private readonly Vector3 AirAttackForwardDelta = new Vector3(150, -150, 0);
    private readonly Vector3 AirAttackBackwardDelta = new Vector3(-100, 150, 0);

    /// <summary>
    /// Double-jump layout: from x=-50 the first jump ends at (0,180) and the second lands at
    /// (40,0).
    /// </summary>
    private static readonly float DoubleJumpPlayerStartPosX = -50;
    private static readonly float DoubleJumpStartDuration = 1;
    private static readonly float DoubleJumpFirstJumpDuration = 0.5f;
    private static readonly float DoubleJumpSecondJumpDuration = 0.5f;
    private static readonly float DoubleJumpFirstJumpHeight = 180;
    private static readonly float DoubleJumpFirstJumpDeltaX = 50;
    private static readonly float DoubleJumpSecondJumpDeltaX = 90;
    private static readonly float DoubleJumpEndDuration = 1;
    /// <summary>
    /// True for levels above 1. The bird target is then shown and the second jump uses the attack
    /// trigger.
    /// </summary>
    private bool _doubleJumpAttack;

    private readonly Vector3 GroundAttackPlayerStartPos = Vector3.zero;
    private readonly Vector3 GroundAttackEnemyStartPos = new Vector3(320, 0, 0);
    private readonly float GroundAttackStartDuration = 1f;
    private readonly float GroundAttackBeforeEndDuration = 0.3f;
    private readonly float GroundAttackEndDuration = 1f;
    /// <summary>
    /// Per-hit timing set in PreviewGroundAttack. Ready times are the gaps between swings; bullet
    /// times are how long after a swing the enemy reacts. The hints, the player tween and the enemy
    /// tween all read these arrays.
    /// </summary>
    private float[] _groundAttackReadyTimes;
    private float[] _groundAttackBulletTimes;

    [SerializeField]
    private GameObject _monkeyPreviewBullet;

    [SerializeField]
    private GameObject _monkeyBulletExplodeFX;

    /// <summary>
    /// The monkey's bullet flies leftwards along y=70, from right of the monkey to just in front of
    /// the player's defend position.
    /// </summary>
    private static readonly Vector3 HoldActionEnemyBulletStartPos = new Vector3(165, 70, 0);
    private static readonly Vector3 HoldActionenemyBulletEndPos = new Vector3(-110, 70, 0);
    private static readonly float HoldActionPlayerStartX = -180;
    private static readonly float HoldActionPrepareDuration = 0.5f;
    /// <summary>
    /// Stored as a float but used only as a loop bound, giving two blocked hits.
    /// </summary>
    private static readonly float HoldActionNumHit = 2f;
    private static readonly float HoldActionHitDuration = 1.2f;
    private static readonly float HoldActionHitEndDuration = 1f;
    private static readonly float HoldActionEndDuration = 0.5f;
    private static readonly float HoldActionEnemyBulletDelay = 0.2f;
    private static readonly float HoldActionEnemyAttackDelay = 0.3f;
    private static readonly float HoldActionEnemyEndAttackDelay = 0.3f;
    /// <summary>
    /// Evaluates to zero, so the enemy's lead-in in HoldActionEnemyTween is just
    /// HoldActionHitDuration minus the three summed delays.
    /// </summary>
    private static readonly float HoldActionEnemyBulletDuration = 0.3f - 0.3f;
    /// <summary>
    /// Shield effect spawned when defending begins and destroyed at HoldActionPlayerEnd.
    /// </summary>
    private GameObject _holdActionDefendFX;

    private static readonly float HoldThrowStartDuration = 0.5f;
    private static readonly float HoldThrowWalkInDuration = 0.5f;
    private static readonly float HoldThrowGrabDuration = 0.5f;
    private static readonly float HoldThrowThrowUpDuration = 0.25f;
    private static readonly float HoldThrowOnAirDuration = 0.25f;
    private static readonly float HoldThrowSlideDuration = 0.5f;
    private static readonly float HoldThrowEndDuration = 0.7f;
    /// <summary>
    /// Delay from the throw to the second wolf's hit, picked by the integer value of _playerType,
    /// so the entries follow PlayerType's order. The first and third entries evaluate to 0.25 +
    /// 0.25 = 0.5.
    /// </summary>
    private static readonly float[] HoldThrowEnemyHitDelays = new float[]
    {
        HoldThrowThrowUpDuration + HoldThrowOnAirDuration,
        0.1f,
        HoldThrowThrowUpDuration + HoldThrowOnAirDuration,
    };
    /// <summary>
    /// True when the level's fall slide distance is positive. The thrown wolf then slides into a
    /// second wolf instead of lying down.
    /// </summary>
    private bool _holdThrowSlide;

    [SerializeField]
    private Button _btnNavigateLeft;

    [SerializeField]
    private Button _btnNavigateRight;

    [SerializeField]
    private Transform _navigateLevelRoot;

    [SerializeField]
    private GameObject _navigateRoot;

    /// <summary>
    /// Pool of level indicator dots shown under _navigateLevelRoot.
    /// </summary>
    private BasePool _navigateDots;

    /// <summary>
    /// Run-attack timing: the player covers 400 units in 1 s, so at the punch 0.6 s into the run it
    /// is at x=40.
    /// </summary>
    private static readonly float RunAttackPlayerStartX = -200;
    private static readonly float RunAttackPlayerEndX = 200;
    private static readonly float RunAttackStartDuration = 1f;
    private static readonly float RunAttackDuration = 1f;
    private static readonly float RunAttackEndDuration = 0.5f;
    private static readonly float RunAttackPunchDelay = 0.6f;
    private static readonly float RunAttackEnemyPunchedDelay = 0.8f;
    private static readonly float RunAttackEnemyFallDuration = 0.5f;
    private static readonly float RunAttackDoubleTapDuration = 0.2f;
    /// <summary>
    /// _runAttackPunch and _runAttackPunchDouble come from the level. _runAttackRunning gates
    /// particle emission in RunAttackPlayerUpdate.
    /// </summary>
    private bool _runAttackPunch;
    private bool _runAttackPunchDouble;
    private bool _runAttackRunning;
    private GameObject _runAttackEffect;
    private ParticleSystemController _runAttackDustController;
    private ParticleSystemController _runAttackWindController;
    private RunData _runAttackData;

    /// <summary>
    /// Shots per preview, indexed by the integer value of _playerType, so the entries follow
    /// PlayerType's order. PreviewShooting copies the chosen count into ShootingShotCount before
    /// any shooting tween is built.
    /// </summary>
    private static readonly int[] ShootingShotCounts = new int[] { 3, 1, 1 };
    private static readonly float ShootingStartDuration = 1f;
    private static readonly float ShootingShootRate = 0.3f;
    private static readonly float ShootingEndDuration = 1f;
    private static readonly float ShootingNormalDuration = 0.3f;
    private static readonly float ShootingPiercingDuration = 0.35f;
    private static readonly float ShootingFireDuration = 0.6f;
    private static readonly float ShootingBulletStartPosX = -150;
    private static readonly float ShootingBulletEndPosX = 200;
    /// <summary>
    /// Overwritten by PreviewShooting on every shooting preview; the initial 3 only stands until
    /// then.
    /// </summary>
    private int ShootingShotCount = 3;
    private bool _shootingPiercing;

    private static readonly float SpecialSkillStartDuration = 1f;
    private static readonly float SpecialSkillEndDuration = 1.5f;
    /// <summary>
    /// Both arrays are indexed by the integer value of _playerType. The middle duration evaluates
    /// to 4 s.
    /// </summary>
    private static readonly float[] SpecialSkillEffectDelayDurations = new[] { 0f, 0f, 0.05f };
    private static readonly float[] SpecialSkillDurations = new float[] { 0.6f, 3 + 1f, 1.2f };
    /// <summary>
    /// Clex only: the laser turns on after 0.4 of the skill duration and stays on for 0.7 of it.
    /// </summary>
    private static readonly float ClexSpecialSkillStartFactor = 0.4f;
    private static readonly float ClexSpecialSkillDurationFactor = 0.7f;
    /// <summary>
    /// Computed per preview. SpecialSkillPlayerTween sets the duration fields, and
    /// SpecialSkillEnemyTween reads them to time the wolves.
    /// </summary>
    private float SpecialSkillWolf1HitDelay = 0f;
    private float SpecialSkillWolf2HitDelay = 0f;
    private float SpecialSkillDuration;
    private float SpecialSkillEffectDelayDuration = 0f;
    /// <summary>
    /// Clex laser object attached to a shoulder bone. It is destroyed at the end of each loop and
    /// when the loop is killed.
    /// </summary>
    private GameObject _skillObj;

    /// <summary>
    /// Scale that _scaleTween reaches when played forward; 1 is the scale at the tween's start.
    /// </summary>
    private readonly float PreviewScale = 1.8f;

    /// <summary>
    /// Looks up the singleton on every access instead of caching it.
    /// </summary>
    private PlayerConfig _config
    {
        get { return SingletonScriptableObject<PlayerConfig>.Instance; }
    }

    #endregion Field

    #region PreviewButton

    private void InitPreviewButtons()
    {
        // Pool built from the factory's hint-button prefab.
        _previewButtonPool = new BasePool(SingletonScriptableObject<PrefabFactory>.Instance.PreviewButton);
    }

    /// <summary>
    /// Lays out one hint button per entry in types and returns a sequence that plays them in turn.
    /// delays[i] is the gap before button i, so play times add up: delays {1, 0.2} play the buttons
    /// at 1.0 s and 1.2 s. delays needs at least types.Length entries; extra entries are ignored.
    /// </summary>
    private Sequence ConstructPreviewButtons(ControlButtonType[] types, float[] delays)
    {
        // Hides every button left from an earlier preview before new ones are drawn from the pool.
        _actionButtonRoot.SetActiveChildren(false);

        _buttonSequence = DOTween.Sequence();
        for (int i = 0; i < types.Length; ++i)
        {
            var obj = _previewButtonPool.GetObjectRelative(_actionButtonRoot).GetComponent<PreviewButton>();
            obj.Restart();
            // Orders the buttons under the root in the same order as types.
            obj.transform.SetSiblingIndex(i);
            obj.Image.sprite = SingletonScriptableObject<SpriteFactory>.Instance.GetControlButton(types[i]);

            _buttonSequence.AppendInterval(delays[i]);
            _buttonSequence.AppendCallback(obj.Play);
        }

        return _buttonSequence;
    }

    /// <summary>
    /// Shows one button and plays it once per delay, with play times adding up: delays {1, 0.3,
    /// 0.3} play it at 1.0, 1.3 and 1.6 s.
    /// </summary>
    private Sequence ConstructPreviewButtonRepeat(ControlButtonType type, float[] delays)
    {
        _actionButtonRoot.SetActiveChildren(false);

        _buttonSequence = DOTween.Sequence();
        var obj = _previewButtonPool.GetObjectRelative(_actionButtonRoot).GetComponent<PreviewButton>();
        obj.Restart();
        obj.Image.sprite = SingletonScriptableObject<SpriteFactory>.Instance.GetControlButton(type);

        for (int i = 0; i < delays.Length; ++i)
        {
            _buttonSequence.AppendInterval(delays[i]);
            _buttonSequence.AppendCallback(obj.Play);
        }

        return _buttonSequence;
    }

    /// <summary>
    /// Shows one button that is held from delay until delay + holdDuration and then released.
    /// Unlike the other two builders, it does not call Restart on the button.
    /// </summary>
    private Sequence ConstructPreviewButtonHold(ControlButtonType type, float delay, float holdDuration)
    {
        _actionButtonRoot.SetActiveChildren(false);

        _buttonSequence = DOTween.Sequence();
        var obj = _previewButtonPool.GetObjectRelative(_actionButtonRoot).GetComponent<PreviewButton>();
        obj.Image.sprite = SingletonScriptableObject<SpriteFactory>.Instance.GetControlButton(type);

        _buttonSequence.AppendInterval(delay);
        _buttonSequence.AppendCallback(obj.Hold);
        _buttonSequence.AppendInterval(holdDuration);
        _buttonSequence.AppendCallback(obj.Release);

        return _buttonSequence;
    }

    private void OnDestroyPreviewButtons()
    {
        // Killed without completing, so no final callbacks run while the object is being
        // destroyed.
        _buttonSequence.SafeKill(false);
    }

    #endregion PreviewButton

    #region AirAttack

    /// <summary>
    /// Hit count comes from the level. The hints are Jump at 1.0 s and then an Attack every 0.4 s
    /// starting at 1.2 s, which matches the start of each forward swing in the player tween.
    /// durationArr has one more entry than typeArr, so its last entry is never used.
    /// </summary>
    public void PreviewAirAttack(int level)
    {
        _airAttackLevel = level;
        _airAttackTotalHit = Configs.GetAirAttackMaxHit(level);

        var typeArr = new List<ControlButtonType> { ControlButtonType.Jump };
        var durationArr = new List<float>
        {
            AirAttackStartDuration,
            AirAttackJumpDuration,
        };

        // Each Attack hint follows the previous one by 0.4 s, the length of one forward plus one
        // backward move.
        for (int i = 0; i < _airAttackTotalHit; ++i)
        {
            durationArr.Add(AirAttackDuration * 2);
            typeArr.Add(ControlButtonType.Attack);
        }

        ConstructPreviewButtons(typeArr.ToArray(), durationArr.ToArray());

        FinishInitActing(AirAttackPlayerTween(), AirAttackEnemyTween());
        // Destroys a swing effect still alive when the loop is killed by the next preview or a
        // reset.
        _actingSequence.OnKill(() =>
        {
            if (_airAttackEffect != null)
                UnityEngine.Object.Destroy(_airAttackEffect);
        });
    }

    /// <summary>
    /// Builds the player's looping path. With 2 hits: stand at (-100,0) for 1 s, rise to (-100,200)
    /// by 1.2 s, swing to (50,50) and back to (-50,200) by 1.6 s, then (100,50) and (0,200) by 2.0
    /// s, drop to (0,0) by 2.2 s, and idle until 3.2 s.
    /// </summary>
    private Sequence AirAttackPlayerTween()
    {
        var targetPosition = AirAttackPlayerStartPos;

        // Called now so the player is in place before the first frame, and again as the first
        // callback so every loop restarts from the same spot.
        AirAttackPlayerStart();

        var sequence = DOTween.Sequence();
        sequence.AppendCallback(AirAttackPlayerStart);
        sequence.AppendInterval(AirAttackStartDuration);

        //Jump Up
        targetPosition += Vector3.up * AirAttackJumpHeight;
        sequence.AppendCallback(AirAttackPlayerStartJump);
        sequence.Append(_player.Transform.DOLocalMove(targetPosition, AirAttackJumpDuration)
            .SetEase(Ease.Linear));

        //Jump Forward and Backward
        for (int i = 0; i < _airAttackTotalHit; ++i)
        {
            // Local copy so each lambda captures its own index; the for-loop variable is shared by
            // all iterations.
            int hitIndex = i;
            // Targets accumulate from the previous move, so each hit's path is relative to where
            // the last one ended.
            targetPosition += AirAttackForwardDelta;

            //Forward
            sequence.AppendCallback(() => AirAttackPlayerJumpForward(hitIndex));
            sequence.Append(_player.Transform.DOLocalMove(targetPosition, AirAttackDuration)
                .SetEase(Ease.Linear));

            targetPosition += AirAttackBackwardDelta;

            //Backward
            sequence.AppendCallback(AirAttackPlayerJumpBackward);
            sequence.Append(_player.Transform.DOLocalMove(targetPosition, AirAttackDuration)
                .SetEase(Ease.OutCubic));
        }

        //Jump Down
        targetPosition += Vector3.down * AirAttackJumpHeight;

        sequence.AppendCallback(AirAttackPlayerFall);
        sequence.Append(_player.Transform.DOLocalMove(targetPosition, AirAttackJumpDuration)
            .SetEase(Ease.InCubic));

        //Landing
        sequence.AppendCallback(AirAttackPlayerLanding);
        sequence.AppendInterval(AirAttackEndDuration);

        return sequence;
    }

    private void AirAttackPlayerStart()
    {
        _player.Transform.localPosition = AirAttackPlayerStartPos;
        _player.SetTrigger(TriggerHelper.Stand);
    }

    private void AirAttackPlayerStartJump()
    {
        _player.SetTrigger(TriggerHelper.Jump);
    }

    /// <summary>
    /// hitIndex selects a per-hit sound, so the hero's AirAttackHits or the config's
    /// AirAttackSounds need at least as many entries as the level's hit count.
    /// </summary>
    private void AirAttackPlayerJumpForward(int hitIndex)
    {
        _player.SetTrigger(TriggerHelper.AirAttack);

        GameObject effect = null;
        AudioClip sound;
        if (_playerType.IsHero())
        {
            var config = SingletonScriptableObject<ShopConfig>.Instance.CostumeConfig.GetHeroConfig(_playerType);
            sound = config.AirAttackHits[hitIndex].Sound;
            effect = config.AirAttackEffect;
        }
        else
        {
            sound = _config.AirAttackSounds[hitIndex];
            effect = _config.AirAttackEffect;
        }

        // Only the latest effect is kept in the field, and the next backward move destroys it.
        if (effect != null) _airAttackEffect = _player.Transform.CreateLocal(effect);

        SoundManager.PlaySound(sound);
    }

    private void AirAttackPlayerJumpBackward()
    {
        _player.SetTrigger(TriggerHelper.Jump);

        if (_airAttackEffect != null) UnityEngine.Object.Destroy(_airAttackEffect);
    }

    private void AirAttackPlayerFall()
    {
    }

    private void AirAttackPlayerLanding()
    {
        _player.SetTrigger(TriggerHelper.Stand);

        // Created under the player and then moved under _effectRoot, keeping its world position,
        // so it stays where the player landed and ClearBulletAndEffect can remove it.
        var effect = SingletonScriptableObject<EffectFactory>.Instance.Landing.CreateLocal(_player.Transform).transform;
        effect.SetParent(_effectRoot);
    }

    /// <summary>
    /// The wolf walks from x=200 to x=100 over 1.4 s, which is when the first forward swing ends
    /// (1.0 + 0.2 + 0.2). It reacts every 0.4 s after that, then is knocked 250 units right in one
    /// 150-high hop while spinning to -90°, both over 0.5 s.
    /// </summary>
    private Sequence AirAttackEnemyTween()
    {
        _wolf1.SetActive(true);

        AirAttackEnemyStart();

        var sequence = DOTween.Sequence();
        sequence.AppendCallback(AirAttackEnemyStart);
        sequence.Append(_wolf1.Transform.DOLocalMoveX(100,
            AirAttackStartDuration + AirAttackJumpDuration + AirAttackDuration)
            .SetEase(Ease.Linear));

        for (int i = 0; i < _airAttackTotalHit; ++i)
        {
            int hitIndex = i;
            sequence.AppendCallback(() => AirAttackEnemyHit(hitIndex));

            // No pause after the last hit, so the knockback starts as soon as the final hit lands.
            if (i < _airAttackTotalHit - 1)
            {
                sequence.AppendInterval(AirAttackDuration * 2);
            }
        }

        sequence.Append(_wolf1.Transform.DOLocalJump(Vector3.right * 250, 150, 1, 0.5f));
        // Join runs the rotation at the same time as the knockback hop.
        sequence.Join(_wolf1.Transform.DORotate(new Vector3(0, 0, -90), 0.5f));

        return sequence;
    }

    private void AirAttackEnemyStart()
    {
        _wolf1Transform.localPosition = new Vector3(200, 0);
        _wolf1.SetTrigger(TriggerHelper.WalkAttack);
        _wolf1Transform.SetDirection(HDirection.Left);
    }

    /// <summary>
    /// Every hit but the last uses the First effect, and the last uses Last. Non-hero effects are
    /// indexed by level - 1, which relies on PreviewSkill raising levels below 1 to 1.
    /// </summary>
    private void AirAttackEnemyHit(int hitIndex)
    {
        GameObject effect = null;

        if (!_playerType.IsHero())
        {
            effect = hitIndex == (_airAttackTotalHit - 1) ?
                _config.AirAttackDamageEffects[_airAttackLevel - 1].Last
                : _config.AirAttackDamageEffects[_airAttackLevel - 1].First;
        }
        else
        {
            var heroConfig = SingletonScriptableObject<ShopConfig>.Instance.GetHeroConfig(_playerType);

            effect = hitIndex == (_airAttackTotalHit - 1) ?
                heroConfig.AirAttackDamageEffect.Last
                : heroConfig.AirAttackDamageEffect.First;
        }

        var obj = effect.CreateLocal(_effectRoot).transform;
        SetObjectInsideMask(obj.gameObject);
        // Copies the player's scale so the effect's size follows the character object, which
        // OnSwitchCharacter scales to 100.
        obj.localScale = _player.Transform.localScale;
        // Fixed spot in front of the player with up to 10 units of random jitter, so repeated hits
        // don't stack exactly.
        obj.localPosition = new Vector3(100, 95, 0) + UnityEngine.Random.onUnitSphere * 10;

        _wolf1.PlayHitColorEffect();
        // Alternates the two stun animations so consecutive hits look different.
        _wolf1.SetTrigger(hitIndex % 2 == 0 ? TriggerHelper.Stun1 : TriggerHelper.Stun2);
    }

    #endregion AirAttack

    #region DoubleJump

    /// <summary>
    /// Level 1 shows a plain double jump; higher levels add the bird and turn the second jump into
    /// an attack. The Jump hints play at 1.0 s and 1.5 s, when each jump starts.
    /// </summary>
    public void PreviewDoubleJump(int level)
    {
        _doubleJumpAttack = (level > 1);
        _bird.SetActive(_doubleJumpAttack);

        float[] durationArr =
        {
            DoubleJumpStartDuration,
            DoubleJumpFirstJumpDuration
        };

        ConstructPreviewButtons(new ControlButtonType[] { ControlButtonType.Jump, ControlButtonType.Jump }, durationArr);

        if (!_doubleJumpAttack)
        {
            FinishInitActing(DoubleJumpPlayerTween());
        }
        else
        {
            FinishInitActing(DoubleJumpPlayerTween(), DoubleJumpEnemyTween());
        }
    }

    /// <summary>
    /// Stands at (-50,0) for 1 s, jumps to (0,180) with a 120 hop by 1.5 s, jumps to (40,0) with a
    /// 300 hop by 2.0 s, then idles until 3.0 s.
    /// </summary>
    private Sequence DoubleJumpPlayerTween()
    {
        DoubleJumpPlayerStart();

        var sequence = DOTween.Sequence();
        sequence.AppendCallback(DoubleJumpPlayerStart);
        sequence.AppendInterval(DoubleJumpStartDuration);
        sequence.AppendCallback(DoubleJumpPlayerFirstJump);
        sequence.Append(_player.Transform
            .DOLocalJump(new Vector3(DoubleJumpPlayerStartPosX + DoubleJumpFirstJumpDeltaX, DoubleJumpFirstJumpHeight), 120, 1, DoubleJumpFirstJumpDuration)
            .SetEase(Ease.Linear));

        sequence.AppendCallback(DoubleJumpPlayerSecondJump);
        sequence.Append(_player.Transform.DOLocalJump(new Vector3(DoubleJumpPlayerStartPosX + DoubleJumpSecondJumpDeltaX, 0), 300, 1, DoubleJumpSecondJumpDuration)
            .SetEase(Ease.Linear));

        sequence.AppendCallback(DoubleJumpPlayerLanding);
        sequence.AppendInterval(DoubleJumpEndDuration);

        return sequence;
    }

    private void DoubleJumpPlayerStart()
    {
        _player.Transform.localPosition = new Vector3(DoubleJumpPlayerStartPosX, 0, 0);
        _player.SetTrigger(TriggerHelper.Stand);
    }

    private void DoubleJumpPlayerFirstJump()
    {
        SoundManager.PlaySound(SoundID.PlayerJump);
        _player.SetTrigger(TriggerHelper.Jump);
    }

    private void DoubleJumpPlayerSecondJump()
    {
        SoundManager.PlaySound(SoundID.PlayerJump);
        if (_doubleJumpAttack)
        {
            _player.SetTrigger(TriggerHelper.DoubleJumpAttack);

            // Heroes get only the attack trigger; the config effect is for non-hero players.
            if (!_playerType.IsHero())
                _config.DoubleJumpAttackEffect.CreateLocal(_player.Transform);
        }
        else
        {
            _player.SetTrigger(TriggerHelper.DoubleJump);
            // Placed at the player's world position plus the prefab's own position used as an
            // offset, then moved under _effectRoot.
            var effect = SingletonScriptableObject<EffectFactory>.Instance.Landing.Create(transform).transform;
            effect.position = _player.Transform.position;
            effect.position += SingletonScriptableObject<EffectFactory>.Instance.Landing.transform.position;
            effect.SetParent(_effectRoot);
        }
    }

    private void DoubleJumpPlayerLanding()
    {
        var effect = SingletonScriptableObject<EffectFactory>.Instance.Landing.Create(transform).transform;
        effect.position = _player.Transform.position;
        effect.position += SingletonScriptableObject<EffectFactory>.Instance.Landing.transform.position;
        effect.SetParent(_effectRoot);

        _player.SetTrigger(TriggerHelper.Stand);

        SoundManager.PlaySound(SoundID.PlayerLanding);
    }

    /// <summary>
    /// The bird hovers at (130,300) and is hit at 1.7 s, 0.2 s into the second jump. It is then
    /// knocked to (300,0) while rotating to -90° over 0.5 s.
    /// </summary>
    private Sequence DoubleJumpEnemyTween()
    {
        DoubleJumpEnemyStart();

        var sequence = DOTween.Sequence();
        sequence.AppendCallback(DoubleJumpEnemyStart);
        sequence.AppendInterval(DoubleJumpStartDuration + DoubleJumpFirstJumpDuration + 0.2f);
        sequence.AppendCallback(DoubleJumpEnemyHit);

        sequence.Append(_birdTransform.DOLocalJump(new Vector3(300, 0), 300, 1, 0.5f)
            .SetEase(Ease.Linear));
        sequence.Join(_birdTransform.DOLocalRotate(new Vector3(0, 0, -90), 0.5f));

        return sequence;
    }

    private void DoubleJumpEnemyStart()
    {
        _birdTransform.SetLocalPositionXY(130, 300);
        _bird.SetTrigger(HashDictionary.Fly);
    }

    private void DoubleJumpEnemyHit()
    {
        // Skips the hit when the bird is hidden.
        if (!_bird.GameObject.activeInHierarchy)
            return;

        // Defaults to the First effect of the first level; heroes use their own effect instead.
        var effect = _config.AirAttackDamageEffects.First().First;
        if (_playerType.IsHero())
        {
            effect = SingletonScriptableObject<ShopConfig>.Instance
                .GetHeroConfig(_playerType).AirAttackDamageEffect.First;
        }

        var obj = effect.CreateLocal(_player.Transform).transform;
        // Set while still a child of the player, so the offset is in the player's scaled local
        // space. SetParent then keeps that world position.
        obj.localPosition = new Vector3(1, 0.9f, 0) + Random.onUnitSphere * 0.3f;
        obj.SetParent(_effectRoot);
        SetObjectInsideMask(obj.gameObject);

        _bird.SetTrigger(HashDictionary.Stun1);
        _bird.PlayHitColorEffect();
    }

    #endregion DoubleJump

    #region GroundAttack

    /// <summary>
    /// Timing comes from the non-hero config for this level, or from the hero config. One Attack
    /// hint is made per ready time, after a 1 s lead-in: ready times {0.5, 0.4} give hints at 1.0 s
    /// and 1.5 s, and the array's last entry is unused.
    /// </summary>
    private void PreviewGroundAttack(int level)
    {
        if (!_playerType.IsHero())
        {
            _groundAttackReadyTimes = _config.GroundAttackReadyTimes(level);
            _groundAttackBulletTimes = _config.GroundAttackBulletTimes(level);
        }
        else
        {
            var heroCfg= SingletonScriptableObject<ShopConfig>.Instance.CostumeConfig.GetHeroConfig(_playerType);
            _groundAttackReadyTimes = heroCfg.GroundAttackReadyTimes;
            _groundAttackBulletTimes = heroCfg.GroundAttackBulletTimes;
        }

        int numAttack = _groundAttackReadyTimes.Length;
        var durationArr = new float[numAttack + 1];
        var typeArr = new ControlButtonType[numAttack];

        durationArr[0] = GroundAttackStartDuration;
        for (int i = 0; i < numAttack; ++i)
        {
            typeArr[i] = ControlButtonType.Attack;
            durationArr[i + 1] = _groundAttackReadyTimes[i];
        }

        ConstructPreviewButtons(typeArr, durationArr);
        // Both tweens read the timing arrays set above, so those must be assigned first.
        FinishInitActing(GroundAttackPlayerTween(level), GroundAttackEnemyTween(level));
    }

    private Sequence GroundAttackPlayerTween(int level)
    {
        _player.Transform.localPosition = GroundAttackPlayerStartPos;

        GameObject[] effects;
        AudioClip[] sounds;
        // The number of swings comes from GetGroundAttackDatas(level).Length, not from the
        // ready-times array. The ready times, effects and sounds read in the loop need at least
        // that many entries.
        int attackSound = _config.GetGroundAttackDatas(level).Length;

        if (!_playerType.IsHero())
        {
            sounds = _config.GroundAttackSounds;
            effects = _config.GroundAttackEffects;
        }
        else
        {
            var heroCfg = SingletonScriptableObject<ShopConfig>.Instance.CostumeConfig.GetHeroConfig(_playerType);
            effects = heroCfg.GroundAttackEffects;
            sounds = heroCfg.GroundAttackSounds;
        }

        var sequence = DOTween.Sequence();
        sequence.AppendCallback(GroundAttackPlayerStart);
        sequence.AppendInterval(GroundAttackStartDuration);

        // Swing i happens at 1.0 s plus the sum of the earlier ready times, and each swing is
        // followed by its own ready time.
        for (int i = 0; i < attackSound; ++i)
        {
            var delta = _groundAttackReadyTimes[i];
            // Animation triggers are numbered from 1, so swing i uses step i + 1.
            var trigger = GroundAttack.GetAnimationTrigger(i + 1);
            var effect = effects[i];
            var clip = sounds[i];
            sequence.AppendCallback(() => GroundAttackPlayerHit(clip, trigger, effect));
            sequence.AppendInterval(delta);
        }

        // After the last ready time: 0.3 s more, back to Stand, then 1 s of idle before the loop
        // restarts.
        sequence.AppendInterval(GroundAttackBeforeEndDuration);
        sequence.AppendCallback(GroundAttackPlayerEnd);
        sequence.AppendInterval(GroundAttackEndDuration);

        return sequence;
    }

    private void GroundAttackPlayerStart()
    {
        _player.Transform.localPosition = GroundAttackPlayerStartPos;
        _player.SetTrigger(TriggerHelper.Stand);
    }

    private void GroundAttackPlayerHit(AudioClip soundClip, int animationTrigger, GameObject attackEffect)
    {
        _player.ForceSetTrigger(animationTrigger);
        if (attackEffect != null)
        {
            var obj = attackEffect.CreateLocal(_player.Transform).transform;
            obj.SetParent(_effectRoot);
            SetObjectInsideMask(obj.gameObject);
        }

        SoundManager.PlaySound(soundClip, false);
    }

    private void GroundAttackPlayerEnd()
    {
        _player.SetTrigger(TriggerHelper.Stand);
    }

    /// <summary>
    /// The wolf walks from x=320 to x=100 in 1 s. It then reacts bulletTimes[i] after each swing.
    /// For example, ready {0.5, 0.5} and bullet {0.2, 0.3}: swings at 1.0 and 1.5 s, hits at 1.2
    /// and 1.8 s, then the knockback.
    /// </summary>
    private Sequence GroundAttackEnemyTween(int level)
    {
        _wolf1.SetActive(true);

        GroundAttackEnemyStart();

        int totalHit = _groundAttackReadyTimes.Length;
        var sequence = DOTween.Sequence();
        sequence.AppendCallback(GroundAttackEnemyStart);
        sequence.Append(_wolf1.Transform.DOLocalMoveX(100, GroundAttackStartDuration)
            .SetEase(Ease.Linear));

        for (int i = 0; i < totalHit; ++i)
        {
            int hitIndex = i;

            sequence.AppendInterval(_groundAttackBulletTimes[i]);
            sequence.AppendCallback(() => GroundAttackEnemeyHit(hitIndex));

            if (i != totalHit - 1)
            {
                // Fills the rest of the ready time so the next hit again lands bulletTimes[i+1]
                // after its swing. It is skipped after the last hit so the knockback follows at
                // once.
                sequence.AppendInterval(_groundAttackReadyTimes[i] - _groundAttackBulletTimes[i]);
            }
        }

        sequence.Append(_wolf1.Transform.DOLocalJump(Vector3.right * 250, 150, 1, 0.5f));
        sequence.Join(_wolf1.Transform.DORotate(new Vector3(0, 0, -90), 0.5f));

        return sequence;
    }

    private void GroundAttackEnemyStart()
    {
        _wolf1Transform.localPosition = GroundAttackEnemyStartPos;
        // Resets the wolf at every loop start, before triggering the walk-attack animation.
        _wolf1.Reset();
        _wolf1.SetTrigger(TriggerHelper.WalkAttack);
        _wolf1Transform.SetDirection(HDirection.Left);
    }

    private void GroundAttackEnemeyHit(int hitIndex)
    {
        GameObject effect = null;

        if (!_playerType.IsHero())
        {
            effect = hitIndex == (_groundAttackReadyTimes.Length - 1) ?
                _config.GroundAttackDamageEffect.Last
                : _config.GroundAttackDamageEffect.First;
        }
        else
        {
            var heroConfig = SingletonScriptableObject<ShopConfig>.Instance.GetHeroConfig(_playerType);
            var doEffect = heroConfig.GroundAttackDamageEffect;
            effect = hitIndex == (_groundAttackReadyTimes.Length - 1) ?
                doEffect.Last
                : doEffect.First;
        }

        var obj = effect.CreateLocal(_player.Transform).transform;
        obj.localPosition = new Vector3(1, 0.9f, 0) + Random.onUnitSphere * 0.3f;
        obj.SetParent(_effectRoot);
        // Particle systems go back to unit scale after reparenting; other effects keep the scale
        // they got under the player.
        if (obj.GetComponent<ParticleSystem>() != null)
            obj.localScale = Vector3.one;
        SetObjectInsideMask(obj.gameObject);

        _wolf1.PlayHitColorEffect();
        if (hitIndex % 2 == 0)
        {
            _wolf1.SetTrigger(TriggerHelper.Stun1);
        }
        else if (hitIndex % 2 == 1)
        {
            _wolf1.SetTrigger(TriggerHelper.Stun2);
        }
    }

    #endregion GroundAttack

    #region Holdaction

    /// <summary>
    /// Takes no level. The Attack hint is pressed at 0.5 s and held for 1.2 × 2 + 1 = 3.4 s, so it
    /// is released at 3.9 s, when HoldActionPlayerEnd drops the shield.
    /// </summary>
    public void PreviewHoldAction()
    {
        _monkey.SetActive(true);
        ConstructPreviewButtonHold(ControlButtonType.Attack,
            HoldActionPrepareDuration,
            HoldActionHitDuration * HoldActionNumHit + HoldActionHitEndDuration);
        FinishInitActing(HoldActionPlayerTween(), HoldActionEnemyTween());
    }

    /// <summary>
    /// Stands at x=-180, starts defending at 0.5 s, blocks at 1.7 s and 2.9 s, returns to Stand at
    /// 3.9 s, and idles until 4.4 s.
    /// </summary>
    private Sequence HoldActionPlayerTween()
    {
        HoldActionPlayerStart();

        var sequence = DOTween.Sequence();
        sequence.AppendCallback(HoldActionPlayerStart);
        sequence.AppendInterval(HoldActionPrepareDuration);
        sequence.AppendCallback(HoldActionPlayerHitBegin);

        for (int i = 0; i < HoldActionNumHit; ++i)
        {
            sequence.AppendInterval(HoldActionHitDuration);
            sequence.AppendCallback(HoldActionPlayerHit);
        }

        sequence.AppendInterval(HoldActionHitEndDuration);
        sequence.AppendCallback(HoldActionPlayerEnd);
        sequence.AppendInterval(HoldActionEndDuration);

        return sequence;
    }

    private void HoldActionPlayerStart()
    {
        _player.Transform.localPosition = new Vector3(HoldActionPlayerStartX, 0, 0);
        _player.SetTrigger(TriggerHelper.Stand);
    }

    private void HoldActionPlayerHitBegin()
    {
        _player.SetTrigger(TriggerHelper.Defend);
        // The shield always comes from the Dlex hero config, whatever _playerType is. It goes
        // under _effectRoot so ClearBulletAndEffect can remove it.
        _holdActionDefendFX = SingletonScriptableObject<ShopConfig>.Instance.CostumeConfig.GetHeroConfig(PlayerType.Dlex).DefendData.ShieldEffect.CreateLocal(_player.Transform);
        _holdActionDefendFX.transform.SetParent(_effectRoot);
    }

    private void HoldActionPlayerHit()
    {
        // Defend is set again before DefendHit on every blocked hit.
        _player.SetTrigger(TriggerHelper.Defend);
        _player.SetTrigger(TriggerHelper.DefendHit);

        var doHitEffect = SingletonScriptableObject<ShopConfig>.Instance.CostumeConfig.GetHeroConfig(PlayerType.Dlex).DefendData.HitEffect;
        // Placed at the player's world position, facing right, and then moved under _effectRoot.
        var obj = ExtensionMethods.Create(doHitEffect, _player.Transform.position, HDirection.Right).transform;
        obj.SetParent(_effectRoot);
    }

    private void HoldActionPlayerEnd()
    {
        if (_holdActionDefendFX != null)
            Destroy(_holdActionDefendFX);

        _player.SetTrigger(TriggerHelper.Stand);
    }

    /// <summary>
    /// totalDelay is 0.8 s. PreAttack at 0.9 s, Attack at 1.2 s, bullet at 1.4 s, Stand at 1.7 s;
    /// the second round follows 1.2 s later (2.1, 2.4, 2.6, 2.9), and a final Stand comes at 4.1 s.
    /// Each bullet flies 0.3 s, so impacts meet the player's blocks at 1.7 and 2.9 s.
    /// </summary>
    private Sequence HoldActionEnemyTween()
    {
        HoldActionEnemyStart();

        float totalDelay = HoldActionEnemyBulletDelay + HoldActionEnemyAttackDelay + HoldActionEnemyEndAttackDelay;
        var sequence = DOTween.Sequence();
        sequence.AppendCallback(HoldActionEnemyStart);
        sequence.AppendInterval(HoldActionPrepareDuration);
        sequence.AppendInterval(HoldActionHitDuration - totalDelay - HoldActionEnemyBulletDuration);

        for (int i = 0; i < HoldActionNumHit; ++i)
        {
            sequence.AppendCallback(HoldActionEnemyPreAttack);
            sequence.AppendInterval(HoldActionEnemyAttackDelay);

            sequence.AppendCallback(HoldActionEnemyAttack);
            sequence.AppendInterval(HoldActionEnemyBulletDelay);

            sequence.AppendCallback(HoldActionEnemyAttackBullet);
            sequence.AppendInterval(HoldActionEnemyEndAttackDelay);

            sequence.AppendCallback(HoldActionEnemyEndAttack);
            sequence.AppendInterval(HoldActionHitDuration - totalDelay);
        }

        // Trailing pause so the last Stand lands at 4.1 s. The joined loop still runs to the
        // player tween's 4.4 s.
        sequence.AppendInterval(totalDelay);
        sequence.AppendCallback(HoldActionEnemyEndAttack);

        return sequence;
    }

    private void HoldActionEnemyStart()
    {
        _monkey.Transform.SetLocalPositionXY(180, 0);
        _monkey.SetTrigger(TriggerHelper.Stand);
    }

    private void HoldActionEnemyPreAttack()
    {
        _monkey.SetTrigger(TriggerHelper.PreAttack);
    }

    private void HoldActionEnemyAttack()
    {
        _monkey.SetTrigger(TriggerHelper.Attack);
    }

    /// <summary>
    /// Each bullet gets its own 0.3 s tween that is not part of _actingSequence. On completion it
    /// spawns the explosion where the bullet stopped and destroys the bullet.
    /// </summary>
    private void HoldActionEnemyAttackBullet()
    {
        var bulletPrefab = _monkeyPreviewBullet;
        var explodeFX = _monkeyBulletExplodeFX;

        var bulletTransform = bulletPrefab.CreateLocal(_bulletRoot).transform;
        bulletTransform.localPosition = HoldActionEnemyBulletStartPos;

        var tweenParam = new TweenParams()
            .SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                // Passes true only when the explosion prefab lacks AutoDestroyBehaviour.
                var obj = explodeFX.Create(_effectRoot, explodeFX.GetComponent<AutoDestroyBehaviour>() == null).transform;
                obj.localPosition = bulletTransform.localPosition;
                SetObjectInsideMask(obj.gameObject);

                Destroy(bulletTransform.gameObject);
            });

        bulletTransform.DOLocalMove(HoldActionenemyBulletEndPos, 0.3f)
            .SetAs(tweenParam);
    }

    private void HoldActionEnemyEndAttack()
    {
        _monkey.SetTrigger(TriggerHelper.Stand);
    }

    #endregion Holdaction

    #region HoldThrow

    /// <summary>
    /// The Right hints play at 1.0 s, when the walk-in ends, and at 1.5 s, when the grab ends and
    /// the throw starts.
    /// </summary>
    public void PreviewHoldThrow(int level)
    {
        _holdThrowSlide = _config.GetFallSlideDistance(level) > 0;
        ConstructPreviewButtons(new[] { ControlButtonType.Right, ControlButtonType.Right },
            new[]
            {
                HoldThrowStartDuration + HoldThrowWalkInDuration,
                HoldThrowGrabDuration,
            });
        FinishInitActing(HoldThrowPlayerTween(level), HoldThrowEnemyTween(level));
    }

    /// <summary>
    /// Stands at x=-200, walks to x=-100 between 0.5 and 1.0 s, grabs until 1.5 s, throws, and
    /// idles until 2.2 s.
    /// </summary>
    private Sequence HoldThrowPlayerTween(int level)
    {
        HoldThrowPlayerStart();

        var sequence = DOTween.Sequence();
        sequence.AppendCallback(HoldThrowPlayerStart);
        sequence.AppendInterval(HoldThrowStartDuration);
        sequence.AppendCallback(HoldThrowPlayerWalkIn);

        sequence.Append(_player.Transform.DOLocalMoveX(-100, HoldThrowWalkInDuration)
            .SetEase(Ease.Linear));

        sequence.AppendCallback(HoldThrowPlayerGrab);
        sequence.AppendInterval(HoldThrowGrabDuration);
        sequence.AppendCallback(() => HoldThrowPlayerThrow(level));
        sequence.AppendInterval(HoldThrowEndDuration);

        return sequence;
    }

    private void HoldThrowPlayerStart()
    {
        _player.Transform.localPosition = new Vector3(-200, 0, 0);
        _player.SetTrigger(TriggerHelper.Stand);
    }

    private void HoldThrowPlayerWalkIn()
    {
        _player.SetTrigger(TriggerHelper.Walk);
    }

    private void HoldThrowPlayerGrab()
    {
        _player.SetTrigger(TriggerHelper.Grab);
    }

    private void HoldThrowPlayerThrow(int level)
    {
        _player.SetTrigger(TriggerHelper.Throw);

        // Indexed by level - 1 for every player type before the hero override, so the non-hero
        // array is read even for heroes.
        GameObject effect = _config.ThrowAttackEffects[level -1];
        if (_playerType.IsHero())
        {
            effect = SingletonScriptableObject<ShopConfig>.Instance.GetHeroConfig(_playerType)
                .ThrowAttackEffectPrefab;
        }

        if (effect != null)
        {
            effect.CreateLocal(_player.Transform).transform.SetParent(_effectRoot);
        }


        SoundManager.PlaySound(SoundID.PlayerThrow);
    }

    /// <summary>
    /// Wolf1 waits at x=-50 until the grab at 1.0 s. It is thrown at 1.5 s, rises to (-130,130) by
    /// 1.75 s, and hops to (50,0) by 2.0 s. With a slide it then moves to x=200 by 2.5 s; otherwise
    /// it lies down for 0.5 s. The loop ends 0.7 s later.
    /// </summary>
    private Sequence HoldThrowEnemyTween(int level)
    {
        _wolf1.SetActive(true);
        _wolf2.SetActive(_holdThrowSlide);

        HoldThrowEnemyBegin();

        var sequence = DOTween.Sequence();
        sequence.AppendCallback(HoldThrowEnemyBegin);
        sequence.AppendInterval(HoldThrowStartDuration + HoldThrowWalkInDuration);

        sequence.AppendCallback(HoldThrowEnemyGrabbed);
        sequence.AppendInterval(HoldThrowGrabDuration);

        sequence.AppendCallback(HoldThrowEnemyThrowed);
        sequence.Append(_wolf1Transform.DOLocalMove(new Vector3(-130, 130), HoldThrowThrowUpDuration)
            .SetEase(Ease.Linear));

        if (_holdThrowSlide)
        {
            sequence.AppendCallback(HoldThrowEnemyFallSlide);
        }
        else
        {
            sequence.AppendCallback(HoldThrowEnemyFall);
        }

        sequence.Append(_wolf1Transform.DOLocalJump(new Vector3(50, 0), 10, 1, HoldThrowOnAirDuration)
            .SetEase(Ease.Linear));

        if (_holdThrowSlide)
        {
            // Absolute time from the loop start. A 0.5 delay puts the hit at 2.0 s, when wolf1
            // lands and starts sliding; a 0.1 delay puts it at 1.6 s.
            float hitDelay = HoldThrowEnemyHitDelays[(int)_playerType]
                + HoldThrowStartDuration + HoldThrowWalkInDuration + HoldThrowGrabDuration;
            // InsertCallback places the hit at that absolute time, independent of the steps
            // appended around it.
            sequence.InsertCallback(hitDelay, HoldThrowEnemyHit);
            sequence.Append(_wolf1Transform.DOLocalMoveX(200, HoldThrowSlideDuration).SetEase(Ease.Linear));
        }
        else
        {
            sequence.AppendCallback(HoldThrowEnemeyTouchGround);
            sequence.AppendInterval(HoldThrowSlideDuration);
        }

        sequence.AppendInterval(HoldThrowEndDuration);
        return sequence;
    }

    private void HoldThrowEnemyBegin()
    {
        _wolf1.SetTrigger(TriggerHelper.Stand);
        _wolf2.SetTrigger(TriggerHelper.Stand);

        // Wolf1 starts 50 units right of where the player stops at x=-100, within grab reach.
        _wolf1Transform.localPosition = new Vector3(-50, 0);
        _wolf1Transform.SetDirection(HDirection.Left);

        if (_holdThrowSlide)
        {
            _wolf2Transform.localPosition = new Vector3(200, 0);
            _wolf2Transform.SetDirection(HDirection.Left);
        }
    }

    private void HoldThrowEnemyGrabbed()
    {
        _wolf1.SetTrigger(TriggerHelper.Grabbed);
    }

    private void HoldThrowEnemyThrowed()
    {
        _wolf1.SetTrigger(TriggerHelper.Fall);
    }

    private void HoldThrowEnemyFall()
    {
        _wolf1.SetTrigger(TriggerHelper.Fall);
    }

    private void HoldThrowEnemyFallSlide()
    {
        _wolf1.SetTrigger(TriggerHelper.FallSlide);
    }

    private void HoldThrowEnemeyTouchGround()
    {
        _wolf1.SetTrigger(TriggerHelper.Down);
    }

    private void HoldThrowEnemyHit()
    {
        _wolf2.SetTrigger(TriggerHelper.Stun2);
        _wolf2.PlayHitColorEffect();
    }

    #endregion HoldThrow

    #region Navigation

    private void InitPreviewNavigation()
    {
        // The factory's level-dot prefab backs the pool, with 5 passed as the second argument.
        _navigateDots = new BasePool(SingletonScriptableObject<PrefabFactory>.Instance.PreviewLevelDot, 5);

        // The arrows step the level by -1 or +1 and rebuild the preview through NavigatePreview.
        _btnNavigateLeft.onClick.AddListener(() => NavigatePreview(-1));
        _btnNavigateRight.onClick.AddListener(() => NavigatePreview(1));
    }

    /// <summary>
    /// Clamps the stepped level to 1..max and replays the same skill. For example, at level 3 of 3,
    /// +1 gives 4, which clamps back to 3.
    /// </summary>
    private void NavigatePreview(int change)
    {
        int maxLevel = _currentSkill.GetMaxLevel();

        _currentLevel += change;
        if (_currentLevel < 1) _currentLevel = 1;
        else if (_currentLevel > maxLevel) _currentLevel = maxLevel;

        PreviewSkill(_currentSkill, _currentLevel);
    }

    /// <summary>
    /// Non-heroes get one dot per level, filled at the current level, and each arrow shows only
    /// when a step in its direction is possible. Heroes get a single filled dot and no arrows,
    /// since PreviewSkill fixes them at the max level.
    /// </summary>
    private void UpdatePreviewLevel()
    {
        _navigateRoot.SetActive(true);
        _navigateLevelRoot.SetActiveChildren(false);

        int maxLevel = _currentSkill.GetMaxLevel();

        if (!_playerType.IsHero())
        {
            for (int i = 0; i < maxLevel; ++i)
            {
                if ((i + 1) == _currentLevel)
                {
                    // Sets the sibling index so the dots line up in level order regardless of the
                    // pool order.
                    GetPreviewLevelDot(true).transform.SetSiblingIndex(i);
                }
                else
                {
                    GetPreviewLevelDot(false).transform.SetSiblingIndex(i);
                }
            }

            _btnNavigateLeft.gameObject.SetActive(_currentLevel > 1);
            _btnNavigateRight.gameObject.SetActive(_currentLevel < maxLevel);
        }
        else
        {
            GetPreviewLevelDot(true);
            _btnNavigateLeft.gameObject.SetActive(false);
            _btnNavigateRight.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Draws a dot from the pool under the level root and sets the full or empty knob sprite.
    /// </summary>
    private GameObject GetPreviewLevelDot(bool isOn)
    {
        var obj = _navigateDots.GetObjectRelative(_navigateLevelRoot);
        obj.GetComponent<Image>().sprite = isOn ?
            SingletonScriptableObject<SpriteFactory>.Instance.LevelKnobFull
            : SingletonScriptableObject<SpriteFactory>.Instance.LevelKnobEmpty;

        return obj;
    }

    #endregion Navigation

    #region RunAttack

    /// <summary>
    /// Returns null for a null prefab, and callers check for that. The direction is fixed to Right,
    /// so the prefab's local x offset is always negated: an x of 30 becomes -30. The controller is
    /// created under _effectRoot, so ClearBulletAndEffect removes it between previews.
    /// </summary>
    private ParticleSystemController RunAttackConstructEffect(GameObject effectPrefab)
    {
        if (effectPrefab == null) return null;

        Vector3 localPos = effectPrefab.transform.localPosition;
        var player = HDirection.Right;
        if (player.IsRight())
            localPos.x *= -1;

        var runEffect = ExtensionMethods.Create(effectPrefab, _effectRoot)
            .GetComponent<ParticleSystemController>();
        runEffect.Construct(_player.Transform.position, localPos, player, false);

        return runEffect;
    }

    /// <summary>
    /// Level 1 only runs, level 2 adds a punch on one wolf, and level 3 hits two. The hints are a
    /// double tap of Right at 0.8 and 1.0 s, when the run starts, plus Attack at 1.6 s, when the
    /// punch fires.
    /// </summary>
    public void PreviewRunAttack(int level)
    {
        _runAttackPunch = level > 1;
        _runAttackPunchDouble = level > 2;

        _wolf1.SetActive(_runAttackPunch);
        _wolf2.SetActive(_runAttackPunchDouble);

        if (!_runAttackPunch)
        {
            ConstructPreviewButtons(new[] { ControlButtonType.Right, ControlButtonType.Right },
                new float[] { RunAttackStartDuration - RunAttackDoubleTapDuration, RunAttackDoubleTapDuration });
        }
        else
        {
            ConstructPreviewButtons(new[] { ControlButtonType.Right, ControlButtonType.Right, ControlButtonType.Attack },
                new float[] { RunAttackStartDuration - RunAttackDoubleTapDuration, RunAttackDoubleTapDuration, RunAttackPunchDelay });
        }

        if (!_runAttackPunch)
        {
            FinishInitActing(RunAttackPlayerTween(level));
        }
        else
        {
            FinishInitActing(RunAttackPlayerTween(level), RunAttackEnemyTween());
        }

        // Destroys a punch effect that is still alive when the loop is killed mid-run.
        _actingSequence.OnKill(() =>
        {
            if (_runAttackEffect != null)
                UnityEngine.Object.Destroy(_runAttackEffect);
        });

        // Run data is chosen after the tweens are built. The tweens read it only when they play,
        // so it is set by the time the run starts.
        if (_playerType.IsHero())
        {
            var heroConfig = SingletonScriptableObject<ShopConfig>.Instance.GetHeroConfig(_playerType);
            _runAttackData = heroConfig.RunData;
        }
        else
        {
            _runAttackData = _config.RunData;
        }
        _runAttackDustController = RunAttackConstructEffect(_runAttackData.DustEffect);
        _runAttackWindController = RunAttackConstructEffect(_runAttackData.WindEffect);
    }

    /// <summary>
    /// Stands at x=-200 for 1 s, runs to x=200 by 2.0 s (punching at 1.6 s when the level allows),
    /// then stands and idles until 2.5 s.
    /// </summary>
    private Sequence RunAttackPlayerTween(int level)
    {
        RunAttackPlayerStart();

        var sequence = DOTween.Sequence();
        sequence.AppendCallback(RunAttackPlayerStart);
        sequence.AppendInterval(RunAttackStartDuration);
        sequence.AppendCallback(RunAttackPlayerRun);
        sequence.Append(_player.Transform.DOLocalMoveX(RunAttackPlayerEndX, RunAttackDuration).SetEase(Ease.Linear));

        if (_runAttackPunch)
        {
            // Inserted at absolute time 1.6 s, 0.6 s into the run.
            sequence.InsertCallback(RunAttackStartDuration + RunAttackPunchDelay, () => RunAttackPlayerPunch(level));
        }

        sequence.AppendCallback(RunAttackPlayerEnd);
        sequence.AppendInterval(RunAttackEndDuration);
        // OnUpdate runs each frame while the sequence plays; RunAttackPlayerUpdate emits particles
        // only while the running flag is set.
        sequence.OnUpdate(RunAttackPlayerUpdate);
        return sequence;
    }

    /// <summary>
    /// Each frame of the run, passes the player transform and the run data's step values to the
    /// dust and wind controllers.
    /// </summary>
    private void RunAttackPlayerUpdate()
    {
        if (_runAttackRunning)
        {
            if (_runAttackDustController != null)
                _runAttackDustController.HEmit(_player.Transform, _runAttackData.DustStep);
            if (_runAttackWindController != null)
                _runAttackWindController.HEmit(_player.Transform, _runAttackData.WindStep);
        }
    }

    private void RunAttackPlayerStart()
    {
        _player.Transform.localPosition = new Vector3(RunAttackPlayerStartX, 0, 0);
        _player.SetTrigger(TriggerHelper.Stand);

        // Moves the emitters to the player's start spot so each loop's trail begins there.
        if (_runAttackDustController != null)
            _runAttackDustController.transform.position = _player.Transform.position;
        if (_runAttackWindController != null)
            _runAttackWindController.transform.position = _player.Transform.position;
    }

    private void RunAttackPlayerRun()
    {
        _runAttackRunning = true;
        _player.SetTrigger(TriggerHelper.Run);
    }

    private void RunAttackPlayerPunch(int level)
    {
        var doAdapter = _config.RunAttackDataAdapter;
        var dustEffect = _config.RunData.DustEffect;
        // Non-heroes without an adapter get no punch effect.
        GameObject effect = doAdapter != null ?  doAdapter.AttackEffect: null;
   
        if (_playerType.IsHero())
        {
            var heroConfig = SingletonScriptableObject<ShopConfig>.Instance.CostumeConfig.GetHeroConfig(_playerType);
            effect = heroConfig.RunAttackDataAdapter.AttackEffect;
        }

        if (effect != null)
        {
            _runAttackEffect = effect.CreateLocal(_player.Transform);
        }

        _player.SetTrigger(TriggerHelper.RunAttack);
    }

    private void RunAttackPlayerEnd()
    {
        _runAttackRunning = false;
        if (_runAttackEffect != null)
            UnityEngine.Object.Destroy(_runAttackEffect);

        _player.SetTrigger(TriggerHelper.Stand);
    }

    /// <summary>
    /// The wolves are hit at 1.8 s, when the player is at x=120 (-200 + 400 × 0.8). The Joins start
    /// the knockback with that callback: a 300-unit, 150-high hop to the right and a spin to -90°
    /// over 0.5 s.
    /// </summary>
    private Sequence RunAttackEnemyTween()
    {
        RunAttackEnemyStart();

        var sequence = DOTween.Sequence();
        sequence.AppendCallback(RunAttackEnemyStart);
        sequence.AppendInterval(RunAttackStartDuration + RunAttackEnemyPunchedDelay);
        sequence.AppendCallback(RunAttackEnemyPunched);

        //Jump
        sequence.Join(_wolf1.Transform.DOLocalJump(Vector3.right * 300, 150, 1, RunAttackEnemyFallDuration));
        sequence.Join(_wolf1.Transform.DORotate(new Vector3(0, 0, -90), RunAttackEnemyFallDuration));

        if (_runAttackPunchDouble)
        {
            sequence.Join(_wolf2.Transform.DOLocalJump(Vector3.right * 300, 150, 1, RunAttackEnemyFallDuration));
            sequence.Join(_wolf2.Transform.DORotate(new Vector3(0, 0, -90), RunAttackEnemyFallDuration));
        }

        return sequence;
    }

    private void RunAttackEnemyStart()
    {
        _wolf1Transform.localPosition = new Vector3(190, 0);
        _wolf1Transform.SetDirection(HDirection.Left);
        _wolf1.SetTrigger(TriggerHelper.Stand);

        if (_runAttackPunchDouble)
        {
            // The second wolf is placed only for the double punch.
            _wolf2Transform.localPosition = new Vector3(230, 0);
            _wolf2Transform.SetDirection(HDirection.Left);
            _wolf2.SetTrigger(TriggerHelper.Stand);
        }
    }

    private void RunAttackEnemyPunched()
    {
        _wolf1.PlayHitColorEffect();
        _wolf1.SetTrigger(TriggerHelper.Stun1);

        if (_runAttackPunchDouble)
        {
            _wolf2.PlayHitColorEffect();
            _wolf2.SetTrigger(TriggerHelper.Stun2);
        }
    }

    #endregion RunAttack

    #region Shooting

    /// <summary>
    /// Shot count comes from the player type, and whether the second wolf appears comes from the
    /// config's gun data for this level. With 3 shots the Shooting hint plays at 1.0, 1.3 and 1.6
    /// s. The player, enemy and bullet tweens all run in parallel.
    /// </summary>
    public void PreviewShooting(int level)
    {
        ShootingShotCount = ShootingShotCounts[(int)_playerType];
        _shootingPiercing = _config.GetGunData(level).NormalBullet.PassThrough;

        // The array length equals the shot count; with 1 shot only the 1 s lead-in entry exists.
        float[] durationArr = new float[ShootingShotCount];
        durationArr[0] = ShootingStartDuration;

        for (int i = 1; i < durationArr.Length; ++i)
        {
            durationArr[i] = ShootingShootRate;
        }

        ConstructPreviewButtonRepeat(ControlButtonType.Shooting, durationArr);
        FinishInitActing(ShootingPlayerTween(level), ShootingEnemyTween(level), ShootingBulletTween(level));
        // Clears the gun pose when the loop is killed, so later skill previews don't keep it.
        _actingSequence.OnKill(() =>
        {
            _player.Animator.SetBool(TriggerHelper.HasGun, false);
        });
    }

    /// <summary>
    /// With 3 shots: shoots at 1.0, 1.3 and 1.6 s, stands at 1.8 s, and idles until 2.8 s.
    /// </summary>
    private Sequence ShootingPlayerTween(int level)
    {
        // The gun skin always uses the config's gun data for this level.
        if (_playerSkinCmp != null)
        {
            _playerSkinCmp.ApplyGunSkin(_config.GetGunData(level));
        }

        ShootingPlayerStart();

        var sequence = DOTween.Sequence();
        sequence.AppendCallback(ShootingPlayerStart);
        sequence.AppendInterval(ShootingStartDuration);
        for (int i = 0; i < ShootingShotCount; ++i)
        {
            if (i > 0)
                sequence.AppendInterval(ShootingShootRate);

            sequence.AppendCallback(ShootingPlayerShoot);
        }

        sequence.AppendInterval(0.2f);
        sequence.AppendCallback(ShootingPlayerEnd);
        sequence.AppendInterval(ShootingEndDuration);

        return sequence;
    }

    private void ShootingPlayerStart()
    {
        _player.Transform.localPosition = new Vector3(-200, 0, 0);
        _player.Animator.SetBool(TriggerHelper.HasGun, true);
        _player.SetTrigger(TriggerHelper.Stand);
    }

    private void ShootingPlayerShoot()
    {
        _player.ForceSetTrigger(TriggerHelper.Shoot);
    }

    private void ShootingPlayerEnd()
    {
        _player.SetTrigger(TriggerHelper.Stand);
    }

    /// <summary>
    /// The first hit lands at 1.3 s, after a normal bullet's 0.3 s flight, and the second wolf
    /// reacts 0.1 s after the first. Hits repeat every 0.3 s per shot, then both wolves are knocked
    /// 250 units right.
    /// </summary>
    private Sequence ShootingEnemyTween(int level)
    {
        _wolf1.SetActive(true);
        _wolf2.SetActive(_shootingPiercing);

        ShootingEnemeyStart();

        var sequence = DOTween.Sequence();
        sequence.AppendCallback(ShootingEnemeyStart);
        sequence.AppendInterval(ShootingStartDuration + ShootingNormalDuration);

        for (int i = 0; i < ShootingShotCount; i++)
        {
            int hit = i;

            sequence.AppendCallback(() => ShootingEnemey1Hit(hit));
            sequence.AppendInterval(0.1f);
            sequence.AppendCallback(() => ShootingEnemey2Hit(hit));

            // Keeps one hit pair per shot-rate period; skipped after the last shot so the
            // knockback follows at once.
            if (i < ShootingShotCount - 1)
            {
                sequence.AppendInterval(ShootingShootRate - 0.1f);
            }
        }

        //Jump
        sequence.Append(_wolf1Transform.DOLocalJump(Vector3.right * 250, 150, 1, 0.5f));
        sequence.Join(_wolf1Transform.DORotate(new Vector3(0, 0, -90), 0.5f));

        if (_shootingPiercing)
        {
            sequence.Join(_wolf2Transform.DOLocalJump(Vector3.right * 250, 150, 1, 0.5f));
            sequence.Join(_wolf2Transform.DORotate(new Vector3(0, 0, -90), 0.5f));
        }

        return sequence;
    }

    private void ShootingEnemeyStart()
    {
        _wolf1Transform.localPosition = new Vector3(120, 0);
        _wolf1Transform.SetDirection(HDirection.Left);
        _wolf1.SetTrigger(TriggerHelper.Stand);

        if (_shootingPiercing)
        {
            _wolf2Transform.localPosition = new Vector3(200, 0);
            _wolf2Transform.SetDirection(HDirection.Left);
            _wolf2.SetTrigger(TriggerHelper.Stand);
        }
    }

    private void ShootingEnemey1Hit(int hit)
    {
        // The two wolves alternate stun animations in opposite phase, so one shows Stun1 while the
        // other shows Stun2.
        if (hit % 2 == 0)
        {
            _wolf1.SetTrigger(TriggerHelper.Stun1);
        }
        else
        {
            _wolf1.SetTrigger(TriggerHelper.Stun2);
        }

        _wolf1.PlayHitColorEffect();
    }

    private void ShootingEnemey2Hit(int hit)
    {
        if (hit % 2 == 0)
        {
            _wolf2.SetTrigger(TriggerHelper.Stun2);
        }
        else
        {
            _wolf2.SetTrigger(TriggerHelper.Stun1);
        }

        _wolf2.PlayHitColorEffect();
    }

    /// <summary>
    /// Starts after the 1 s lead-in. Each shot fires NumBulletPerShot bullets 0.1 s apart and is
    /// padded to 0.3 s in total: with 2 bullets per shot they fire at t and t+0.1, and the next
    /// shot starts at t+0.3. Heroes use their own gun data.
    /// </summary>
    private Sequence ShootingBulletTween(int level)
    {
        GunData data;
        if (!_playerType.IsHero())
        {
            data = _config.GetGunData(level);
        }
        else
        {
            var heroCfg = SingletonScriptableObject<ShopConfig>.Instance.CostumeConfig.GetHeroConfig(_playerType);
            data = heroCfg.GunData;
        }

        bool isPiercing = data.NormalBullet.PassThrough;
        var sequence = DOTween.Sequence();
        sequence.AppendInterval(ShootingStartDuration);
        for (int i = 0; i < ShootingShotCount; ++i)
        {
            // For Alex, on the last shot and only when a special bullet prefab is set, the special
            // bullet fires before that shot's normal bullets.
            if (_playerType == PlayerType.Alex && i == (ShootingShotCount - 1) &&
                data.SpecialBullet.BulletPrefab != null)
            {
                sequence.AppendCallback(() =>
                {
                    SoundManager.PlaySound(data.SpecialBullet.ShootSound);
                    ShootingSpawnSpecialBullet(data.SpecialBullet.BulletPreview, data.SpecialBullet.HitEffect);
                });
            }

            // Sums the 0.1 s gaps so the padding after the inner loop keeps each shot block at
            // ShootingShootRate.
            float interval = 0;

            for (int j = 0; j < data.NumBulletPerShot; ++j)
            {
                int bulletIndex = j;
                if (j > 0)
                {
                    interval += 0.1f;
                    sequence.AppendInterval(0.1f);
                }

                sequence.AppendCallback(() =>
                {
                    switch (_playerType)
                    {
                        case PlayerType.Dlex:
                            SoundManager.PlaySound(data.NormalBullet.ShootSound);
                            ShootingSpawnFireBullet(data.NormalBullet.BulletPreview, 60);
                            ShootingSpawnShootEffect(data.NormalBullet.ShootEffect, 60);
                            break;

                        case PlayerType.Clex:
                            SoundManager.PlaySound(data.SpecialBullet.ShootSound);
                            ShootingSpawnSpecialBullet(data.SpecialBullet.BulletPreview, data.SpecialBullet.HitEffect);
                            ShootingSpawnShootEffect(data.SpecialBullet.ShootEffect, 60);
                            break;

                        case PlayerType.Alex:
                            SoundManager.PlaySound(data.NormalBullet.ShootSound);
                            ShootingSpawnBullet(data.NormalBullet.BulletPreview, data.NormalBullet.HitEffect,
                                bulletIndex % 2 == 0 ? 70 : 50, isPiercing);
                            ShootingSpawnShootEffect(data.NormalBullet.ShootEffect, 60);
                            break;
                    }
                });
            }

            sequence.AppendInterval(ShootingShootRate - interval);
        }

        return sequence;
    }

    /// <summary>
    /// Starts at (-150, y). A piercing bullet runs to x=200 in 0.35 s, past the second wolf; a
    /// normal bullet stops at x=100 in 0.3 s. On completion the explosion spawns at the bullet's
    /// world position and the bullet is destroyed.
    /// </summary>
    private void ShootingSpawnBullet(GameObject prefab, GameObject explodeFX, float y, bool isPiercing)
    {
        var bulletTransform = prefab.CreateLocal(_bulletRoot).transform;
        bulletTransform.SetLocalPositionXY(-150, y);

        var tweenParam = new TweenParams()
            .SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                var obj = explodeFX.Create(_effectRoot, explodeFX.GetComponent<AutoDestroyBehaviour>() == null).transform;
                obj.position = bulletTransform.position;
                SetObjectInsideMask(obj.gameObject);
                Destroy(bulletTransform.gameObject);
            });

        if (isPiercing)
        {
            bulletTransform.DOLocalMoveX(200, ShootingPiercingDuration)
                .SetAs(tweenParam);
        }
        else
        {
            bulletTransform.DOLocalMoveX(100, ShootingNormalDuration)
                .SetAs(tweenParam);
        }
    }

    /// <summary>
    /// Arcs from (-150,70) to (150,70) with a 100-unit hop over 0.3 s. Each update turns the bullet
    /// to face its direction of travel, and on completion it explodes where it landed.
    /// </summary>
    private void ShootingSpawnSpecialBullet(GameObject prefab, GameObject explodeFX)
    {
        var bulletTransform = prefab.CreateLocal(_bulletRoot).transform;
        bulletTransform.SetLocalPositionXY(-150, 70);

        Vector3 lastPos = bulletTransform.position;

        var tweenParam = new TweenParams()
            .SetEase(Ease.Linear)
            .OnUpdate(() =>
            {
                var dir = bulletTransform.position - lastPos;
                dir.Normalize();

                // Direction in degrees about the z axis: a move of (3,3) gives 45°. With no
                // movement the direction stays zero and Atan2(0,0) gives 0°.
                float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
                bulletTransform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
                lastPos = bulletTransform.position;
            })
            .OnComplete(() =>
            {
                var obj = explodeFX.CreateLocal(_effectRoot).transform;
                obj.position = bulletTransform.position;
                SetObjectInsideMask(obj.gameObject);
                Destroy(bulletTransform.gameObject);
            });

        bulletTransform.DOLocalJump(new Vector3(150, 70), 100, 1, ShootingNormalDuration)
            .SetAs(tweenParam);
    }

    /// <summary>
    /// Eases out from x=-150 to x=200 over 0.6 s and is destroyed without an explosion.
    /// </summary>
    private void ShootingSpawnFireBullet(GameObject prefab, float y)
    {
        var bulletTransform = prefab.CreateLocal(_bulletRoot).transform;
        bulletTransform.SetLocalPositionXY(ShootingBulletStartPosX, y);

        var tweenParam = new TweenParams()
            .SetEase(Ease.OutSine)
            .OnComplete(() =>
            {
                Destroy(bulletTransform.gameObject);
            });

        bulletTransform.DOLocalMoveX(ShootingBulletEndPosX, ShootingFireDuration)
            .SetAs(tweenParam);
    }

    private void ShootingSpawnShootEffect(GameObject prefab, float y)
    {
        // Shot effects are optional; null means none.
        if (prefab == null) return;

        // Created at the player and then moved under _effectRoot, keeping its world position.
        var effect = prefab.CreateLocal(_player.Transform).transform;
        effect.SetParent(_effectRoot);
    }

    #endregion Shooting

    #region SpecialSkill

    /// <summary>
    /// Both wolves are used, and the Skill hint plays at 1.0 s. Killing the loop destroys a
    /// leftover laser and restores the player's animation speed, which the ultimate start may
    /// change for non-heroes.
    /// </summary>
    public void PreviewSpecialSkill(int level)
    {
        _wolf1.SetActive(true);
        _wolf2.SetActive(true);

        ConstructPreviewButtons(new ControlButtonType[] { ControlButtonType.Skill }, new float[] { SpecialSkillStartDuration });
        // The argument order matters: SpecialSkillPlayerTween sets SpecialSkillDuration, which
        // SpecialSkillEnemyTween reads, and C# evaluates arguments left to right.
        FinishInitActing(SpecialSkillPlayerTween(level), SpecialSkillEnemyTween());
        _actingSequence.OnKill(() =>
        {
            if (_skillObj != null)
                Destroy(_skillObj);
            _player.AnimSpeed = 1;
        });
    }

    /// <summary>
    /// Stands at the origin for 1 s, fires the ultimate, and spawns its effect after the per-type
    /// delay. It then waits for the skill duration plus 1.5 s before resetting.
    /// </summary>
    private Sequence SpecialSkillPlayerTween(int level)
    {
        SpecialSkillDuration = SpecialSkillDurations[(int)_playerType];
        SpecialSkillEffectDelayDuration = SpecialSkillEffectDelayDurations[(int)_playerType];

        SpecialSkillPlayerStart();

        var sequence = DOTween.Sequence();
        sequence.AppendCallback(SpecialSkillPlayerStart);
        sequence.AppendInterval(SpecialSkillStartDuration);
        sequence.AppendCallback(() => SpecialSkillPlayerUltimateStart(level));
        sequence.AppendInterval(SpecialSkillEffectDelayDuration);
        sequence.AppendCallback(() => SpecialSkillPlayerUltimateEffect(level));

        // Clex's laser turns on 0.4 of the duration after the effect and turns off 0.7 of the
        // duration later.
        if (_playerType == PlayerType.Clex)
        {
            sequence.AppendInterval(SpecialSkillDuration * ClexSpecialSkillStartFactor);
            sequence.AppendCallback(SpecialSkillClexStart);
            sequence.AppendInterval(SpecialSkillDuration * ClexSpecialSkillDurationFactor);
            sequence.AppendCallback(SpecialSkillClexEnd);
            sequence.AppendInterval(SpecialSkillDuration * (1 - ClexSpecialSkillStartFactor - ClexSpecialSkillDurationFactor));
        }
        else
        {
            sequence.AppendInterval(SpecialSkillDuration);
        }

        sequence.AppendInterval(SpecialSkillEndDuration);
        sequence.AppendCallback(SpecialSkillPlayerEnd);
        return sequence;
    }

    private void SpecialSkillPlayerStart()
    {
        _player.Transform.localPosition = Vector3.zero;
        _player.SetTrigger(TriggerHelper.Stand);
    }

    private void SpecialSkillPlayerUltimateStart(int level)
    {
        _player.SetTrigger(TriggerHelper.Skill);
        if (!_playerType.IsHero())
        {
            // Only non-heroes change animation speed here; the OnKill handler and
            // SpecialSkillPlayerEnd's Reset cover the restore.
            _player.AnimSpeed = _config.SkillGameSpeed;
        }
    }

    private void SpecialSkillPlayerUltimateEffect(int level)
    {
        // The sound id is offset by level - 1 from SpecialSkill1, so the per-level sound ids are
        // expected to be consecutive.
        SoundManager.PlaySound(SoundID.SpecialSkill1 + (level - 1));
        GameObject effect = null;
        switch (_playerType)
        {
            case PlayerType.Alex:
                effect = _config.SpecialSkillAttackEffects[level - 1];
                break;

            case PlayerType.Dlex:
                effect = SingletonScriptableObject<ShopConfig>.Instance.GetHeroConfig(PlayerType.Dlex).SkillAttackEffect;
                break;

            case PlayerType.Clex:
                var cLexEffect = ((ClexConfig)SingletonScriptableObject<ShopConfig>.Instance
                    .GetHeroConfig(PlayerType.Clex)).SkillData.LaserPreview;
                // The laser hangs from a shoulder bone found by child path, so it follows the arm.
                // It stays inactive until SpecialSkillClexStart.
                _skillObj = cLexEffect.CreateLocal(
                    _player.Transform.GetChild("All", "BodyAll", "Shoulder_R_1"));

                SetObjectInsideMask(_skillObj);
                _skillObj.SetActive(false);
                break;
        }

        if (effect != null)
        {
            var obj = effect.CreateLocal(_player.Transform).transform;
            obj.SetParent(_effectRoot);
            SetObjectInsideMask(obj.gameObject);
        }
    }

    private void SpecialSkillPlayerEnd()
    {
        _player.Reset();
        _player.SetTrigger(TriggerHelper.Stand);
        if (_skillObj != null)
        {
            Destroy(_skillObj);
        }
    }

    private void SpecialSkillClexStart()
    {
        if (_skillObj != null)
        {
            _skillObj.SetActive(true);
        }
    }

    private void SpecialSkillClexEnd()
    {
        if (_skillObj != null)
        {
            _skillObj.SetActive(false);
        }
    }

    /// <summary>
    /// For Clex, wolf2 is hit at 0.4 of the skill duration and wolf1 at 0.6; for the others both
    /// are hit at the full duration. Each wolf walks inward until its hit time. For example, with a
    /// 0.6 s duration both wolves reach ±150 and are hit at 1.6 s.
    /// </summary>
    private Sequence SpecialSkillEnemyTween()
    {
        if (_playerType == PlayerType.Clex)
        {
            SpecialSkillWolf1HitDelay = SpecialSkillDuration * 0.6f;
            SpecialSkillWolf2HitDelay = SpecialSkillDuration * 0.4f;
        }
        else
        {
            SpecialSkillWolf1HitDelay = SpecialSkillDuration;
            SpecialSkillWolf2HitDelay = SpecialSkillDuration;
        }

        SpecialSkillEnemyStart();

        var sequence = DOTween.Sequence();
        sequence.AppendCallback(SpecialSkillEnemyStart);

        // Wolf1 covers 150 units (-300 to -150) and wolf2 150 units (300 to 150) in 1 s plus their
        // hit delay, so they arrive exactly at their hit.
        sequence.Append(_wolf1Transform.DOLocalMoveX(-150, SpecialSkillStartDuration + SpecialSkillWolf1HitDelay).SetEase(Ease.Linear));
        sequence.Join(_wolf2Transform.DOLocalMoveX(150, SpecialSkillStartDuration + SpecialSkillWolf2HitDelay).SetEase(Ease.Linear));

        float wolf1Time = SpecialSkillStartDuration + SpecialSkillWolf1HitDelay;
        float wolf2Time = SpecialSkillStartDuration + SpecialSkillWolf2HitDelay;
        sequence.InsertCallback(wolf1Time, SpecialSkillEnemyHit1);
        sequence.InsertCallback(wolf2Time, SpecialSkillEnemyHit2);

        //Jump
        sequence.Insert(wolf1Time, _wolf1Transform.DOLocalJump(Vector3.left * 350, 180, 1, 0.8f).SetEase(Ease.Linear));
        sequence.Insert(wolf2Time, _wolf2Transform.DOLocalJump(Vector3.right * 350, 180, 1, 0.8f).SetEase(Ease.Linear));

        //Rotate
        sequence.Insert(wolf1Time, _wolf1Transform.DORotate(new Vector3(0, 0, 90), 0.5f).SetEase(Ease.Linear));
        sequence.Insert(wolf2Time, _wolf2Transform.DORotate(new Vector3(0, 0, -90), 0.5f).SetEase(Ease.Linear));

        return sequence;
    }

    private void SpecialSkillEnemyStart()
    {
        _wolf1Transform.localPosition = new Vector3(-300, 0);
        _wolf1Transform.SetDirection(HDirection.Right);

        _wolf2Transform.localPosition = new Vector3(300, 0);
        _wolf2Transform.SetDirection(HDirection.Left);

        _wolf1.Reset();
        _wolf2.Reset();

        _wolf1.SetTrigger(TriggerHelper.WalkAttack);
        _wolf2.SetTrigger(TriggerHelper.WalkAttack);
    }

    private void SpecialSkillEnemyHit1()
    {
        _wolf1.PlayHitColorEffect();
        if (_playerType == PlayerType.Dlex)
        {
            var heroConfig = (DlexConfig)SingletonScriptableObject<ShopConfig>.Instance
                .CostumeConfig.GetHeroConfig(PlayerType.Dlex);
            // Only Dlex drops a stone effect on each hit, at x=±150 facing away from the player.
            CreateDlexStoneEffect(heroConfig.SkillData.StoneEffect, Vector3.left * 150, HDirection.Left);
        }

        _wolf1.SetTrigger(TriggerHelper.Stun1);
    }

    private void SpecialSkillEnemyHit2()
    {
        _wolf2.PlayHitColorEffect();
        if (_playerType == PlayerType.Dlex)
        {
            var heroConfig = (DlexConfig)SingletonScriptableObject<ShopConfig>.Instance
                .CostumeConfig.GetHeroConfig(PlayerType.Dlex);
            CreateDlexStoneEffect(heroConfig.SkillData.StoneEffect, Vector3.right * 150, HDirection.Right);
        }

        _wolf2.SetTrigger(TriggerHelper.Stun2);
    }

    /// <summary>
    /// Reparents to _effectRoot and then resets localPosition, because SetParent keeps the world
    /// position by default.
    /// </summary>
    private void CreateDlexStoneEffect(GameObject prefab, Vector3 position, HDirection direction)
    {
        var obj = prefab.CreateWithLocal(position, direction);
        obj.transform.SetParent(_effectRoot);
        obj.transform.localPosition = position;
        EffectManager.ProsessMaskEffectParticleSystem(obj);
        EffectManager.ProsessMaskEffectSpriteRenderer(obj);
    }

    #endregion SpecialSkill

    #region Unitiy Event Function

    /// <summary>
    /// Binds the enemy actors to their serialized transforms. The player actor is built later, when
    /// Start calls OnSwitchCharacter. The pools and the scale tween are created here, before any
    /// event can request a preview.
    /// </summary>
    private void Awake()
    {
        _wolf1.Construct(_wolf1Transform, Vector3.one);
        _wolf2.Construct(_wolf2Transform, Vector3.one);
        _bird.Construct(_birdTransform, Vector3.one);
        _monkey.Construct(_monkeyTransform, Vector3.one);

        InitPreviewNavigation();
        InitPreviewButtons();
        InitTween();

        // Tab and character events change what the panel shows; the character type starts from
        // saved preferences.
        SimpleSingleton<ShopManager>.Instance.OnSwitchTab += OnSwitchTab;
        ShopManager.SelectCharacter.OnSwitchCharacter += OnSwitchCharacter;
        _playerType = GamePrefs.PlayerType;
    }

    private void Start()
    {
        // Focus changes are subscribed here, and the saved character is built once so _player
        // exists before any preview.
        SimpleSingleton<ShopManager>.Instance.OnFocusItem += OnFocusItem;
        OnSwitchCharacter((int)GamePrefs.PlayerType);
    }

    /// <summary>
    /// The tween scales this object from 1 to 1.8 over 0.2 s. It is not auto-killed, so it can be
    /// replayed both ways. PreviewSkill plays it backwards, and ResetPreview plays it forward;
    /// reaching the end runs OnPreviewReset.
    /// </summary>
    private void InitTween()
    {
        transform.SetScaleXY(1);
        _scaleTween = transform.DOScale(PreviewScale, 0.2f)
            .SetEase(Ease.Linear)
            .SetAutoKill(false)
            .Pause()
            .OnComplete(OnPreviewReset);
    }

    /// <summary>
    /// The Misc tab hides the whole panel. Any tab other than Skill hides the character and jumps
    /// the scale tween straight to its end.
    /// </summary>
    private void OnSwitchTab(ShopManager.Tab tab)
    {
        EnablePreviewPanel(tab != ShopManager.Tab.Misc);
        if (tab != ShopManager.Tab.Skill)
        {
            EnablePreviewCharacter(false);
            _scaleTween.Complete();
        }
    }

    /// <summary>
    /// Hides the character and disables this component, then unlocks character selection, which
    /// PreviewSkill locked.
    /// </summary>
    private void OnPreviewReset()
    {
        EnablePreviewCharacter(false);
        ShopManager.SelectCharacter.SetEnabled(true);
    }

    /// <summary>
    /// Creates the chosen character under this object at scale 100 in the Character sorting layer.
    /// Heroes use their configured shadow scale. The skin component is cached and the saved costume
    /// reapplied.
    /// </summary>
    private void OnSwitchCharacter(int characterIndex)
    {
        _playerType = (PlayerType)characterIndex;
        var obj = SingletonScriptableObject<PrefabFactory>.Instance.PreviewCharacters(_playerType)
            .Create(transform).transform;

        obj.SetScaleXY(100);
        obj.GetComponent<SortingGroup>().sortingLayerName = "Character";
        obj.GetComponent<SortingGroup>().sortingOrder = 2;

        if (_playerType.IsHero())
        {
            var config = SingletonScriptableObject<ShopConfig>.Instance.GetHeroConfig(_playerType);
            _player.Construct(obj, config.ShadowScale);
        }
        else
        {
            _player.Construct(obj, Vector3.one);
        }

        _playerSkinCmp = obj.GetComponent<PlayerSkinComponent>();
        ResetCostume();
    }

    /// <summary>
    /// Losing item focus ends the preview.
    /// </summary>
    private void OnFocusItem(bool isFocus)
    {
        if (!isFocus)
        {
            ResetPreview();
        }
    }

    /// <summary>
    /// Applies the EffectManager mask processing to the object's particle systems and sprite
    /// renderers.
    /// </summary>
    private void SetObjectInsideMask(GameObject obj)
    {
        EffectManager.ProsessMaskEffectParticleSystem(obj);
        EffectManager.ProsessMaskEffectSpriteRenderer(obj);
    }

    /// <summary>
    /// Kills the previous loop without completing, then runs the current button sequence and every
    /// actor tween in parallel inside a new sequence.
    /// </summary>
    private void FinishInitActing(params Sequence[] actTween)
    {
        _actingSequence.SafeKill(false);
        _actingSequence = DOTween.Sequence();
        _actingSequence.Join(_buttonSequence);
        for (int i = 0; i < actTween.Length; ++i)
        {
            _actingSequence.Join(actTween[i]);
        }

        // -1 loops forever. Each loop lasts as long as the longest joined tween, so shorter ones
        // wait for it before everything restarts.
        _actingSequence.SetLoops(-1);
    }

    private void Update()
    {
        // Open popups hide the character without disabling this component, so Update keeps running
        // and can show it again once they close.
        EnablePreviewCharacter(PopupBehaviour.PopupCount <= 0, false);
        // Each actor is updated every frame.
        _player.Update();
        _wolf1.Update();
        _wolf2.Update();
        _bird.Update();
        _monkey.Update();
    }

    private void OnDestroy()
    {
        OnDestroyPreviewButtons();
        _actingSequence.SafeKill(false);
        _scaleTween.SafeKill(false);
    }

    #endregion Unitiy Event Function

    #region Miscellaneous

    /// <summary>
    /// Stops the loop, returns the player to standing at the origin, hides hints and level
    /// navigation, and starts scaling up. Its completion then hides the character through
    /// OnPreviewReset.
    /// </summary>
    private void ResetPreview()
    {
        _actingSequence.SafeKill(false);
        _player.Transform.localPosition = Vector3.zero;
        _player.SetTrigger(TriggerHelper.Stand);
        _actionButtonRoot.SetActiveChildren(false);
        _navigateRoot.SetActive(false);

        _scaleTween.PlayForward();
        ResetCostume();
        ClearBulletAndEffect();

        _bird.SetActive(false);
        _wolf1.SetActive(false);
        _wolf2.SetActive(false);
        _monkey.SetActive(false);
    }

    private void ResetCostume()
    {
        PreviewCostume(-1, -1);
    }

    /// <summary>
    /// Walks the children of both roots from last to first and destroys them.
    /// </summary>
    private void ClearBulletAndEffect()
    {
        for (int i = _effectRoot.childCount - 1; i >= 0; --i)
        {
            UnityEngine.Object.Destroy(_effectRoot.GetChild(i).gameObject);
        }

        for (int i = _bulletRoot.childCount - 1; i >= 0; --i)
        {
            // Kills tweens whose target is this bullet transform, without completing them, so
            // their OnComplete does not spawn an explosion for a bullet being removed.
            DG.Tweening.DOTween.Kill(_bulletRoot.GetChild(i), false);
            UnityEngine.Object.Destroy(_bulletRoot.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Shows or hides by moving this object to y=-230 or far off at y=10000, rather than
    /// deactivating it. The hint buttons are toggled with it, and the component itself only when
    /// deactiveScript is true.
    /// </summary>
    private void EnablePreviewCharacter(bool enabled, bool deactiveScript = true)
    {
        if (deactiveScript)
            this.enabled = enabled;

        transform.SetLocalPositionY(enabled ? -230 : 10000);
        _actionButtonRoot.gameObject.SetActive(enabled);
    }

    private void EnablePreviewPanel(bool enabled)
    {
        // A zero scale on the parent hides the whole preview panel.
        transform.parent.SetScaleXY(enabled ? 1 : 0);
    }

    /// <summary>
    /// Entry point for showing a skill. It locks character selection, scales down to 1, hides all
    /// side actors and clears leftover bullets and effects. It then dispatches to the skill's
    /// Preview* method, which reactivates the actors it needs.
    /// </summary>
    public void PreviewSkill(SkillType skill, int level)
    {
        // Levels of 0 or below become 1, since several previews index arrays by level - 1.
        if (level <= 0) level = 1;
        if (!_playerType.IsHero())
        {
            _currentLevel = level;
        }
        else
        {
            // Heroes always preview the skill at its max level.
            _currentLevel = skill.GetMaxLevel();
        }
        EnablePreviewCharacter(true);
        ShopManager.SelectCharacter.SetEnabled(false);

        _currentSkill = skill;
        UpdatePreviewLevel();

        _scaleTween.PlayBackwards();

        _wolf1.SetActive(false);
        _wolf2.SetActive(false);
        _monkey.SetActive(false);
        _bird.SetActive(false);
        ClearBulletAndEffect();

        switch (skill)
        {
            case SkillType.GroundAttack:
                PreviewGroundAttack(_currentLevel);
                break;

            case SkillType.AirAttack:
                PreviewAirAttack(_currentLevel);
                break;

            case SkillType.DoubleJump:
                PreviewDoubleJump(_currentLevel);
                break;

            case SkillType.HoldThrow:
                PreviewHoldThrow(_currentLevel);
                break;

            case SkillType.Shooting:
                PreviewShooting(_currentLevel);
                break;

            case SkillType.SpecialSkill:
                PreviewSpecialSkill(_currentLevel);
                break;

            case SkillType.RunAttack:
                PreviewRunAttack(_currentLevel);
                break;

            case SkillType.HoldAction:
                PreviewHoldAction();
                break;
        }
    }

    /// <summary>
    /// Negative indices fall back to the hat and shirt saved in preferences, which ResetCostume
    /// relies on by passing -1.
    /// </summary>
    public void PreviewCostume(int hatIndex = -1, int shirtIndex = -1)
    {
        ShopManager.SelectCharacter.PreviewAlexCostume(hatIndex, shirtIndex);

        if (_playerSkinCmp != null)
        {
            _playerSkinCmp.ApplyHatSkin(hatIndex < 0 ? GamePrefs.PlayerHatIndex : hatIndex);
            _playerSkinCmp.ApplyShirtSkin(shirtIndex < 0 ? GamePrefs.PlayerShirtIndex : shirtIndex);
        }
    }

    #endregion Miscellaneous
}
