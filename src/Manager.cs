/*
 * Game-wide singleton that starts and ticks other subsystems, sends analytics events to Firebase
 * Analytics and reads ad settings from Firebase Remote Config. It also grants IAP rewards and
 * offers static helpers for popups, touch cancelling and currency grants. Init runs the subsystem
 * setup, subscribes to IAP messages and scene unloads, and must run before Update does anything.
 * Update then drives key handling and free gem spawning, and, while enabled, polls ad load status
 * once a second and broadcasts changes through Messenger. Remote-config values keep their built-in
 * defaults until a fetch succeeds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

//! \brief 管理其他单例
public class Manager : Singleton<Manager>
{
    /// <summary>
    /// _isStarted marks that the first unpause after launch has been handled. _isPaused holds the
    /// last pause state, so resume work runs only after a real pause.
    /// </summary>
    private bool _isStarted = false;
    private bool _isPaused = false;
    private bool _isInited = false;

    #region API

    /// <summary>
    /// Parameter values join their parts with underscores, for example stage name, area and
    /// boosters.
    /// </summary>
    private static readonly string FormatJoin2 = "{0}_{1}";
    private static readonly string FormatJoin3 = "{0}_{1}_{2}";

    public static void LogEventInterstitialStart()
    {
        LogEvent("interstitial_start");
    }

    public static void LogEventRewardedVideoStart()
    {
        LogEvent("rewarded_video_start");
    }

    public static void LogEventRewardedVideoSkip()
    {
        LogEvent("rewarded_video_skip");
    }

    public static void LogEventRewardedVideoComplete()
    {
        LogEvent("rewarded_video_complete");
    }

    public static void LogEventStageStart(int zone, int stage, int area = 0)
    {
        // Boosters are listed in a fixed order of damage, shield, mana. Damage and mana on gives
        // "damage_mana", and none on logs "none".
        string booster = null;
        if (GameManager.EnableBoosterDamage)
            booster = "damage";
        if (GameManager.EnableBoosterShield)
            booster = booster == null ? "shield" : booster + "_shield";
        if (GameManager.EnableBoosterMana)
            booster = booster == null ? "mana" : booster + "_mana";

        const string EventName = "stage_start";
        // Example: zone 2, stage 3, area 1 with no boosters logs stage_area_boosters =
        // "23_1_none".
        LogEvent(EventName, "stage_area_boosters", string.Format(FormatJoin3, GetStageName(zone, stage), area, booster ?? "none"));
    }

    public static void LogEventStageQuit(int zone, int stage, int area)
    {
        const string EventName = "stage_quit";
        LogEvent(EventName, "stage_area", string.Format(FormatJoin2, GetStageName(zone, stage), area));
    }

    public static void LogEventStageLose(int zone, int stage, int area)
    {
        const string EventName = "stage_lose";
        LogEvent(EventName, "stage_area", string.Format(FormatJoin2, GetStageName(zone, stage), area));
    }

    public static void LogEventStageRevive(int zone, int stage, int area)
    {
        const string EventName = "stage_revive";
        LogEvent(EventName, "stage_area", string.Format(FormatJoin2, GetStageName(zone, stage), area));
    }

    public static void LogEventStageWin(int zone, int stage, int star)
    {
        const string EventName = "stage_win";
        // The second part here is the star count, not the area.
        LogEvent(EventName, "stage_star", string.Format(FormatJoin2, GetStageName(zone, stage), star));
    }

    public static void LogEventBuyCheckpoint(int coin)
    {
        // These events carry their values in the event name itself, so each distinct value
        // produces a separate event name.
        LogEvent(string.Format("buy_checkpoint_{0}", coin));
    }

    public static void LogEventBuyZone(int zone, bool success)
    {
        LogEvent(string.Format("buy_zone_{0}_{1}", zone, success ? 1 : 0));
    }

    public static void LogEventGetVideoBag(bool success)
    {
        LogEvent(string.Format("get_video_bag_{0}", success ? 1 : 0));
    }

    public static void LogEventGetInterstitialBag(bool success)
    {
        LogEvent(string.Format("get_interstitial_bag_{0}", success ? 1 : 0));
    }

    public static void LogEventGetAdsTV()
    {
        LogEvent("get_ads_tv");
    }

    public static void LogEventUseSkill(SkillType skillType)
    {
        // The enum's member name is appended to use_skill_.
        LogEvent("use_skill_" + skillType);
    }

    public static void LogEventBuySkill(SkillType skillType, int nextLevel, bool success)
    {
        LogEvent("skill_buy", "type_level_success", string.Format(FormatJoin3, skillType, nextLevel, success ? 1 : 0));
    }

    public static void LogEventBuyHat(CostumeType costumeType, bool success)
    {
        LogEvent(string.Format("buy_hat_{0}_{1}", costumeType, success ? 1 : 0));
    }

    public static void LogEventBuyShirt(CostumeType costumeType, bool success)
    {
        LogEvent(string.Format("buy_shirt_{0}_{1}", costumeType, success ? 1 : 0));
    }

    public static void LogEventBuyCombo(CostumeType costumeType, bool success)
    {
        LogEvent(string.Format("buy_combo_{0}_{1}", costumeType, success ? 1 : 0));
    }

    public static void LogEventGetDailyReward()
    {
        LogEvent("get_daily_reward");
    }

    public static void LogEventBuyBooster(Booster boosterType, bool success)
    {
        LogEvent(string.Format("buy_booster_{0}_{1}", boosterType, success ? 1 : 0));
    }

    public static void LogEventBuyMisc(string misc, bool success)
    {
        LogEvent(string.Format("buy_misc_{0}_{1}", misc, success ? 1 : 0));
    }

    public static void LogEventBuyIAP(string productID)
    {
        // Logged when a purchase starts; the two-argument overload logs its outcome.
        LogEvent(string.Format("buy_iap_{0}", productID));
    }

    public static void LogEventBuyIAP(string productID, bool success)
    {
        LogEvent(string.Format("buy_iap_{0}_{1}", productID, success ? 1 : 0));
    }

    public static void LogEventBuyCoin(int coin, bool success)
    {
        LogEvent(string.Format("buy_coin_{0}_{1}", coin, success ? 1 : 0));
    }

    public static void LogEventBuyStar(int star, bool success)
    {
        LogEvent(string.Format("buy_star_{0}_{1}", star, success ? 1 : 0));
    }

    public static void LogEventBuyOffer(int offerIndex, bool success)
    {
        LogEvent(string.Format("buy_offer_{0}_{1}", offerIndex, success ? 1 : 0));
    }

    public static void LogEventBuyHardOffer(int hardOfferIndex, bool success)
    {
        LogEvent(string.Format("buy_hardOffer_{0}_{1}", hardOfferIndex, success ? 1 : 0));
    }

    public static void LogEventReplaceMissionByCoin(bool success)
    {
        LogEvent(string.Format("mission_replace_coin_{0}", success ? 1 : 0));
    }

    public static void LogEventReplaceMissionByVideo(bool success)
    {
        LogEvent(string.Format("mission_replace_video_{0}", success ? 1 : 0));
    }

    public static void LogEventForceFinishMission(bool success)
    {
        LogEvent(string.Format("mission_force_finish_{0}", success ? 1 : 0));
    }

    public static void LogEventOpenMissionChest()
    {
        LogEvent("mission_chest_open");
    }

    private static string GetStageName(int zone, int stage)
    {
        // Zone and stage are concatenated with no separator, e.g. zone 2 stage 10 gives "210".
        return string.Format("{0}{1}", zone, stage);
    }

    #endregion API

    #region Firebase.Analytics.FirebaseAnalytics

    //! \info 传入最大最大40个字符
    //! \param name事件名称
    public static void LogEvent(string name)
    {
        Firebase.Analytics.FirebaseAnalytics.LogEvent(name);
    }

    //! \info 传入最大最大40个字符
    //! \param name事件名称
    //! \param paramName参数名称
    //! \param paramValue参数值
    public static void LogEvent(string name, string paramName, bool paramValue)
    {
        // The bool is sent as 1 or 0 through the int overload.
        LogEvent(name, paramName, paramValue ? 1 : 0);
    }

    //! \info 传入最大最大40个字符
    //! \param name事件名称
    //! \param paramName参数名称
    //! \param paramValue参数值
    public static void LogEvent(string name, string paramName, int paramValue)
    {
        Firebase.Analytics.FirebaseAnalytics.LogEvent(name, paramName, paramValue);
    }

    //! \info 传入最大最大40个字符
    //! \param name事件名称
    //! \param paramName参数名称
    //! \param paramValue参数值
    public static void LogEvent(string name, string paramName, string paramValue)
    {
        Firebase.Analytics.FirebaseAnalytics.LogEvent(name, paramName, paramValue);
    }

    #endregion Firebase.Analytics.FirebaseAnalytics

    #region MonoBehaviour

    public void Init()
    {
        // 管理本地存储
        GamePrefs.Init();
        // 加载关卡信息
        StageInfo.LoadAll();
        // 加载远程配置
        InitRemoteConfig();
        // 管理tile玩家配置
        SingletonScriptableObject<PlayerConfig>.Instance.UpdateConfig();
        // 初始化免费宝石生成器
        FreeGemSpawner.Init();
        // 初始化关卡数据管理器
        StageDataManager.Init();
        // 初始化MissionManager
        MissionManager.Init();
        // 初始化AdsManager
        AdsManager.Init();
        // 初始化PCInfo
        PCInfo.Init();
        // 初始化内购
        InitIAP();
        // 初始化每frame的追踪
        InitTrack();

        // Set only after every step returns, so an exception part-way through leaves Update idle.
        _isInited = true;
        // From here on, every unloaded scene refreshes PCInfo and clears Messenger.
        SceneManager.sceneUnloaded += OnSceneUnloaded;
    }

    private void Start()
    {
    }

    private void Update()
    {
        // Nothing is polled until Init has finished.
        if (!_isInited)
            return;

        KeyManager.Update();
        // 更新免费宝石生成器
        FreeGemSpawner.Update();
        // 更新追踪
        UpdateTrack(Time.deltaTime);
    }

    private void OnSceneUnloaded(Scene scene)
    {
        PCInfo.UpdateBase();
        PCInfo.UpdateBonus();
        Messenger.Clear();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Pauses while an ad is showing are ignored entirely, including the _isPaused update at
        // the end. Returning from an ad therefore triggers no resume work.
        if (AdsManager.IsShowingAds)
            return;

        if (pauseStatus)
        {
            GameDataManager.OnApplicationPause();
            UserTracker.OnApplicationPause();
        }
        else
        {
            // Resume work runs only when the previous call recorded a pause. The first unpause
            // after launch, with _isPaused still false, is treated once as the application start
            // instead.
            if (_isPaused)
            {
                IAPStoreListener.LazyInit();
                FBHelper.ActivateApp();

                GameDataManager.OnApplicationResume();
                UserTracker.OnApplicationResume();
            }
            else if (!_isStarted)
            {
                _isStarted = true;
                UserTracker.OnApplicationStart();
            }
        }

        // Recorded last, so the next call can tell a resume from a repeated unpause.
        _isPaused = pauseStatus;
    }

    private void OnApplicationQuit()
    {
        // Tracking is told about the quit first, then local data is saved.
        UserTracker.OnApplicationQuit();
        GameDataManager.SaveLocal();
    }

    #endregion MonoBehaviour

    #region IAP

    public static string GetPriceString(string productID)
    {
        // The store's price string is used when it has one. Otherwise the configured price is
        // shown in dollars with two decimals, e.g. 4.99 gives "$4.99".
        var iapPrice = IAPStoreListener.Instance.GetPriceString(productID);
        if (!string.IsNullOrEmpty(iapPrice))
            return iapPrice;

        return string.Format("${0:0.00}", productID.GetPrice());
    }

    public static void BuyProduct(string productID)
    {
        // The start event is logged before the store call, so it is recorded even if the purchase
        // then fails.
        LogEventBuyIAP(productID);
        IAPStoreListener.Instance.BuyProduct(productID);
    }

    public static void RestorePurchases(Action<List<string>, bool> callback)
    {
        IAPStoreListener.Instance.RestorePurchases(callback);
    }


    private void InitIAP()
    {
        Messenger.AddListener<string>(EventID.IAPPurchased, OnIAPPurchased, true);
        Messenger.AddListener<string>(EventID.IAPPurchaseFailed, OnIAPPurchaseFailed, true);

        // Purchase messages are subscribed before the store listener is initialized.
        IAPStoreListener.Init();
    }

    private void OnIAPPurchased(string productID)
    {
        // Product lists are checked in turn and the first match wins: gem packs, coin packs, star
        // packs, IAP permanents, then characters. Once handled is set, all later loops are
        // skipped.
        LogEventBuyIAP(productID, true);

        var miscConfig = SingletonScriptableObject<ShopConfig>.Instance.MiscConfig;
        bool handled = false;

        for (int i = 0; !handled && i < miscConfig.GemPacks.Length; ++i)
            if (miscConfig.GemPacks[i].BuyData.ProductID == productID)
            {
                GamePrefs.Gem += miscConfig.GemPacks[i].Value;
                handled = true;
            }

        for (int i = 0; !handled && i < miscConfig.CoinPacks.Length; ++i)
            if (miscConfig.CoinPacks[i].BuyData.ProductID == productID)
            {
                GamePrefs.Coin += miscConfig.CoinPacks[i].Value;
                handled = true;
            }

        for (int i = 0; !handled && i < miscConfig.StarPacks.Length; ++i)
            if (miscConfig.StarPacks[i].BuyData.ProductID == productID)
            {
                PCInfo.AddStar(miscConfig.StarPacks[i].Value);
                handled = true;
            }

        // Permanents are indexed by position up to PermanentHelper.NumPermanent, and the index is
        // cast to Permanent. Array order therefore lines up with Permanent values, and only
        // entries bought by IAP are matched.
        for (int i = 0; !handled && i < PermanentHelper.NumPermanent; ++i)
            if (miscConfig.Permanents[i].BuyData.Type == BuyType.IAP &&
                miscConfig.Permanents[i].BuyData.ProductID == productID)
            {
                PermanentHelper.SetValue((Permanent)i, true);
                handled = true;
            }

        // Starts at 1, so the character at index 0 is never matched here.
        for (int i = 1; !handled && i < Configs.NumCharacter; ++i)
            if (SingletonScriptableObject<ShopConfig>.Instance.CostumeConfig.GetCharacterBuyData((PlayerType)i).ProductID == productID)
            {
                ((PlayerType)i).SetPurchased(true);
                handled = true;
            }

        //非商店购买的特殊商品
        if (!handled && SimpleSingleton<ShopManager>.Instance == null)
        {
            ShopOfferButton.ApplyOfferComboBackground();
        }

        // Saved whether or not the product matched.
        GameDataManager.SaveLocal();
    }

    private void OnIAPPurchaseFailed(string productID)
    {
        LogEventBuyIAP(productID, false);
    }

    #endregion IAP

    #region Firebase.RemoteConfig
    /// <summary>
    /// These start equal to the remote defaults and change only in UpdateProperties after a
    /// successful fetch.
    /// </summary>
    private static float _startCoolDown = 1200f;
    private static float _stageUnlockMinus = 300f;
    private static float _minCoolDown = 60f;
    private static string _adsNetwork = "admob";
    private static float _adsBannerChance = 0f;

    public static float StartCoolDown
    {
        get { return _startCoolDown; }
    }

    public static float MinCoolDown
    {
        get { return _minCoolDown; }
    }

    public static float StageUnlockMinus
    {
        get { return _stageUnlockMinus; }
    }

    public static string AdsNetwork
    {
        get { return _adsNetwork; }
    }

    public static float AdsBannerChance
    {
        get { return _adsBannerChance; }
    }

    //! \info 在启动时初始化
    public static void InitRemoteConfig()
    {
        // Keys must match the names read in UpdateProperties.
        Dictionary<string, object> defaults = new Dictionary<string, object>();
        defaults.Add("ads_stageUnlockMinus", 300f);
        defaults.Add("ads_minCoolDown", 60f);
        defaults.Add("ads_startCoolDown", 1200f);
        defaults.Add("ads_network", "admob");
        defaults.Add("ads_bannerChance", 0f);

        Firebase.RemoteConfig.FirebaseRemoteConfig.SetDefaults(defaults);
    }

    //! \info 在每次启动或过一段时间时获取
    public static void FetchAdsConfig(Callback<bool> completionHandler)
    {
        if (Helper.IsOnline())
        {
            // A zero cache expiration asks Firebase to fetch fresh values instead of reusing
            // cached ones.
            var task = Firebase.RemoteConfig.FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero);
            // Runs on the thread that completes the fetch, at once when it is already complete:
            // AdsManager.Init's callback starts tweens and ad objects, which belong to the main thread.
            task.ContinueWith(_task =>
            {
                // A cancelled or faulted fetch reports false and leaves the current values in
                // place.
                if (_task.IsCanceled || _task.IsFaulted)
                {
                    completionHandler.SafeInvoke(false);
                    Debug.Log("Fetching data failed");
                    return;
                }
                else
                {
                    Debug.Log("Fetching data completed");
                    // Fetched values are activated before reading, so UpdateProperties sees them,
                    // and the handler hears true only after that.
                    Firebase.RemoteConfig.FirebaseRemoteConfig.ActivateFetched();
                    UpdateProperties();
                    completionHandler.SafeInvoke(true);
                }
            }, System.Threading.Tasks.TaskContinuationOptions.ExecuteSynchronously);
        }
        else
        {
            // When offline, false is reported at once without contacting Firebase.
            completionHandler.SafeInvoke(false);
        }
    }

    private static void UpdateProperties()
    {
        // Each number is read as a double and narrowed to float.
        _startCoolDown = (float)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("ads_startCoolDown").DoubleValue;
        _minCoolDown = (float)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("ads_minCoolDown").DoubleValue;
        _stageUnlockMinus = (float)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("ads_stageUnlockMinus").DoubleValue;
        _adsNetwork = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("ads_network").StringValue;
        _adsBannerChance = (float)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("ads_bannerChance").DoubleValue;
    }
    #endregion Firebase.RemoteConfig

    #region Track

    /// <summary>
    /// Both ad states are compared at most once per second of scaled game time.
    /// </summary>
    private static readonly float VideoCheckTime = 1f;
    private static readonly float InterstitialCheckTime = 1f;

    private bool _isVideoLoaded = false;
    private float _videoCheckTime = 0;

    private bool _isInterstitialLoaded = false;
    private float _interstitialCheckTime = 0;

    public bool VideoLoaded { get { return _isVideoLoaded; } }
    public bool InterstitialLoaded { get { return _isInterstitialLoaded; } }

    private bool _trackAdsEnabled = false;
    public bool TrackAdsEnabled { get { return _trackAdsEnabled; } set { _trackAdsEnabled = value; } }

    private void InitTrack()
    {
        // Both ad states are baselined at init, so later broadcasts report changes rather than the
        // startup state.
        _isVideoLoaded = AdsManager.IsVideoLoaded;
        _videoCheckTime = VideoCheckTime;
        _isInterstitialLoaded = AdsManager.IsInterstitialLoaded;
        _interstitialCheckTime = InterstitialCheckTime;
    }

    private void UpdateTrack(float deltaTime)
    {
        // While tracking is disabled the timers freeze. After re-enabling, the first check
        // compares against the last state seen and broadcasts once if it differs.
        if (_trackAdsEnabled)
        {
            _videoCheckTime -= deltaTime;
            // Example: with 0.016 s frames the timer crosses zero after about 63 frames, resets to
            // 1 and only then compares.
            if (_videoCheckTime <= 0)
            {
                _videoCheckTime = VideoCheckTime;
                if (_isVideoLoaded != AdsManager.IsVideoLoaded)
                {
                    // The cached value differs from the live one here, so flipping it copies the
                    // new state.
                    _isVideoLoaded = !_isVideoLoaded;
                    Messenger.Broadcast<bool>(EventID.VideoStatusChanged, _isVideoLoaded);
                }
            }

            _interstitialCheckTime -= deltaTime;
            if (_interstitialCheckTime <= 0)
            {
                _interstitialCheckTime = InterstitialCheckTime;
                if (_isInterstitialLoaded != AdsManager.IsInterstitialLoaded)
                {
                    _isInterstitialLoaded = !_isInterstitialLoaded;
                    Messenger.Broadcast<bool>(EventID.InterstitialStatusChanged, _isInterstitialLoaded);
                }
            }
        }
    }

    #endregion Track

    #region Popup

    public static void ShowMessage(string message, Callback callback = null)
    {
        MessagePopup.CreateMessage(message, callback);
    }

    public static void ShowMessage(string title, string message, string buttonText, Callback callback, bool cancelEnabled = false)
    {
        MessagePopup.CreateMessageWithTitle(title, message, buttonText, callback, cancelEnabled);
    }

    public static void ShowConfirm(string message, Callback<bool> callback)
    {
        MessagePopup.CreateConfirm(message, callback, true);
    }

    public static void ShowBuyCoinPopup(int buyValue = 0)
    {
        // Does nothing when no ShopManager exists.
        if (SimpleSingleton<ShopManager>.Instance != null)
        {
            // Passes the shortfall between target and held coins to pick a pack index. For
            // example, 500 wanted with 200 held asks for the pack suited to 300.
            SimpleSingleton<ShopManager>.Instance.FocusMisc(ShopMisc.Group.Coin, ShopManager.ShopMisc.GetRightPackIndex(buyValue - GamePrefs.Coin, ShopMisc.Group.Coin));
        }
    }

    public static void ShowBuyGemPopup(int buyValue = 0)
    {
        if (SimpleSingleton<ShopManager>.Instance != null)
        {
            SimpleSingleton<ShopManager>.Instance.FocusMisc(ShopMisc.Group.Gem, ShopManager.ShopMisc.GetRightPackIndex(buyValue - GamePrefs.Gem, ShopMisc.Group.Gem));
        }
    }

    public static void ShowIAPPopup(Transform parent = null, BuyType desire = BuyType.Coin, Callback onClosed = null)
    {
        // Defaults to the main canvas when no parent is given.
        if (parent == null)
            parent = GameManager.MainCanvas.transform;

        var popup = IAPInGamePopup.Create(parent, desire);
        if (onClosed != null)
            popup.OnClosed += onClosed;
    }

    public static void ShowBuyStarPopup()
    {
        if (SimpleSingleton<ShopManager>.Instance == null)
            return;

        SimpleSingleton<ShopManager>.Instance.FocusMisc(ShopMisc.Group.Star, 0);
    }

    public static void CancelTouches()
    {
        // Touches take precedence. The mouse is checked only when there are no touches, and only
        // on the frame the left button goes down.
        var touchCount = Input.touchCount;
        if (touchCount > 0)
        {
            for (int i = 0; i < touchCount; ++i)
            {
                var touch = Input.GetTouch(i);
                // Ended and cancelled touches are skipped.
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                    continue;

                CancelTouch(touch.position, touch.fingerId);
            }
        }
        else if (Input.GetMouseButtonDown(0))
        {
            CancelTouch(Input.mousePosition);

        }
    }

    /// <summary>
    /// A pointerId of -1 is the left mouse button in Unity's EventSystem.
    /// </summary>
    private static void CancelTouch(Vector3 position, int pointerId = -1)
    {
        // The raycast runs only when a UI object is under the pointer.
        if (EventSystem.current.IsPointerOverGameObject(pointerId))
        {
            var results = new List<RaycastResult>();

            var pointer = new PointerEventData(EventSystem.current);
            pointer.position = position;
            EventSystem.current.RaycastAll(pointer, results);

            int resultsCount = results.Count;
            for (int i = 0; i < resultsCount; ++i)
            {
                // Each hit gets the nearest ICancelHandler on itself or a parent. A handler above
                // several hit objects therefore receives OnCancel once per hit.
                var cancelHandler = results[i].gameObject.GetComponentInParent<ICancelHandler>();
                if (cancelHandler != null)
                {
                    cancelHandler.OnCancel(pointer);
                }
            }
        }
    }

    #endregion Popup

    #region CurrencyBooster

    public static void AddCoinDirect(int coin)
    {
        // In every grant below, the amount is added before the broadcast, so listeners read the
        // updated total. Pos variants also pass a world position.
        GamePrefs.Coin += coin;
        Messenger.Broadcast(EventID.AddCoinDirect, coin);
    }

    public static void AddCoinPos(int coin, Vector3 pos)
    {
        GamePrefs.Coin += coin;
        Messenger.Broadcast(EventID.AddCoinPos, coin, pos);
    }

    public static void AddGemDirect(int gem)
    {
        GamePrefs.Gem += gem;
        Messenger.Broadcast(EventID.AddGemDirect, gem);
    }

    public static void AddGemPos(int gem, Vector3 pos)
    {
        GamePrefs.Gem += gem;
        Messenger.Broadcast(EventID.AddGemPos, gem, pos);
    }

    public static void AddBoosterPos(int count, Booster type, Vector3 pos)
    {
        GamePrefs.AddTotalBooster(type, count);
        Messenger.Broadcast(EventID.AddBoosterPos, count, type, pos);
    }

    public static void AddBoosterDirect(int count, Booster type)
    {
        GamePrefs.AddTotalBooster(type, count);
        Messenger.Broadcast(EventID.AddBoosterDirect, count, type);
    }

    #endregion CurrencyBooster
}
