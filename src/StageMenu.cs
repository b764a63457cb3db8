/*
 * Runs the popup for one stage. Construct(zone, stage) sets the title, loads any saved checkpoint
 * for that stage and builds the UI. Checkpoint mode changes the panel height, the continue price,
 * which bottom buttons show and whether boosters are offered. Switching characters in the embedded
 * selector calls OnSwitchCharacter, which refreshes the stat bars, the booster toggles and the
 * button that returns to the last owned character. The continue, ad and coin-purchase handlers all
 * lead to ContinueGame, which checks ownership and any other stored checkpoint before StartGame.
 * Awake detaches the bottom bar from this popup, so OnDestroy destroys that bar separately.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StageMenu : PopupBehaviour
{
	[SerializeField, Header("Boosters")]
	private Transform _boosterButtonRoot;
	[SerializeField]
	private GameObject _boosterRoot;
	[SerializeField]
	private GameObject[] _boosterIcons;
	/// <summary>
	/// Last choice per booster slot, written only when a button toggles it (setCache true). It is
	/// read back when an owned character is selected, so viewing an unowned character does not lose
	/// the player's choices.
	/// </summary>
	private bool[] _cacheBoostersState;
	private BoosterButton[] _boosterButtons;
	[SerializeField, Header("Stage Menu UI")]
	private ShopSelectCharacter _selectCharacter;
	[SerializeField]
	private GameObject[] _stars;
	[SerializeField]
	private GameObject _checkpointRoot;
	[SerializeField]
	private Text _txtStage;
	[SerializeField]
	private Transform _rootBooster;
	[SerializeField]
	private Transform _rootBuyCharacter;
	[SerializeField]
	private RectTransform _checkpointPanel;
	[SerializeField, Header("Bottom UI")]
	private Transform _rootBottom;
	[SerializeField]
	private Button _btnRestart;
	[SerializeField]
	private Button _btnContinue;
	[SerializeField]
	private Button _btnContinueAds;
	[SerializeField]
	private Button _btnContinuePurchase;
	[SerializeField]
	private Button _btnClose;
	[SerializeField]
	private Button _btnBackCharacter;
	[SerializeField]
	private Text _txtContinuePrice;
	[SerializeField, Header("Stage Info")]
	private Transform _stageInfoContainer;
	private int _zone;
	private int _stage;
	private int _continuePrice;
	private PlayerType _cachePlayerType;
	/// <summary>
	/// Panel height captured in Awake, before InitUI resizes the panel to this value or to this
	/// value plus 200.
	/// </summary>
	private float _startCheckpointPanelHeight;
	/// <summary>
	/// Distance the bottom bar is pushed down in Awake. The bottom tween raises it back by the same
	/// amount.
	/// </summary>
	private readonly float HideHeight = 300f;
	private readonly float ShowDuration = 0.3f;
	private readonly string StageStringFormat = "Stage {0}-{1}";
	private readonly string AmmoStringFormat = "x{0}";
	private Tween _bottomTween;
	private Tween _backCharacterTween;
	/// <summary>
	/// Null when the stage has no saved checkpoint; IsCheckpoint tests exactly this.
	/// </summary>
	private CheckpointData _checkpointData;
	/// <summary>
	/// Set only for a UseBooster mission row. OnToggleBooster shows it while
	/// GameManager.BoosterEquipped is true.
	/// </summary>
	private GameObject _infoBoosterItem;
	[SerializeField]
	private PlayerProgressBar _hpBar;
	[SerializeField]
	private PlayerProgressBar _shieldBar;
	[SerializeField]
	private PlayerProgressBar _manaBar;
	[SerializeField]
	private PlayerProgressBar _extraManaBar;
	[SerializeField]
	private Animator _manaBarAnimator;
	[SerializeField]
	private GameObject _shieldBarCover;
	[SerializeField]
	private GameObject _extraManaCover;
	[SerializeField]
	private GameObject _ammoRoot;

	/// <summary>
	/// Booster buttons are created only once, when the root has no children. Each slot index is
	/// cast to Booster, so the arrays, buttons and icons all share the same index. This runs on
	/// every character switch.
	/// </summary>
	private void InitBooster(int playerIndex)
	{
		if (this._boosterButtonRoot.childCount == 0)
		{
			this._cacheBoostersState = new bool[BoosterHelper.NumBooster];
			this._boosterButtons = new BoosterButton[BoosterHelper.NumBooster];
			for (int i = 0; i < BoosterHelper.NumBooster; i++)
			{
				Booster type = (Booster)i;
				BoosterButton boosterButton = SingletonScriptableObject<PrefabFactory>.Instance.BoosterButton.Create(this._boosterButtonRoot, false).GetComponent<BoosterButton>();
				this._boosterButtons[i] = boosterButton;
				// Each closure captures its own copy of type. Toggles made by the player pass
				// setCache true, so they are remembered.
				boosterButton.Init(type, delegate(bool enabled)
				{
					this.OnToggleBooster(type, enabled, true);
				});
			}
		}
		// Slot 2 shows for every character index except 0. Index 0 gets it only when
		// Configs.IsSkillUnlockUse accepts the special skill level.
		bool shouldShowRage = playerIndex != 0 || Configs.IsSkillUnlockUse(GamePrefs.SpecialSkillLevel);
		this._boosterButtons[2].SetShow(shouldShowRage);
		// An unowned character gets every booster switched off with setCache false, so the cached
		// choices survive until an owned character is picked again.
		if (!((PlayerType)playerIndex).IsPurchased())
		{
			for (int j = 0; j < BoosterHelper.NumBooster; j++)
			{
				Booster type = (Booster)j;
				this.OnToggleBooster(type, false, false);
				this._boosterButtons[j].SetToggleUI(false);
			}
			return;
		}
		for (int k = 0; k < BoosterHelper.NumBooster; k++)
		{
			Booster type = (Booster)k;
			// A button that is not active in the hierarchy is switched off instead of restored, so
			// its GameManager flag cannot stay on while it is hidden.
			if (this._boosterButtons[k].gameObject.activeInHierarchy)
			{
				this.OnToggleBooster(type, this._cacheBoostersState[k], false);
				this._boosterButtons[k].SetToggleUI(this._cacheBoostersState[k]);
			}
			else
			{
				this.OnToggleBooster(type, false, false);
			}
		}
		// With a checkpoint, the icons show the boosters saved in the checkpoint. This overrides
		// the icon state set by the loop above.
		if (this.IsCheckpoint)
		{
			this._boosterIcons[0].SetActive(this._checkpointData.BoosterDamage);
			this._boosterIcons[2].SetActive(this._checkpointData.ExtraManaCount > 0);
			this._boosterIcons[1].SetActive(this._checkpointData.ShieldCount > 0);
		}
	}

	/// <summary>
	/// Shield and Mana also preview their bar at the configured full amount, or hide it by passing
	/// 0. Damage only sets its flag. Calls made by code pass setCache false so they do not
	/// overwrite the player's choice.
	/// </summary>
	private void OnToggleBooster(Booster type, bool enabled, bool setCache = false)
	{
		switch (type)
		{
			case Booster.Shield:
				this.SetShieldBar(enabled ? SingletonScriptableObject<BoosterConfig>.Instance.ShieldAmount : 0);
				GameManager.EnableBoosterShield = enabled;
				break;
			case Booster.Mana:
				this.SetExtraManaBar(enabled ? SingletonScriptableObject<BoosterConfig>.Instance.ManaAmount : 0);
				GameManager.EnableBoosterMana = enabled;
				break;
			case Booster.Damage:
				GameManager.EnableBoosterDamage = enabled;
				break;
		}
		if (setCache)
		{
			this._cacheBoostersState[(int)type] = enabled;
		}
		this._boosterIcons[(int)type].SetActive(enabled);
		if (this._infoBoosterItem != null)
		{
			this._infoBoosterItem.SetShow(GameManager.BoosterEquipped);
		}
	}

	private bool IsCheckpoint
	{
		get
		{
			return this._checkpointData != null;
		}
	}

	protected override void Awake()
	{
		// Read here, before Construct/InitUI changes the panel size.
		this._startCheckpointPanelHeight = this._checkpointPanel.sizeDelta.y;
		this._btnRestart.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickRestart));
		this._btnContinue.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickContinue));
		this._btnClose.onClick.AddListener(new UnityEngine.Events.UnityAction(this.Close));
		this._btnContinueAds.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickContinueAds));
		this._btnContinuePurchase.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickContinuePurchase));
		this._btnBackCharacter.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickBackCharacter));
		// The bar starts HideHeight below its layout position and is moved under this popup's
		// parent. It is then no longer destroyed along with the popup.
		this._rootBottom.SetLocalPositionY(this._rootBottom.localPosition.y - this.HideHeight);
		this._rootBottom.SetParent(base.transform.parent);
		// Starts hidden at -HideHeight. Its tween moves it up to y 0.
		this._btnBackCharacter.transform.SetLocalPositionY(-this.HideHeight);
		base.Awake();
	}

	/// <summary>
	/// The static Construct calls Construct synchronously after opening, and Unity runs Start
	/// later, so IsCheckpoint already reflects the loaded data here.
	/// </summary>
	private void Start()
	{
		GameManager.ResetBoosters();
		this._selectCharacter.PreviewAlexCostume(GamePrefs.PlayerHatIndex, GamePrefs.PlayerShirtIndex);
		if (this.IsCheckpoint)
		{
			// A checkpoint locks the selector to the saved character. Destroying the
			// NavigationPanel removes only that component, not its GameObject.
			PlayerType type = this.GetPlayerTypeFromCheckpoint(this._checkpointData.PlayerIndex);
			this._selectCharacter.ShowOnlyCharacter(type);
			NavigationPanel componentInChildren = base.gameObject.GetComponentInChildren<NavigationPanel>();
			if (componentInChildren != null)
			{
				UnityEngine.Object.Destroy(componentInChildren);
			}
		}
		// The return target for the back-character button, until an owned character is selected.
		this._cachePlayerType = GamePrefs.PlayerType;
	}

	public void Construct(int zone, int stage)
	{
		this._txtStage.text = string.Format(this.StageStringFormat, zone, stage);
		this._zone = zone;
		this._stage = stage;
		// Must come before InitUI, which branches on IsCheckpoint throughout.
		this._checkpointData = StageDataManager.GetCurrentCheckpoint(this._zone, this._stage);
		this.InitUI();
	}

	/// <summary>
	/// A negative saved index falls back to the current player type. The result is clamped into
	/// 0..NumCharacter-1 and written back to the checkpoint; with 4 characters, an index of 7
	/// becomes 3.
	/// </summary>
	private PlayerType GetPlayerTypeFromCheckpoint(int index)
	{
		if (index < 0)
		{
			index = (int)GamePrefs.PlayerType;
		}
		index = Mathf.Clamp(index, 0, Configs.NumCharacter - 1);
		this._checkpointData.PlayerIndex = index;
		return (PlayerType)index;
	}

	private void EnableStartItemUI(bool enable)
	{
	}

	private void InitUI()
	{
		int starCount = StageDataManager.GetStageData(this._zone, this._stage).StarCount;
		this._boosterRoot.SetActive(!this.IsCheckpoint);
		if (this.IsCheckpoint)
		{
			// The cost is looked up with one fewer death when the ad continue was already used.
			// For example, DieTime 3 with CheckpointAds asks GetCheckpointCost(2).
			this._continuePrice = SingletonScriptableObject<EconomicConfig>.Instance.GetCheckpointCost(this._checkpointData.DieTime + (this._checkpointData.CheckpointAds ? -1 : 0));
			this._checkpointPanel.sizeDelta = new Vector2(this._checkpointPanel.sizeDelta.x, this._startCheckpointPanelHeight + 200f);
		}
		else
		{
			this._checkpointPanel.sizeDelta = new Vector2(this._checkpointPanel.sizeDelta.x, this._startCheckpointPanelHeight);
			this.InitInfo(starCount);
		}
		this._checkpointRoot.SetActive(this.IsCheckpoint);
		this.InitBottomButtons();
		this.EnableStartItemUI(false);
		this.SetStarUI(starCount);
		this._selectCharacter.OnSwitchCharacter += new Callback<int>(this.OnSwitchCharacter);
	}

	/// <summary>
	/// A checkpoint continue is free when the FreeContinue pref is set, there were no deaths, or it
	/// was already paid. The ad and purchase buttons are then hidden. Otherwise the plain Continue
	/// button is hidden, so the player must choose between the ad and a coin purchase.
	/// </summary>
	private void InitBottomButtons()
	{
		if (this.IsCheckpoint)
		{
			this._btnBackCharacter.SetShow(false);
			if (GamePrefs.FreeContinue || this._checkpointData.DieTime == 0 || this._checkpointData.Purchased)
			{
				this._btnContinueAds.SetShow(false);
				this._btnContinuePurchase.SetShow(false);
			}
			else
			{
				this._btnContinueAds.SetShow(!this._checkpointData.CheckpointAds);
				this._txtContinuePrice.text = this._continuePrice.ToString();
				this._btnContinue.SetShow(false);
			}
		}
		else
		{
			this._btnContinue.SetShow(true);
			this._btnRestart.SetShow(false);
			this._btnContinueAds.SetShow(false);
			this._btnContinuePurchase.SetShow(false);
			this._btnBackCharacter.SetShow(true);
		}
		// Both tweens are built once with auto-kill off. This keeps them reusable by
		// PlayForward/PlayBackwards in EnableBottomButtons and OnSwitchCharacter.
		if (this._bottomTween == null)
		{
			// The target is the current y plus HideHeight, which is the bar's layout position
			// before Awake lowered it.
			this._bottomTween = this._rootBottom.DOLocalMoveY(this._rootBottom.localPosition.y + this.HideHeight, this.ShowDuration, false);
			this._bottomTween.SetEase(Ease.OutBack).SetAutoKill(false).PlayForward();
		}
		if (this._backCharacterTween == null)
		{
			// Rises to y 0 in half the show duration. The button becomes clickable again only when
			// it arrives.
			this._backCharacterTween = this._btnBackCharacter.transform.DOLocalMoveY(0f, this.ShowDuration * 0.5f, false);
			this._backCharacterTween.SetEase(Ease.OutBack).SetAutoKill(false).OnComplete(delegate
			{
				this._btnBackCharacter.interactable = true;
			});
			this._backCharacterTween.Restart(true, -1f);
		}
	}

	private void SetStarUI(int starCount)
	{
		// Exactly three star objects are expected. For example, starCount 2 lights stars 0 and 1;
		// any count of 3 or more lights all three.
		for (int i = 0; i < 3; i++)
		{
			this._stars[i].SetActive(i < starCount);
		}
	}

	private void OnSwitchCharacter(int index)
	{
		PlayerType type = (PlayerType)index;
		// Selecting an owned character slides the back button down and makes that character the
		// new return target. Selecting an unowned one slides the button up so the player can
		// return.
		if (type.IsPurchased())
		{
			this._btnBackCharacter.interactable = false;
			this._backCharacterTween.PlayBackwards();
			this._cachePlayerType = type;
		}
		else
		{
			this._backCharacterTween.PlayForward();
		}
		this._boosterRoot.SetActive(!this.IsCheckpoint && type.IsPurchased());
		// Continue shows the locked UI material while the selected character is not owned.
		this._btnContinue.GetComponent<Image>().material = (type.IsPurchased() ? null : SingletonScriptableObject<MaterialFactory>.Instance.UILocked);
		this.InitPlayerInfo(index);
		this.InitBooster(index);
	}

	private void OnClickBackCharacter()
	{
		// Disabled until its tween completes again, which blocks repeated taps.
		this._btnBackCharacter.interactable = false;
		this._selectCharacter.SwitchCharacter(this._cachePlayerType);
	}

	private void OnClickRestart()
	{
		if (!this._btnRestart.gameObject.activeInHierarchy)
		{
			return;
		}
		MessagePopup.CreateConfirmTextIcon(Configs.TextWarning, Configs.TextResetCheckpoint, SingletonScriptableObject<SpriteFactory>.Instance.DeleteCheckpoint, new Callback<bool>(this.OnConfirmDelCheckpoint), true);
	}

	private void OnClickContinue()
	{
		// While Continue is hidden (a paid checkpoint continue), a click goes to the purchase
		// handler instead. That handler returns early if its own button is hidden too.
		if (!this._btnContinue.gameObject.activeInHierarchy)
		{
			this.OnClickContinuePurchase();
			return;
		}
		this.ContinueGame();
	}

	private void OnClickContinueAds()
	{
		if (!this._btnContinueAds.gameObject.activeInHierarchy)
		{
			return;
		}
		// After the reward, the ad continue is flagged on the checkpoint, which InitUI and
		// InitBottomButtons read. The purchase is logged with a price of 0.
		AdsManager.ShowRewardedVideo(delegate()
		{
			this.ContinueGame();
			this._checkpointData.CheckpointAds = true;
			Manager.LogEventBuyCheckpoint(0);
		}, true);
	}

	private void OnClickContinuePurchase()
	{
		if (!this._btnContinuePurchase.gameObject.activeInHierarchy)
		{
			return;
		}
		// With too few coins, the buy-coin popup opens with the needed price. Nothing is deducted.
		if (GamePrefs.Coin < this._continuePrice)
		{
			Manager.ShowBuyCoinPopup(this._continuePrice);
			return;
		}
		Manager.AddCoinDirect(-this._continuePrice);
		Manager.LogEventBuyCheckpoint(this._continuePrice);
		this.ContinueGame();
	}

	private void OnConfirmDelCheckpoint(bool isYes)
	{
		// On yes, the checkpoint is reset and the stage button refreshed. The menu closes and
		// reopens for the same stage once closed, so it is rebuilt without a checkpoint. The
		// bottom bar is raised again in both cases.
		if (isYes)
		{
			StageDataManager.ResetCheckpoint();
			StageSelection.Instance.ZoneButtons.ReInitStageButton(this._zone, this._stage);
			this.Close();
			this.OnClosed += delegate
			{
				StageSelection.Instance.OpenStageMenu(this._zone, this._stage, true);
			};
		}
		this.EnableBottomButtons(true);
	}

	private void ContinueGame()
	{
		// Not owned: any running tween on the buy-character root is killed and its scale reset, so
		// repeated taps do not stack. It then pulses once to 1.2 and back (two 0.15 s yoyo loops).
		if (!this._selectCharacter.PlayerType.IsPurchased())
		{
			DOTween.Kill(this._rootBuyCharacter, false);
			this._rootBuyCharacter.localScale = Vector3.one;
			this._rootBuyCharacter.transform.DOScale(1.2f, 0.15f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear);
			UINotificationText.Create(Configs.TextNotOwnCharacter);
		}
		else
		{
			CheckpointData checkpoint = StageDataManager.GetCheckpoint();
			// This stage's checkpoint is marked paid and saved before starting.
			if (this._checkpointData != null)
			{
				this._checkpointData.Purchased = true;
				StageDataManager.SaveCheckpoint();
			}
			else if (checkpoint.Stage != -1)
			{
				MessagePopup.CreateConfirmTextIcon(Configs.TextWarning, string.Format(Configs.TextOverwriteCheckpointDataFormat, checkpoint.Zone, checkpoint.Stage), SingletonScriptableObject<SpriteFactory>.Instance.DeleteCheckpoint, delegate(bool isConfirm)
				{
					if (isConfirm)
					{
						this.StartGame();
						StageDataManager.ResetCheckpoint();
					}
				}, true);
				return;
			}
			this.StartGame();
		}
	}

	private void StartGame()
	{
		// The chosen character is saved as the player type before the stage loads.
		GamePrefs.PlayerType = this._selectCharacter.PlayerType;
		StageSelection.Instance.EnableUI(false);
		StageSelection.PlayStage(this._zone, this._stage);
	}

	public override void Close()
	{
		// The bottom bar is lowered only when the popup's transition sequence is not already
		// playing.
		if (!this._transitionSequence.IsPlaying())
		{
			this.EnableBottomButtons(false);
		}
		base.Close();
	}

	private void EnableBottomButtons(bool enable)
	{
		if (enable)
		{
			this._bottomTween.PlayForward();
			return;
		}
		this._bottomTween.PlayBackwards();
	}

	public static StageMenu Construct(Transform parent, int zone, int stage)
	{
		// Open may return null. No setup runs then, and null is returned.
		StageMenu stageMenu = PopupHelper.Open<StageMenu>(SingletonScriptableObject<PrefabFactory>.Instance.StageMenu, parent);
		if (stageMenu != null)
		{
			stageMenu.Construct(zone, stage);
		}
		return stageMenu;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		this._backCharacterTween.SafeKill(false);
		this._bottomTween.SafeKill(false);
		// The bottom bar was moved out of this popup in Awake, so it has to be destroyed here.
		UnityEngine.Object.Destroy(this._rootBottom.gameObject);
	}

	public override void OnUpdateKey()
	{
		if (KeyManager.BackPressed)
		{
			this.Close();
		}
	}

	/// <summary>
	/// Only built without a checkpoint. It adds gem and coin rows, then at most one row for the
	/// current mission. Rows are colored by whether the stage holds enough: a coin mission of 50
	/// with 20 done needs 30, so the coin row gets true only if the stage has at least 30 coins.
	/// </summary>
	private void InitInfo(int starCount)
	{
		StageInfo stageInfo = StageInfo.Get(this._zone, this._stage);
		if (stageInfo == null)
		{
			return;
		}
		int itemCount = stageInfo.GetItemCount(ItemType.Gem);
		StageInfoItem stageInfoItem = this.AddStageInfoItem(SingletonScriptableObject<SpriteFactory>.Instance.IconGem, itemCount);
		int itemCount2 = stageInfo.GetItemCount(ItemType.Coin);
		StageInfoItem stageInfoItem2 = this.AddStageInfoItem(SingletonScriptableObject<SpriteFactory>.Instance.IconCoinStageMenu, itemCount2);
		Mission currentMission = MissionManager.CurrentMission;
		if (currentMission == null)
		{
			return;
		}
		MissionAction action = currentMission.Action;
		int targetId = currentMission.TargetId;
		int num = currentMission.Total - currentMission.Count;
		if (action == MissionAction.Defeat)
		{
			EnemyType enemyType = targetId.ToDefeatTarget().ToEnemyType();
			int enemyCount = stageInfo.GetEnemyCount(enemyType);
			// Negative counts from the stage info skip the row.
			if (enemyCount >= 0)
			{
				this.AddStageInfoItem(action, targetId, num, enemyCount);
			}
		}
		else if (action == MissionAction.Collect)
		{
			CollectionTarget collectionTarget = targetId.ToCollectionTarget();
			if (collectionTarget == CollectionTarget.Coin)
			{
				stageInfoItem2.SetTextColor(num <= itemCount2);
			}
			else if (collectionTarget == CollectionTarget.Gem)
			{
				stageInfoItem.SetTextColor(num <= itemCount);
			}
			else if (collectionTarget == CollectionTarget.Star)
			{
				// Stars still obtainable here are 3 minus those already earned.
				int num2 = 3 - starCount;
				if (num2 >= 0)
				{
					this.AddStageInfoItem(action, targetId, num, num2);
				}
			}
			else
			{
				ItemType itemType = collectionTarget.ToItemType();
				int itemCount3 = stageInfo.GetItemCount(itemType);
				if (itemCount3 >= 0)
				{
					this.AddStageInfoItem(action, targetId, num, itemCount3);
				}
			}
		}
		else if (action == MissionAction.Skill)
		{
			SkillTarget target = targetId.ToSkillTarget();
			SkillType type = target.ToSkillType();
			if (type.GetLevel(0) > 0)
			{
				// -1 makes AddStageInfoItem skip the color check.
				this.AddStageInfoItem(action, targetId, num, -1);
			}
		}
		else if (action == MissionAction.Discover)
		{
			DiscoveryTarget discoveryTarget = targetId.ToDiscoveryTarget();
			if (discoveryTarget == DiscoveryTarget.SecretArea)
			{
				int secretAreaCount = stageInfo.SecretAreaCount;
				if (secretAreaCount >= 0)
				{
					this.AddStageInfoItem(action, targetId, num, secretAreaCount);
				}
			}
			else if (discoveryTarget == DiscoveryTarget.SecretItem)
			{
				int secretItemCount = stageInfo.SecretItemCount;
				if (secretItemCount >= 0)
				{
					this.AddStageInfoItem(action, targetId, num, secretItemCount);
				}
			}
		}
		else if (action == MissionAction.Misc)
		{
			MiscTarget miscTarget = targetId.ToMiscTarget();
			if (miscTarget == MiscTarget.UseBooster)
			{
				// Hidden until a booster is equipped; OnToggleBooster updates it.
				StageInfoItem stageInfoItem3 = this.AddStageInfoItem(action, targetId, num, 1);
				this._infoBoosterItem = stageInfoItem3.gameObject;
				this._infoBoosterItem.SetShow(false);
			}
			else if (miscTarget == MiscTarget.HitCheckpoint)
			{
				int checkpointCount = stageInfo.CheckpointCount;
				if (checkpointCount >= 0)
				{
					this.AddStageInfoItem(action, targetId, num, checkpointCount);
				}
			}
		}
	}

	private StageInfoItem AddStageInfoItem(MissionAction missionAction, int targetId, int targetCount, int itemCount)
	{
		Sprite miniIcon = SingletonScriptableObject<MissionSpriteFactory>.Instance.GetMiniIcon(missionAction, targetId);
		StageInfoItem stageInfoItem = this.AddStageInfoItem(miniIcon, itemCount);
		// A negative itemCount means there is no count to compare, so the text color is left
		// unchanged.
		if (itemCount >= 0)
		{
			stageInfoItem.SetTextColor(targetCount <= itemCount);
		}
		return stageInfoItem;
	}

	private StageInfoItem AddStageInfoItem(Sprite icon, int count)
	{
		GameObject gameObject = SingletonScriptableObject<PrefabFactory>.Instance.StageInfoItem.Create(this._stageInfoContainer);
		StageInfoItem component = gameObject.GetComponent<StageInfoItem>();
		component.Construct(icon, count);
		return component;
	}

	private void InitPlayerInfo(int playerIndex)
	{
		PlayerType type = (PlayerType)playerIndex;
		HeroConfig heroConfig = SingletonScriptableObject<ShopConfig>.Instance.GetHeroConfig(type);
		// PCInfo defaults are used when the shop has no hero config for this type.
		int num = (heroConfig == null) ? PCInfo.Mana : heroConfig.Mana;
		int num2 = (heroConfig == null) ? PCInfo.HP : heroConfig.Hp;
		int num3 = (heroConfig == null) ? PCInfo.Ammo : heroConfig.GunData.Ammo;
		this._manaBarAnimator.gameObject.SetActive(num > 0);
		// The mana animator plays only the first time. The pref is set at once, so later opens
		// leave it disabled.
		if (!GamePrefs.ManaUnlocked)
		{
			this._manaBarAnimator.enabled = true;
			this._manaBarAnimator.Rebind();
			GamePrefs.ManaUnlocked = true;
		}
		else
		{
			this._manaBarAnimator.enabled = false;
		}
		// With a checkpoint, the bars show the saved values. Extra mana is shown only for a hero
		// that has mana.
		if (this.IsCheckpoint)
		{
			this.SetHPBar(this._checkpointData.GetHP(num2), num2);
			this.SetManaBar(this._checkpointData.GetMana(num), num);
			if (this._checkpointData.ShieldCount > 0)
			{
				this.SetShieldBar(this._checkpointData.ShieldCount);
			}
			if (this._checkpointData.ExtraManaCount > 0 && num > 0)
			{
				this.SetExtraManaBar(this._checkpointData.ExtraManaCount);
			}
			int num4 = this._checkpointData.GetAmmo(num3);
			this._ammoRoot.SetActive(num4 > 0);
			this._ammoRoot.GetComponentInChildren<Text>(true).text = string.Format(this.AmmoStringFormat, num4);
		}
		else
		{
			// Without a checkpoint, bars are full, booster bars hidden and ammo hidden.
			this.SetShieldBar(0);
			this.SetExtraManaBar(0);
			this.SetHPBar(num2, num2);
			this.SetManaBar(num, num);
			this._ammoRoot.SetActive(false);
		}
	}

	private void SetHPBar(int count, int total)
	{
		// The fill is count over total; for example, 150 of 200 HP gives 0.75. The dash marker on
		// the bar's parent is built from the total and the HP per segment.
		this._hpBar.Construct((float)count / (float)total);
		this._hpBar.transform.parent.GetComponentInChildren<PlayerProgressBarDash>().Construct(total, Configs.HPPerSeed);
	}

	private void SetManaBar(int count, int total)
	{
		this._manaBar.Construct((float)count / (float)total);
		this._manaBar.transform.parent.GetComponentInChildren<PlayerProgressBarDash>().Construct(total, Configs.ManaPerSeed);
	}

	private void SetShieldBar(int count)
	{
		// Hidden for counts of 0 or less. The fill is measured against the configured full shield
		// amount.
		this._shieldBar.gameObject.SetActive(count > 0);
		this._shieldBarCover.gameObject.SetActive(count > 0);
		this._shieldBar.Construct((float)count / (float)SingletonScriptableObject<BoosterConfig>.Instance.ShieldAmount);
	}

	private void SetExtraManaBar(int count)
	{
		this._extraManaBar.gameObject.SetActive(count > 0);
		this._extraManaCover.gameObject.SetActive(count > 0);
		this._extraManaBar.Construct((float)count / (float)SingletonScriptableObject<BoosterConfig>.Instance.ManaAmount);
	}
}
