/*
 * Holds sprites and two stage colors assigned in the Unity inspector, and hands them to game and
 * UI code through read-only properties and lookup methods. Most lookups turn a game value into an
 * array index. Some subtract one from a 1-based level, zone or enum value, some use the enum value
 * unchanged, and several clamp the index so out-of-range input falls back to the first or last
 * entry. Shop pack icons are picked by threshold rather than by index, through ShopPackIcon
 * entries and their minimum values. Lookups that test for specific values (HP change, column
 * count, notification text) return null for anything they don't list.
 */
using UnityEngine;

public class SpriteFactory : SingletonScriptableObject<SpriteFactory>
{
	public static readonly int NumGemPackIcon = 7;
	public static readonly int NumCoinPackIcon = 7;
	public static readonly int NumStarPackIcon = 9;
	public static readonly int MaxOfferMultiple = 3;

    [SerializeField]
    [Header("Common")]
	private Sprite _pixel;
	/// <summary>
	/// Public fields rather than properties; GetHP returns these for HP changes of +1, -1 and -2.
	/// </summary>
	public Sprite PlusOne;
    public Sprite MinusOne;
    public Sprite MinusTwo;

	[SerializeField]
    [Header("Platforms")]
    private Sprite _elastic1x1;
    [SerializeField]
    private Sprite _elastic2x2;
    [SerializeField]
	private Sprite _elastic3x3;

	[SerializeField]
    [Header("Shop")]
    private Sprite _buttonBuy;
	[SerializeField]
    private Sprite _buttonUpgrade;
	[SerializeField]
	private Sprite _buttonEquiment;
    [SerializeField]
    private Sprite _iconDamage;
    [SerializeField]
    private Sprite _iconCombo;
    [SerializeField]
    private Sprite _iconCritical;
    [SerializeField]
    private Sprite _pinLevel;
    [SerializeField]
    private Sprite _pinLevelLock;
    [SerializeField]
    private Sprite _iconAutoGun;
	[SerializeField]
    private Sprite _iconAmmo;
    [SerializeField]
    private Sprite _iconPiecring;

    /// <summary>
    /// GetBorderItem reads indices 0 through 5 of this array.
    /// </summary>
    [Element("Border")]
    [SerializeField]
    private Sprite[] _borderItems;
    [SerializeField]
    private Sprite _borderItemLock;

    [SerializeField]
    [Header("UI In Game")]
    private Sprite _deleteCheckpoint;
    [SerializeField]
    private Sprite _iconTick;
    [SerializeField]
    private Sprite _watchAdsEnabled;
    [SerializeField]
    private Sprite _watchAdsDisabled;
    [SerializeField]
    private Sprite _coinEnabled;
    [SerializeField]
    private Sprite _coinDisabled;
    [SerializeField]
	private Sprite _shootingControlIcon;
    [SerializeField]
    private Sprite _attackControlIcon;
    [SerializeField]
	private Sprite _gemNumber;

	[SerializeField]
	[Header("Texts")]
	private Sprite _fullHpText;
    [SerializeField]
    private Sprite _fullManaText;
    [SerializeField]
    private Sprite _fullGunText;
    [SerializeField]
    private Sprite _savedText;
    [SerializeField]
    private Sprite _lockedText;
	[SerializeField]
    private Sprite _notReadyText;
    [SerializeField]
    private Sprite _secretItemText;

    [SerializeField]
    [Header("Obstacles")]
    private Sprite[] _laserDiodeOns;
    [SerializeField]
    private Sprite[] _laserSegments;

    [SerializeField]
    [Header("Stage")]
    private Sprite _videoBag;
    [SerializeField]
    private Sprite _interstitialBag;

    [SerializeField]
    [Header("UI Common")]
    private Sprite _iconNotificationLow;
    [SerializeField]
    private Sprite _iconNotificationNormal;

    [Space]
    [SerializeField]
    private Sprite _iconGem;
    [SerializeField]
    private Sprite _iconCoinPrice;
    [SerializeField]
    private Sprite _iconCoinStageMenu;
    [SerializeField]
    private Sprite _iconWatchAds;

    [Space]
    [SerializeField]
    private Sprite[] _controlButtons;

    [SerializeField]
    [Space]
    private Sprite _frameLocked;
    /// <summary>
    /// FrameMaxed reads the last entry of this array, and Frames hands out the array itself.
    /// </summary>
    [SerializeField]
    private Sprite[] _frames;

    [SerializeField]
    [Space]
    private Sprite[] _iconBosses;

    [SerializeField]
    private Sprite[] _iconBoosters;

    [SerializeField]
    private Sprite _iconRandom;

	public Sprite Pixel
	{
		get
		{
			return _pixel;
		}
	}

    /// <summary>
    /// Maps an HP change to its floating sprite. Only +1, -1 and -2 have one, so 0, +2 or -3 give
    /// null for the caller to handle.
    /// </summary>
    public UnityEngine.Sprite GetHP(int hp)
    {
        if (hp == 1)
        {
            return PlusOne;
        }
        if (hp == -1)
        {
            return MinusOne;
        }
        if (hp == -2)
        {
            return MinusTwo;
        }

        return null;
    }	

    /// <summary>
    /// Picks the elastic platform sprite by width in columns; only 1, 2 and 3 are covered, and any
    /// other width returns null.
    /// </summary>
    public UnityEngine.Sprite GetElasticPlatform(int column)
    {
        if (column == 1)
        {
            return _elastic1x1;
        }
        if (column == 2)
        {
            return _elastic2x2;
        }
        if (column == 3)
        {
            return _elastic3x3;
        }

        return null;
    }

    #region Shop
    public Sprite ButtonBuy
    {
        get
        {
            return _buttonBuy;
        }
    }

    public Sprite ButtonUpgrade
    {
        get
        {
            return _buttonUpgrade;
        }
    }

    public Sprite ButtonEquiment
    {
        get
        {
            return _buttonEquiment;
        }
    }

    public Sprite IconDamage
    {
        get
        {
            return _iconDamage;
        }
    }

    public Sprite IconCombo
    {
        get
        {
            return _iconCombo;
        }
    }

    public Sprite IconCritical
    {
        get
        {
            return _iconCritical;
        }
    }

    public Sprite PinLevel
    {
        get
        {
            return _pinLevel;
        }
    }

    public Sprite PinLevelLock
    {
        get
        {
            return _pinLevelLock;
        }
    }

    public Sprite IconAutoGun
    {
        get
        {
            return _iconAutoGun;
        }
    }

    public Sprite IconAmmo
    {
        get
        {
            return _iconAmmo;
        }
    }

    public Sprite IconPiecring
    {
        get
        {
            return _iconPiecring;
        }
    }
    #endregion
    public Sprite GetBorderItem(int level)
    {
        // Levels are clamped to 1..6 before the 1-based lookup, so level 0 gives the first border
        // and level 9 gives index 5. The bound is fixed at 6 rather than taken from the array
        // length, so _borderItems needs at least six entries.
        level = Mathf.Clamp(level, 1, 6);
        return _borderItems[level - 1];
    }

    public Sprite BorderItemLock
    {
        get
        {
            return _borderItemLock;
        }
    }

    #region In Game
    public Sprite IconTick
    {
        get
        {
            return _iconTick;
        }
    }

	public Sprite ShootingControlIcon
	{
		get
		{
			return _shootingControlIcon;
		}
	}
    public Sprite AttackControlIcon
    {
        get
        {
            return _attackControlIcon;
        }
    }


    public Sprite DeleteCheckpoint
    {
        get
        {
            return _deleteCheckpoint;
        }
    }

    public Sprite WatchAdsEnabled
    {
        get
        {
            return _watchAdsEnabled;
        }
    }

    public Sprite WatchAdsDisabled
    {
        get
        {
            return _watchAdsDisabled;
        }
    }

    public Sprite CoinEnabled
    {
        get
        {
            return _coinEnabled;
        }
    }

    public Sprite CoinDisabled
    {
        get
        {
            return _coinDisabled;
        }
    }

    [SerializeField]
    [Header("Float Number")]
    private Sprite[] _coinSprites = new Sprite[Configs.CoinMaxLevel];
    /// <summary>
    /// Level is 1-based and unclamped: level 1 reads index 0, and level 0 or a level above the
    /// array length throws IndexOutOfRangeException.
    /// </summary>
    public Sprite CoinFloatNumber(int level)
    {
        return _coinSprites[level - 1];
    }

	public Sprite GemNumberSprite
	{
		get
		{
			return _gemNumber;
		}
	}

	/// <summary>
	/// Maps each NotificationText value to its pre-rendered text sprite; values not listed in the
	/// switch return null.
	/// </summary>
	public Sprite GetNotificationText(NotificationText text)
    {
        switch (text)
        {
            case NotificationText.FullHp:
                return _fullHpText;
            case NotificationText.FullMana:
                return _fullManaText;
            case NotificationText.FullGun:
                return _fullGunText;
            case NotificationText.Saved:
                return _savedText;
            case NotificationText.Locked:
                return _lockedText;
			case NotificationText.NotReady:
				return _notReadyText;
            case NotificationText.SecretItem:
                return _secretItemText;
            default:
                return null;
        }
	}

    /// <summary>
    /// Returns the serialized array itself, not a copy, so writing into it changes the sprites
    /// every caller sees; LaserSegments behaves the same.
    /// </summary>
    public Sprite[] LaserDiodeOns
    {
        get
        {
            return _laserDiodeOns;
        }
    }

    public Sprite[] LaserSegments
    {
        get
        {
            return _laserSegments;
        }
    }

    /// <summary>
    /// True selects the video bag, false the interstitial bag.
    /// </summary>
    public Sprite GetAdsBag(bool video)
    {
        return video ? _videoBag : _interstitialBag;
    }

    [SerializeField]
    private Sprite[] _heroDeployAvatars = new Sprite[2];
    /// <summary>
    /// Indexes with the PlayerType value minus one, so the first avatar belongs to enum value 1.
    /// GetCharacterAvatar instead uses the raw PlayerType value, so the two arrays are laid out one
    /// slot apart.
    /// </summary>
    public Sprite GetHeroDeployAvatar(PlayerType type)
    {
        return _heroDeployAvatars.Get((int)type - 1);
    }

    public Sprite IconNotificationNormal
    {
        get
        {
            return _iconNotificationNormal;
        }
    }

    public Sprite IconNotificationLow
    {
        get
        {
            return _iconNotificationLow;
        }
    }
    #endregion

    /// <summary>
    /// Enum value 1 maps to the first button, values past the end fall back to the last, and 0 or
    /// below clamps to the first.
    /// </summary>
    public Sprite GetControlButton(ControlButtonType type)
    {
        return _controlButtons[Mathf.Clamp((int)type - 1, 0, _controlButtons.Length - 1)];
    }

    public Sprite IconWatchAds
    {
        get
        {
            return _iconWatchAds;
        }
    }

    public Sprite IconCoinPrice
    {
        get
        {
            return _iconCoinPrice;
        }
    }

    public Sprite IconCoinStageMenu
    {
        get
        {
            return _iconCoinStageMenu;
        }
    }

	public Sprite IconGem
	{
		get
		{
			return _iconGem;
		}
	}

    public Sprite FrameLocked
    {
        get
        {
            return _frameLocked;
        }
    }

    public Sprite[] Frames
    {
        get
        {
            return _frames;
        }
    }

    /// <summary>
    /// Returns whatever sprite sits last in _frames, so appending a frame changes which sprite this
    /// gives.
    /// </summary>
    public Sprite FrameMaxed
    {
        get
        {
            return _frames[_frames.Length - 1];
        }
    }

    /// <summary>
    /// Zone is 1-based: zone 1 reads index 0, and zones beyond the array reuse the last boss icon.
    /// </summary>
    public Sprite IconBoss(int zone)
    {
        return _iconBosses[Mathf.Clamp(zone - 1, 0, _iconBosses.Length - 1)];
    }

    /// <summary>
    /// Uses the raw Booster value as the index with no clamp, so the array order must match the
    /// enum values starting at 0.
    /// </summary>
    public Sprite IconBooster(Booster type)
    {
        return _iconBoosters[(int)type];
    }

    public Sprite IconRandom
    {
        get
        {
            return _iconRandom;
        }
    }    

    [SerializeField]
    [Header("UI In-Game")]
    private Sprite[] _avatarCharacters;
    /// <summary>
    /// Uses the raw PlayerType value as the index, unclamped, unlike GetHeroDeployAvatar and
    /// OfferHero, which subtract one.
    /// </summary>
    public Sprite GetCharacterAvatar(PlayerType type)
    {
        return _avatarCharacters[(int)type];
    }

    [SerializeField]
    private Sprite _avatarFrameNoMana;
	[SerializeField]
	private Sprite _avatarFrameMaxLevel;
    public Sprite AvatarFrameMaxLevel
    {
        get
        {
            return _avatarFrameMaxLevel;
        }
    }

    public Sprite AvatarFrameNoMana
    {
        get
        {
            return _avatarFrameNoMana;
        }
    }

	[SerializeField]
    private Sprite _iconLevelContainerMax;
    public Sprite IconLevelContainerMax
	{
		get
		{
			return _iconLevelContainerMax;
		}
	}

    [SerializeField]
    private Sprite _iconLevelContainerHeroMax;
    public Sprite IconLevelContainerHeroMax
    {
        get
        {
            return _iconLevelContainerHeroMax;
        }
    }

    [SerializeField]
    [Space]
    private Sprite _soundOn;
    [SerializeField]
    private Sprite _soundOff;
    /// <summary>
    /// Sound and Music each pick the on or off sprite from a flag.
    /// </summary>
    public Sprite Sound(bool isOn)
    {
        return (isOn) ? _soundOn : _soundOff;
    }

    [SerializeField]
    private Sprite _musicOn;
    [SerializeField]
    private Sprite _musicOff;
    public Sprite Music(bool isOn)
    {
        return (isOn) ? _musicOn : _musicOff;
    }

    [SerializeField]
    [Header("UI Stage Selection")]
    private Sprite _stageButtonNormal;
    [SerializeField]
    private Sprite _stageButtonLocked;
    /// <summary>
    /// Colors rather than sprites, exposed through StageNormalColor and StageLockedColor.
    /// </summary>
    [SerializeField]
    private Color _stageLockedColor;
    [SerializeField]
    private Color _stageNormalColor;
	public Sprite StageButtonNormal
	{
		get
		{
			return _stageButtonNormal;
		}
	}
	public Sprite StageButtonLocked
	{
		get
		{
			return _stageButtonLocked;
		}
	}
	public Color StageNormalColor
	{
		get
		{
			return _stageNormalColor;
		}
	}
	public Color StageLockedColor
	{
		get
		{
			return _stageLockedColor;
		}
	}

    //costume menu
    [SerializeField]
    private Sprite _costumeSubTabOn;
    [SerializeField]
    private Sprite _costumeSubTabOff;
    public Sprite CostumeSubTabOn
	{
		get
		{
			return _costumeSubTabOn;
		}
	}
    public Sprite CostumeSubTabOff
    {
        get
        {
            return _costumeSubTabOff;
        }
    }

	[SerializeField]
    [Header("UI Preview")]
    private Sprite _previewDotActive;
    [SerializeField]
    private Sprite _previewDotNormal; 
	public Sprite PreviewDotActive
    {
        get
        {
            return _previewDotActive;
        }
    }

    public Sprite PreviewDotNormal
    {
        get
        {
            return _previewDotNormal;
        }
    }

    #region UI Shop
    //shop
    [SerializeField]
    [Header("UI Shop")]
    private ShopPackIcon[] _gemPackIcons;
    /// <summary>
    /// Like _gemPackIcons above, each pack table is scanned by GetProductIcon from its last entry
    /// down, so entries belong in ascending MinValue order.
    /// </summary>
    [SerializeField]
    private ShopPackIcon[] _coinPackIcons;
    [SerializeField]
    private ShopPackIcon[] _starPackIcons;

    [Space]
    [SerializeField]
    private Sprite[] _permanentIcons;
    [SerializeField]
    private Sprite[] _zoneIcons;

    [Space]
    [SerializeField]
    private Sprite[] _offerMultipleIcons;
    [SerializeField]
    private Sprite[] _offerBGNormals;
    [SerializeField]
    private Sprite[] _offerClockBackgrounds;
    [SerializeField]
    private Sprite[] _offerBGZones;
    [SerializeField]
    private Sprite[] _offerBGHeroes;
    [SerializeField]
    private Sprite _offerClockBackgroundZone;

	[Space]
	[SerializeField]
	private Sprite _levelKnobFull;
	[SerializeField]
	private Sprite _levelKnobEmpty;
	[SerializeField]
	private Sprite _levelKnobNew;

    [Space]
    [SerializeField]
	private Sprite _offerBGSpecial;
    [SerializeField]
    private Sprite[] _offerHeroIcons;

    public Sprite LevelKnobFull
    {
        get
        {
            return _levelKnobFull;
        }
    }

    public Sprite LevelKnobEmpty
    {
        get
        {
            return _levelKnobEmpty;
        }
    }

    public Sprite LevelKnobNew
    {
        get
        {
            return _levelKnobNew;
        }
    }

	public Sprite OfferBGSpecial
	{
		get
		{
			return _offerBGSpecial;
		}
	}

    public Sprite OfferClockBackgroundZone
    {
        get
        {
            return _offerClockBackgroundZone;
        }
    }

    /// <summary>
    /// The offer multiple is 1-based and clamped: a multiple of 3 reads index 2, and 0 or a value
    /// past the end falls back to the first or last sprite. OfferClockBG and OfferBGNormal index
    /// their arrays the same way.
    /// </summary>
    public Sprite OfferMultipleIcon(int multipleValue)
    {
        return _offerMultipleIcons[Mathf.Clamp(multipleValue - 1, 0, _offerMultipleIcons.Length - 1)];
    }

    public Sprite OfferClockBG(int multipleValue)
    {
        return _offerClockBackgrounds[Mathf.Clamp(multipleValue - 1, 0, _offerClockBackgrounds.Length - 1)];
    }

    public Sprite OfferBGNormal(int multipleValue)
    {
        return _offerBGNormals[Mathf.Clamp(multipleValue - 1, 0, _offerBGNormals.Length - 1)];
    }

    /// <summary>
    /// Zone indices start at 2 here. Zone 2 reads the first background, zone 1 clamps to it too,
    /// and zones past the end reuse the last one. ZoneIcon uses the same offset.
    /// </summary>
    public Sprite OfferBGZones(int zoneIndex)
    {
        return _offerBGZones[Mathf.Clamp(zoneIndex - 2, 0, _offerBGZones.Length - 1)];
    }

    /// <summary>
    /// Subtracts one from the PlayerType value without clamping, so a value of 0 gives index -1 and
    /// throws.
    /// </summary>
    public Sprite OfferHero(PlayerType type)
	{
		return _offerBGHeroes[(int)type - 1];
	}

    /// <summary>
    /// All three pack-icon getters share GetProductIcon and differ only in which threshold table
    /// they pass.
    /// </summary>
    public Sprite GetCoinPackIcon(int value)
    {
        return GetProductIcon(_coinPackIcons, value);
    }

    public Sprite GetGemPackIcon(int value)
    {
        return GetProductIcon(_gemPackIcons, value);
    }

    public Sprite GetStarPackIcon(int value)
    {
        return GetProductIcon(_starPackIcons, value);
    }

    public Sprite ZoneIcon(int zone)
    {
        return _zoneIcons[Mathf.Clamp(zone - 2, 0, _zoneIcons.Length - 1)];
    }

    private Sprite GetProductIcon(ShopPackIcon[] icons, int value)
    {
        // Walks the table from the end and returns the first entry whose MinValue the amount
        // reaches, so with ascending thresholds the highest tier reached wins. For minimums 0, 100
        // and 500, an amount of 250 fails index 2, passes index 1 and returns that icon.
        for (int i = icons.Length - 1; i >= 0; i--)
        {
            if (value >= icons[i].MinValue)
            {
                return icons[i].Icon;
            }
        }

        // An amount below every minimum falls through to the first icon; an empty table throws
        // here.
        return icons[0].Icon;
    }

    public Sprite GetPermanentIcon(int value)
    {
        // Unlike most lookups here, the value is used as a 0-based index, clamped to the array
        // bounds.
        return _permanentIcons[Mathf.Clamp(value, 0,_permanentIcons.Length - 1)];
    }

    public Sprite GetOfferHero(int heroIndex)
    {
        // heroIndex is 1-based and unclamped, so 0 or a value past the array length throws.
        return _offerHeroIcons[heroIndex - 1];
    }
	#endregion
}

/// <summary>
/// Pairs an icon with the minimum amount from which it applies; GetProductIcon compares the
/// requested amount against MinValue.
/// </summary>
[System.Serializable]
public class ShopPackIcon
{
	[SerializeField]
	private Sprite _icon;
	public Sprite Icon
	{
		get
		{
			return _icon;
		}
	}

	[SerializeField]
	private int _minValue;
	public int MinValue
	{
		get
		{
			return _minValue;
		}
	}
}

/// <summary>
/// Serializable holder for two sprites, exposed read-only as Sprite1 and Sprite2.
/// </summary>
[System.Serializable]
public class SpritePair
{
	[SerializeField]
	private Sprite _sprite1;
	[SerializeField]
	private Sprite _sprite2;

	public Sprite Sprite1
	{
		get
		{
			return _sprite1;
		}
	}

	public Sprite Sprite2
	{
		get
		{
			return _sprite2;
		}
	}
}
