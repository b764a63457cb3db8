/*
 * Runs the in-game HUD as a scene singleton. Awake hands the five control buttons to a
 * PlayerController and subscribes to Messenger events for death, revive, stage and area end, win,
 * lose, ammo and pause; the handlers toggle the pause button, control buttons, boss HP bar, popups
 * and cover background. Start creates the coin and gem bars. The gem bar slides in on one reusable
 * tween and hides itself after a hold unless end-game, pause or the shop has locked it.
 * ConstructPlayerInfoUI builds the player info panel once MainGame.MainPlayer exists. Each banner
 * ad request goes through EnableBannerAds, which weighs pause, boss bar, gem bar and mission
 * notification state.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

/// <summary>
/// Manage MainGame UI
/// </summary>
public class MainGameUI : SimpleSingleton<MainGameUI>, IKeyEventListener
{
    /// <summary>
    /// Horizontal offset that FixBarPos(true) adds to both currency bar roots while an end-game,
    /// revive or shop popup covers the screen. For example, a root recorded at x = -200 moves to x
    /// = -80.
    /// </summary>
    static readonly float ResourceBarEndGameDeltaX = 120.0f;

    [SerializeField]
    Transform _coinBarRoot;

    /// <summary>
    /// Recorded once in InitCoinBar as the baseline for FixBarPos, so repeated shifts never add up.
    /// </summary>
    float _originalCoinBarPosX;
    CurrencyBar _coinBar;
    CurrencyBar _gemBar;
    /// <summary>
    /// Built once in InitGemBar with auto-kill off, so it can be replayed forward and backward for
    /// the life of the object. Its OnComplete and OnRewind callbacks move _gemBarState to Showed
    /// and Hidden.
    /// </summary>
    DG.Tweening.Tween _gemBarTween;
    /// <summary>
    /// Seconds spent in the Showed state, added up in UpdateGemBar and reset to zero whenever a
    /// show starts or finishes.
    /// </summary>
    float _gemBarShowTime;
    /// <summary>
    /// Seconds an unlocked gem bar stays fully shown before UpdateGemBar hides it.
    /// </summary>
    readonly float GemBarHoldDuration = 2.4f;
    /// <summary>
    /// Slide time of the gem bar tween. OnGemCollected also adds it to a gem's flight time when the
    /// bar still has to slide in.
    /// </summary>
    readonly float GemBarShowDuration = 0.2f;
    /// <summary>
    /// Besides driving UpdateGemBar, this is read by EnableBannerAds, which shows a banner only
    /// while the state is Hidden.
    /// </summary>
    GemBarState _gemBarState;
    float _originalGemBarPosX;
    /// <summary>
    /// While true, UpdateGemBar skips the hold countdown, so the bar stays until HideGemBar clears
    /// the flag.
    /// </summary>
    bool _lockGemBar;

    /// <summary>
    /// Cycle: ShowGemBar sets Showing, the tween's completion sets Showed, HideGemBar sets Hiding,
    /// and the rewind callback sets Hidden.
    /// </summary>
    enum GemBarState
    {
        Hidden,
        Hiding,
        Showing,
        Showed
    }


    public CurrencyBar CoinBar
    {
        get
        {
            return _coinBar;
        }
    }

    /// <summary>
    /// Called from Start. It creates the coin bar under _coinBarRoot and seeds it with the saved
    /// coin count. Its Messenger listeners are registered only here, so the coin events are not
    /// routed before Start.
    /// </summary>
    void InitCoinBar()
    {
        _coinBar = SingletonScriptableObject<PrefabFactory>.
            Instance.CoinBar.CreateLocal(_coinBarRoot).GetComponent<CurrencyBar>();
        _coinBar.Construct(GamePrefs.Coin);
        _originalCoinBarPosX = _coinBarRoot.localPosition.x;

        // Add listener
        Messenger.AddListener<int, Vector3>(EventID.AddCoinPos, OnAddCoinPos);
        Messenger.AddListener<int>(EventID.AddCoinDirect, OnAddCoinDirect);
    }

    /// <summary>
    /// Coin pickups go straight into the bar with no fly animation, unlike gem pickups.
    /// </summary>
    void OnCoinCollected(int value)
    {
        _coinBar.AddDirect(value);
    }

    /// <summary>
    /// Handles AddCoinPos events, letting the bar animate coins spreading from a world position.
    /// </summary>
    void OnAddCoinPos(int coin, Vector3 pos)
    {
        _coinBar.AddSpread(coin, pos);
    }

    void OnAddCoinDirect(int coin)
    {
        _coinBar.AddDirect(coin);
    }

    /// <summary>
    /// Called from OnDestroy to unregister the listeners tied to the coin bar.
    /// </summary>
    void OnDestroyCoinBar()
    {
        Messenger.RemoveListener<ItemObject>(EventID.ItemCollected, OnItemCollected);
        Messenger.RemoveListener<int, Vector3>(EventID.AddCoinPos, OnAddCoinPos);
        Messenger.RemoveListener<int>(EventID.AddCoinDirect, OnAddCoinDirect);
    }

    /// <summary>
    /// Exposes the serialized root declared in the player info region.
    /// </summary>
    public Transform PlayerInfoRoot
    {
        get
        {
            return _playerInfoRoot;
        }
    }

    /// <summary>
    /// These five buttons are passed to PlayerController.Construct in Awake in the order left,
    /// right, attack, jump, skill.
    /// </summary>
    [HeaderAttribute("Control Buttons")]
    [SerializeField]
    [InspectorName("Left")]
    ControlButton _leftButton = default;
    [InspectorName("Right")]
    [SerializeField]
    ControlButton _rightButton = default;
    [SerializeField]
    [InspectorName("Attack")]
    ControlButton _attackButton = default;
    [SerializeField]
    [InspectorName("Jump")]
    ControlButton _jumpButton = default;
    [InspectorName("Skill")]
    [SerializeField]
    ControlButton _skillButton = default;

    /// <summary>
    /// OnClickPause only acts while this button is active and interactable, so
    /// SetPauseButtonEnabled is what blocks pausing.
    /// </summary>
    [HeaderAttribute("UI")]
    [SerializeField]
    Button _btnPause;

    /// <summary>
    /// Parent for the pause popup, the win and lose popups and the cover background.
    /// </summary>
    [SerializeField]
    Transform _popupRoot;

    // Shop in game
    [SerializeField]
    Transform _shopInGameRoot;

    /// <summary>
    /// Played by OnAreaFinish with the direction of the next area.
    /// </summary>
    [SerializeField]
    GoGoUI _gogoUI;

    /// <summary>
    /// Created in Awake. It tracks whether the control buttons are shown and active and is ticked
    /// from Update.
    /// </summary>
    PlayerController _playerController;
    /// <summary>
    /// Cover background created by EndGameUI and destroyed by OnRevived.
    /// </summary>
    GameObject _bg;
    /// <summary>
    /// Set only when a pause had to show the mission notification itself, so resuming hides it only
    /// in that case.
    /// </summary>
    bool _showMissionNotification;
    /// <summary>
    /// Set when a pause hid the boss HP bar, so resuming shows it again only in that case.
    /// </summary>
    bool _hideBossHpBar;
    /// <summary>
    /// Set when a pause hid visible control buttons, so resuming shows them again only if they were
    /// visible before.
    /// </summary>
    bool _isHiddenControlButtonsWhenPause;

    /// <summary>
    /// Calls base.Awake first for the singleton setup. It then publishes the canvas through
    /// GameManager.MainCanvas, which ConstructBossHPBar later uses as the parent.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        var canvas = GetComponent<Canvas>();
        canvas.worldCamera = Camera.main;
        GameManager.MainCanvas = canvas;

        // Player Controller
        _playerController = new PlayerController();
        _playerController.Construct(_leftButton, _rightButton, _attackButton, _jumpButton, _skillButton);

        // Listen key
        KeyManager.AddListener(this);

        // Add listener
        Messenger.AddListener<Player>(EventID.PlayerDied, OnPlayerDied);
        Messenger.AddListener<Stage>(EventID.StageFinished, OnStageFinished);
        Messenger.AddListener(EventID.PlayerRevived, OnRevived);
        Messenger.AddListener<Area>(EventID.AreaFinished, OnAreaFinish);
        Messenger.AddListener(EventID.WinGame, OnWinGame);
        Messenger.AddListener(EventID.LoseGame, OnLoseGame);
        Messenger.AddListener<bool>(EventID.PlayerShootable, OnPlayerShootable);
        Messenger.AddListener<ItemObject>(EventID.ItemCollected, OnItemCollected);
        Messenger.AddListener<bool>(EventID.PauseGame, OnGamePaused);

        _btnPause.onClick.AddListener(OnClickPause);
    }

    /// <summary>
    /// Mission notification callbacks are attached only if its instance already exists when Start
    /// runs.
    /// </summary>
    void Start()
    {
        InitCoinBar();
        InitGemBar();

        if (MissionNotification.Instance != null)
        {
            MissionNotification.Instance.OnShow += OnMissionNotificationShow;
            MissionNotification.Instance.OnHidden += OnMissionNotificationHidden;
        }
    }

    /// <summary>
    /// Needs GameManager.MainCanvas, which Awake sets. The bar is parented with worldPositionStays
    /// false so it keeps its prefab layout, and it is stored in MainGame.BossHpBar. The banner is
    /// hidden here, and EnableBannerAds refuses to show it while BossHPBar.Instance is non-null.
    /// </summary>
    public void ConstructBossHPBar(Entity bossEntity, Sprite icon = null)
    {
        var bossHpbarT = Instantiate(SingletonScriptableObject<PrefabFactory>.
            Instance.BossHPBar).transform;

        bossHpbarT.SetParent(GameManager.MainCanvas.transform, false);

        // Chỉnh hierarchy cho đẹp
        var mis = MissionNotification.Instance;
        if (mis != null)
        {
            bossHpbarT.SetPrevious(mis.transform);
        }

        // Construct
        var bossHpBar = bossHpbarT.GetComponent<BossHPBar>();
        bossHpBar.InitBar(bossEntity, icon);
        MainGame.BossHpBar = bossHpBar;

        EnableBannerAds(false);
    }

    /// <summary>
    /// Hides the banner while the mission notification is on screen.
    /// </summary>
    void OnMissionNotificationShow()
    {
        EnableBannerAds(false);
    }

    /// <summary>
    /// Re-enabling goes through EnableBannerAds, so the boss bar and gem bar can still keep the
    /// banner hidden.
    /// </summary>
    void OnMissionNotificationHidden()
    {
        EnableBannerAds(true);
    }

    /// <summary>
    /// Coins go straight to the coin bar, while gems fly from the item's world position and bring
    /// in the gem bar. Other item types are ignored here.
    /// </summary>
    void OnItemCollected(ItemObject item)
    {
        if (item.ItemType == ItemType.Coin)
        {
            OnCoinCollected(item.Value);
        }
        else if (item.ItemType == ItemType.Gem)
        {
            OnGemCollected(item.Value, item.transform.position);
        }
    }
    
    /// <summary>
    /// Clears the published canvas, unregisters the Messenger listeners and hides the banner before
    /// the base singleton teardown.
    /// </summary>
    protected override void OnDestroy()
    {
        _btnPause = null;

        GameManager.MainCanvas = null;

        // Remove listener
        Messenger.RemoveListener<Player>(EventID.PlayerDied, OnPlayerDied);
        Messenger.RemoveListener<Stage>(EventID.StageFinished, OnStageFinished);
        Messenger.RemoveListener(EventID.PlayerRevived, OnRevived);
        Messenger.RemoveListener<Area>(EventID.AreaFinished, OnAreaFinish);
        Messenger.RemoveListener(EventID.WinGame, OnWinGame);
        Messenger.RemoveListener(EventID.LoseGame, OnLoseGame);
        Messenger.RemoveListener<bool>(EventID.PlayerShootable, OnPlayerShootable);
        Messenger.RemoveListener<ItemObject>(EventID.ItemCollected, OnItemCollected);
        Messenger.RemoveListener<bool>(EventID.PauseGame, OnGamePaused);


        KeyManager.RemoveListener(this);

        OnDestroyCoinBar();
        OnDestroyGemBar();

        EnableBannerAds(false);
        base.OnDestroy();
    }

    /// <summary>
    /// Also called from OnPlayerAmmoChanged, so the attack button shows the shooting icon exactly
    /// while ammo remains.
    /// </summary>
    void OnPlayerShootable(bool isShootable)
    {
        _attackButton.SetSprite(
            isShootable ?
            SingletonScriptableObject<SpriteFactory>.Instance.ShootingControlIcon :
            SingletonScriptableObject<SpriteFactory>.Instance.AttackControlIcon);
    }

    void OnAreaFinish(Area area)
    {
        // Set GOGO direction
        var dir = area.NextDirection;
        _gogoUI.Play(dir);
    }

    /// <summary>
    /// Death disables pausing until OnRevived enables it again.
    /// </summary>
    void OnPlayerDied(Player player)
    {
        SetPauseButtonEnabled(false);
    }

    void OnStageFinished(Stage unused)
    {
        SetPauseButtonEnabled(false);
    }

    /// <summary>
    /// Delay in seconds before the win popup appears. It is hidden in the inspector, so other code
    /// sets it.
    /// </summary>
    [HideInInspector]
    public float DelayWinUI;

    /// <summary>
    /// Control buttons hide at once, while the end-game layout and win popup wait DelayWinUI
    /// seconds through a delayed call on this GameObject.
    /// </summary>
    void OnWinGame()
    {
        SetShowControlButtons(false);

        gameObject.DelayCall(DelayWinUI, () =>
        {
            EndGameUI();

            SingletonScriptableObject<PrefabFactory>.Instance.
                WinTruckUI.Create(_popupRoot);
        });
    }

    /// <summary>
    /// Same as a win, but with no delay before the popup.
    /// </summary>
    void OnLoseGame()
    {
        SetShowControlButtons(false);

        EndGameUI();

        SingletonScriptableObject<PrefabFactory>.Instance.
            LoseTruckUI.Create(_popupRoot);
    }

    /// <summary>
    /// Each step here is undone by OnRevived: banner, boss bar, pause button, gem bar lock, bar
    /// offset and cover background.
    /// </summary>
    void EndGameUI()
    {
        EnableBannerAds(false);

        if (MainGame.BossHpBar != null)
        {
            MainGame.BossHpBar.gameObject.SetActive(false);
        }

        SetPauseButtonEnabled(false);

        ShowGemBarAndLock();

        // bg
        FixBarPos(true);

        // Only the most recently created cover is tracked for OnRevived to destroy.
        _bg = SingletonScriptableObject<PrefabFactory>.Instance.CoverBG.Create(_popupRoot);
    }

    /// <summary>
    /// The banner request comes last. If HideGemBar just set Hiding, EnableBannerAds declines, and
    /// OnGemBarHidden asks again once the rewind finishes.
    /// </summary>
    void OnRevived()
    {
        // Boss hp bar
        if (MainGame.BossHpBar != null)
        {
            MainGame.BossHpBar.gameObject.SetActive(true);
        }

        SetPauseButtonEnabled(true);
        SetShowControlButtons(true);

        FixBarPos(false);

        // bg
        if (_bg != null)
        {
            Destroy(_bg);
        }

        HideGemBar();

        EnableBannerAds(true);
    }

    /// <summary>
    /// Positions are absolute from the recorded originals. With an original x of 50, true gives
    /// 170, a second true still gives 170, and false returns to 50.
    /// </summary>
    void FixBarPos(bool havePopup)
    {
        _coinBarRoot.SetLocalPositionX(
            _originalCoinBarPosX + (havePopup ? ResourceBarEndGameDeltaX : 0.0f));
        _gemBarRoot.SetLocalPositionX(
            _originalGemBarPosX + (havePopup ? ResourceBarEndGameDeltaX : 0.0f));
    }

    /// <summary>
    /// Advances the gem bar hold timer, then ticks the player controller, once per frame.
    /// </summary>
    void Update()
    {
        UpdateGemBar();

        _playerController.OnUpdate();
    }

    public bool ShowingControlButtons { get { return _playerController.Showing; } }

    public void SetShowControlButtons(bool show)
    {
        _playerController.SetShow(show);
    }

    /// <summary>
    /// While the shop is open, the bars are shifted, the gem bar is locked visible, the controls
    /// are inactive and the banner is hidden. OnClosed reverses all of this, invokes the caller's
    /// callback and then asks for the banner again.
    /// </summary>
    public void OpenShopInGamePopup(Callback onClosed)
    {
        var popup = ShopInGamePopup.Create(_shopInGameRoot);

        FixBarPos(true);
        ShowGemBarAndLock();
        _playerController.SetActive(false);

        EnableBannerAds(false);

        popup.OnClosed += () =>
        {
            HideGemBar();
            FixBarPos(false);
            _playerController.SetActive(true);

            onClosed.SafeInvoke();

            EnableBannerAds(true);
        };
    }

    #region Pause
    /// <summary>
    /// Shared by the pause button, the back key and OnApplicationPause. The guard blocks pausing
    /// after death, after a stage ends or while already paused, since each of these disables the
    /// button.
    /// </summary>
    void OnClickPause()
    {
        if(!_btnPause.gameObject.activeSelf || !_btnPause.interactable)
        {
            return;
        }

        PausePopup.Create(_popupRoot);
    }

    /// <summary>
    /// Sets both visibility and interactable, and OnClickPause checks both.
    /// </summary>
    void SetPauseButtonEnabled(bool enabled)
    {
        _btnPause.SetShow(enabled);
        _btnPause.interactable = enabled;
    }


    /// <summary>
    /// Pausing hides the pause button, hides any visible controls, locks the gem bar, shows the
    /// mission notification, hides the boss bar and moves the banner to the bottom. Resuming
    /// reverses only what pausing changed, using the remembered flags, and moves the banner back to
    /// the top.
    /// </summary>
    void OnGamePaused(bool isPaused)
    {
        SetPauseButtonEnabled(!isPaused);

        // Control buttons
        if (isPaused)
        {
            if (_playerController.Showing)
            {
                _isHiddenControlButtonsWhenPause = true;
                SetShowControlButtons(false);
            }
            else
            {
                _isHiddenControlButtonsWhenPause = false;
            }
        }
        else
        {
            if (_isHiddenControlButtonsWhenPause)
            {
                SetShowControlButtons(true);
            }
        }

        // Mission notification
        if (isPaused)
        {
            ShowGemBarAndLock();

            var misNoti = MissionNotification.Instance;
            if (misNoti != null)
            {
                if (!misNoti.Showing)
                {
                    _showMissionNotification = true;
                    misNoti.Show();
                }

                // Boss HP bar
                var bossHpbar = MainGame.BossHpBar;
                // The boss bar is hidden only inside the branch where a mission notification
                // instance exists.
                if (bossHpbar != null)
                {
                    _hideBossHpBar = true;
                    bossHpbar.Hide();
                }
            }

            // If MainGame.Instance.Paused is already true, EnableBannerAds shows the banner
            // regardless of the gem bar and boss bar checks.
            EnableBannerAds(true);
            SetBannerPosition(GoogleMobileAds.Api.AdPosition.Bottom);
        }
        else
        {
            HideGemBar();

            if (_showMissionNotification)
            {
                var misNoti = MissionNotification.Instance;
                if (misNoti != null)
                {
                    misNoti.Hide();
                }

                _showMissionNotification = false;
            }

            if (_hideBossHpBar)
            {
                var bossHpbar = MainGame.BossHpBar;
                if (bossHpbar != null)
                {
                    bossHpbar.Show();
                }

                _hideBossHpBar = false;
            }

            EnableBannerAds(false);
            SetBannerPosition(GoogleMobileAds.Api.AdPosition.Top);
        }
    }
    #endregion

    #region Application life cycle
    /// <summary>
    /// The isPaused argument is ignored, so both losing and regaining focus try to open the pause
    /// popup. This is skipped while AdsManager reports an ad is showing, or while any popup is
    /// open, which stops an open pause popup from stacking.
    /// </summary>
    void OnApplicationPause(bool isPaused)
    {
        if (AdsManager.IsShowingAds)
        {
            return;
        }

        if (PopupBehaviour.PopupCount <= 0)
        {
            OnClickPause();
        }
    }
    #endregion

    #region Key
    /// <summary>
    /// Called by KeyManager for this registered listener. The back key takes the same guarded path
    /// as the pause button.
    /// </summary>
    public void OnUpdateKey()
    {
        if(KeyManager.BackPressed)
        {
            OnClickPause();
        }
    }
    #endregion

    #region Ads
    /// <summary>
    /// While the game is paused, the request is obeyed directly. Otherwise, showing needs no
    /// BossHPBar instance, a fully Hidden gem bar, and a mission notification that is absent or not
    /// showing, while disabling always hides. For example, true while the gem bar is Showed does
    /// nothing, and OnGemBarHidden asks again later.
    /// </summary>
    public void EnableBannerAds(bool enabled)
    {
        if (MainGame.Instance != null && MainGame.Instance.Paused)
        {
            if (enabled)
            {
                AdsManager.ShowBanner();
            }
            else
            {
                AdsManager.HideBanner();
            }

            return;
        }

        if (enabled
            && BossHPBar.Instance == null
            && _gemBarState == GemBarState.Hidden)
        {
            if (MissionNotification.Instance == null)
            {
                AdsManager.ShowBanner();
            }
            else if (!MissionNotification.Instance.Showing)
            {
                AdsManager.ShowBanner();
            }
        }
        else if(enabled == false)
        {
            AdsManager.HideBanner();
        }
    }

    void SetBannerPosition(GoogleMobileAds.Api.AdPosition position)
    {
        AdsManager.SetBannerPosition(position);
    }
    #endregion

    #region Gem bar
    [SerializeField]
    Transform _gemBarRoot;

    /// <summary>
    /// The root is raised 300 units and the tween moves it back to its original y, so the tween's
    /// start is the hidden pose and its end is the visible pose. The tween starts paused.
    /// SetUpdate(true) makes it ignore Time.timeScale, while the hold timer in UpdateGemBar uses
    /// scaled deltaTime.
    /// </summary>
    void InitGemBar()
    {
        _gemBar = SingletonScriptableObject<PrefabFactory>.
            Instance.GemBar.CreateLocal(_gemBarRoot).GetComponent<CurrencyBar>();
        _gemBar.Construct(GamePrefs.Gem);
        _originalGemBarPosX = _gemBarRoot.transform.localPosition.x;

        // Add listener
        Messenger.AddListener<int>(EventID.AddGemDirect, OnAddGemDirect);
        Messenger.AddListener<int, Vector3>(EventID.AddGemPos, OnAddGemPos);

        // Set hidden position
        _gemBarRoot.SetLocalPositionY(_gemBarRoot.localPosition.y + 300.0f);
        _gemBarTween = _gemBarRoot.DOLocalMoveY(_gemBarRoot.localPosition.y - 300.0f,
            GemBarShowDuration, false)
            .SetEase(Ease.OutBack).SetAutoKill(false)
            .OnComplete(OnGemBarShowed)
            .OnRewind(OnGemBarHidden)
            .SetUpdate(true)
            .Pause();
    }

    /// <summary>
    /// Show and hold for duration
    /// </summary>
    void ShowGemBarAndLock()
    {
        // The lock is set before showing, so the hold countdown never starts until HideGemBar
        // clears it.
        _lockGemBar = true;

        ShowGemBar();
    }

    /// <summary>
    /// Returns early when already Showed, so gems collected then do not restart the 2.4-second
    /// hold. From Hiding, PlayForward turns the slide around mid-way.
    /// </summary>
    void ShowGemBar()
    {
        if (_gemBarState == GemBarState.Showed)
        {
            return;
        }

        EnableBannerAds(false);

        _gemBarShowTime = 0.0f;
        _gemBarTween.PlayForward();
        _gemBarState = GemBarState.Showing;
    }

    /// <summary>
    /// The lock is cleared even if the bar is already Hidden. The state becomes Hidden only when
    /// the tween's rewind callback fires.
    /// </summary>
    void HideGemBar()
    {
        _lockGemBar = false;

        if (_gemBarState == GemBarState.Hidden)
        {
            return;
        }

        _gemBarTween.PlayBackwards();
        _gemBarState = GemBarState.Hiding;
    }

    /// <summary>
    /// Only the Showed state is handled. At 60 fps, about 0.0167 s is added each frame, so the bar
    /// hides after roughly 145 frames.
    /// </summary>
    void UpdateGemBar()
    {
        switch (_gemBarState)
        {
            case GemBarState.Showed:
                {
                    if (_lockGemBar)
                    {
                        return;
                    }

                    _gemBarShowTime += Time.deltaTime;
                    if (_gemBarShowTime > GemBarHoldDuration)
                    {
                        HideGemBar();
                    }
                }
                break;
        }
    }

    void OnGemBarShowed()
    {
        _gemBarShowTime = 0.0f;
        _gemBarState = GemBarState.Showed;
    }

    /// <summary>
    /// Runs when the backward slide reaches its start, the first moment EnableBannerAds will allow
    /// a banner again.
    /// </summary>
    void OnGemBarHidden()
    {
        _gemBarState = GemBarState.Hidden;

        EnableBannerAds(true);
    }

    /// <summary>
    /// Flight time is 0.4 s, plus the 0.2 s slide when the bar is Hidden or Hiding, giving 0.6 s so
    /// the gem lands after the bar is in place. A bar still Showing gets only 0.4 s.
    /// </summary>
    void OnGemCollected(int value, Vector3 startPos)
    {
        // Calculate show duration
        float duration = 0.4f;
        switch (_gemBarState)
        {
            case GemBarState.Hidden:
            case GemBarState.Hiding:
                duration += GemBarShowDuration;
                break;
        }

        ShowGemBar();

        _gemBar.AddSingleLinear(value, startPos, duration);
    }

    void OnAddGemPos(int gem, Vector3 pos)
    {
        _gemBar.AddSpread(gem, pos);
    }

    void OnAddGemDirect(int gem)
    {
        _gemBar.AddDirect(gem);
    }

    /// <summary>
    /// Called from OnDestroy to unregister the gem bar listeners.
    /// </summary>
    void OnDestroyGemBar()
    {
        Messenger.RemoveListener<int>(EventID.AddGemDirect, OnAddGemDirect);
        Messenger.RemoveListener<int, Vector3>(EventID.AddGemPos, OnAddGemPos);
    }
    #endregion

    #region Player info
    /// <summary>
    /// Level text tint used at max level and for heroes.
    /// </summary>
    static readonly Color MaxLevelTextColor = new Color(247 / 255.0f, 251 / 255.0f, 82 / 255.0f);
    /// <summary>
    /// Ammo label shown as remaining/max, for example "12/30".
    /// </summary>
    const string AmmoTextFormat = "{0}/{1}";

    [HeaderAttribute("Player Info Area")]
    [SerializeField]
    Transform _playerInfoRoot;
    [SerializeField]
    PlayerProgressBar _hpBar;
    [SerializeField]
    PlayerProgressBar _shieldBar;
    [SerializeField]
    PlayerProgressBar _manaBar;
    [SerializeField]
    PlayerProgressBar _extraManaBar;
    [SerializeField]
    [SpaceAttribute]
    GameObject _ammoRoot;

    [SerializeField]
    [Space]
    GameObject _boosterDamage;
    [SerializeField]
    GameObject _boosterShield;
    [SerializeField]
    GameObject _boosterMana;

    [SerializeField]
    GameObject _shieldBarCover;
    [SerializeField]
    GameObject _extraManaCover;

    Text _ammoText;
    Animator _playerInfoAnimator;

    /// <summary>
    /// Shared by the shield-break and mana-run-out clips. Starting one completes the previous one
    /// first, so its deactivate callback still runs.
    /// </summary>
    Tween _breakBoosterTween;
    /// <summary>
    /// One-shot flags: PlayBreakShield and PlayExtraManaRunOut set them, and nothing in this class
    /// sets them back to false.
    /// </summary>
    bool _shieldBroken = false;
    bool _manaRanOut = false;

    /// <summary>
    /// Reads MainGame.MainPlayer, so it must run after the main player exists. For non-heroes, the
    /// level badge shows PCInfo.Level and switches to the max style at max level; heroes always
    /// show "MAX" with the resized hero badge. The avatar frame uses the no-mana sprite while the
    /// special skill is locked, the max sprite at max level or for heroes, and otherwise keeps the
    /// prefab sprite.
    /// </summary>
    void InitPlayerInfo()
    {
        // Set character avatar icon
        var playerType = MainGame.MainPlayer.PlayerType;

        var lvContainer = _playerInfoRoot.GetChild("Level", true);
        var lvContainerImg = lvContainer.GetComponent<Image>();
        var txtLv = lvContainer.GetComponentInChildren<Text>();
        if (playerType.IsHero() == false)
        {
            txtLv.text = PCInfo.Level.ToString();

            if (PCInfo.IsMaxLevel)
            {
                lvContainerImg.sprite = SingletonScriptableObject<SpriteFactory>.
                    Instance.IconLevelContainerMax;
                txtLv.color = MaxLevelTextColor;
            }
        }
        else
        {
            txtLv.text = "MAX";
            txtLv.color = MaxLevelTextColor;
            lvContainerImg.sprite = SingletonScriptableObject<SpriteFactory>.
                Instance.IconLevelContainerHeroMax;
            lvContainerImg.SetNativeSize();
        }

        _playerInfoRoot.GetChild("Avatar", "Icon").GetComponent<Image>()
            .sprite = SingletonScriptableObject<SpriteFactory>.Instance.
            GetCharacterAvatar(playerType);

        var frame = _playerInfoRoot.GetChild("Avatar", true)
            .GetComponent<Image>();

        if (playerType.IsHero() == false)
        {
            if (Configs.IsSkillUnlockUse(GamePrefs.SpecialSkillLevel) == false)
            {
                frame.sprite = SingletonScriptableObject<SpriteFactory>.
                    Instance.AvatarFrameNoMana;
            }
            else if (PCInfo.IsMaxLevel)
            {
                frame.sprite = SingletonScriptableObject<SpriteFactory>.
                    Instance.AvatarFrameMaxLevel;
            }
        }
        else
        {
            frame.sprite = SingletonScriptableObject<SpriteFactory>.
                    Instance.AvatarFrameMaxLevel;
        }

        _playerInfoAnimator = _playerInfoRoot.GetComponent<Animator>();

        _boosterDamage.SetActive(false);
        _boosterMana.SetActive(false);
        _boosterShield.SetActive(false);
        _shieldBarCover.SetActive(false);
        _extraManaCover.SetActive(false);

        // Ammo
        _ammoText = _ammoRoot.GetComponentInChildren<Text>();
        _ammoRoot.SetActive(false);

        // Bars
        _manaBar.Construct(0.0f);
        _extraManaBar.Construct(0.0f);
        _shieldBar.Construct(0.0f);
    }

    /// <summary>
    /// Public entry point: builds the static panel, fills the HP and mana bars with their dash
    /// segment counts, subscribes to the player's component callbacks, and syncs the ammo display
    /// and attack icon once.
    /// </summary>
    public void ConstructPlayerInfoUI()
    {
        InitPlayerInfo();

        var mainPlayer = MainGame.MainPlayer;

        // HP
        _hpBar.Construct(mainPlayer.HPNormalizedCount);
        _hpBar.transform.parent.GetComponentInChildren<PlayerProgressBarDash>()
            .Construct(mainPlayer.TotalHp, Configs.HPPerSeed);

        // Mana & skill buttons
        _playerController.SetShowButton(_skillButton, 
            mainPlayer.CanDoSpecialSkill() && mainPlayer.SpecialSkillActive);

        // The mana group is hidden when the player's Mana is 0 or less.
        _manaBar.transform.parent.SetShow(mainPlayer.Mana > 0);
        _manaBar.Construct(mainPlayer.ManaNormalizedCount);
        // The group was just hidden when the player has no mana, so the lookup includes inactive
        // objects.
        _manaBar.transform.parent.GetComponentInChildren<PlayerProgressBarDash>(true)
            .Construct(mainPlayer.TotalMana, Configs.ManaPerSeed);

        // Event to update
        mainPlayer.HPCmp.OnChangedCallback += OnPlayerHPChanged;
        mainPlayer.ShieldCmp.OnChangedCallback += OnPlayerShieldChanged;
        mainPlayer.ManaCmp.OnChangedCallback += OnPlayerManaChanged;
        mainPlayer.ExtraManaCmp.OnChangedCallback += OnPlayerExtraManaChanged;

        // Ammo
        mainPlayer.GunController.OnAmmoChanged += OnPlayerAmmoChanged;
        OnPlayerAmmoChanged(mainPlayer.Ammo, mainPlayer.TotalAmmo);
    }

    void OnPlayerHPChanged(HPComponent hpComponent)
    {
        _hpBar.SetProgress(hpComponent.NormalizedCount);
    }

    /// <summary>
    /// Besides the bar, skill button visibility is rechecked here, but only against
    /// SpecialSkillActive.
    /// </summary>
    void OnPlayerManaChanged(HPComponent manaComponent)
    {
        _manaBar.SetProgress(manaComponent.NormalizedCount);

        _playerController.SetShowButton(_skillButton, 
            MainGame.MainPlayer.SpecialSkillActive);
    }

    /// <summary>
    /// In the callback passed to SetProgress, an emptied shield hides its cover and plays the break
    /// clip, which runs at most once.
    /// </summary>
    void OnPlayerShieldChanged(HPComponent shieldComponent)
    {
        _shieldBar.SetProgress(shieldComponent.NormalizedCount, () =>
        {
            if(shieldComponent.Count <= 0)
            {
                _shieldBarCover.SetActive(false);
                PlayBreakShield();
            }
        });
    }

    void OnPlayerExtraManaChanged(HPComponent extraManaComponent)
    {
        _extraManaBar.SetProgress(extraManaComponent.NormalizedCount, () =>
        {
            if(extraManaComponent.Count <= 0)
            {
                _extraManaCover.SetActive(false);
                PlayExtraManaRunOut();
            }
        });
    }

    /// <summary>
    /// With remain 0 and max 30, the root is hidden, the text still reads "0/30", and the attack
    /// icon returns to the melee sprite.
    /// </summary>
    void OnPlayerAmmoChanged(int remainAmmo, int maxAmmo)
    {
        _ammoRoot.SetActive(remainAmmo > 0);
        _ammoText.text = string.Format(AmmoTextFormat, remainAmmo, maxAmmo);

        OnPlayerShootable(remainAmmo > 0);
    }

    public void AppearBoosterDamage(Callback onComplete)
    {
        _boosterDamage.SetActive(true);

        PlayAnim("DamageAppear", onComplete);
    }

    /// <summary>
    /// Shows the extra mana bar and cover at the given progress before playing the appear clip.
    /// onComplete fires after the clip's length.
    /// </summary>
    public void AppearBoosterMana(float progress, Callback onComplete)
    {
        _boosterMana.SetActive(true);

        _extraManaCover.SetActive(true);
        _extraManaBar.SetShow(true);
        _extraManaBar.SetProgress(progress);

        PlayAnim("ExtraManaAppear", onComplete);
    }

    public void AppearBoosterShield(float progress, Callback onComplete)
    {
        _boosterShield.SetActive(true);

        _shieldBarCover.SetActive(true);
        _shieldBar.SetShow(true);
        _shieldBar.SetProgress(progress);

        PlayAnim("ShieldAppear", onComplete);
    }

    public void PlayBreakShield()
    {
        if(_shieldBroken)
        {
            return;
        }

        if(_breakBoosterTween != null)
        {
            _breakBoosterTween.Complete();
        }

        _breakBoosterTween = PlayAnim("ShieldBreak", () =>
        {
            _boosterShield.SetActive(false);
        });
        
        _shieldBroken = true;
    }

    public void PlayExtraManaRunOut()
    {
        if (_manaRanOut)
        {
            return;
        }

        if (_breakBoosterTween != null)
        {
            _breakBoosterTween.Complete();
        }

        _breakBoosterTween = PlayAnim("ExtraManaRunOut", () =>
        {
            _boosterMana.SetActive(false);
        });

        _manaRanOut = true;
    }


    /// <summary>
    /// The callback is timed by a DOTween delayed call lasting the clip length from GetLength, not
    /// by an animation event. The returned tween lets callers complete it early.
    /// </summary>
    Tween PlayAnim(string clipName, Callback onComplete = null)
    {
        var hasH = Animator.StringToHash(clipName);
        var len = _playerInfoAnimator.GetLength(clipName);
        _playerInfoAnimator.Play(hasH);
        return DOVirtual.DelayedCall(len, () =>
        {
            onComplete.SafeInvoke();
        });
    }

    public void SetBoosterDamage(bool isActive)
    {
        _boosterDamage.SetActive(isActive);
    }

    /// <summary>
    /// The booster icon is visible only for a positive count, and the bar takes the value as given,
    /// so 0 hides the icon and empties the bar.
    /// </summary>
    public void SetBoosterShield(float normalizedCount)
    {
        _boosterShield.SetActive(normalizedCount > 0);
        _shieldBar.SetProgress(normalizedCount);
    }

    public void SetBoosterMana(float normalizedCount)
    {
        _boosterMana.SetActive(normalizedCount > 0);
        _extraManaBar.SetProgress(normalizedCount);
    }
    #endregion
}
