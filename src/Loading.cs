/*
 * Runs the loading screen. Awake queues preload actions for the factory and config assets and
 * picks an expected load time from the launch count. Update starts one preload per frame and grows
 * a progress bar over that expected time, or fills it straight away once every preload has
 * reported through OnResourceLoaded. The game moves on to Init only when the bar is full and all
 * preloads are done, either from Update or from the fallback coroutine. Init then runs cloud
 * authentication, manager creation and data sync before choosing the first scene, and the measured
 * load time is averaged into PlayerPrefs for later launches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using DG.Tweening;

public class Loading : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs keys for the number of launches so far and the running average load time in
    /// seconds.
    /// </summary>
    private static readonly string KeyLoadCount = "LoadCount";
    private static readonly string KeyLoadTime = "LoadTime";
    private static readonly float BarScrollSpeed = -30f;
    private static readonly float DotTime = 0.5f;
    /// <summary>
    /// The second launch expects 5 s; the first launch adds 3 s, giving 8 s.
    /// </summary>
    private static readonly float AverageLoadTime = 5f;
    private static readonly float ExtraFirstLoadTime = 3f;

    [SerializeField] private Image _bar;
    [SerializeField] private Text _loading;
    [SerializeField] private GameObject _managerPrefab;
    [SerializeField] private GameObject _soundManagerPrefab;

    /// <summary>
    /// Update runs these one per frame, with _currentResource as the next to run, while
    /// _loadedCount counts the completions reported back.
    /// </summary>
    private Action[] _loadResources;
    private int _resourceCount;
    private int _currentResource;
    private int _loadedCount;

    private RectTransform _barRectTransform;
    /// <summary>
    /// The full width is read from the layout in Awake; _barNextWidth is the target that the
    /// visible _barCurrentWidth eases toward.
    /// </summary>
    private float _barWidth;
    private float _barCurrentWidth;
    private float _barNextWidth;

    private float _startTime;
    private int _loadCount;
    private float _loadTime;
    private float _elapsedTime;

    private int _dotCount;
    private float _dotTime;

    private void Awake()
    {
        var reporter = GameObject.Find("Reporter");
        if(reporter != null)
            Destroy(reporter);

        // Each entry gets OnResourceLoaded as its completion callback, and the array length sets
        // _resourceCount.
        _loadResources = new Action[]
        {
            () => SingletonScriptableObject<SpriteFactory>.Preload("Factories", OnResourceLoaded),
            () => SingletonScriptableObject<SkinFactory>.Preload("Factories", OnResourceLoaded),
            () => SingletonScriptableObject<MissionSpriteFactory>.Preload("Factories", OnResourceLoaded),
            () => SingletonScriptableObject<EffectFactory>.Preload("Factories", OnResourceLoaded),
            () => SingletonScriptableObject<MaterialFactory>.Preload("Factories", OnResourceLoaded),
            () => SingletonScriptableObject<PrefabFactory>.Preload("Factories", OnResourceLoaded),

            () => SingletonScriptableObject<ConfigFactory>.Preload("Configs", OnResourceLoaded),
            () => SingletonScriptableObject<BoosterConfig>.Preload("Configs", OnResourceLoaded),
            () => SingletonScriptableObject<PlayerBulletConfig>.Preload("Configs", OnResourceLoaded),
            () => SingletonScriptableObject<EconomicConfig>.Preload("Configs", OnResourceLoaded),
            () => SingletonScriptableObject<EffectConfig>.Preload("Configs", OnResourceLoaded),
            () => SingletonScriptableObject<PlayerConfig>.Preload("Configs", OnResourceLoaded),
            () => SingletonScriptableObject<PlayerLevelConfig>.Preload("Configs/Player", OnResourceLoaded),
            () => SingletonScriptableObject<ShopInGameConfig>.Preload("Configs", OnResourceLoaded),
            () => SingletonScriptableObject<ItemConfig>.Preload("Configs", OnResourceLoaded),
            () => SingletonScriptableObject<ObstacleConfig>.Preload("Configs", OnResourceLoaded),
            () => SingletonScriptableObject<MissionConfig>.Preload("Configs", OnResourceLoaded),
            () => SingletonScriptableObject<UITransitionConfig>.Preload("Configs", OnResourceLoaded),
            () => SingletonScriptableObject<ShopConfig>.Preload("Configs/Shop", OnResourceLoaded),
            () => SingletonScriptableObject<ZoneConfig>.Preload("Configs", OnResourceLoaded),
        };
        _resourceCount = _loadResources.Length;

        _bar.material.SetFloat("_Speed", BarScrollSpeed);
        _barRectTransform = _bar.rectTransform;
        _barWidth = _barRectTransform.sizeDelta.x;
        _barCurrentWidth = 0.0f;
        _barNextWidth = 0.0f;
        _barRectTransform.SetWidth(_barCurrentWidth);

        _startTime = Time.time;
        // GetInt defaults to 0, so the first launch counts as 1; the new count is saved before
        // loading starts.
        _loadCount = PlayerPrefs.GetInt(KeyLoadCount) + 1;
        PlayerPrefs.SetInt(KeyLoadCount, _loadCount);

        // The first two launches use fixed estimates because no measured average exists until the
        // second launch finishes.
        if (_loadCount == 1)
            _loadTime = AverageLoadTime + ExtraFirstLoadTime;
        else
        if (_loadCount == 2)
            _loadTime = AverageLoadTime;
        else
            _loadTime = PlayerPrefs.GetFloat(KeyLoadTime, AverageLoadTime);

        StartCoroutine(WaitForLoadResources());
    }

    private void OnResourceLoaded()
    {
        _loadedCount++;

        if(_loadedCount == _resourceCount)
        {
            // The first launch is not measured and the second stores its raw time. Later launches
            // fold into a mean over launch two onward: on launch 3, a stored 5 s and 3 s elapsed
            // give (5*1+3)/2 = 4 s.
            if (_loadCount > 1)
            {
                var timeElapsed = Time.time - _startTime;
                if (_loadCount > 2)
                    timeElapsed = (_loadTime * (_loadCount - 2) + timeElapsed) / (_loadCount - 1);
                PlayerPrefs.SetFloat(KeyLoadTime, timeElapsed);
            }
            // Setting the target to full lets the bar finish quickly when loading beats the
            // estimate.
            _barNextWidth = _barWidth;
        }
    }

    private IEnumerator WaitForLoadResources()
    {
        // If the bar filled on time before loading ended, Update has no gap left to close and
        // never calls Init, so this polls every 0.1 s and starts the game once loading is
        // complete.
        yield return new WaitForSeconds(_loadTime * 0.9f);

        while (_loadedCount < _resourceCount)
            yield return new WaitForSeconds(0.1f);

        if(_barCurrentWidth >= _barWidth)
            Init();
    }

    private void Init()
    {
        FBHelper.Init();
        DOTween.Init();
        SingletonScriptableObject<PlayerConfig>.Instance.Init();

        CloudHelper.Init();
        // OnStart runs whether authentication succeeds or fails; the result is ignored.
        if (CloudHelper.Authenticated())
            OnStart();
        else
            CloudHelper.Authenticate((success) =>
           {
               OnStart();
           });
    }

    private void OnStart()
    {
        Application.targetFrameRate = 60;
        
        // The managers are created before the data sync so that their singletons exist when the
        // callback initialises them.
        Instantiate(_managerPrefab);
        Instantiate(_soundManagerPrefab);

        GameDataManager.Init((result) =>
        {
            Singleton<Manager>.Instance.Init();
            Singleton<SoundManager>.Instance.Init();

            // An unknown cloud data version shows a message, and its button continues to OnLoaded.
            if (result == SyncResult.UnknownVersion)
                Manager.ShowMessage(Configs.TextCloudUnknownVersionTitle, Configs.TextCloudUnknownVersionMessage, "Ok",
                    OnLoaded, false);
            else
                OnLoaded();
        });
    }

	private void OnLoaded()
    {
        // A first run shows the story and clears the flag. Otherwise a shop unlock value of zero
        // or below starts stage 1-1 directly, and any other value opens stage selection.
        if (GamePrefs.FirstTime)
        {
            TransitionManager.LoadStory();
            GamePrefs.FirstTime = false;
        }
        else
        if (GamePrefs.UnlockShop <= 0)
            StageSelection.PlayStage(1, 1);
        else
            TransitionManager.LoadStageSelection();
    }

    private void Update()
    {
        // Starting one preload per frame spreads the start-up cost across frames.
        if(_currentResource < _resourceCount)
            _loadResources[_currentResource++]();

        var deltaTime = Time.deltaTime;

        // The target follows elapsed over expected time: 4 s into an 8 s estimate gives half
        // width, capped at full.
        if(_barNextWidth < _barWidth)
        {
            _elapsedTime += deltaTime;
            var timePercentage = _elapsedTime / _loadTime;
            if (timePercentage < 1.0f)
                _barNextWidth = _barWidth * timePercentage;
            else
                _barNextWidth = _barWidth;
        }

        if(_barCurrentWidth < _barNextWidth)
        {
            // Lerp closes 5*deltaTime of the remaining gap each frame, about 8% at 60 fps, and a
            // gap of one unit or less snaps to the target.
            if (_barNextWidth - _barCurrentWidth > 1.0f)
                _barCurrentWidth = Mathf.Lerp(_barCurrentWidth, _barNextWidth, deltaTime * 5.0f);
            else
            {
                _barCurrentWidth = _barNextWidth;
                // Stopping the coroutine keeps it from also calling Init once the bar is full.
                if (_loadedCount == _resourceCount)
                {
                    StopAllCoroutines();
                    Init();
                }
            }

            var sizeDelta = _barRectTransform.sizeDelta;
            sizeDelta.x = _barCurrentWidth;
            _barRectTransform.sizeDelta = sizeDelta;
        }

        _dotTime += deltaTime;
        if(_dotTime >= DotTime)
        {
            // The dots cycle 1, 2, 3 every 0.5 s; the count starts at 0, so the first tick shows
            // one dot.
            if (_dotCount == 3)
                _dotCount = 1;
            else
                _dotCount++;

            if (_dotCount == 1)
                _loading.text = "Loading.";
            else
            if (_dotCount == 2)
                _loading.text = "Loading..";
            else
                _loading.text = "Loading...";

            _dotTime = 0.0f;
        }
    }
}
