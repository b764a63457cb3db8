/*
 * Runs the stage-selection scene. A horizontal page scroller holds the shop at page 0 and one page
 * per zone after it, with the coin, gem and exp bars, a mission chest and panel, a level-up popup
 * chain and the unlock animations around it. OnAwake runs Init, which builds the UI and zone pages
 * and jumps to a start page; the page is applied again once the scene transition finishes. Each
 * settled scroll goes through OnFinishScroll: the first one starts the mission flow, and later
 * ones rerun CheckUnlockNew. Pending effects are read from GamePrefs (UnlockShop, NewUnlockZone,
 * NewUnlockStage) and played as callback chains that end in OnFinishUIEffect. Input is turned off
 * through EnableUI(false) while a chain runs, and that final step turns it back on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StageSelection : SceneBehaviour, IKeyEventListener {
    #region field

    private static StageSelection _instance;

	[SerializeField] private StageSelectionHighway _highway;
    [SerializeField] private StageSelectionZoneButtons _zoneButtons;
    [SerializeField] private StageSelectionZoneColor _zoneColor;

    /// <summary>
    /// Read when the UI effects end: if set, the stage after the saved current one is opened
    /// automatically, and the flag is cleared.
    /// </summary>
    public static bool FastOpenStage;
    /// <summary>
    /// Makes the scene start on the shop page. PlayStageSelection clears it only on its second
    /// call, after the transition, so both start-up scrolls land on the shop.
    /// </summary>
    public static bool OpenShop;

    /// <summary>
    /// Guard that lets CheckUnlockNew start an unlock chain only once. It is lifted only when the
    /// shop unlock finishes while a stage unlock is still pending.
    /// </summary>
    private bool _unlockedNew;

    #endregion

    #region properties

    public static StageSelection Instance { get { return _instance; } }

    public StageSelectionZoneButtons ZoneButtons { get { return _zoneButtons; } }

    /// <summary>
    /// Page 0 is the shop and page n is zone n, following the order in which UpdateZones creates
    /// children under the scroll root.
    /// </summary>
    public int PageIndex { get { return _horizontalScrollSnap.PageIndex; } }
	#endregion

	#region UI Bar

	/// <summary>
	/// Set when the saved progress is zone 1, stage 2. These users skip the new-character popup.
	/// </summary>
	private bool _newUser;

    /// <summary>
    /// Last level whose popup has been queued. While the popup chain runs, it moves ahead of
    /// PCInfo.Level.
    /// </summary>
    private int _cacheLevel;
    /// <summary>
    /// Coins from pending level-ups, held back so they can be animated onto the coin bar after the
    /// last popup closes.
    /// </summary>
    private int _cacheLevelUpCoin;
    private GameObject _levelUpBG;
	public Callback OnCompleteLevelUp;

    private MissionPanel _missionPanel;
    private bool _missionStarted;

    [SerializeField] [Header("UI Bar")] private Transform _coinBarRoot;
    [SerializeField] private Transform _gemBarRoot;
    [SerializeField] private Transform _expBarRoot;

    private CurrencyBar _coinBar;
    private CurrencyBar _gemBar;
    private ExpBar _expBar;

    [SerializeField] [Header("UI Reference")] private Transform _shopButtonRoot;
    [SerializeField] private Button _btnSettings;
    [SerializeField] private Transform _stageMenuRoot;
    [SerializeField] private UnlockZoneNotify _unlockZoneNotify;

    /// <summary>
    /// Stays false until TransitionManager reports that the transition has finished. OnFinishScroll
    /// ignores settled scrolls until then.
    /// </summary>
    private bool _enableStageSelection;

    private StageMenu _stageMenu;
    private ShopButton _shopButton;
    #endregion

    /// <summary>
    /// Number of keys launched by PlayAddKey that have not yet arrived.
    /// </summary>
    private int _waitKey;

    [SerializeField] private CanvasGroup _zoneUIGroup;
    [SerializeField] private Transform _bottomUITransform;
    [SerializeField] private Transform _rightUITransform;
    [SerializeField] private Transform _topUITransform;
    /// <summary>
    /// Paused sequence that is kept alive and scrubbed by OnScroll to slide the zone UI away
    /// between pages.
    /// </summary>
    private Sequence _zoneUISequence;

    private const float ZoneUITransitionDuration = 1f;
    /// <summary>
    /// Paused, reusable tween that lowers the mission chest while a stage menu is open; it is
    /// played backwards when the menu closes.
    /// </summary>
    private Tween _hideChestTween;

    [SerializeField] private HorizontalScrollSnap _horizontalScrollSnap;
    private GameObject _zoneComingSoon;
    private GameObject _zoneShop;
    /// <summary>
    /// Zone page that Back and LeaveShop return to from the shop. It is updated each time a scroll
    /// settles on a zone page.
    /// </summary>
    private int _focusingZoneIndex = 1;
    /// <summary>
    /// Zone pages in zone order, so _zones[i] is page i + 1.
    /// </summary>
    private List<StageSelectionZone> _zones = new List<StageSelectionZone>();

    public HorizontalScrollSnap HorizontalScrollSnap {
        get { return _horizontalScrollSnap; }
    }

    /// <summary>
    /// Builds pages for every unlocked zone plus the next locked one, capped at four, and creates
    /// the shop page first if it is missing. Existing pages are kept and only the missing ones are
    /// appended. For example, with two zones unlocked and one page built, pages for zones 2 and 3
    /// are added. The scroller and zone buttons are reconstructed afterwards so they pick up the
    /// new children.
    /// </summary>
    public void UpdateZones() {
        var zoneTransform = _horizontalScrollSnap.ScrollRoot.transform;
        if (_zoneShop == null)
            _zoneShop = SingletonScriptableObject<PrefabFactory>.Instance.ZoneShop.CreateLocal(zoneTransform);

        int totalZoneUnlocked = Mathf.Clamp(StageDataManager.NumZoneUnlocked() + 1, 0, 4);

        for (int i = _zones.Count; i < totalZoneUnlocked; i++) {
            _zones.Add(SingletonScriptableObject<PrefabFactory>.Instance.GetZonePrefab(i + 1).CreateLocal(zoneTransform).GetComponent<StageSelectionZone>());
        }

        // The coming-soon page appears only after zone 4 is unlocked, and is created after the
        // zone pages so it comes last.
        if (_zoneComingSoon == null && StageDataManager.IsZoneUnlocked(4)) {
            _zoneComingSoon = SingletonScriptableObject<PrefabFactory>.Instance.ZoneComingSoon.CreateLocal(zoneTransform);
        }

        _horizontalScrollSnap.Construct();
        _zoneButtons.Construct();
    }

    /// <summary>
    /// A zone that does not exist completes at once. A zone with no page yet is unlocked in data,
    /// the pages are rebuilt, and the call is retried. Input is left disabled here; the onComplete
    /// path has to turn it back on.
    /// </summary>
    public void UnlockZone(int zone, Callback onComplete) {
        if (!StageDataManager.IsZoneExist(zone)) {
            onComplete.SafeInvoke();
            return;
        }

        if (zone > _zones.Count) {
            StageDataManager.UnlockZone(zone);
            UpdateZones();
            UnlockZone(zone, onComplete);
            return;
        }

		_horizontalScrollSnap.ScrollTo(zone);
		EnableUI(false);

		// The 0.3 s delay lets the scroll start before the zone's own unlock animation begins.
		gameObject.DelayCall(0.3f, () => {
			_zones[zone - 1].UnlockZone(true, onComplete);
		});
    }

    protected override void OnAwake() {
        base.OnAwake();
        _instance = this;

        KeyManager.AddListener(this);

        // Set before Init so that backgrounds and popups created later under
        // GameManager.MainCanvas use this scene's canvas.
        GameManager.MainCanvas = GetComponent<Canvas>();

        if (GamePrefs.NewUnlockZone == 1 && GamePrefs.NewUnlockStage == 2) {
            _newUser = true;
        }

        Init();

        // Plain assignment, so it replaces any earlier handler. Once this runs, OnFinishScroll
        // starts reacting and the start page is applied a second time.
        TransitionManager.OnFinished = () => {
            _enableStageSelection = true;
            PlayStageSelection();
        };
    }

    private void Init() {
        MissionNotification.Init();
        // Registered before InitUI adds OnFinishScroll, so on each settled scroll the mission
        // completion check runs before the mission and unlock flow.
        _horizontalScrollSnap.OnScrollFinishCallback += OnScrollFinished;

        InitUI();
        UpdateZones();
        InitLevelUp();

        _zoneButtons.Init();

        // A pending stage unlock past stage 1 is shown locked until UnlockStage animates it.
        if (GamePrefs.NewUnlockStage > 1) {
            _zoneButtons.LockStage(GamePrefs.NewUnlockZone, GamePrefs.NewUnlockStage);
        }

        _highway.Init();
        _zoneColor.Init();

        PlayStageSelection();
    }

    /// <summary>
    /// Jumps to the start page without animation. It is called from Init and again when the
    /// transition finishes.
    /// </summary>
    private void PlayStageSelection() {
        if (OpenShop) {
            _horizontalScrollSnap.ScrollImmediatly(0);
            if (_enableStageSelection) {
                OpenShop = false;
            }
        }
        else {
            // A pending stage 1 means a zone is being unlocked, so the view starts one page before
            // CurrentZone. For example, CurrentZone 3 gives page 2, the same page UnlockZone jumps
            // back to before it scrolls forward.
            if (GamePrefs.NewUnlockStage == 1) {
                _horizontalScrollSnap.ScrollImmediatly(GamePrefs.CurrentZone - 1);
            }
            else {
                // clicked stage before this, and back to this scene
                _horizontalScrollSnap.ScrollImmediatly(GamePrefs.CurrentZone);
            }
        }
    }

    /// <summary>
    /// Called after the mission panel ends and on later settled scrolls, and does nothing on the
    /// shop page. It picks one chain from GamePrefs: shop unlock, zone unlock (NewUnlockStage 1),
    /// stage unlock (above 1), or none. Each chain ends in OnFinishUIEffect.
    /// </summary>
    private void CheckUnlockNew() {
        if (_unlockedNew) {
            return;
        }

        // Play unlock shop popup when new installed
        if (_horizontalScrollSnap.PageIndex > 0) {
            // The shop unlock plays first. If a stage is still pending afterwards, the guard is
            // lifted and the check runs again; PlayUnlockShop has already set UnlockShop to 2, so
            // the next pass reaches the zone or stage branch.
            if (GamePrefs.UnlockShop <= 1) { // New install user or old user
                FastOpenStage = false;

                _unlockedNew = true;

                EnableUI(false);
                PlayUnlockShop(() => {
                    if (GamePrefs.NewUnlockStage > 0) {
                        _unlockedNew = false;
                        CheckUnlockNew();
                    }
                    else {
                        OnFinishUIEffect();
                    }
                });
            }
            else if (GamePrefs.NewUnlockStage == 1) {
                _unlockedNew = true;
                // Zones past 4 have no page, so no animation is played for them.
                if (GamePrefs.NewUnlockZone > 4) {
                    OnFinishUIEffect();
                }
                else {
                    EnableUI(false);
                    UnlockZone(OnFinishUIEffect);
                }
            }
            else if (GamePrefs.NewUnlockStage > 0) {
                // A stage unlock plays only on its own zone's page. On any other page input is
                // restored and the guard stays down, so the next settled scroll tries again.
                if (_horizontalScrollSnap.PageIndex != GamePrefs.NewUnlockZone) {
                    EnableUI(true);
                    return;
                }
                _unlockedNew = true;
                EnableUI(false);

                UnlockStage(() => {
                    PlayZoneUnlockNotify(OnFinishUIEffect);
                });
            }
            else {
                _unlockedNew = true;
                OnFinishUIEffect();
            }
        }
    }

    /// <summary>
    /// Final step of every chain: it handles the one-time character advert, shows the zone price
    /// notice if it has not been seen, starts the highway, and re-enables input, optionally opening
    /// the next stage.
    /// </summary>
    private void OnFinishUIEffect() {
        // New users only have the advert marked as seen. Other users get a popup; closing it goes
        // to the shop's skill tab and selects the character after 0.5 s.
        if (!GamePrefs.AdvertNewCharacter) {
            if (_newUser) {
                GamePrefs.AdvertNewCharacter = true;
            }
            else {
                AdvertNewCharacterPopup.Create().OnClosed += () => {
                    EnableUI(false);
                    GoToShop();
                    SimpleSingleton<ShopManager>.Instance.SwitchTab(ShopManager.Tab.Skill);
                    gameObject.DelayCall(0.5f, () => {
                        ShopManager.SelectCharacter.SwitchCharacter(PlayerType.Dlex);
                        EnableUI(true);
                        GamePrefs.AdvertNewCharacter = true;
                    });
                };
            }
        }

        if (!GamePrefs.SeenZoneUnlockNotify) {
            EnableZoneUnlockNotify();
        }

        _highway.StartMove();

        if (FastOpenStage) {
            FastOpenStage = false;

            int zone = GamePrefs.CurrentZone;
            int stage = GamePrefs.CurrentStage;
            // NextStage advances the saved zone and stage by reference. A result in zone 4 or
            // later opens no menu.
            StageDataManager.NextStage(ref zone, ref stage);
            if (zone >= 4) {
                EnableUI(true);
                return;
            }

            gameObject.DelayCall(SingletonScriptableObject<UITransitionConfig>.Instance.DelayBeforeStageInfoPopup, () => {
                OpenStageMenu(zone, stage);
                EnableUI(true);
            });
        }
        else {
            EnableUI(true);
        }
    }

    /// <summary>
    /// Uses up one of each booster that GameManager has enabled, saves the stage, and loads the
    /// scene named after it, e.g. zone 2, stage 5 loads "Stage2_5".
    /// </summary>
    public static void PlayStage(int zone, int stage) {
        if (GameManager.EnableBoosterDamage) {
            GamePrefs.TotalBoosterDamage--;
        }
        if (GameManager.EnableBoosterMana) {
            GamePrefs.TotalBoosterMana--;
        }
        if (GameManager.EnableBoosterShield) {
            GamePrefs.TotalBoosterShield--;
        }

        GamePrefs.SetCurrentStage(zone, stage);
        TransitionManager.LoadScene(string.Format("Stage{0}_{1}", zone, stage));
    }

    public void SelectShop() {
        TransitionManager.LoadSceneShop();
    }

    public void LoadStageSelection() {
        TransitionManager.LoadStageSelection();
    }

    private void OnConfirmQuit(bool isAgree) {
        if (isAgree) {
            Application.Quit();
        }
    }

    /// <summary>
    /// Ignored while input is disabled. On a zone page, Back asks to quit if the zone is unlocked
    /// and steps one page left if it is locked; on the shop page it returns to the last focused
    /// zone.
    /// </summary>
    public void OnUpdateKey() {
        if (!_ignoreRaycast.interactable) {
            return;
        }

        if (KeyManager.BackPressed) {
            if (_horizontalScrollSnap.PageIndex > 0) {
                if (StageDataManager.IsZoneUnlocked(_horizontalScrollSnap.PageIndex)) {
                    MessagePopup.CreateConfirm(Configs.TextConfirmQuitGame, OnConfirmQuit);
                }
                else {
                    _horizontalScrollSnap.ScrollTo(_horizontalScrollSnap.PageIndex - 1);
                }
            }
            else {
                _horizontalScrollSnap.ScrollTo(_focusingZoneIndex);
            }
        }
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        OnDestroyUI();
        OnDestroyLevelUp();
        KeyManager.RemoveListener(this);
        _instance = null;
    }

    private void InitLevelUp() {
        _cacheLevel = PCInfo.Level;

        Messenger.AddListener<int>(EventID.PlayerLevelChanged, OnLevelChanged);
    }

    /// <summary>
    /// Ignores levels that are already cached. Example: cache 3, level 5 makes the cache 4 and sums
    /// BonusCoin for levels 4 and 5. The coins go into GamePrefs at once; only their animation
    /// waits.
    /// </summary>
    private void OnLevelChanged(int level) {
        if (_cacheLevel >= level) {
            return;
        }

        _cacheLevel++;

        _levelUpBG = SingletonScriptableObject<PrefabFactory>.Instance.RepeatBG.Create(GameManager.MainCanvas.transform, false);
        _levelUpBG.GetComponent<RepeatBackground>().FadeIn(0.5f);

        int levelUpCoin = 0;
        for (int i = _cacheLevel; i <= level; i++) {
            levelUpCoin += SingletonScriptableObject<PlayerLevelConfig>.Instance.GetLevelData(i).BonusCoin;
        }
        _cacheLevelUpCoin += levelUpCoin;

        GamePrefs.Coin += levelUpCoin;

        PlayLevelUp();
    }

    /// <summary>
    /// Shows one popup per level, and each popup's close calls this method again. Continuing the
    /// example, popups show for levels 4 and 5. When the cache passes PCInfo.Level it is reset, the
    /// held coins spread onto the bar from this object's position, the background is destroyed and
    /// OnCompleteLevelUp fires.
    /// </summary>
    private void PlayLevelUp() {
        if (_cacheLevel > PCInfo.Level) {
            _cacheLevel = PCInfo.Level;
            _coinBar.AddSpread(_cacheLevelUpCoin, transform.position);
            _cacheLevelUpCoin = 0;
            Destroy(_levelUpBG);
            OnCompleteLevelUp.SafeInvoke();
            return;
        }

        LevelUpPopup2.Create(_cacheLevel).OnClosed += PlayLevelUp;
        _cacheLevel++;
    }

    private void OnDestroyLevelUp() {
        Messenger.RemoveListener<int>(EventID.PlayerLevelChanged, OnLevelChanged);
    }

    /// <summary>
    /// Runs once, on the first settled scroll to a zone page. Input stays off until the unlock
    /// chain that OnMissionEnded starts turns it back on.
    /// </summary>
    private void OnStartMission() {
        if (_missionStarted || _horizontalScrollSnap.PageIndex == 0) {
            return;
        }

        EnableUI(false);
        _missionStarted = true;

        var canvas = GameManager.MainCanvas;

        var mapScroll = canvas.transform.GetChild("Map Scroll");

        // Chest
        var chest = MissionChest.Create(_bottomUITransform);

        // Moves the chest down 400 units over 0.2 s. The tween is paused and kept alive so
        // OpenStageMenu can play it forward and back repeatedly.
        _hideChestTween = chest.transform.DOLocalMoveY(chest.transform.localPosition.y - 400f, 0.2f).SetAutoKill(false).SetEase(Ease.InBack).Pause();

        if (mapScroll != null) {
            // Sets the chest's sibling index one past that of the "Map Scroll" child, when that
            // child exists.
            chest.transform.SetSiblingIndex(mapScroll.GetSiblingIndex() + 1);
        }

        // Mission panel
        _missionPanel = null;

        var mission = MissionManager.CurrentMission;
        if (mission != null) {
            _missionPanel = MissionPanel.Create(_topUITransform);
            if (mapScroll != null) {
                _missionPanel.transform.SetSiblingIndex(mapScroll.GetSiblingIndex() + 1);
            }
            _missionPanel.Construct(mission, OnMissionEnded);
        }
        else {
            // With no current mission, the unlock check runs immediately.
            OnMissionEnded();
        }
	}

	private void OnMissionEnded() {
        CheckUnlockNew();
    }

	private void ScrollMission(float to) {
    }

    private void OnScrollFinished(int page) {
        if (page > 0) {
            CheckMissionComplete();
        }
    }

    private void CheckMissionComplete() {
        if (_missionPanel != null) {
            _missionPanel.CheckComplete();
        }
    }

    /// <summary>
    /// Creates the bars from prefabs with the current values, then subscribes them to Messenger
    /// events. OnDestroyUIBar removes the same listeners, so the two lists must stay in step.
    /// </summary>
    private void InitUIBar() {
        _coinBar = SingletonScriptableObject<PrefabFactory>.Instance.CoinBar.CreateLocal(_coinBarRoot).GetComponent<CurrencyBar>();
        _gemBar = SingletonScriptableObject<PrefabFactory>.Instance.GemBar.CreateLocal(_gemBarRoot).GetComponent<CurrencyBar>();
        _expBar = SingletonScriptableObject<PrefabFactory>.Instance.ExpBar.CreateLocal(_expBarRoot).GetComponent<ExpBar>();

        _coinBar.Construct(GamePrefs.Coin, OnClickCoinBar);
        _gemBar.Construct(GamePrefs.Gem, OnClickGemBar);
        _expBar.Construct(PCInfo.Level, PCInfo.Exp, OnClickExpBar);

        Messenger.AddListener<int>(EventID.AddCoinDirect, OnAddCoinDirect);
        Messenger.AddListener<int, Vector3>(EventID.AddCoinPos, OnAddCoinPos);

        Messenger.AddListener<int>(EventID.AddGemDirect, OnAddGemDirect);
        Messenger.AddListener<int, Vector3>(EventID.AddGemPos, OnAddGemPos);

        Messenger.AddListener<int>(EventID.ExpChanged, OnExpChanged);
    }

    private void OnClickCoinBar() {
        Manager.ShowBuyCoinPopup();
    }

    private void OnClickGemBar() {
        Manager.ShowBuyGemPopup();
    }

    private void OnClickExpBar() {
        Manager.ShowBuyStarPopup();
    }

    private void OnExpChanged(int unused) {
        _expBar.UpdateExpBar();
    }

    private void OnAddCoinDirect(int coin) {
        _coinBar.AddDirect(coin);
    }

    private void OnAddCoinPos(int coin, Vector3 pos) {
        _coinBar.AddSpread(coin, pos);
    }

    private void OnAddGemDirect(int gem) {
        _gemBar.AddDirect(gem);
    }

    private void OnAddGemPos(int gem, Vector3 pos) {
        _gemBar.AddSpread(gem, pos);
    }

    private void OnDestroyUIBar() {
        Messenger.RemoveListener<int>(EventID.AddCoinDirect, OnAddCoinDirect);
        Messenger.RemoveListener<int, Vector3>(EventID.AddCoinPos, OnAddCoinPos);

        Messenger.RemoveListener<int>(EventID.AddGemDirect, OnAddGemDirect);
        Messenger.RemoveListener<int, Vector3>(EventID.AddGemPos, OnAddGemPos);

        Messenger.RemoveListener<int>(EventID.ExpChanged, OnExpChanged);
    }

    private void InitUI() {
        InitUIZone();
        InitUIBar();

        _shopButton = SingletonScriptableObject<PrefabFactory>.Instance.ShopButton.CreateUI(_shopButtonRoot).GetComponent<ShopButton>();

        _focusingZoneIndex = GamePrefs.CurrentZone;

        _shopButton.Construct(OnClickShop);
        _btnSettings.onClick.AddListener(OnClickSettings);

        _horizontalScrollSnap.OnScrollCallback += OnScroll;
        _horizontalScrollSnap.OnScrollFinishCallback += OnFinishScroll;
    }

    private void OnDestroyUI() {
        OnDestroyUIBar();
        OnDestroyUIZone();
    }

    /// <summary>
    /// Below 1, the sequence is scrubbed to (1 - pageLerp) * 2 seconds. For example, 0.75 gives 0.5
    /// s; 0.5 gives 1 s, where the bottom and right panels are fully out and the top panel is 0.35
    /// s into its slide. At 1 or above, the sequence rewinds to 0 and the zone UI becomes
    /// interactive.
    /// </summary>
    private void OnScroll(float pageLerp) {
        if (pageLerp < 1f) {
            float to = (1f - pageLerp) * 2;
            Scroll(to);
            _zoneUIGroup.interactable = false;
        }
        else {
            Scroll(0f);
            _zoneUIGroup.interactable = true;
        }
    }

    private void Scroll(float to) {
        _zoneUISequence.Goto(to);
    }

    /// <summary>
    /// Ignored before the transition finishes. The first settled scroll starts the mission flow;
    /// later ones call CheckUnlockNew, which returns at once while its guard is set.
    /// </summary>
    private void OnFinishScroll(int pageIndex) {
        if (!_enableStageSelection) {
            return;
        }

        if (pageIndex >= 1) {
            _focusingZoneIndex = _horizontalScrollSnap.PageIndex;
            _zoneUIGroup.interactable = true;
        }

        if (!_missionStarted) {
            OnStartMission();
        }
        else {
            CheckUnlockNew();
        }
    }

    public Transform PopupParent {
        get { return _zoneUIGroup.transform; }
    }

    /// <summary>
    /// Without forceOpen, no new menu opens while _stageMenu is set. The chest is lowered while the
    /// menu is open and raised again on close.
    /// </summary>
    public void OpenStageMenu(int zone, int stage, bool forceOpen = false) {
        if (!forceOpen && _stageMenu != null) {
            return;
        }

        if (_hideChestTween != null) {
            _hideChestTween.PlayForward();
        }

        _stageMenu = StageMenu.Construct(_stageMenuRoot, zone, stage);
        _stageMenu.OnClosed += () => {
            if (_hideChestTween != null) {
                _hideChestTween.PlayBackwards();
            }
        };
    }

    /// <summary>
    /// Turns input on or off for the whole scene; OnUpdateKey checks the same flag.
    /// </summary>
    public void EnableUI(bool enable) {
        _ignoreRaycast.interactable = enable;
    }

    /// <summary>
    /// Minimises the mission panel and closes any stage menu before scrolling to the shop page.
    /// </summary>
    public void GoToShop() {
        if (_missionPanel != null) {
            _missionPanel.ForceMinimize();
        }

        if (_stageMenu != null) {
            _stageMenu.Close();
        }

        if (_horizontalScrollSnap.PageIndex != 0) {
            _horizontalScrollSnap.ScrollTo(0);
        }
    }

    public void LeaveShop() {
        _horizontalScrollSnap.ScrollTo(_focusingZoneIndex);
    }

    public void OnClickShop() {
        if (!_shopButton.Button.interactable) {
            return;
        }

        GoToShop();
    }

    /// <summary>
    /// Mission completion is checked again when the settings popup closes.
    /// </summary>
    private void OnClickSettings() {
        var popup = PopupHelper.Open<SettingsPopup>(SingletonScriptableObject<PrefabFactory>.Instance.SettingsPopup, GameManager.MainCanvas.transform);
        popup.OnClosed += () => {
            CheckMissionComplete();
        };
    }

    /// <summary>
    /// Launches one effect per key, 0.2 s apart, spread evenly around a random start angle; for
    /// example, 4 keys are placed 90 degrees apart. Each arrival calls OnPlusKey. OnFinishPlusKey
    /// is timed from this call alone and does not wait for the staggered keys.
    /// </summary>
    public void PlayAddKey(int key, Vector3 startPosition, Vector3 endPosition, float duration = 1.5f, TweenCallback OnFinishPlusKey = null) {
        _waitKey += key;

        int numKey = key;
        float startAngle = Random.Range(0, 360);
        float angleSpread = 360f / key;

        for (int i = 0; i < numKey; i++) {
            var index = i;

            gameObject.DelayCall(0.2f * index, () => {
                PlusEffectUI.DoEffectSpread(startPosition, endPosition, startAngle + index * angleSpread, Random.Range(0.5f, 2f), SingletonScriptableObject<PrefabFactory>.Instance.KeyPlusObj, duration, OnPlusKey);
            });
        }

        DOVirtual.DelayedCall(duration, OnFinishPlusKey);
    }

    private void OnPlusKey() {
        _waitKey--;
        GamePrefs.MissionChestKey++;
    }

    /// <summary>
    /// Shows the next zone's price with the same value passed twice. The price is the zone's base
    /// value plus one stage value for each stage of the previous zone not yet unlocked; for
    /// instance, with MaxStage 10 and 7 unlocked, three stage values are added. BuyData then gives
    /// the gem figure.
    /// </summary>
    private void EnableZoneUnlockNotify() {
        if (_unlockZoneNotify.gameObject.activeInHierarchy) {
            return;
        }

        int zone = StageDataManager.NumZoneUnlocked() + 1;
        if (zone > 4) {
            return;
        }

        GamePrefs.SeenZoneUnlockNotify = false;

        int numStageUnlocked = Configs.MaxStage - StageDataManager.NumStageUnlocked(zone - 1);
        var buyData = new BuyData(SingletonScriptableObject<ZoneConfig>.Instance.GetZoneData(zone).ZoneValue);
        buyData.AddCoinValue(numStageUnlocked * SingletonScriptableObject<ZoneConfig>.Instance.GetZoneData(zone).PreviourStageValue.CoinValue());

        int gem = buyData.Gem;
        _unlockZoneNotify.Init(gem, gem, zone);
        _unlockZoneNotify.gameObject.SetActive(true);
    }

    /// <summary>
    /// Computes the same price as EnableZoneUnlockNotify, but the first Init argument includes one
    /// extra stage value. onComplete fires after the notice's transition and price-update
    /// durations.
    /// </summary>
    private void PlayZoneUnlockNotify(Callback onComplete) {
        int zone = StageDataManager.NumZoneUnlocked() + 1;
        if (zone > 4) {
            onComplete.SafeInvoke();
            return;
        }

        GamePrefs.SeenZoneUnlockNotify = false;

        int numStageUnlocked = Configs.MaxStage - StageDataManager.NumStageUnlocked(zone - 1);
        var buyData = new BuyData(SingletonScriptableObject<ZoneConfig>.Instance.GetZoneData(zone).ZoneValue);
        buyData.AddCoinValue(numStageUnlocked * SingletonScriptableObject<ZoneConfig>.Instance.GetZoneData(zone).PreviourStageValue.CoinValue());

        int fromGem = buyData.Gem;

        buyData.AddCoinValue(SingletonScriptableObject<ZoneConfig>.Instance.GetZoneData(zone).PreviourStageValue.CoinValue());

        int toGem = buyData.Gem;

        _unlockZoneNotify.Init(toGem, fromGem, zone);
        _unlockZoneNotify.gameObject.SetActive(true);

        DOVirtual.DelayedCall(UnlockZoneNotify.TransitionDuration + UnlockZoneNotify.UpdatePriceDuration, () => {
            onComplete.SafeInvoke();
        });
    }

    /// <summary>
    /// The bottom and right panels slide 500 units over 1 s with InBack easing, and the top panel
    /// slides up 500 units linearly after a 0.65 s delay. Joined, they run together for 1.65 s, and
    /// OnScroll drives them with Goto instead of playing them.
    /// </summary>
    private void InitUIZone() {
        _zoneUISequence = DOTween.Sequence();

        var bottomTween = _bottomUITransform.DOLocalMoveY(_bottomUITransform.localPosition.y - 500f, ZoneUITransitionDuration).SetEase(Ease.InBack);
        var rightTween = _rightUITransform.DOLocalMoveX(_rightUITransform.localPosition.x + 500, ZoneUITransitionDuration).SetEase(Ease.InBack);
        var topTween = _topUITransform.DOLocalMoveY(_topUITransform.localPosition.y + 500f, ZoneUITransitionDuration).SetDelay(ZoneUITransitionDuration * 0.65f).SetEase(Ease.Linear);

        _zoneUISequence.Join(bottomTween);
        _zoneUISequence.Join(rightTween);
        _zoneUISequence.Join(topTween);

        _zoneUISequence.SetAutoKill(false).Pause();
    }

    private void InitChestTween(GameObject chest) {
    }

    private void OnDestroyUIZone() {
        _zoneUISequence.SafeKill();
    }

    /// <summary>
    /// Jumps to the page before CurrentZone, hides the new zone's buttons and locks its page, then
    /// scrolls to it after DelayBeforePlayUnlockZone and plays the unlock after that delay plus
    /// DelayBeforeUnlockAnimation. Both delays count from this call.
    /// </summary>
    private void UnlockZone(Callback onComplete) {
        int unlockZone = GamePrefs.NewUnlockZone;

        _horizontalScrollSnap.ScrollImmediatly(GamePrefs.CurrentZone - 1); // scroll back

        _zoneButtons.HideZone(unlockZone);
        _zones[unlockZone - 1].Lock();

        gameObject.DelayCall(SingletonScriptableObject<UITransitionConfig>.Instance.DelayBeforePlayUnlockZone, () => {
            _horizontalScrollSnap.ScrollTo(unlockZone);
        });

        gameObject.DelayCall(SingletonScriptableObject<UITransitionConfig>.Instance.DelayBeforePlayUnlockZone +
            SingletonScriptableObject<UITransitionConfig>.Instance.DelayBeforeUnlockAnimation, () => {
                _zones[unlockZone - 1].Unlock(() => OnUnlockZoneComplete(onComplete));
            });
    }

    private void OnUnlockZoneComplete(Callback onComplete) {
        _zoneButtons.ShowZone(GamePrefs.NewUnlockZone);
        // Clears the pending unlock, so later CheckUnlockNew passes take no unlock branch.
        GamePrefs.SetNewUnlockStage(-1, -1);
        onComplete.SafeInvoke();
    }

    /// <summary>
    /// Plays a zone unlock in place, with no scroll or delays. ReInitZoneButtons receives zoneIndex
    /// - 1.
    /// </summary>
    public void PlayUnlockZone(int zoneIndex, Callback onComplete) {
        _zoneButtons.HideZone(zoneIndex);
        _zoneButtons.ReInitZoneButtons(zoneIndex - 1);

        _zones[zoneIndex - 1].Lock();
        _zones[zoneIndex - 1].Unlock(() => {
            _zoneButtons.ShowZone(zoneIndex);
            GamePrefs.SetNewUnlockStage(-1, -1);
            onComplete.SafeInvoke();
        });
    }

    /// <summary>
    /// Jumps to the CurrentZone page, animates the pending stage's button, then clears the pending
    /// unlock before calling onComplete.
    /// </summary>
    private void UnlockStage(TweenCallback onComplete) {
        _horizontalScrollSnap.ScrollImmediatly(GamePrefs.CurrentZone);
        _zoneButtons.PlayUnlockStage(GamePrefs.NewUnlockZone, GamePrefs.NewUnlockStage, () => OnUnlockStageComplete(onComplete));
    }

    private void OnUnlockStageComplete(TweenCallback onComplete) {
        GamePrefs.SetNewUnlockStage(-1, -1);
        onComplete();
    }

    private void PlayUnlockShop(Callback onComplete) {
        _shopButton.PlayUnlockNew(onComplete);
        // Stored as soon as the animation starts, so the second pass of CheckUnlockNew in the shop
        // branch skips the shop unlock.
        GamePrefs.UnlockShop = 2;
    }
}
