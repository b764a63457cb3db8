/*
 * Holds the Gorilla boss's tuning data as a Unity asset. Private serialized fields are edited in
 * the inspector under Header groups and exposed through read-only properties. GorillaPhaseAction
 * entries pair a delay with an action. The only logic is DrawGizmos, which outlines both melee
 * ranges around a given transform.
 */
using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Serializable so Unity can show and save arrays of it inline in the inspector, as the
/// Phase1Action list does; each entry pairs a delay value with a GorillaAction.
/// </summary>
[Serializable]
public class GorillaPhaseAction
{
    public float delay;
    public GorillaAction action;
}

/// <summary>
/// As a ScriptableObject it is a shared asset, so every object referencing the same asset reads the
/// same values, and a field changed at runtime changes for all of them.
/// </summary>
public class GorillaConfig : ScriptableObject
{
	[SerializeField]
	[Header("General")]
	private int _totalHp = 10;

	[SerializeField]
	private float _arenaWidth = 15f;

	[SerializeField]
	private int _bodyDamage;

	[SerializeField]
	private int _bodyFoce;

	[SerializeField]
	private GameObject _pushOutBullet;

	/// <summary>
	/// The 0 to 20 bounds for this range come from the MinMaxRange attribute; the value is exposed
	/// as StandRange.
	/// </summary>
	[MinMaxRange(0f, 20f)]
	[SerializeField]
	[Header("Stand")]
	private RangedFloat _standRange;

	[SerializeField]
	private float _standTime = 2f;

	/// <summary>
	/// Range limits inspector input to 0 to 1; the default is 0.
	/// </summary>
	[Range(0f, 1f)]
	[SerializeField]
	private float _jokeChance;

	[Header("Walk")]
	[SerializeField]
	private float _walkSpeed = 2f;

	[Header("Melee Attack")]
	[SerializeField]
	[InspectorName("Rate")]
	private float _meleeRate = 8f;

	[SerializeField]
	private AttackRange _meleeRange;

	[SerializeField]
	private AttackRange _meleeUpRange;

	[SerializeField]
	[InspectorName("Hold Time")]
	private float _meleeHoldTime;

	[SerializeField]
	[InspectorName("Delay time")]
	private float _meleeDelayTime;

	[InspectorName("Bullet Time")]
	[SerializeField]
	private float _meleeBulletTime;

	[InspectorName("Bullet Time Up")]
	[SerializeField]
	private float _meleeUpBulletTime;

	[InspectorName("Bullet")]
	[SerializeField]
	private GameObject _meleeBullet;

	[InspectorName("Bullet Up")]
	[SerializeField]
	private GameObject _meleeUpBullet;

	[Header("Ranged Attack")]
	[SerializeField]
	private GameObject _boomerangPrefab;

	[SerializeField]
	private int _rangedDamage;

	[SerializeField]
	private int _rangedForce;

	[SerializeField]
	private float _downSlideDistance = 2f;

	[InspectorName("Delay Time")]
	[SerializeField]
	private float _rangedDelayTime;

	[SerializeField]
	private float _rangedBulletTime = 0.18f;

	[InspectorName("Boomerang Offset")]
	[SerializeField]
	private Vector3 _boomerangOffset;

	/// <summary>
	/// Unlike the other fields this one is public, so it can be written directly as well as read
	/// through BoomerangCatchMoment; Range keeps inspector edits between 0 and 1.
	/// </summary>
	[Range(0f, 1f)]
	[SerializeField]
	public float _boomerangCatchMoment = 0.9f;

	[InspectorName("Distance")]
	[SerializeField]
	private float _boomerangDistance;

	[SerializeField]
	private float _boomerangDurationIn = 1f;

	[SerializeField]
	private float _boomerangDurationOut = 1f;

	/// <summary>
	/// DOTween easing types for the two boomerang tweens, paired with BoomerangDurationIn and
	/// BoomerangDurationOut; both default to linear.
	/// </summary>
	[SerializeField]
	private Ease _boomerangEaseIn = Ease.Linear;

	[SerializeField]
	private Ease _boomerangEaseOut = Ease.Linear;

	[Header("Boomerang Ghost Effect")]
	[SerializeField]
	private float _ghostRate = 0.15f;

	[SerializeField]
	private float _ghostDuration = 0.8f;

	[Range(0f, 1f)]
	[SerializeField]
	private float _startAlpha = 0.576f;

	[SerializeField]
	private int _numGhostSprite = 10;

	[SerializeField]
	private Sprite _ghostSprite;

	/// <summary>
	/// Exposed as Phase1Action; entries keep the order they have in the inspector.
	/// </summary>
	[Header("Phase Action")]
	[SerializeField]
	private GorillaPhaseAction[] _phase1Action;

	[SerializeField]
	[Header("Stoned")]
	private GameObject _stonePrefab;

	[SerializeField]
	private float _stoneFallSpeed;

	[SerializeField]
	private float _stunTime;

	[SerializeField]
	[Header("Die")]
	private float _dieDuration = 3f;

	[SerializeField]
	[Header("Call Stone")]
	private float _callStoneDelay = 1f;

	[SerializeField]
	private float _callStoneDuration = 4f;

	[SerializeField]
	private float _pushOutRate = 0.7f;

	/// <summary>
	/// Field initializers such as (0.5, 2, 0) only seed newly created assets; an existing asset
	/// keeps its saved serialized value.
	/// </summary>
	[SerializeField]
	private Vector3 _stoneHitPos = new Vector3(0.5f, 2f, 0f);

	[SerializeField]
	private float _jumpHeight = 8f;

	[SerializeField]
	private float _jumpDuration = 2f;

	[SerializeField]
	private float _preJumpDuration = 0.5f;

	[SerializeField]
	private float _startLandingDelay = 1f;

	[SerializeField]
	private float _landingDuration = 0.5f;

	/// <summary>
	/// AnimationCurve is a reference type, so JumpCurveX and JumpCurveY hand out the asset's own
	/// curve instances, and editing their keys changes the asset.
	/// </summary>
	[SerializeField]
	[Header("Jump")]
	private AnimationCurve _jumpCurveX;

	[SerializeField]
	private AnimationCurve _jumpCurveY;

	public int TotalHp => _totalHp;

	public float ArenaWidth => _arenaWidth;

	public int BodyDamage => _bodyDamage;

	/// <summary>
	/// BodyForce is backed by _bodyFoce; renaming that field without FormerlySerializedAs would
	/// drop the value stored in existing assets.
	/// </summary>
	public int BodyForce => _bodyFoce;

	public GameObject PushOutBullet => _pushOutBullet;

	public RangedFloat StandRange => _standRange;

	public float StandTime => _standTime;

	public float WalkSpeed => _walkSpeed;

	public float MeleeRate => _meleeRate;

	public AttackRange MeleeRange => _meleeRange;

	public AttackRange MeleeUpRange => _meleeUpRange;

	public float MeleeHoldTime => _meleeHoldTime;

	public float MeleeBulletTime => _meleeBulletTime;

	public float MeleeUpBulletTime => _meleeUpBulletTime;

	public GameObject MeleeBullet => _meleeBullet;

	public GameObject MeleeUpBullet => _meleeUpBullet;

	/// <summary>
	/// Returns _rangedDelayTime, so the ranged ready time and the ranged delay are the same value.
	/// </summary>
	public float RangedReadyTime => _rangedDelayTime;

	public Vector3 BoomerangOffset => _boomerangOffset;

	public float BoomerangCatchMoment => _boomerangCatchMoment;

	public float MeleeDelayTime => _meleeDelayTime;

	public float RangedBulletTime => _rangedBulletTime;

	public float JokeChance => _jokeChance;

	public float DieDuration => _dieDuration;

	public GameObject BoomerangPrefab => _boomerangPrefab;

	public float BoomerangDistance => _boomerangDistance;

	public int RangedDamage => _rangedDamage;

	public int RangedForce => _rangedForce;

	public float DownSlideDistance => _downSlideDistance;

	public Ease BoomerangEaseIn => _boomerangEaseIn;

	public Ease BoomerangEaseOut => _boomerangEaseOut;

	public float BoomerangDurationIn => _boomerangDurationIn;

	public float BoomerangDurationOut => _boomerangDurationOut;

	public float GhostRate => _ghostRate;

	public float GhostDuration => _ghostDuration;

	public float StartAlpha => _startAlpha;

	public int NumGhostSprite => _numGhostSprite;

	public Sprite GhostSprite => _ghostSprite;

	public GorillaPhaseAction[] Phase1Action => _phase1Action;

	public float StunTime => _stunTime;

	public float StoneFallSpeed => _stoneFallSpeed;

	public GameObject StonePrefab => _stonePrefab;

	public Vector3 StoneHitPos => _stoneHitPos;

	public float JumpHeight => _jumpHeight;

	public float JumpDuration => _jumpDuration;

	public float PreJumpDuration => _preJumpDuration;

	public float StartLandingDelay => _startLandingDelay;

	public float LandingDuration => _landingDuration;

	public AnimationCurve JumpCurveX => _jumpCurveX;

	public AnimationCurve JumpCurveY => _jumpCurveY;

	public float CallStoneDelay => _callStoneDelay;

	public float CallStoneDuration => _callStoneDuration;

	public float PushOutRate => _pushOutRate;

	/// <summary>
	/// Draws MeleeRange and MeleeUpRange relative to the given transform in the same MyColor.Detect
	/// color, so both melee zones can be checked together while tuning; it changes no state.
	/// </summary>
	public void DrawGizmos(Transform transform)
	{
		GizmosHelper.DrawAttackRange(transform, MeleeRange, MyColor.Detect);
		GizmosHelper.DrawAttackRange(transform, MeleeUpRange, MyColor.Detect);
	}
}
