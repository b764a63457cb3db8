using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Firebase.RemoteConfig;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Rendering;
using DG.Tweening.Core;

/// <summary>
/// Shows one timed offer at a time. Hard offers are shown in index order until HardOfferIndex
/// reaches the end of HardOfferCombos, and after that a random valid OfferCombo is shown.
/// OfferState above zero means the current offer was bought.
/// </summary>
public class ShopOfferButton : ShopBaseButton
{
	[SerializeField]
	private Image		_clockBG;
	[SerializeField]
	private Image		_background;            // Update for dynamic background
	[SerializeField]
	private Image		_multipleValue;
	[SerializeField]
	private Transform	_offerRoot;             // Container of all offer choices
	[SerializeField]
	private GameObject	_countDownRoot;         // Root of the count down UI
	[SerializeField]
	private ShopBuyButton	_buyButton;
	[SerializeField]
	private GameObject	_pendingIAPObj;

	// count down UI
	private Text	_txtCountDown;

	// Effect playback
	private Button	_button;

	// Time parameters
	private TimeSpan	_remainTime;

	// Offer data
	private ShopOfferCombo	_offer;

	// UI type to use when rendering choices of offer
	private OfferUIType     _uiType;

	// Misc
	private ShopMiscConfig _config
	{
		get
		{
			// Read on every access, so edits to the config asset apply without caching here.
			return SingletonScriptableObject<ShopConfig>.Instance.MiscConfig;
		}
	}

	//////////////////////////////////////////////////////////////////////
	// Offer update
	//////////////////////////////////////////////////////////////////////

	void Awake()
	{
		_button	= GetComponent<Button>();

		// Setup count down parameters
		_txtCountDown = _countDownRoot.GetComponentInChildren<Text>();
		_countDownRoot.GetComponentInChildren<UIClock>().OnTick += OnTick;

		// Setup button for purchase
		_button.onClick.AddListener(OnClick);
	}

	void Start()
	{
		UpdateOffer();
	}

	private void UpdateOffer()
	{
		// Need check if GamePrefs.OfferTime has never been set
		if (!GamePrefs.OfferTime.HasValue)
		{
			// The first run stamps the current time, so the first offer lasts a full
			// DailyRewardSec period.
			GamePrefs.OfferTime	= DateTime.Now;
		}

		// Calculate remain time that left before offer update
		var	passedTime	= GamePrefs.OfferTime.HasValue ? DateTime.Now.Subtract(GamePrefs.OfferTime.Value) : TimeSpan.Zero;

		_remainTime	= TimeSpan.FromSeconds(_config.DailyRewardSec).Subtract(passedTime);
		// Rounds to whole seconds so that OnTick's one-second steps reach exactly zero. Example:
		// 86399.6 s becomes 86400 s.
		_remainTime	= TimeSpan.FromSeconds(Mathf.Round((float)_remainTime.TotalSeconds));

		// Check if stored OfferIndex is valid before using it
		GamePrefs.OfferIndex	= FixOfferComboIndex();
		// Both indexes are repaired before use, so a save file with out-of-range values can't
		// index past the arrays below.
		GamePrefs.HardOfferIndex	= FixHardOfferComboIndex();

		// When the time has run out, whether the offer was bought or not, the next offer is
		// rolled.
		var	state	= _remainTime.TotalSeconds <= 0;

		// Check if need to reroll OfferCombo
		if (state)
		{
			// When OfferCombo is old change it to new and shown it
			GamePrefs.OfferTime	= DateTime.Now;
			// Clears the purchased state so the new offer is shown as buyable.
			GamePrefs.OfferState	= -1;

			GamePrefs.HardOfferIndex	= NextHardOfferComboIndex();
			GamePrefs.OfferIndex	= GetRandomOfferComboIndex();

			// Calls itself again with the fresh OfferTime. The remaining time is now positive, so
			// this recursion stops after one level.
			UpdateOffer();

			return;
		}

		// Check if we need to show hard offer first
		var	hardOfferIndex	= GamePrefs.HardOfferIndex;

		// Use OfferCombos depending on current typey
		if (hardOfferIndex < _config.HardOfferCombos.Length)
		{
			// While a hard offer index is in range, it takes priority over the random pool.
			_offer	= _config.HardOfferCombos[hardOfferIndex];
		}
		else
		{
			_offer	= _config.OfferCombos[GamePrefs.OfferIndex];
		}

		// Setup UI element of the offer
		ConstructOfferCombo(_offer);

		// Setup buying button with buy data of the offer
		_buyButton.Init(_offer.BuyData, null);
		_buyButton.SetIAPPendingObj(_pendingIAPObj);

		// Check if we need to set as visited offer
		transform.TraverseComponentsInChildren<Transform>((trans) =>
		{
			var	img	= trans.GetComponent<Image>();

			// A purchased offer greys out every Image under this button and strips its effects.
			if (img != null && GamePrefs.OfferState > 0)
			{
				img.material	= SingletonScriptableObject<MaterialFactory>.Instance.UIDisabled;
			}
			else if (img != null && img.material == SingletonScriptableObject<MaterialFactory>.Instance.UIDisabled)
			{
				img.material	= null;
			}

			if (GamePrefs.OfferState > 0)
			{
				var	sObj	= trans.GetComponent<ShopOfferEffects>();

				if (sObj != null)
				{
					sObj.DestroyAllEffect();
				}
			}
		});

		if (GamePrefs.OfferState > 0)
		{
			_buyButton.Text.text	= "Purchased";
			_buyButton.Text.color	= Color.white;

			_buyButton.Icon.sprite	= SingletonScriptableObject<SpriteFactory>.Instance.IconTick;
			_buyButton.Icon.material	= null;
			_buyButton.Icon.transform.parent.SetShow(true);

			// A purchased offer hides the clock rather than counting down.
			ResetTimeText();

			return;
		}

		// CountDown text
		if (GamePrefs.OfferState <= 0)
		{
			if (_clockBG != null)
			{
				_clockBG.transform.parent.SetShow(true);
			}

			UpdateTimeText();

			return;
		}
	}

	/*
	 * Support functions for UpdateOffer
	 * Separated for reading convenience
	 */

	private void ConstructOfferCombo(ShopOfferCombo offerCombo)
	{
		// Main container of all offer items
		var	container	= CreateOfferContainer(offerCombo);

		// Setup item prefab for different type
		_background.sprite	= SingletonScriptableObject<SpriteFactory>.Instance.OfferBGNormal(offerCombo.MultipleValue);
		_clockBG.sprite	= SingletonScriptableObject<SpriteFactory>.Instance.OfferClockBG(offerCombo.MultipleValue);

		_multipleValue.sprite	= SingletonScriptableObject<SpriteFactory>.Instance.OfferMultipleIcon(offerCombo.MultipleValue);
		_multipleValue.gameObject.SetActive(_multipleValue.sprite != null);

		// Create all offer items
		for (var i = 0; i < offerCombo.ShopOffers.Length; ++i)
		{
			CreateOfferUI(offerCombo.ShopOffers[i], container);
		}
	}

	/// <summary>
	/// A Zone item takes priority over a Hero item, and the first one found decides the container.
	/// Without either, the Normal container is used.
	/// </summary>
	private Transform CreateOfferContainer(ShopOfferCombo offerCombo)
	{
		// Destroy old container
		_offerRoot.DestroyChildren();

		// Create one of following container depend on comobo's type
		for (var i = 0; i < offerCombo.ShopOffers.Length; ++i)
		{
			if (offerCombo.ShopOffers[i].Type == ShopOfferType.Zone)
			{
				_uiType	= OfferUIType.Zone;

				return SingletonScriptableObject<PrefabFactory>.Instance.ShopOfferZoneContainer.Create(_offerRoot).transform;
			}

			if (offerCombo.ShopOffers[i].Type == ShopOfferType.Hero)
			{
				_uiType	= OfferUIType.Hero;

				return SingletonScriptableObject<PrefabFactory>.Instance.ShopOfferHeroContainer.Create(_offerRoot).transform;
			}
		}

		_uiType	= OfferUIType.Normal;

		return SingletonScriptableObject<PrefabFactory>.Instance.ShopOfferNormalContainer.Create(_offerRoot).transform;
	}

	private void CreateOfferUI(ShopOffer offer, Transform container)
	{
		var	prefab	= SingletonScriptableObject<PrefabFactory>.Instance.ShopOfferNormal;
		var	root	= container;

		// There's separated container for different size of amount text
		switch (_uiType)
		{
		case OfferUIType.Normal:
			// The Normal container has two slots. Items go into child 1 until it holds two, and
			// the rest go into child 0.
			if (container.GetChild(1).childCount >= 2)
			{
				root	= container.GetChild(0);
			}
			else
			{
				root	= container.GetChild(1);
			}

			break;
		}

		root.SetShow(true);

		// Select sprite from offer data
		Sprite	sprite	= null;

		switch (offer.Type)
		{
		case ShopOfferType.Coin:
			sprite	= SingletonScriptableObject<SpriteFactory>.Instance.GetCoinPackIcon(offer.Value);
			break;
		case ShopOfferType.Gem:
			sprite	= SingletonScriptableObject<SpriteFactory>.Instance.GetGemPackIcon(offer.Value);
			break;
		case ShopOfferType.Star:
			sprite	= SingletonScriptableObject<SpriteFactory>.Instance.GetStarPackIcon(offer.Value);
			break;
		case ShopOfferType.CostumeCombo:
			prefab	= SingletonScriptableObject<PrefabFactory>.Instance.ShopOfferCostume;

			sprite	= SingletonScriptableObject<ShopConfig>.Instance.CostumeConfig.Combos[offer.Value].ComboIcon;
			break;
		case ShopOfferType.DamageBooster:
			sprite	= SingletonScriptableObject<SpriteFactory>.Instance.IconBooster(Booster.Damage);
			// The booster cases fall through so that each case keeps the first sprite set and all
			// three share the booster prefab. This path returns early, skipping the shared prefab
			// code below.
			goto case ShopOfferType.ManaBooster;
		case ShopOfferType.ManaBooster:
			sprite	= sprite == null ? SingletonScriptableObject<SpriteFactory>.Instance.IconBooster(Booster.Mana) : sprite;
			goto case ShopOfferType.ShieldBooster;
		case ShopOfferType.ShieldBooster:
			sprite	= sprite == null ? SingletonScriptableObject<SpriteFactory>.Instance.IconBooster(Booster.Shield) : sprite;

			prefab	= SingletonScriptableObject<PrefabFactory>.Instance.ShopOfferBooster;

			var	go	= prefab.Create(root, false);

			go.GetComponent<ShopBoosterIcon>().Construct(sprite, offer.Value);
			return;
		case ShopOfferType.Zone:
			prefab	= SingletonScriptableObject<PrefabFactory>.Instance.ShopOfferZone;
			sprite	= SingletonScriptableObject<SpriteFactory>.Instance.ZoneIcon(offer.Value);

			// A zone offer overrides the background and clock sprites set in ConstructOfferCombo.
			_background.sprite	= SingletonScriptableObject<SpriteFactory>.Instance.OfferBGZones(offer.Value);
			_clockBG.sprite	= SingletonScriptableObject<SpriteFactory>.Instance.OfferClockBackgroundZone;

			break;
		case ShopOfferType.Permanent:
			sprite	= SingletonScriptableObject<SpriteFactory>.Instance.GetPermanentIcon(offer.Value);

			break;
		case ShopOfferType.Hero:
			sprite	= SingletonScriptableObject<SpriteFactory>.Instance.GetOfferHero(offer.Value);

			_background.sprite	= SingletonScriptableObject<SpriteFactory>.Instance.OfferHero((PlayerType)offer.Value);

			break;
		}

		// Instantiate prefab
		if (prefab != null)
		{
			var	go	= prefab.CreateLocal(root);

			// Set icon
			if (sprite != null)
			{
				go.transform.GetChild("Icon", true).GetComponent<Image>().sprite	= sprite;
			}
			else
			{
				// With no icon, the item is kept as a transparent 260-wide spacer instead of being
				// removed.
				go.GetComponent<RectTransform>().SetUIWidth(260f);

				var	goImages	= go.GetComponentsInChildren<Image>();

				for (var i = 0; i < goImages.Length; ++i)
				{
					goImages[i].color	= Color.clear;
				}
			}

			// Set amount text
			switch (offer.Type)
			{
			case ShopOfferType.Coin:
			case ShopOfferType.Gem:
			case ShopOfferType.Star:
			case ShopOfferType.DamageBooster:
			case ShopOfferType.ManaBooster:
			case ShopOfferType.ShieldBooster:
				go.GetComponentInChildren<Text>(true).text	= offer.Value.ToPriceString();
				break;
			}
		}
	}

	//////////////////////////////////////////////////////////////////////
	// Implementation
	//////////////////////////////////////////////////////////////////////

	private void OnClick()
	{
		// An offer already bought can't be bought again until the next rotation.
		if (GamePrefs.OfferState > 0)
		{
			UINotificationText.Create(Configs.TextNewOfferComingSoon);
			return;
		}
		else if (!_buyButton.IsAffordable())
		{
			// If the player can't afford it, the purchase continues to confirmation only when
			// SolveAffordable reports success.
			_buyButton.SolveAffordable((ok) =>
			{
				if (!ok)
				{
					return;
				}

				ConfirmPurchase();
			});

			return;
		}
		else if (_buyButton.BuyData.Type == BuyType.IAP)
		{
			// IAP goes straight to the store and skips the confirmation popup.
			_buyButton.BuyCallback	= OnBuy;
			_buyButton.Buy();

			return;
		}

		ConfirmPurchase();
	}

	private void ConfirmPurchase()
	{
		ConfirmPurchaseOfferPopup.Create(gameObject, _offer.BuyData, OnBuy);
	}

	// Countdown
	private void OnTick()
	{
		// Time keeps decreasing while a popup is open, but the offer is only rerolled once no
		// popup is showing.
		_remainTime	= _remainTime.Subtract(TimeSpan.FromSeconds(1));

		// Wait until this popup is closed
		if (PopupBehaviour.PopupCount > 0)
		{
			return;
		}

		// Update offer if current offer is out of date
		if (_remainTime.TotalSeconds <= 0)
		{
			UpdateOffer();
		}
		else if (GamePrefs.OfferState <= 0)
		{
			UpdateTimeText();
		}
	}

	private void OnBuy(bool success)
	{
		LogBuyOffer(success);

		if (!success)
		{
			return;
		}

		// Marked purchased before granting, so a click during the grant animations is rejected.
		GamePrefs.OfferState	= 1;

		ApplyOfferCombo();

		UpdateOffer();
	}

	private void ApplyOfferCombo()
	{
		// Move zone offer to the end so it is applied last
		for (var i = 0; i < _offer.ShopOffers.Length; ++i)
		{
			// The first Zone item is swapped to the end so the other grants finish before the zone
			// unlock flow runs. This changes the order inside the config array itself.
			if (_offer.ShopOffers[i].Type != ShopOfferType.Zone)
			{
				continue;
			}

			var	temp	= _offer.ShopOffers[i];

			_offer.ShopOffers[i]	= _offer.ShopOffers[_offer.ShopOffers.Length - 1];
			_offer.ShopOffers[_offer.ShopOffers.Length - 1]	= temp;
			break;
		}

		ApplyOfferComboContinuous(0);
	}

	private void ApplyOfferComboContinuous(int offerIndex)
	{
		// Grants items one by one, and each one starts only after the previous one calls its
		// completion.
		if (offerIndex >= _offer.ShopOffers.Length)
		{
			return;
		}

		// Wait for complete callback before continue desk other with anim time
		ApplyOffer(_offer.ShopOffers[offerIndex], () =>
		{
			ApplyOfferComboContinuous(offerIndex + 1);
		});
	}

	/*
	 * For static background
	 * Add all directly
	 */
	public static void ApplyOfferComboBackground()
	{
		// Grants the current offer instantly with no animation. It picks the combo the same way
		// UpdateOffer does.
		LogBuyOffer(true);

		var	config	= SingletonScriptableObject<ShopConfig>.Instance.MiscConfig; 
		GamePrefs.OfferState	= 1;

		ShopOfferCombo	combo;

		// Check if we need to show hard offer first
		var	hardOfferIndex	= GamePrefs.HardOfferIndex;

		// Use OfferCombos depending on current typey
		if (hardOfferIndex >= 0 && hardOfferIndex < config.HardOfferCombos.Length)
		{
			combo	= config.HardOfferCombos[hardOfferIndex];
		}
		else
		{
			combo	= config.OfferCombos[GamePrefs.OfferIndex];
		}

		for (var i = 0; i < combo.ShopOffers.Length; ++i)
		{
			ApplyOfferBackground(combo.ShopOffers[i]);
		}
	}

	private void ApplyOffer(ShopOffer offer, Callback onComplete)
	{
		// Items with no completion flow of their own wait this many seconds before the next item
		// is granted.
		var	delay	= 1f;

		switch (offer.Type)
		{
		case ShopOfferType.Coin:
			Manager.AddCoinPos(offer.Value, transform.position);
			break;
		case ShopOfferType.Gem:
			Manager.AddGemPos(offer.Value, transform.position);
			break;
		case ShopOfferType.DamageBooster:
			ShopManager.Instance.SwitchTab(ShopManager.Tab.Misc);
			Manager.AddBoosterPos(offer.Value, Booster.Damage, transform.position);
			break;
		case ShopOfferType.ManaBooster:
			ShopManager.Instance.SwitchTab(ShopManager.Tab.Misc);
			Manager.AddBoosterPos(offer.Value, Booster.Mana, transform.position);
			break;
		case ShopOfferType.ShieldBooster:
			ShopManager.Instance.SwitchTab(ShopManager.Tab.Misc);
			Manager.AddBoosterPos(offer.Value, Booster.Shield, transform.position);
			break;
		case ShopOfferType.Star:
			var	level	= PCInfo.Level;

			// Wait fo increasing level complete
			StageSelection.Instance.OnCompleteLevelUp	= onComplete;
			PCInfo.AddStar(offer.Value);

			// A level-up calls onComplete itself, so the delayed call below is skipped. Without a
			// level-up the hook is cleared so it can't fire later.
			if (level != PCInfo.Level)
			{
				// Level up invokes the completion callback
				return;
			}
			else
			{
				StageSelection.Instance.OnCompleteLevelUp	= null;
			}

			break;
		case ShopOfferType.CostumeCombo:
			// Costume and zone flows call onComplete themselves, so these cases return before the
			// delayed call.
			ShopManager.ShopCostume.FocusAndBuyCostume(ShopCostume.Type.Combo, (CostumeType)offer.Value, onComplete);
			return;
		case ShopOfferType.Zone:
			StageSelection.Instance.UnlockZone(offer.Value, onComplete);
			return;
		case ShopOfferType.Permanent:
			((Permanent)offer.Value).SetValue(true);
			ShopManager.ShopMisc.RefreshPermanentGroup();

			break;
		case ShopOfferType.Hero:
			ShopManager.SelectCharacter.BuyCharacter((PlayerType)offer.Value);

			ShopManager.Instance.SwitchTab(ShopManager.Tab.Skill);

			// The hero just bought may make the current offer invalid, so the offer is replaced
			// immediately.
			RerollAnotherOffer();

			break;
		default:
			Debug.LogFormat("Undefined {0}:{1}", typeof(ShopOfferType).ToString(), offer.Type);
			break;
		}

		DOVirtual.DelayedCall(delay, () =>
		{
			onComplete.SafeInvoke();
		});
	}

	/*
	 * Like ApplyOffer
	 * But added all directly
	 */
	private static void ApplyOfferBackground(ShopOffer offer)
	{
		switch (offer.Type)
		{
		case ShopOfferType.Coin:
			Manager.AddCoinDirect(offer.Value);
			break;
		case ShopOfferType.Gem:
			Manager.AddGemDirect(offer.Value);
			break;
		case ShopOfferType.DamageBooster:
			Manager.AddBoosterDirect(offer.Value, Booster.Damage);
			break;
		case ShopOfferType.ManaBooster:
			Manager.AddBoosterDirect(offer.Value, Booster.Mana);
			break;
		case ShopOfferType.ShieldBooster:
			Manager.AddBoosterDirect(offer.Value, Booster.Shield);
			break;
		case ShopOfferType.Star:
			PCInfo.AddStar(offer.Value);
			break;
		case ShopOfferType.CostumeCombo:
			GamePrefs.PurchaseHat(offer.Value);
			GamePrefs.PurchaseShirt(offer.Value);
			break;
		case ShopOfferType.Zone:
			StageDataManager.UnlockToStage(offer.Value, 1);
			break;
		case ShopOfferType.Permanent:
			((Permanent)offer.Value).SetValue(true);
			break;
		case ShopOfferType.Hero:
			ExtensionMethods.SetPurchased((PlayerType)offer.Value, true);
			GamePrefs.PlayerType = (PlayerType)offer.Value;
			break;
		default:
			Debug.LogFormat("Undefined {0}:{1}", typeof(ShopOfferType).ToString(), offer.Type);
			break;
		}
	}

	/*
	 * If either one of item is invalid, whole offer is invalid
	 */
	private static bool IsOfferComboOK(ShopOfferCombo offerCombo)
	{
		for (var i = 0; i < offerCombo.ShopOffers.Length; ++i)
		{
			if (!IsOfferOK(offerCombo.ShopOffers[i]))
			{
				return false;
			}
		}

		return true;
	}

	/*
	 * It's invalid offer if player purchase that product already
	 */
	private static bool IsOfferOK(ShopOffer offer)
	{
		switch (offer.Type)
		{
		case ShopOfferType.Coin:
		case ShopOfferType.Gem:
		case ShopOfferType.DamageBooster:
		case ShopOfferType.ShieldBooster:
			return true;
		case ShopOfferType.ManaBooster:
			// Mana boosters are only offered once that skill is unlocked or any hero is unlocked.
			return Configs.IsSkillUnlockUse(GamePrefs.SpecialSkillLevel) || GamePrefs.AnyHeroUnlocked;
		case ShopOfferType.Star:
			return !PCInfo.IsMaxLevel;
		case ShopOfferType.CostumeCombo:
			return !GamePrefs.IsComboOwned(offer.Value);
		case ShopOfferType.Zone:
			// A zone is offered only when it is still locked and the zone before it is already
			// unlocked.
			return !StageDataManager.GetStageData(offer.Value, 1).IsUnlocked && StageDataManager.GetStageData(offer.Value - 1, 1).IsUnlocked;
		case ShopOfferType.Permanent:
			return !((Permanent)offer.Value).GetValue();
		case ShopOfferType.Hero:
			return !((PlayerType)offer.Value).IsPurchased();
		default:
			Debug.LogFormat("Undefined {0}:{1}", typeof(ShopOfferType).ToString(), offer.Type);
			return false;
		}
	}

	// Update UI string of time text after new TimeSpan is set
	private void UpdateTimeText()
	{
		_txtCountDown.text	= ((float)_remainTime.TotalSeconds).ToShortTimeString();
	}

	// Reset visual indicators of remaining time of this offer
	private void ResetTimeText()
	{
		_clockBG.transform.parent.SetShow(false);
	}

	private int	GetRandomOfferComboIndex()
	{
		// Generate shuffled list of indexes to iterate in
		var	indexes	= new List<int>();

		for (var i = 0; i < _config.OfferCombos.Length; ++i)
		{
			indexes.Add(i);
		}

		indexes.Shuffle();

		// Iterate in order though shuffled list but break up with the first one meets condition
		for (var i = 0; i < indexes.Count; ++i)
		{
			var	index	= indexes[i];

			if (!IsOfferComboOK(_config.OfferCombos[index]))
			{
				continue;
			}

			return index;
		}

		// If all OfferCombos fail condition check
		return UnityEngine.Random.Range(0, _config.OfferCombos.Length);
	}

	public void SwitchToConfirmUI()
	{
		// Used when this button is shown inside the confirm popup, where the buy button and clock
		// aren't wanted.
		Destroy(_buyButton.gameObject);
		Destroy(_clockBG.transform.parent.gameObject);
	}

	//////////////////////////////////////////////////////////////////////
	// Misc
	//////////////////////////////////////////////////////////////////////

	/*
	 * Simple log event function
	 */
	private static void	LogBuyOffer(bool success)
	{
		var	hardOfferIndex	= GamePrefs.HardOfferIndex;

		// Logged as a hard offer while the index is inside HardOfferCombos. That matches how
		// UpdateOffer picked the offer.
		if (hardOfferIndex < SingletonScriptableObject<ShopConfig>.Instance.MiscConfig.HardOfferCombos.Length)
		{
			Manager.LogEventBuyHardOffer(hardOfferIndex, success);
		}
		else
		{
			Manager.LogEventBuyOffer(GamePrefs.OfferIndex, success);
		}
	}

	//////////////////////////////////////////////////////////////////////
	// Temporarily patch method
	//////////////////////////////////////////////////////////////////////

	private int FixOfferComboIndex()
	{
		// Safety code to recover reasonable index for offer combo data
		if (GamePrefs.OfferIndex < 0 || GamePrefs.OfferIndex >= _config.OfferCombos.Length)
		{
			GamePrefs.OfferIndex	= GetRandomOfferComboIndex();
		}
		return GamePrefs.OfferIndex;
	}

	private int FixHardOfferComboIndex()
	{
		// If save file go back to older version where HardOfferIndex is -1 then initialize as 0
		GamePrefs.HardOfferIndex	= GamePrefs.HardOfferIndex < 0 ? 0 : GamePrefs.HardOfferIndex;

		// Check max value
		if (GamePrefs.HardOfferIndex < _config.HardOfferCombos.Length &&
			GamePrefs.OfferState <= 0 &&
			!IsOfferComboOK(_config.HardOfferCombos[GamePrefs.HardOfferIndex]))
		{
            // Looking for hard offer that can be active
            GamePrefs.HardOfferIndex = NextHardOfferComboIndex();
		}

		return GamePrefs.HardOfferIndex;
	}

	// Set another offer if current one is comepleted and a new one could be active
	public void RerollAnotherOffer()
	{
		// Do nothing if current offer is purchased or still valid (not active)
		if (GamePrefs.OfferState > 0 || (_offer != null && IsOfferComboOK(_offer)))
		{
			return;
		}

		// Next index check
		var	next	= GamePrefs.HardOfferIndex;

		GamePrefs.HardOfferIndex = NextHardOfferComboIndex();

		// Reset time if there's another offer can be b active
		if (next != GamePrefs.HardOfferIndex)
		{
			GamePrefs.OfferState	= -1;
		}

		UpdateOffer();
	}
	
	private static int NextHardOfferComboIndex()
	{
		++GamePrefs.HardOfferIndex;

		// Set to max value
		if (GamePrefs.HardOfferIndex >= SingletonScriptableObject<ShopConfig>.Instance.MiscConfig.HardOfferCombos.Length)
		{
			// Clamped to Length, which means all hard offers are used up and random offers follow.
			GamePrefs.HardOfferIndex	= SingletonScriptableObject<ShopConfig>.Instance.MiscConfig.HardOfferCombos.Length;
		}
		// Looking for next offer that valid to purchase
		else if (!IsOfferComboOK(SingletonScriptableObject<ShopConfig>.Instance.MiscConfig.HardOfferCombos[GamePrefs.HardOfferIndex]))
		{
			// Recursion skips invalid hard offers. Its depth is at most the number of hard combos.
			NextHardOfferComboIndex();
		}

		return GamePrefs.HardOfferIndex;
	}

	// For prefab selcetion
	private enum OfferUIType
	{
		Hero,
		Normal,
		Zone,
	}
}
