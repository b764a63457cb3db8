/*
 * Drives the shop's inspector panel, which fills pooled stat rows under one of three section roots
 * (costume, skill, misc) to show the selected character's stats, costume bonuses, skill values at
 * a level, or booster and currency-pack details. Init must run first: it creates both pools, shows
 * the character view and subscribes to ShopManager's character, tab and focus events, which send
 * the panel back to the character view. Every Inspect method hides the other sections, empties its
 * own root and then rebuilds rows in display order. Skill and costume views use fixed hero config
 * values when the selected character has a HeroConfig, and otherwise use level-based player data.
 * Skill and misc views can also show before/after deltas or a tooltip.
 */
using UnityEngine;
using UnityEngine.UI;
using Cydavia.Entity.PC;

public class ShopInspector : MonoBehaviour
{
	#region Costume
	/// <summary>
	/// Parent for costume stat rows; it is also the section object that ClearInspector hides and
	/// InitCostumeUI shows again.
	/// </summary>
	[SerializeField]
	[Header("Costume")]
	private Transform _costumeRoot;
	#endregion

	#region Skill
	/// <summary>
	/// Skill section object, toggled as a whole by ClearInspector and InspectSkill.
	/// </summary>
	[Header("Skill")]	
	[SerializeField]
	private Transform _skillRoot;
	
	/// <summary>
	/// Parent that receives the skill stat rows; it is emptied at the start of each InspectSkill.
	/// </summary>
	[SerializeField]
	private Transform _skillStatsRoot;
	
	/// <summary>
	/// Parent of the level knob images built by SetSkillLevel, one per possible skill level.
	/// </summary>
	[SerializeField]
	private Transform _skillLevelKnobRoot;

	/// <summary>
	/// Shows "LEVEL n", "UNLOCKED" or "REQ LEVEL n", as chosen in SetSkillLevel.
	/// </summary>
	[SerializeField]
	private Text _txtSkillLevel; 
	#endregion
	
	#region Misc
	/// <summary>
	/// Misc section object, shown by InitInspectMisc for boosters, packs and free-form entries.
	/// </summary>
	[Header("Misc")]
	[SerializeField]
	private Transform _miscRoot;
	
	/// <summary>
	/// Parent for the single stat row a Damage or Mana booster adds; the Shield booster and the
	/// packs leave it empty.
	/// </summary>
	[SerializeField]
	private Transform _miscStatsRoot;
	
	[SerializeField]
	private Text _txtMiscTitle;
	
	[SerializeField]
	private Text _txtMiscContent;
	#endregion

	#region General
	/// <summary>
	/// Shared pool of stat row objects; it is created in Init, so every GetInspectorStats call
	/// needs Init to have run first.
	/// </summary>
	private BasePool _inspectorStatsPool;
	
	/// <summary>
	/// Which section was last filled. The switch-tab and focus handlers read it to decide whether
	/// to rebuild the character view.
	/// </summary>
	private State _currentState;
	
	/// <summary>
	/// Pool of level knob objects, created by InitSkillLevel during Init.
	/// </summary>
	private BasePool _levelKnobPool;

	/// <summary>
	/// Air combo count per special-skill level, where entry i belongs to level i+1.
	/// InspectSpecialSkill clamps its index into this array, so levels past the end reuse the last
	/// entry.
	/// </summary>
	public static int[] SpecialSkillCombo = new int[]
	{
		1,
		2,
		3,
		4,
		1,
	};

	/// <summary>
	/// Format strings for the skill level label; {0} takes the current level, or the required
	/// player level when the skill is locked.
	/// </summary>
	private static readonly string LevelFormat = "LEVEL {0}";
	
	private static readonly string LevelLockedFormat = "REQ LEVEL {0}";
	
	private static readonly string LevelUnlocked = "UNLOCKED";
	

	/// <summary>
	/// Reads the costume config from the ShopConfig singleton on every access, so no copy is cached
	/// here.
	/// </summary>
	private ShopCostumeConfig _costumeConfig => SingletonScriptableObject<ShopConfig>.Instance.CostumeConfig;

	/// <summary>
	/// Previews a hat against the equipped shirt. The equipped shirt bonus forms the base value,
	/// and the candidate hat bonus (comboID) is shown as the change.
	/// </summary>
	public void InspectCostumeHat(int comboID)
	{
		InspectCostume();
		
		CostumeBonusData hatBonus =  _costumeConfig.GetCombo(comboID).HatBonusData;

		
		CostumeBonusData shirtBonus =
			_costumeConfig.GetCombo(GamePrefs.PlayerShirtIndex).ShirtBonusData;


		ConstructCostumeStats(new[]{shirtBonus}, new[]{hatBonus});
	}

	/// <summary>
	/// Mirror of InspectCostumeHat: the equipped hat bonus forms the base, and the candidate shirt
	/// bonus is shown as the change.
	/// </summary>
	public void InspectCostumeShirt(int comboID)
	{
		InspectCostume();
		
		CostumeBonusData hatBonus = _costumeConfig.GetCombo(GamePrefs.PlayerHatIndex).HatBonusData;

		CostumeBonusData shirtBonus =
			_costumeConfig.GetCombo(comboID).ShirtBonusData;


		ConstructCostumeStats(new[]{hatBonus}, new[]{shirtBonus});
	}

	/// <summary>
	/// Previews a full combo: the base comes from combo 0's hat and shirt, and the change comes
	/// from both pieces of comboID.
	/// </summary>
	public void InspectCostumeCombo(int comboID)
	{
		InspectCostume();
		
		CostumeBonusData hatBonus =  _costumeConfig.GetCombo(comboID).HatBonusData;
		CostumeBonusData shirtBonus =  _costumeConfig.GetCombo(comboID).ShirtBonusData;
		
		// Combo 0 serves as the default outfit whose bonuses make up the baseline for a combo
		// preview.
		CostumeBonusData normalShirtBonus=  _costumeConfig.GetCombo(0).ShirtBonusData;
		CostumeBonusData normalHatBonus=  _costumeConfig.GetCombo(0).HatBonusData;


		ConstructCostumeStats(new[]{normalShirtBonus, normalHatBonus}, new[]{hatBonus, shirtBonus});
	}

	/// <summary>
	/// Shows the current character without a preview. For non-hero characters that means
	/// player-level stats plus the equipped hat and shirt with no delta; heroes show their fixed
	/// config stats.
	/// </summary>
	public void InspectCostumeNone()
	{
		InspectCostume();

		PlayerType playerType = _playerType;

		// Heroes have fixed stats in HeroConfig, so the level- and costume-based path is skipped
		// for them.
		if (!playerType.IsHero())
		{
			CostumeBonusData hatBonus = _costumeConfig.GetCombo(GamePrefs.PlayerHatIndex).HatBonusData;
			CostumeBonusData shirtBonus =
				_costumeConfig.GetCombo(GamePrefs.PlayerShirtIndex).ShirtBonusData;


			ConstructCostumeStats(new[] {hatBonus, shirtBonus}, null);
		}
		else
		{
			ConstructHeroStats(SingletonScriptableObject<ShopConfig>.Instance.CostumeConfig.GetHeroConfig(playerType));
		}
	}

	/// <summary>
	/// Only records the state; the UI itself is rebuilt by ConstructCostumeStats or
	/// ConstructHeroStats.
	/// </summary>
	private void InspectCostume()
	{
		_currentState = State.Costume;
	}

	/// <summary>
	/// Shows the costume section and empties it: old rows are deactivated and then detached, so the
	/// root holds only the rows added afterwards, in the order they are added.
	/// </summary>
	private void InitCostumeUI()
	{
		_costumeRoot.gameObject.SetActive(true);
		_costumeRoot.SetActiveChildren(false);
		_costumeRoot.DetachChildren();
	}
	
	/// <summary>
	/// Fills costume rows from a hero's fixed values. Damage is the first ground hit, Critical is
	/// the last ground hit, and the gun rows come from the normal bullet and the magazine size; no
	/// deltas are shown.
	/// </summary>
	private void ConstructHeroStats(HeroConfig config)
	{
		InitCostumeUI();
		
		GetInspectorStats(_costumeRoot).Construct(ShopInspectorStatsType.HP, config.Hp);
		GetInspectorStats(_costumeRoot).Construct(ShopInspectorStatsType.Mana, config.Mana);
		
		GetInspectorStats(_costumeRoot).Construct(ShopInspectorStatsType.Damage, config.GroundAttackHits[0].Damage);
		// Last() is the LINQ extension, so GroundAttackHits must hold at least one hit or this
		// line throws.
		GetInspectorStats(_costumeRoot).Construct(ShopInspectorStatsType.Critical, config.GroundAttackHits.Last().Damage);
		
		GetInspectorStats(_costumeRoot).Construct(ShopInspectorStatsType.GunDamage, config.GunData.NormalBullet.Damage);
		GetInspectorStats(_costumeRoot).Construct(ShopInspectorStatsType.Ammo, config.GunData.Ammo);
	}

	/// <summary>
	/// Builds six costume rows from the player's current level data, with base bonuses folded into
	/// the shown value and plus bonuses shown as the change. Row order is HP, Mana, Damage,
	/// Critical, Gun Damage, Ammo.
	/// </summary>
	private void ConstructCostumeStats(CostumeBonusData[] baseBonus, CostumeBonusData[] plusBonus)
	{
		InitCostumeUI();
		
		// Base HP, mana and damage all come from the saved player level, so a costume preview
		// always reflects the current level.
		PlayerLevelData levelData = SingletonScriptableObject<PlayerLevelConfig>.Instance.GetLevelData(GamePrefs.PlayerLevel);
		
		//HP
		CreateCostumeInspector(levelData.Hp, ShopInspectorStatsType.HP, baseBonus, plusBonus);
		
		//MANA
		CreateCostumeInspector(levelData.Mana, ShopInspectorStatsType.Mana, baseBonus, plusBonus);

		//DAMAGE
		CreateCostumeInspector(levelData.Damage, ShopInspectorStatsType.Damage, baseBonus, plusBonus);
		
		//CRITICAL
		BulletData[] groundAttackCache =
			SingletonScriptableObject<PlayerBulletConfig>.Instance.GetGroundAttackData(GamePrefs.GroundAttackLevel);
		// Critical is the last ground-attack bullet's damage, scaled from the level's base damage
		// via GetDamage and then run through the same bonus math as the other rows.
		CreateCostumeInspector(groundAttackCache[groundAttackCache.Length - 1].GetDamage(levelData.Damage), 
			ShopInspectorStatsType.Critical, baseBonus, plusBonus);
		
		//GUN DAMAGE & AMMO
		GunData gunData = SingletonScriptableObject<PlayerConfig>.Instance.GetGunData(GamePrefs.ShootingAttackLevel);
		// A null GunData for the saved shooting level means the gun is not available yet, so Gun
		// Damage and Ammo are shown as locked rows instead of numbers.
		if (gunData != null)
		{
			CreateCostumeInspector(gunData.NormalBullet.Damage, ShopInspectorStatsType.GunDamage, baseBonus, plusBonus);
			CreateCostumeInspector(gunData.Ammo, ShopInspectorStatsType.Ammo, baseBonus, plusBonus);
		}
		else
		{
			
			// A locked row is flagged only when the previewed items carry a bonus for that stat;
			// with no plus list (the plain character view) it is never flagged.
			GetInspectorStats(_costumeRoot).ConstructLock(ShopInspectorStatsType.GunDamage, 
				plusBonus == null ? false : IsHaveBonus(plusBonus, ShopInspectorStatsType.GunDamage));
			GetInspectorStats(_costumeRoot).ConstructLock(ShopInspectorStatsType.Ammo,
				plusBonus == null ? false :IsHaveBonus(plusBonus, ShopInspectorStatsType.Ammo));
		}
	}

	/// <summary>
	/// Adds one row where the shown value is FinalBonus over baseBonus and the change is Delta over
	/// plusBonus. Both start from the same baseStats, so the change is measured against the plain
	/// stat, not against the boosted one.
	/// </summary>
	private void CreateCostumeInspector(int baseStats, ShopInspectorStatsType type, CostumeBonusData[] baseBonus, CostumeBonusData[] plusBonus)
	{
		GetInspectorStats(_costumeRoot).Construct(type, 
			GetBonusInfo(baseStats, baseBonus,  type).FinalBonus, GetBonusInfo(baseStats, plusBonus, type).Delta);
	}
	
	/// <summary>
	/// Folds the matching stat bonus of each item onto baseStats. Types without a case here, such
	/// as Combo, add nothing and return the base unchanged.
	/// </summary>
	private BonusInfo GetBonusInfo(int baseStats, CostumeBonusData[] bonusDatas, ShopInspectorStatsType type)
	{
		
		// A null list yields an all-zero BonusInfo, so a null plusBonus gives a delta of 0, and a
		// null baseBonus would give a shown value of 0 as well.
		if (bonusDatas == null)
		{
			return new BonusInfo(0, 0, 0);
		}
		
		// Starts from baseStats with no flat or percent bonus, so an empty array also returns just
		// the base.
		BonusInfo bonusInfo = new BonusInfo(baseStats, 0, 0);

		for(int i = 0; i < bonusDatas.Length; i++)
		{
			switch (type)
			{
				case ShopInspectorStatsType.Ammo:
					bonusInfo.AddBonus(bonusDatas[i].Ammo);
					break;
				
				case ShopInspectorStatsType.Critical:
					bonusInfo.AddBonus(bonusDatas[i].Critical);
					break;
				
				case ShopInspectorStatsType.Damage:
					bonusInfo.AddBonus(bonusDatas[i].Damage);
					break;
				
				case ShopInspectorStatsType.GunDamage:
					bonusInfo.AddBonus(bonusDatas[i].GunDamage);
					break;
				
				case ShopInspectorStatsType.HP:
					bonusInfo.AddBonus(bonusDatas[i].HP);
					break;
				
				case ShopInspectorStatsType.Mana:
					bonusInfo.AddBonus(bonusDatas[i].Mana);
					break;
			}
		}
		
		return bonusInfo;
	}

	/// <summary>
	/// Every case returns, so the result comes from bonusDatas[0] alone. An empty array returns
	/// false, and callers pass null in place of an array only after checking for it.
	/// </summary>
	private bool IsHaveBonus(CostumeBonusData[] bonusDatas, ShopInspectorStatsType type)
	{
		for (int i = 0; i < bonusDatas.Length; i++)
		{
			switch (type)
			{
				case ShopInspectorStatsType.Ammo:
					return bonusDatas[i].Ammo.IsHaveBonus;
				
				case ShopInspectorStatsType.Critical:
					return bonusDatas[i].Critical.IsHaveBonus;
				
				case ShopInspectorStatsType.Damage:
					return bonusDatas[i].Damage.IsHaveBonus;
				
				case ShopInspectorStatsType.GunDamage:
					return bonusDatas[i].GunDamage.IsHaveBonus;
				
				case ShopInspectorStatsType.HP:
					return bonusDatas[i].HP.IsHaveBonus;
				
				case ShopInspectorStatsType.Mana:
					return bonusDatas[i].Mana.IsHaveBonus;
			}
		}

		return false;
	}

	#endregion

	/// <summary>
	/// Casts the selected character's index straight to PlayerType, so the index order has to match
	/// the enum order.
	/// </summary>
	private PlayerType _playerType => (PlayerType) ShopManager.SelectCharacter.PlayerIndex;

	#region Character
	/// <summary>
	/// Sets up the panel: the stats pool must exist before InspectCharacterInfo builds rows, and
	/// the knob pool before any InspectSkill call.
	/// </summary>
	public void Init()
	{
		_inspectorStatsPool = new BasePool(SingletonScriptableObject<PrefabFactory>.Instance.ShopInspectorStats,0);
		
		InitSkillLevel();

		InspectCharacterInfo();
		
		// These subscriptions are never removed in this class, so Init should run only once per
		// instance or each handler fires more than once.
		ShopManager.SelectCharacter.OnSwitchCharacter += OnSwitchCharacter;
		
		SimpleSingleton<ShopManager>.Instance.OnSwitchTab += OnSwitchTab;
		
		SimpleSingleton<ShopManager>.Instance.OnFocusItem += OnFocusItem;
	}

	/// <summary>
	/// Any character switch resets the panel to the new character's base stats, whatever was being
	/// inspected.
	/// </summary>
	private void OnSwitchCharacter(int characterIndex)
	{
		InspectCharacterInfo();
	}

	/// <summary>
	/// When an item loses focus, the panel falls back to the character view unless it is already
	/// showing it.
	/// </summary>
	private void OnFocusItem(bool isFocus)
	{
		if (!isFocus && _currentState != State.Character)
		{
			InspectCharacterInfo();
		}
	}

	/// <summary>
	/// Resets to the character view on a tab change, then hides the whole inspector on the Misc tab
	/// and shows it on every other tab.
	/// </summary>
	private void OnSwitchTab(ShopManager.Tab tab)
	{
		if (_currentState != State.Character)
		{
			InspectCharacterInfo();
		}
		
		// Deactivating this GameObject hides the panel; the event subscriptions stay in place, so
		// it can be shown again by a later tab switch.
		gameObject.SetActive(tab != ShopManager.Tab.Misc);
	}

	/// <summary>
	/// Hides all sections and then rebuilds the costume section with the plain character stats.
	/// </summary>
	private void InspectCharacterInfo()
	{
		_currentState = State.Character;
		
		ClearInspector();
		InspectCostumeNone();
	}
	
	/// <summary>
	/// Hides the three sections only; their old child rows stay until each section is emptied by
	/// its own init step.
	/// </summary>
	private void ClearInspector()
	{
		_costumeRoot.gameObject.SetActive(false);
		_skillRoot.gameObject.SetActive(false);
		_miscRoot.gameObject.SetActive(false);
	}

	/// <summary>
	/// Takes a row from the shared pool under root and returns its ShopInspectorStats component;
	/// rows appear in call order, which sets the display order.
	/// </summary>
	private ShopInspectorStats GetInspectorStats(Transform root)
	{
		return _inspectorStatsPool.GetObjectRelative(root).GetComponent<ShopInspectorStats>();
	}
	#endregion

	#region Misc

	/// <summary>
	/// Shows only the misc section and empties its stats root, so one inspect call never shows
	/// leftovers from an earlier one.
	/// </summary>
	private void InitInspectMisc()
	{
		ClearInspector();
		
		_miscRoot.gameObject.SetActive(true);
		_miscStatsRoot.SetActiveChildren(false);
		_miscStatsRoot.DetachChildren();
		
		_currentState = State.Misc;
	}
	
	/// <summary>
	/// Fills the misc section for a booster and shows the same title and text in a tooltip next to
	/// target. Damage and Mana boosters also add one stat row, and that row is passed to the
	/// tooltip.
	/// </summary>
	public void InspectBooster(Booster type, Transform target)
	{
		InitInspectMisc();

		string title = string.Empty;
		string content = string.Empty;

		Transform inspectedStats = null;
		
		// May be null; the fallbacks below then use PCInfo base values instead of hero values.
		HeroConfig currentHero = SingletonScriptableObject<ShopConfig>.Instance.GetHeroConfig(GamePrefs.PlayerType);
		
		switch (type)
		{
			case Booster.Damage:
				title = "Damage Booster";
					
				BonusData damageCritical = SingletonScriptableObject<BoosterConfig>.Instance.DamageCritical;
				// The booster's flat Bonus and BonusPercent are applied on top of the current
				// critical value, and the row shows that critical plus the resulting Delta.
				BonusInfo criticalInfo = new BonusInfo(currentHero == null ? PCInfo.CriticalInfo.Base : currentHero.GroundAttackHits.Last().Damage, damageCritical.Bonus, damageCritical.BonusPercent);
				inspectedStats = GetInspectorStats(_miscStatsRoot).transform;
				inspectedStats.GetComponent<ShopInspectorStats>().Construct(ShopInspectorStatsType.Critical, criticalInfo.Base, criticalInfo.Delta);

				content = string.Format(Configs.TextBoosterDamageInspectorFormat, criticalInfo.Delta);
				break;
			
			case Booster.Mana:
				title = "Mana Booster";
				int manaAmount = SingletonScriptableObject<BoosterConfig>.Instance.ManaAmount;
				inspectedStats = GetInspectorStats(_miscStatsRoot).transform;
				inspectedStats.GetComponent<ShopInspectorStats>().Construct(ShopInspectorStatsType.Mana, currentHero == null ? PCInfo.ManaInfo.Base : currentHero.Mana, manaAmount);
				
				content = string.Format(Configs.TextBoosterManaInspectorFormat, manaAmount);
				break;
			
			// Shield adds no stat row, so inspectedStats stays null for the tooltip.
			case Booster.Shield:
				title = "Shield Booster";
				
				content = string.Format(Configs.TextBoosterShieldInspectorFormat,
					SingletonScriptableObject<BoosterConfig>.Instance.ShieldAmount);
				break;
		}
		
		_txtMiscContent.text = content;
		
		_txtMiscTitle.text = title;
		
		// Title and content are also copied into the panel text above, so panel and tooltip show
		// the same thing.
		TooltipPanel.ShowTooltip(title, content, target, inspectedStats);
	}

	/// <summary>
	/// Gem, coin and star packs show the pack name as title and a configured format filled with the
	/// pack's Value, both in the panel and in the tooltip.
	/// </summary>
	public void InspectGemPack(ShopProduct gemPack, Transform target)
	{
		InitInspectMisc();

		_txtMiscTitle.text = gemPack.Name;

		_txtMiscContent.text = string.Format(Configs.TextGemPackInspectorFormat, gemPack.Value);
		
		TooltipPanel.ShowTooltip(gemPack.Name, string.Format(Configs.TextGemPackInspectorFormat, gemPack.Value), target, null);
	}
	
	public void InspectCoinPack(ShopProduct coinPack, Transform target)
	{
		InitInspectMisc();

		_txtMiscTitle.text = coinPack.Name;

		_txtMiscContent.text = string.Format(Configs.TextCoinPackInspectorFormat, coinPack.Value);
		
		TooltipPanel.ShowTooltip(coinPack.Name, string.Format(Configs.TextCoinPackInspectorFormat, coinPack.Value), target, null);
	}
	
	/// <summary>
	/// Star packs use a separate text for exactly one star; any other Value, including 0, uses the
	/// plural format.
	/// </summary>
	public void InspectStarPack(ShopProduct starPack, Transform target)
	{
		InitInspectMisc();

		_txtMiscTitle.text = starPack.Name;

		string tooltipContent = string.Empty;
		// A Value of exactly 1 selects the singular text; the plural format is used for every
		// other amount.
		if (starPack.Value == 1)
		{
			tooltipContent = Configs.TextStarPackInspectorSingular;
		}
		else
		{
			tooltipContent = string.Format(Configs.TextStarPackInspectorPluralFormat, starPack.Value);
		}
		
		_txtMiscContent.text = tooltipContent;
		
		TooltipPanel.ShowTooltip(starPack.Name, tooltipContent, target, null);
	}

	/// <summary>
	/// Free-form entry: the caller provides both texts, and no stat row is added.
	/// </summary>
	public void InspectMisc(string title, string content, Transform target)
	{
		InitInspectMisc();
		
		_txtMiscTitle.text = title;

		_txtMiscContent.text = content;
		
		TooltipPanel.ShowTooltip(title, content, target, null);
	}
	#endregion
	
	#region Skill
	/// <summary>
	/// Shows one skill's level knobs and stat rows. Each stat comes from either the hero's fixed
	/// config or the level tables, and previewNextLevel adds the change that the next level would
	/// bring.
	/// </summary>
	public void InspectSkill(SkillType skill, int level, bool previewNextLevel = true)
	{
		// Negative levels are clamped to 0, which is the unowned/unlocked state used by the level
		// label and the knobs.
		if (level < 0)
		{
			level = 0;
		}
		
		HeroConfig hero = SingletonScriptableObject<ShopConfig>.Instance.CostumeConfig.GetHeroConfig(ShopManager.SelectCharacter.PlayerType);

		int levelReq = SingletonScriptableObject<ShopConfig>.Instance.SkillConfig.GetSkillData(skill).UnlockLevel;
		// Heroes always have every skill: the level is forced to max, previews are turned off and
		// the requirement is set to 1, so the label shows LEVEL max.
		if (hero != null)
		{
			level = skill.GetMaxLevel();
			previewNextLevel = false;
			levelReq = 1;
		}
		
		// Hides the costume and misc sections before the skill section is rebuilt.
		ClearInspector();

		_skillRoot.gameObject.SetActive(true);
		_skillStatsRoot.SetActiveChildren(false);
		_skillStatsRoot.DetachChildren();
		
		// Knobs and the label are set before the stat rows; both use the adjusted level, so a hero
		// shows every knob full.
		SetSkillLevel(level, skill.GetMaxLevel(), levelReq, previewNextLevel);
		

		switch (skill)
		{
			case SkillType.GroundAttack:
				if (hero != null)
				{
					InspectGroundAttack(hero);
				}
				else
				{
					InpsectGroundAttack(level, previewNextLevel);
				}
				break;
			
			case SkillType.AirAttack:
				if (hero != null)
				{
					InspectAirAttack(hero);
				}
				else
				{
					InspectAirAttack(level, previewNextLevel);
				}
				break;
			
			case SkillType.SpecialSkill:
				if (hero != null)
				{
					InspectSpecialSkill(hero);
				}
				else
				{
					InspectSpecialSkill(level, previewNextLevel);
				}
				break;
			
			case SkillType.HoldThrow:
				if (hero != null)
				{
					InspectHoldThrow(hero);
				}
				else
				{
					InspectHoldThrow(level, previewNextLevel);
				}
				break;
			
			case SkillType.Shooting:
				if (hero != null)
				{
					InspectShooting(hero);
				}
				else
				{
					InspectShooting(level, previewNextLevel);
				}
				break;
			
			case SkillType.DoubleJump:
				if (hero != null)
				{
					InspectDoubleJump(hero);
				}
				else
				{
					InspectDoubleJump(level, previewNextLevel);
				}
				break;
			
			case SkillType.RunAttack:
				if (hero != null)
				{
					InspectRunAttack(hero);
				}
				else
				{
					InspectRunAttack(level, previewNextLevel);
				}
				break;
			
			// HoldAction has no level data; it always shows a single Shield "On" row, for heroes
			// as well.
			case SkillType.HoldAction:
				InspectShield();
				break;
		}
		
		// The state is set last, after the rows are built, which means the focus and tab handlers
		// will treat the panel as being in skill view.
		_currentState = State.Skill;
	}

	/// <summary>
	/// Ground attack from level tables. Current damage and critical come from PCInfo, and the
	/// next-level critical is computed from the last bullet of level+1.
	/// </summary>
	private void InpsectGroundAttack(int groundLevel,
		bool previewNextLevel)
	{
		// Only the next level's bullets are fetched; the current critical comes from
		// PCInfo.Critical, not from the level table.
		BulletData[] groundAttackCache = SingletonScriptableObject<PlayerBulletConfig>.Instance.GetGroundAttackData(groundLevel + 1);

		int maxHitCache = Configs.GetGroundAttackMaxHit(groundLevel);
		int maxHitAfter = Configs.GetGroundAttackMaxHit(groundLevel + 1);

		int groundDamage = PCInfo.Damage;
		int critical = PCInfo.Critical;
		// Next-level critical = base damage × last-hit DamageFactor, then passed through the
		// critical bonus. For example, base 10 with a factor of 2.5 gives GetFinal(25).
		int groundCriticalAfter = PCInfo.CriticalInfo.GetFinal((int)(PCInfo.DamageInfo.Base * groundAttackCache[groundAttackCache.Length - 1].DamageFactor));

		if (previewNextLevel)
		{
			// Damage gets a fixed change of 0 because the level-up changes only critical and the
			// combo hit count.
			GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Damage, groundDamage, 0);
			GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Critical, critical, groundCriticalAfter - critical);
			GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Combo, maxHitCache, maxHitAfter - maxHitCache);
		}
		else
		{
			GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Damage, groundDamage);
			GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Critical, critical);
			GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Combo, maxHitCache);
		}
		
	}
	
	/// <summary>
	/// Air attack from level tables: damage comes from the first bullet's factor, critical from the
	/// last bullet's factor, and combo is the number of bullets at each level.
	/// </summary>
	private void InspectAirAttack(int airLevel, bool previewNextLevel)
	{
		BulletData[] airAttackCache = SingletonScriptableObject<PlayerBulletConfig>.Instance.GetAirAttackData(airLevel);
		BulletData[] airAttackAfter = SingletonScriptableObject<PlayerBulletConfig>.Instance.GetAirAttackData(airLevel + 1);
		
		// The (int) casts truncate toward zero; for example, Damage 15 × factor 1.3 = 19.5 is
		// shown as 19.
		int airDamage = (int) (PCInfo.Damage * airAttackCache[0].DamageFactor);
		int airDamageAfter = (int) (PCInfo.Damage * airAttackAfter[0].DamageFactor);

		// Critical uses BaseDamage and not Damage, so it is computed from the unboosted value
		// before the critical bonus is applied.
		int groundCritical =
			PCInfo.CriticalInfo.GetFinal((int) (PCInfo.BaseDamage * airAttackCache.Last().DamageFactor));
		int groundCriticalAfter =
			PCInfo.CriticalInfo.GetFinal((int) (PCInfo.BaseDamage * airAttackAfter.Last().DamageFactor));

		if (previewNextLevel)
		{
			//airDamage
			GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Damage, airDamage,
				airDamageAfter - airDamage);
			GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Critical, groundCritical,
				groundCriticalAfter - groundCritical);
			// Each bullet entry counts as one hit, so the combo change is how many bullets the
			// next level adds.
			GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Combo, airAttackCache.Length,
				airAttackAfter.Length - airAttackCache.Length);
		}
		else
		{
			GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Damage, airDamage);
			GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Critical, groundCritical);
			GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Combo, airAttackCache.Length);
		}
		
	}
	

	/// <summary>
	/// Special skill from level tables: damage is scaled by the level's factor, and the air combo
	/// is looked up in SpecialSkillCombo.
	/// </summary>
	private void InspectSpecialSkill(int level, bool previewNextLevel)
	{
		//Damage
		int specialDamage =
			(int) (PCInfo.Damage * SingletonScriptableObject<PlayerBulletConfig>.Instance.GetSpecialAttackData(level).DamageFactor);
		int specialDamageAfter = (int)(PCInfo.Damage * SingletonScriptableObject<PlayerBulletConfig>.Instance.GetSpecialAttackData(level + 1).DamageFactor);
		
		GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Damage, specialDamage, specialDamageAfter - specialDamage);

		
		//Air Combo
		int comboCache = level <= 0 ? 0 : SpecialSkillCombo[Mathf.Clamp(level - 1, 0 , SpecialSkillCombo.Length - 1)];
		// Level 0 has no combo and its next level is entry 0. Otherwise current = entry level-1
		// and next = entry level, both clamped; for example, level 2 gives 2 → 3, and level 4
		// gives 4 → 1.
		int comboAfter = level <= 0 ? SpecialSkillCombo[0] : SpecialSkillCombo[Mathf.Clamp(level , 0 , SpecialSkillCombo.Length - 1)];

		if (previewNextLevel)
		{
			// A next value smaller than the current one (level 4 → 5 with this table), or a maxed
			// skill, falls through to the "Clear" text instead of a numeric change.
			if (comboAfter >= comboCache && !SkillType.SpecialSkill.IsMaxLevel())
			{
				GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Combo, comboCache, comboAfter - comboCache);
			}
			else
			{
				// The flag is true while the skill is not at max level, so the "Clear" text is
				// still marked as an upgrade.
				GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Combo, "Clear",
					!SkillType.SpecialSkill.IsMaxLevel());
			}
		}
		else
		{
			// This checks the skill's own level, not the level argument, to choose between the
			// numeric combo and "Clear".
			if (!SkillType.SpecialSkill.IsMaxLevel())
			{
				GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Combo, comboCache);
			}
			else
			{
				GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Combo, "Clear", false);
			}
		}
		

	}
	
	/// <summary>
	/// Hold throw shows only damage, scaled by the throw bullet's factor at this level and at the
	/// next level.
	/// </summary>
	private void InspectHoldThrow(int level, bool previewNextLevel)
	{
		BulletData throwData = SingletonScriptableObject<PlayerBulletConfig>.Instance.GetHoldThrowData(level);
		BulletData throwDataAfter = SingletonScriptableObject<PlayerBulletConfig>.Instance.GetHoldThrowData(level + 1);
		
		int throwDamage = (int) (PCInfo.Damage * throwData.DamageFactor);
		int throwDamageAfter = (int)(PCInfo.Damage * throwDataAfter.DamageFactor);

		if (previewNextLevel)
		{
			GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Damage, throwDamage, throwDamageAfter - throwDamage);
		}
		else
		{
			GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Damage, throwDamage);
		}
	}

	/// <summary>
	/// Double jump: damage comes from the level's bullet factor; the on/off row says whether the
	/// skill is owned.
	/// </summary>
	private void InspectDoubleJump(int level, bool previewNextLevel)
	{
		BulletData djData = SingletonScriptableObject<PlayerBulletConfig>.Instance.GetDoubleJumpAttackData(level);
		BulletData djDataAfter = SingletonScriptableObject<PlayerBulletConfig>.Instance.GetDoubleJumpAttackData(level + 1);
		
		int djDamage = (int) (PCInfo.Damage * djData.DamageFactor);
		int djDamageAfter = (int) (PCInfo.Damage * djDataAfter.DamageFactor);	
		
		bool hasDj = level > 0;
		// Every next level has double jump, so the preview always shows "On", flagged only when
		// the current level is 0.
		bool hasDjAfter = true;
		
		if (previewNextLevel)
		{
			GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Damage, djDamage, djDamageAfter - djDamage);
			// When the skill is already owned, the row still shows "On" but is not flagged,
			// because nothing changes.
			GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.DoubleJump,(hasDj || hasDjAfter) ?  "On" : "Off", !hasDj && hasDjAfter);
		}
		else
		{
			GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Damage, djDamage);
			GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.DoubleJump, hasDj ?  "On" : "Off", false);
		}
	}
	
	/// <summary>
	/// Shooting from GunData tables. A missing gun at either level counts as 0 damage, 0 ammo and
	/// no auto or piercing, so previewing the first level shows everything as a gain.
	/// </summary>
	private void InspectShooting(int level, bool previewNextLevel)
	{
		// Compared against the next level's flags below, so a row is flagged only when it goes
		// from off to on.
		bool shootingIsAuto = true;
		
		GunData gun = SingletonScriptableObject<PlayerConfig>.Instance.GetGunData(level);
		GunData gunAfter = SingletonScriptableObject<PlayerConfig>.Instance.GetGunData(level + 1);

		int gunDamage =
			gun == null ? 0 :
			PCInfo.GunDamageInfo.GetFinal(gun.NormalBullet.Damage);
		int gunDamageAfter = gunAfter == null ? 0 : PCInfo.GunDamageInfo.GetFinal(gunAfter.NormalBullet.Damage);

		int gunMag = gun == null ? 0 : gun.Ammo;
		int gunMagAfter = gunAfter == null ? 0 : gunAfter.Ammo;

		bool gunAuto = gun == null ? false : gun.Automatic;
		bool gunAutoAfter = gunAfter == null ? false : gunAfter.Automatic;

		bool pierceShot = gun == null ? false : gun.NormalBullet.PassThrough;
		bool pierceShotAfter = gunAfter == null ? false : gunAfter.NormalBullet.PassThrough;

		// The Auto and Piercing rows show "On" if either level has the feature, and are flagged
		// only when the current level lacks it and the next level has it.
		if (previewNextLevel)
		{
			//mDamage
			GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Damage, gunDamage, gunDamageAfter - gunDamage);
			//auto
			GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Auto,
				(gunAuto || gunAutoAfter) ? "On" : "Off",
				!gunAuto && gunAutoAfter == shootingIsAuto);
			//ammo
			GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Ammo, gunMag, gunMagAfter - gunMag);
			//piercing
			GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Piercing,
				(pierceShot || pierceShotAfter) ? "On" : "Off",
				!pierceShot && pierceShotAfter == shootingIsAuto);
		}
		else
		{
			// Without a preview the rows show the current level only, and no row is flagged.
			GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Damage, gunDamage);
			GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Auto, gunAuto ? "On" : "Off", false);
			GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Ammo, gunMag);
			GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Piercing, pierceShot ? "On" : "Off", false);
		}
		
	}
	
	/// <summary>
	/// Run attack: damage comes from the run attack data's GetDamage at each level, and null data
	/// gives 0.
	/// </summary>
	private void InspectRunAttack(int runAttackLevel, bool previewNextLevel)
	{
		int runAttackDamageBase = SingletonScriptableObject<PlayerConfig>.Instance.GetRunAttackData(runAttackLevel) == null ? 0  :
			SingletonScriptableObject<PlayerConfig>.Instance.GetRunAttackData(runAttackLevel).GetDamage(PCInfo.Damage);

		int runAttackDamageBaseAfter = SingletonScriptableObject<PlayerConfig>.Instance.GetRunAttackData(runAttackLevel + 1) == null ? 0  :
			SingletonScriptableObject<PlayerConfig>.Instance.GetRunAttackData(runAttackLevel + 1).GetDamage(PCInfo.Damage);
		
		// Every next level has the run attack, so the preview always shows "On", flagged only when
		// runAttackLevel is 0.
		bool hasRunAttack = runAttackLevel > 0;
		bool hasRunAttackAfter = true;
		
		if (previewNextLevel)
		{
			GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Damage, runAttackDamageBase, runAttackDamageBaseAfter - runAttackDamageBase);
			GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Run, (hasRunAttack || hasRunAttackAfter) ? "On" : "Off", !hasRunAttack && hasRunAttackAfter);
		}
		else
		{
			GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Damage, runAttackDamageBase);
			GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Run, hasRunAttack ? "On" : "Off", false);
		}
		
	}
	
	/// <summary>
	/// Hero ground attack from fixed hits: the first hit is Damage, the last hit is Critical, and
	/// the number of hits is Combo.
	/// </summary>
	private void InspectGroundAttack(HeroConfig config)
	{
		Cydavia.Entity.PC.GroundAttackHit[] attackHits = config.GroundAttackHits;
		
		int maxHit = attackHits.Length;
		
		int groundDamage = attackHits[0].Damage;
		
		int critical = attackHits.Last().Damage;
		
		GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Damage,groundDamage);
		GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Critical, critical);
		GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Combo, maxHit);
	}
	
	/// <summary>
	/// Hero air attack uses the same layout as the ground version, read from AirAttackHits.
	/// </summary>
	private void InspectAirAttack(HeroConfig config)
	{
		Cydavia.Entity.PC.AirAttackHit[] airAttacks = config.AirAttackHits;
		
		int airDamage = airAttacks[0].Damage;
		
		int groundCritical = airAttacks.Last().Damage;

		int maxHit = airAttacks.Length;
		
		//airDamage
		GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Damage, airDamage);
		
		GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Critical, groundCritical);
		
		GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Combo, maxHit);
		
	}
	

	/// <summary>
	/// Hero special skill damage is read only for Dlex and Clex, through their concrete config
	/// types; any other type shows 0. The combo always shows "Clear".
	/// </summary>
	private void InspectSpecialSkill(HeroConfig config)
	{
		int damage = 0;
		
		// Uses the selected character type, so the cast below requires that config to be the
		// matching subclass or it throws InvalidCastException.
		if (_playerType == PlayerType.Dlex)
		{
			damage = ((DlexConfig) config).SkillData.Damage;
		}
		else if (_playerType == PlayerType.Clex)
		{
			damage = ((ClexConfig) config).SkillData.Damage;
		}
		
		GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Damage, damage);

		GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Combo, "Clear", false);
	}
	
	
	/// <summary>
	/// Heroes show only the fixed throw damage from config.
	/// </summary>
	private void InspectHoldThrow(HeroConfig config)
	{
		
		int throwDamage = config.ThrowDamage;

		
		GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Damage, throwDamage);
	}

	/// <summary>
	/// Heroes always have double jump, so the row is "On" and never flagged.
	/// </summary>
	private void InspectDoubleJump(HeroConfig config)
	{
		int djDamage = config.DoubleJumpAttackData.Damage;
		bool hasDj = true;
		
		GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Damage, djDamage);
		GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.DoubleJump, hasDj ? "On" : "Off", false);
	}
	
	/// <summary>
	/// Hero gun rows with no deltas: damage and piercing come from the normal bullet, or from the
	/// special bullet when the normal one has no prefab.
	/// </summary>
	private void InspectShooting(HeroConfig config)
	{
		GunData gun = config.GunData;
		
		// A normal bullet without a prefab is treated as unused, so the special bullet supplies
		// damage (and, below, piercing).
		int gunDamage =gun.NormalBullet.BulletPrefab == null ? gun.SpecialBullet.Damage : gun.NormalBullet.Damage;

		int gunMag = gun.Ammo;

		bool gunAuto = gun.Automatic;

		bool pierceShot = gun.NormalBullet.BulletPrefab == null ? gun.SpecialBullet.PassThrough : gun.NormalBullet.PassThrough;

		//mDamage
		GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Damage, gunDamage);
		//auto
		GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Auto, gunAuto ? "On" : "Off",false);
		//ammo
		GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Ammo, gunMag);
		//piercing
		GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Piercing,
			(pierceShot ) ? "On" : "Off",
			false);
		
	}
	
	/// <summary>
	/// Heroes always have the run attack; its damage comes from the adapter's fixed data.
	/// </summary>
	private void InspectRunAttack(HeroConfig config)
	{
		int runAttackDamageBase = config.RunAttackDataAdapter.Data.Damage;

		bool hasRunAttack =true;

		GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Damage, runAttackDamageBase);
		GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Run, hasRunAttack ? "On" : "Off", false);
		
	}

	/// <summary>
	/// Single row with no level data behind it, used by the HoldAction case for every character.
	/// </summary>
	private void InspectShield()
	{
		GetInspectorStats(_skillStatsRoot).Construct(ShopInspectorStatsType.Shield, "On", false);
	}

	/// <summary>
	/// Creates the knob pool; called from Init before the first skill view is built.
	/// </summary>
	private void InitSkillLevel()
	{
		_levelKnobPool =  new BasePool(SingletonScriptableObject<PrefabFactory>.Instance.ShopLevelKnob, 0);
		
	}

	/// <summary>
	/// Takes a knob from the pool under the knob root; SetSkillLevel sets its sprite and sibling
	/// order.
	/// </summary>
	private GameObject GetSkillLevelKnob()
	{
		return _levelKnobPool.GetObjectRelative(_skillLevelKnobRoot);
	}

	/// <summary>
	/// Sets the level label and draws maxLevel knobs: full below currentLevel, "new" at
	/// currentLevel when previewing, and empty for the rest.
	/// </summary>
	private void SetSkillLevel(int currentLevel, int maxLevel, int levelReq, bool previewNextLevel)
	{
		// A requirement of 0 or less, or a player level at or above it, counts as unlocked;
		// otherwise the label shows the required level.
		if (levelReq <= 0 || GamePrefs.PlayerLevel >= levelReq)
		{
			//Level text
			if (currentLevel == 0)
			{
				// Level 0 on an unlocked skill reads as "UNLOCKED" and not "LEVEL 0".
				_txtSkillLevel.text = LevelUnlocked;
			}
			else
			{
				_txtSkillLevel.text = string.Format(LevelFormat, currentLevel);
			}
		}
		else
		{
			_txtSkillLevel.text = string.Format(LevelLockedFormat, levelReq);
		}
		
		
		//Knob level
		_skillLevelKnobRoot.SetActiveChildren(false);
		// Old knobs were hidden just before this loop and new ones are fetched per level. For
		// example, current 2, max 5 with preview gives full, full, new, empty, empty.
		for (int i = 0; i < maxLevel; ++i)
		{
			Image knob = GetSkillLevelKnob().GetComponent<Image>();
			if (i < currentLevel)
			{
				knob.sprite = SingletonScriptableObject<SpriteFactory>.Instance.LevelKnobFull;
			}
			else if (i == currentLevel && previewNextLevel)
			{
				knob.sprite = SingletonScriptableObject<SpriteFactory>.Instance.LevelKnobNew;
			}
			else
			{
				knob.sprite = SingletonScriptableObject<SpriteFactory>.Instance.LevelKnobEmpty;
			}
			
			// Forces knob i to position i so knobs appear in level order, whatever order the pool
			// returns them in.
			knob.transform.SetSiblingIndex(i);
		}
	}
	
	/// <summary>
	/// Locked-only display: hides every knob and shows just the required level.
	/// </summary>
	private void SetLevelLockedInspector(int levelReq)
	{
		_skillLevelKnobRoot.SetActiveChildren(false);
		
		//Level text
		_txtSkillLevel.text = string.Format(LevelLockedFormat, levelReq);
	}
	
	#endregion

	/// <summary>
	/// Tracks the last-built section; None is the default before Init runs.
	/// </summary>
	private enum State
	{
		None,
		Character,
		Costume,
		Misc,
		Skill
	}
}
