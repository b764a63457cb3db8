/*
 * Holds the player's tunable settings as one serialized asset and turns them into the data that
 * player actions read. Plain getters expose movement, attack, fall, slip, stun and hole-jump
 * values, while builders such as GroundAttackHits, AirAttackHits, RunAttackDataAdapter and
 * ThrowData combine them with the upgrade levels in GamePrefs, the damage in PCInfo and the
 * per-hit values from PlayerBulletConfig. Per-level effect prefabs are not serialized here;
 * OnPlayerLevelChanged copies them from PlayerLevelConfig. UpdateConfig or a level change event
 * must run before any builder that reads those effect properties, because they stay null until
 * then.
 */
using UnityEngine;
using Cydavia.Entity.PC;

public class PlayerConfig : SingletonScriptableObject<PlayerConfig>
{
    /// <summary>
    /// Source of ground attack timings, gun data, hit data, special-skill mana and throw slide
    /// distances; several getters below only forward to it.
    /// </summary>
    [SerializeField]
    AttackDataConfig _attackConfig;
    [SerializeField]
    PlayerSkinConfig _skinConfig;

    /// <summary>
    /// Field initializers are only the defaults for a newly created asset; the values saved in the
    /// asset are what the game reads.
    /// </summary>
    [SerializeField]
    [Header("Movement")]
	float _walkSpeed = 5;
    [SerializeField]
	float _jumpSpeed = 10;
    /// <summary>
    /// Default is derived from Configs.TileHeight, just over three tiles high; the double jump top
    /// below defaults to just under one tile.
    /// </summary>
    [SerializeField]
	float _jumpHeight = 3 * Configs.TileHeight + 0.1f;
    [SerializeField]
	float _doubleJumpTop = Configs.TileHeight - 0.1f;
    [SerializeField]
	float _jumpMinTime = 0.1f;
    [SerializeField]
	float _stickPlatformMaxTime = 0.1f;

    [SerializeField]
    [Header("Run Attack")]
	RunData _runData;
    /// <summary>
    /// One entry per run attack level from 2 to Configs.RunAttackMaxLevel, hence the length of max
    /// minus one; level L is stored at index L - 2, so with a max of 4, levels 2, 3 and 4 use
    /// indices 0, 1 and 2. Level 1 has no entry.
    /// </summary>
    [SerializeField]
    RunAttackData[] _runAttackDatas = new RunAttackData[Configs.RunAttackMaxLevel - 1];

    [SerializeField]
    [Header("Air Attack")]
    [Tooltip("Top-Down |\\")]
	MoveData _airAttackMove = new MoveData(40, 10, 0.3f);
	[SerializeField]
	[InspectorName("Min Height")]
	float _airAttackMinHeight = 0.9f;
	[SerializeField]
	[InspectorName("Min Time")]
	float _airAttackMinTime = 0.25f;

	[SerializeField]
	[Header("Air Backward")]
	[Tooltip("Bottom-Up \\|")]
	MoveData _airBackwardMove = new MoveData(15, 10, -0.8f);
	[SerializeField]
	[InspectorName("Time")]
	float _airBackwardTime = 0.25f;

    [SerializeField]
    [Header("Double Jump")]
    [InspectorName("Bullet Time")]
	float _doubleJumpBulletTime = 0.1f;
	[SerializeField]
	[InspectorName("Attack Time")]
	float _doubleJumpAttackTime = 0.5f;

    [SerializeField]
    [Header("Hold Throw")]
    [InspectorName("Grab")]
	GrabData _grabData;
	[SerializeField]
	[InspectorName("Throw")]
	ThrowData _throwData;

    [SerializeField]
    [Header("Skill")]
    [InspectorName("Bullet Time")]
	float _skillBulletTime = 0.5f;
	[SerializeField]
	[InspectorName("Time")]
	float _skillTime = 1;
	[SerializeField]
	[InspectorName("Game Speed")]
	float _skillGameSpeed = 0.5f;
    [SerializeField]
    AttackRange _attackSkillRange;

    [SerializeField]
    [Header("Stun")]
    [InspectorName("Distance")]
	float _stunDistance = 1;
	[SerializeField]
	[InspectorName("Speed")]
	float _stunSpeed = 5;
	[SerializeField]
	[InspectorName("Duration")]
	float _stunDuration = 0.2f;

    [SerializeField]
    [Header("Fall")]
    [InspectorName("Distance")]
	float _fallDistance = 1.5f;
	[SerializeField]
	[InspectorName("Height")]
	float _fallHeight = 1;
	[SerializeField]
	[InspectorName("Speed X")]
	float _fallSpeedX = 3;

    [SerializeField]
    [Header("Down")]
    [InspectorName("Slide Distance")]
    float _downSlideDistance = 1;
    [SerializeField]
    [InspectorName("Distance")]
    float _downDistance = 4;
    [SerializeField]
    [InspectorName("Height")]
    float _downHeight = 1;
    [SerializeField]
    [InspectorName("Speed X")]
    float _downSpeedX = 4;
    [SerializeField]
    [InspectorName("Time")]
    float _downTime = 1f;

    [SerializeField]
    [Header("Stand Up")]
    [InspectorName("Time")]
    float _standUpTime = 1;
    [SerializeField]
    [InspectorName("Ready Time")]
    float _standUpReadyTime = 0.5f;

    [SerializeField]
    [Header("Slip")]
    [InspectorName("Angle")]
    float _slipAngle = 10;
    [SerializeField]
    [InspectorName("Speed")]
    float _slipSpeed = 5;
    [SerializeField]
    [InspectorName("Acc")]
    float _slipAcc = 0.1f;

	[SerializeField]
	[Header("Hole")]
	[InspectorName("Jump Width")]
	float _holeJumpWidth = 5;
	[InspectorName("Jump Height")]
	[SerializeField]
	float _holeJumpHeight = 5;
	[InspectorName("Jump Speed X")]
	[SerializeField]
	float _holeJumpSpeedX = 5;

    /// <summary>
    /// Indexed by hit position in GroundAttackHits, together with GroundAttackEffects and the
    /// ground sounds, so it needs an entry for every ground bullet the current level defines.
    /// </summary>
    [Header("Bullet Prefabs")]
    [SerializeField]
    [Element("Hit")]
	GameObject[] _groundBulletPrefabs = new GameObject[5];
    [InspectorName("Air Detect")]
    [SerializeField]
    GameObject _playerAirBulletPrefab;
    /// <summary>
    /// GetAirAttackBulletPrefab returns this for hit 1 and the next field for hit 2.
    /// </summary>
    [InspectorName("Air Attack 1")]
    [SerializeField]
    GameObject _airBulletPrefab;
    [InspectorName("Air Attack 2")]
    [SerializeField]
    GameObject _airBulletPrefab2;
    [InspectorName("Double Jump")]
    [SerializeField]
    GameObject _doubleJumpBulletPrefab;
    [InspectorName("Skill")]
	[SerializeField]
	GameObject _skillBulletPrefab;
    [SerializeField]
    [InspectorName("Skill Small")]
    GameObject _skillBulletPrefabSmall;
    [InspectorName("Revive")]
	[SerializeField]
	GameObject _reviveBullet;

    [SerializeField]
    [Header("Effect Prefabs")]
    [InspectorName("Attack Hit")]
	GameObject _attackDamagePrefab;
	[InspectorName("Special Skill Fire Bullet")]
	[SerializeField]
	GameObject _fireBulletEffectPrefab;
	[InspectorName("Revive")]
	[SerializeField]
	GameObject _reviveEffectPrefab;

    [SerializeField]
    [InspectorName("Double Jump Attack")]
    AudioClip _doubleJumpAttackSound;

    /// <summary>
    /// Both sound arrays are read by hit position, so each needs as many entries as the bullet list
    /// for its attack at the current level.
    /// </summary>
    [SerializeField]
    [Header("Sounds")]
    AudioClip[] _groundAttackSounds = new AudioClip[5];
    [SerializeField]
    AudioClip[] _airAttackSounds = new AudioClip[2];

    [SerializeField]
    [Header("Others")]
	float _actionButtonCacheTime = 0.5f;
    [SerializeField]
    float _reviveImmortalTime = 1;
    [SerializeField]
    float _walkToRunMaxTime = 0.3f;

	/// <summary>
	/// Not serialized; caches the effect config last applied by OnPlayerLevelChanged so that an
	/// unchanged config is not copied again. It starts null.
	/// </summary>
	PlayerEffectConfig _effectConfig;

    #region Movement

    public PlayerSkinConfig SkinConfig {
        get { return _skinConfig; }
    }

    public float WalkSpeed { get { return _walkSpeed; } }

    public float JumpSpeed { get { return _jumpSpeed; } }

    public float FallSpeed { get { return _jumpSpeed; } }

    public float JumpHeight { get { return _jumpHeight; } }

    public float DoubleJumpTop { get { return _doubleJumpTop; } }

    public float JumpMinTime { get { return _jumpMinTime; } }

	public float StickPlatformMaxTime { get { return _stickPlatformMaxTime; } }

    #endregion

    #region Run Attack

    public RunData RunData { get { return _runData; } }

    /// <summary>
    /// Builds the run attack for the level stored in GamePrefs, or returns null when that level is
    /// 1 or above the maximum. RunAttackData can be null, so it is a reference type, and SetDamage
    /// changes the stored array element itself, which GetRunAttackData also returns. The run effect
    /// uses index L - 2 like the data, but the air damage effect uses L - 1: at level 3 that is
    /// index 1 of RunAttackEffects and index 2 of AirAttackDamageEffects.
    /// </summary>
    public RunAttackDataAdapter RunAttackDataAdapter {
        get {
            int level = GamePrefs.RunAttackLevel;
            if (level <= 1 || level > Configs.RunAttackMaxLevel)
                return null;

            int index = level - 2;
            var data = _runAttackDatas[index];
            data.SetDamage(PCInfo.Damage);
			return new RunAttackDataAdapter(data, RunAttackEffects[index], AirAttackDamageEffects[level - 1].Last);
        }
    }

    /// <summary>
    /// Same level-to-index rule as RunAttackDataAdapter, without setting damage; returns null for
    /// level 1 or any level above the maximum.
    /// </summary>
    public RunAttackData GetRunAttackData(int level)
    {
        if (level <= 1 || level > Configs.RunAttackMaxLevel)
            return null;

        return _runAttackDatas[level - 2];
    }

    #endregion

    #region Attack

    public GunData GetGunData(int level)
    {
        return _attackConfig.GetGunData(level);
    }

    public AttackData[] GetGroundAttackDatas(int level){
        return _attackConfig.GetAttackDatas (level);
    }

	/// <summary>
	/// Attack1 to Attack5 forward to Hit1 to Hit5 of the attack config and take no level argument.
	/// </summary>
	public AttackData Attack1 {
		get { return _attackConfig.Hit1 ();}
	}

	public AttackData Attack2 {
		get { return _attackConfig.Hit2 (); }
	}

	public AttackData Attack3 {
		get { return _attackConfig.Hit3 (); }
	}

	public AttackData Attack4 {
		get { return _attackConfig.Hit4 (); }
	}

	public AttackData Attack5 {
		get { return _attackConfig.Hit5 (); }
	}

	/// <summary>
	/// Builds a new array on every read, one hit per bullet that the current ground attack level
	/// defines in PlayerBulletConfig. Bullet i is paired with attack timing i, prefab i, effect i
	/// and sound i, so all of those sources must be at least as long as the bullet list.
	/// </summary>
	public GroundAttackHit[] GroundAttackHits {
		get {
			var bulletConfig = PlayerBulletConfig.Instance;
			int attackDamage = PCInfo.Damage;
            int level = GamePrefs.GroundAttackLevel;
            var bulletDatas = bulletConfig.GetGroundAttackData(level);
            var attackDatas = GetGroundAttackDatas(level);
			var effects = GroundAttackEffects;
			var bulletPrefabs = GroundBullets;
			var sounds = GroundAttackSounds;

            int count = bulletDatas.Length;
            var hits = new GroundAttackHit[count];
            for (int i = 0; i < count; i++)
            {
                var bulletData = bulletDatas[i];
                var attackData = attackDatas[i];
                // Damage is scaled from the player's base damage in PCInfo by the bullet data;
                // force is taken from the bullet data unchanged.
                int damage = bulletData.GetDamage(attackDamage);
                int force = bulletData.Force;
                // Only the last hit goes through the critical calculation: with five bullets,
                // indices 0 to 3 keep their scaled damage and index 4 is passed to
                // CriticalInfo.GetFinal.
                if (i == count - 1)
                    damage = PCInfo.CriticalInfo.GetFinal(damage);

                hits[i] = new GroundAttackHit(attackData.BulletTime, attackData.ReadyTime, attackData.AttackTime, bulletPrefabs[i],
					damage, force, effects[i], sounds[i]);
            }
			return hits;
		}
	}

	#endregion

	#region Air Attack

	public MoveData AirAttackMove { get { return _airAttackMove; } }

	public float AirAttackMinHeight { get { return _airAttackMinHeight; } }

	public float AirAttackMinTime { get { return _airAttackMinTime; } }

	public MoveData AirBackwardMove { get { return _airBackwardMove; } }

	public float AirBackwardTime { get { return _airBackwardTime; } }

	/// <summary>
	/// Same pattern as GroundAttackHits for the air attack level, but the prefab comes from
	/// GetAirAttackBulletPrefab with a one-based hit number and no effect prefab is attached.
	/// </summary>
	public AirAttackHit[] AirAttackHits{
		get {
			var bulletConfig = PlayerBulletConfig.Instance;
			int attackDamage = PCInfo.Damage;
            int level = GamePrefs.AirAttackLevel;
			var bulletDatas = bulletConfig.GetAirAttackData(level);
			var sounds = AirAttackSounds;

            int count = bulletDatas.Length;
            var hits = new AirAttackHit[count];
            for (int i = 0; i < count; i++)
            {
                var bulletData = bulletDatas[i];
                int damage = bulletData.GetDamage(attackDamage);
                int force = bulletData.Force;
                if (i == count - 1)
                    damage = PCInfo.CriticalInfo.GetFinal(damage);

                // With two bullets, i = 0 asks for hit 1 and i = 1 for hit 2; any hit beyond 2
                // gets a null prefab.
                hits[i] = new AirAttackHit(GetAirAttackBulletPrefab(i + 1), damage, force, sounds[i]);
            }
            return hits;
		}
	}

	#endregion

	#region Double Jump

	public float DoubleJumpBulletTime { get { return _doubleJumpBulletTime; } }

    public float DoubleJumpAttackTime { get { return _doubleJumpAttackTime; } }

	#endregion

	#region Skill

    public int SkillMana { get { return _attackConfig.GetManaUseSpecialSkill (0); } }

	public float SkillBulletTime { get { return _skillBulletTime; } }

	public float SkillTime { get { return _skillTime; } }

	public float SkillGameSpeed { get { return _skillGameSpeed; } }

    public AttackRange AttackSkillRange { get { return _attackSkillRange; } }
	#endregion

	#region Fall

    public float FallHeight { get { return _fallHeight; } }

    public float FallSpeedX { get { return _fallSpeedX; } }

    /// <summary>
    /// Recomputed on each read by Utils2.GetParabolaSpeedY from the stored distance, height and
    /// horizontal speed; only those inputs are saved, so editing any of them changes this value.
    /// </summary>
    public float FallSpeedY { get { return Utils2.GetParabolaSpeedY (_fallDistance, _fallHeight, _fallSpeedX); } }

    #endregion

    #region Down

    public float DownSlideDistance { get { return _downSlideDistance; } }

    public float DownHeight { get { return _downHeight; } }

    public float DownSpeedX { get { return _downSpeedX; } }

    /// <summary>
    /// Same derivation as FallSpeedY, from the down distance, height and horizontal speed.
    /// </summary>
    public float DownSpeedY { get { return Utils2.GetParabolaSpeedY (_downDistance, _downHeight, _downSpeedX); } }

    public float DownTime { get { return _downTime; } }

    #endregion

    #region Stand Up

    public float StandUpTime { get { return _standUpTime; } }

    public float StandUpReadyTime { get { return _standUpReadyTime; } }

    #endregion

    #region Slip

    public float SlipAngle { get { return _slipAngle; } }

    public float SlipSpeed { get { return _slipSpeed; } }

    public float SlipAcc { get { return _slipAcc; } }

    #endregion

    #region Stun

    public float StunDistance { get { return _stunDistance; } }

	public float StunSpeed { get { return _stunSpeed; } }

	public float StunDuration { get { return _stunDuration; } }

	#endregion

	#region Hole

	public float HoleJumpHeight { get { return _holeJumpHeight; } }

	public float HoleJumpSpeedX { get { return _holeJumpSpeedX; } }

	/// <summary>
	/// Same derivation, with the hole jump width passed as the distance.
	/// </summary>
	public float HoleJumpSpeedY { get { return Utils2.GetParabolaSpeedY (_holeJumpWidth, _holeJumpHeight, _holeJumpSpeedX); } }

    #endregion

    #region Hold Throw
    public GrabData GrabData {
        get { return _grabData; }
    }

    /// <summary>
    /// Returns null while the hold-throw level is below 1. Otherwise wraps the serialized throw
    /// data in a new adapter on each read and fills in the four damage values from
    /// PlayerBulletConfig, a fall slide distance, the throw effect for this level (level 1 uses
    /// index 0) and the first ground damage effect, so the effect properties must already be
    /// loaded.
    /// </summary>
    public ThrowDataAdapter ThrowData {
        get {
            int level = GamePrefs.HoldThrowLevel;
            if (level < 1)
                return null;

            int damage, addDamage, bulletDamage, bulletAddDamage;
            PlayerBulletConfig.Instance.GetHoldThrowDamage(out damage, out addDamage, out bulletDamage, out bulletAddDamage);
            var data = new ThrowDataAdapter(_throwData);
            data.SetFallSlideDistance(_attackConfig.GetThrowFallSlideDistance(-1));
            data.SetDamageAndForce(damage, addDamage);
            data.SetBulletDamageAndForce(bulletDamage, bulletAddDamage);
            data.SetAttackEffectPrefab(ThrowAttackEffects.Get (level - 1));
			data.SetBulletDamageEffectPrefab(GroundAttackDamageEffect.First);
            return data;
        }
    }

    /// <summary>
    /// Unlike ThrowData, which always passes -1, this passes the caller's level through.
    /// </summary>
    public float GetFallSlideDistance(int holdThrowLevel)
    {
        return _attackConfig.GetThrowFallSlideDistance(holdThrowLevel);
    }

    #endregion

    #region Prefabs

    public GameObject[] GroundBullets { get { return _groundBulletPrefabs; } }

    public GameObject PlayerAirBulletPrefab { 
        get { return _playerAirBulletPrefab; }
    }

    /// <summary>
    /// Maps a one-based air hit number to its prefab; only 1 and 2 have one, and any other number
    /// returns null.
    /// </summary>
    public GameObject GetAirAttackBulletPrefab(int hit){
        if (hit == 1)
            return _airBulletPrefab;
        else if (hit == 2)
            return _airBulletPrefab2;
        return null;
    }

    public GameObject DoubleJumpBulletPrefab { 
        get { return _doubleJumpBulletPrefab; }
    }

    public GameObject SkillBulletPrefab { 
		// The full skill bullet is used only at the special skill's max level; every lower level
		// gets the small one.
		get { return ExtensionMethods.IsMaxLevel (SkillType.SpecialSkill) ? _skillBulletPrefab : _skillBulletPrefabSmall; }
    }

	public GameObject ReviveBulletPrefab { 
		get { return _reviveBullet; }
	}
    #endregion

    #region Attack Times

    /// <summary>
    /// Returns a new array with one ready time per ground attack entry at that level, in the same
    /// order, so index i matches hit i of GroundAttackHits; GroundAttackBulletTimes does the same
    /// for bullet times.
    /// </summary>
    public float[] GroundAttackReadyTimes(int level)
    {
        var datas = GetGroundAttackDatas(level);
        var times = new float[datas.Length];
        for (int i = 0; i < datas.Length; i++)
            times[i] = datas[i].ReadyTime;
        return times;
    }

    public float[] GroundAttackBulletTimes(int level)
    {
        var datas = GetGroundAttackDatas(level);
        var times = new float[datas.Length];
        for (int i = 0; i < datas.Length; i++)
            times[i] = datas[i].BulletTime;
        return times;
    }


    #endregion

    #region Effect Prefabs

    public GameObject AttackDamagePrefab { get { return _attackDamagePrefab; } }

    public GameObject ReviveEffectPrefab { get { return _reviveEffectPrefab; } }

    #endregion

    #region Audio

    public AudioClip[] GroundAttackSounds { get { return _groundAttackSounds; } }

    public AudioClip[] AirAttackSounds { get { return _airAttackSounds; } }

    public AudioClip DoubleJumpAttackSound { get { return _doubleJumpAttackSound; } }

    #endregion

    public float ActionButtonCacheTime { get { return _actionButtonCacheTime; } }

    public float ReviveImmortalTime { get { return _reviveImmortalTime; } }

    public float WalkToRunMaxTime { get { return _walkToRunMaxTime; } }

    #region Level Data

	/// <summary>
	/// Set only by OnPlayerLevelChanged; each of these properties is null before it first runs.
	/// </summary>
	public PlayerLevelData LevelData { get; private set; }

	public GameObject[] GroundAttackEffects { get; private set; }

	public GameObject AirAttackEffect { get; private set; }

	public GameObject DoubleJumpAttackEffect { get; private set; }

	public GameObject[] ThrowAttackEffects { get; private set; }

	public GameObject[] RunAttackEffects { get; private set; }

	public GameObject[] SpecialSkillAttackEffects { get; private set; }

	public DoubleGameObject GroundAttackDamageEffect { get; private set; }

    public DoubleGameObject[] AirAttackDamageEffects { get; private set; }

	public GameObject SpecialSkillDamageEffect { get; private set; }

	public GameObject FireBulletEffectPrefab { get; private set; }

    /// <summary>
    /// Registers OnPlayerLevelChanged for player level change events, so later level-ups refresh
    /// LevelData and the effect prefabs.
    /// </summary>
    public void Init() {
		Messenger.AddListener<int> (EventID.PlayerLevelChanged, OnPlayerLevelChanged, true);
    }

    /// <summary>
    /// Runs the level handler with the stored player level, so the properties above can be filled
    /// without waiting for a level change event.
    /// </summary>
    public void UpdateConfig() {
        OnPlayerLevelChanged(GamePrefs.PlayerLevel);
    }

	/// <summary>
	/// LevelData is replaced on every call, but the effect properties are reassigned only when the
	/// level maps to a different effect config object than the cached one; levels that share a
	/// config keep the current properties. On the first call the cache is null, so any non-null
	/// config is applied.
	/// </summary>
	void OnPlayerLevelChanged(int level)
	{
		LevelData = PlayerLevelConfig.Instance.GetLevelData (level);
		var effectConfig = PlayerLevelConfig.Instance.GetEffectConfig (level);
		if (effectConfig != _effectConfig) {
			_effectConfig = effectConfig;
            GroundAttackEffects = effectConfig.GroundAttacks;
            AirAttackEffect = effectConfig.AirAttack;
            DoubleJumpAttackEffect = effectConfig.DoubleJumpAttack;
            ThrowAttackEffects = effectConfig.ThrowAttacks;
            RunAttackEffects = effectConfig.RunAttacks;
            SpecialSkillAttackEffects = effectConfig.SpecialSkillAttacks;
            GroundAttackDamageEffect = effectConfig.GroundAttackDamage;
            AirAttackDamageEffects = effectConfig.AirAttackDamages;
            SpecialSkillDamageEffect = effectConfig.SpecialSkillDamage;
            FireBulletEffectPrefab = effectConfig.FireBulletEffectPrefab;
		}
	}

	#endregion
}
