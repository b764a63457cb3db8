/*
 * Runs a single stage scene. On awake it resets the shared static counters and spawns the player,
 * using the saved checkpoint if there is one. It then builds the stage, places the camera and
 * wires up event listeners, and a short delayed OnStart begins play and the optional truck deploy
 * intro. Stage-finished and player-died events go through OnWin or OnLose, guarded by
 * _isGameFinished, then through slow motion or a wait for the player's skill, then delayed UI
 * steps, and end in WinGame or LoseGame broadcasts. Pausing saves and restores Time.timeScale, ads
 * pause the game and resume after a countdown, and each Update keeps an arrow pointing at the
 * nearest off-screen target enemy. Static helpers query colliders inside the camera area through
 * shared Cache buffers.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Scene controller reached through the static Instance, which OnAwake sets and OnDestroy clears;
/// Active is false outside this scene.
/// </summary>
public class MainGame : SceneBehaviour
{	
	[SerializeField]
	private Transform _mapTransform;
	[SerializeField]
	private Transform _bulletParent;
	[SerializeField]
	private Transform _effectParent;
	[SerializeField]
	private bool _skipDeploy;
	
	/// <summary>
	/// Set from the spawner in OnAwake and cleared by ClearStatics, so it is valid only while this
	/// scene is alive.
	/// </summary>
	public static Player MainPlayer { get; private set; }
	/// <summary>
	/// Reset to 0 on each scene load and incremented once per loss in OnLose.
	/// </summary>
	public static int DieCount = 0;
	public static bool ReviveAds = false;
	/// <summary>
	/// True from the start of the truck intro until PlayerActiveDelay elapses; it stays false when
	/// deploy is skipped.
	/// </summary>
	public static bool IsDeploying = false;

	public static Boss Boss { get; set; }
	public static BossHPBar BossHpBar { get; set; }

	/// <summary>
	/// One shared yield instruction, reused on every loop of LateFixedUpdate instead of allocating
	/// a new one each step.
	/// </summary>
	private static WaitForFixedUpdate _waitForFixedUpdate = new WaitForFixedUpdate();
	private Stage _stage;

	private int _currentZone;
	private int _currentStage;
	private bool _isGameFinished;
	
	/// <summary>
	/// Holds the end-game continuation when the game ends mid-skill; OnPlayerSkillFinished runs it
	/// once and clears it.
	/// </summary>
	private System.Action _playerSkillFinishedCallback;

	private bool _isPaused;
	/// <summary>
	/// Pause state captured just before an ad pauses the game and restored when the resume
	/// countdown ends, so an ad opened from a paused state leaves the game paused.
	/// </summary>
	private bool _isPausedWhenShowAds;
	/// <summary>
	/// The running resume countdown, kept so that a pause event can cancel it before its callback
	/// unpauses the game.
	/// </summary>
	private Countdown _countdown;
	private static MainGame _instance;
	/// <summary>
	/// Created lazily on the first ShowPlayerSpecialSkillOverlay and reused afterwards; its tween
	/// is kept alive so it can play forward and backward.
	/// </summary>
	private static GameObject _playerSpecialSkillOverlay;
	private static Tween _playerSpecialSkillOverlayTween;
	private static readonly float PlayerSpecialSkillOverlayDuration = 0.1f;

	public bool Paused { get { return _isPaused; } }

	/// <summary>
	/// Progress snapshot taken by EndGameSave before any end-of-stage reward is added, and read
	/// back through the LastPC* properties.
	/// </summary>
	private int _lastPCLevel;
	private int _lastPCStar;
	private int _lastPCNextLevelStar;
	private int _lastPCMoney;
	private int _lastPCHP;
	private int _lastPCMana;

	public static int CollectedCoin = 0;

	/// <summary>
	/// Time scale at the moment of pausing, restored on unpause so a slow-motion scale survives a
	/// pause.
	/// </summary>
	private float _pauseTimeScale = 1f;
	private float _speed = 1f;
	
	/// <summary>
	/// Prevents OnIAPFinish from running twice when the timeout and a purchase result both arrive.
	/// </summary>
	private bool _iapFinished;
	private Tween _iapCountDownTween;
	private static readonly float IAPTimeOut = 20f;
	/// <summary>
	/// Linecast length used by GetBelowPlatform when the caller passes a negative distance.
	/// </summary>
	private static readonly float MaxDistanceFromPlatform = 10f;

	/// <summary>
	/// Writing Speed also sets Time.timeScale, so 0.5 halves all scaled time. SetPaused writes
	/// Time.timeScale directly, so Speed keeps its value while paused.
	/// </summary>
	public float Speed
	{
		get { return _speed; }
		set
		{
			_speed 				= value;
			Time.timeScale 		= value;
		}
	}

	public static MainGame Instance { get { return _instance; } }
	public static bool Active { get { return _instance != null; } }
	
	protected override void OnAwake()
	{
		_instance 				= this;
		// Restores normal time in case the previous scene left a pause or slow-motion scale
		// behind.
		Time.timeScale 			= 1f;

		FloatSprite.ClearPool();

		IsDeploying 				= false;
		// These statics outlive scene loads, so they are reset on every load.
		DieCount 					= 0;
		ReviveAds 					= false;
		CollectedCoin 				= 0;
		ItemManager.InitPool();

		Messenger.AddListener<bool>(EventID.PauseGame, SetPauseGame);
		Messenger.AddListener<ItemObject>(EventID.ItemCollected, OnCollectItem);
		
		_stage 						= FindObjectOfType<Stage>();
		_currentZone 				= GamePrefs.CurrentZone;
		_currentStage 				= GamePrefs.CurrentStage;
		
		BulletManager.ParentTransform 	= _bulletParent;
		EffectManager.ParentTransform 	= _effectParent;
		
		InitNavigation();
		InitTextEffect();

		MissionNotification.Init();

		var playerType 				= GamePrefs.PlayerType;
		int checkpointIndex 		= 0;

		// A non-null checkpoint means the stage resumes partway through. It then overrides the
		// player type and sets the construction index.
		var checkpoint = StageDataManager.GetCurrentCheckpoint(_currentZone, _currentStage);

		if(checkpoint != null)
		{
			playerType 				= checkpoint.PlayerType;
			// CheckpointIndex is stored 1-based. For example, 2 makes the stage construct from
			// index 1, and the log below adds 1 back to report 2.
			checkpointIndex 		= checkpoint.CheckpointIndex - 1;

			Manager.LogEventStageStart(_currentZone, _currentStage, checkpointIndex + 1);
		}
		else
		{
			Manager.LogEventStageStart(_currentZone, _currentStage);
		}

		var playerSpawner 			= FindObjectOfType<PlayerSpawner>();
		
		MainPlayer 					= playerSpawner.Spawn(playerType);

		// The spawner is removed once it has produced the player.
		Destroy(playerSpawner.gameObject);
		
		_stage.Construct(checkpointIndex);

		var mainCamera 				= Camera.main;
		float cameraWidth 			= CameraHelper.GetWidth(mainCamera);
		float center 				= MainPlayer.transform.position.x;
		// Center minus a third of the width plus half the width gives center + width/6. With width
		// 18 and player x 0, the camera sits at x 3 and its left edge at -6, so the player is a
		// third of the way across the screen.
		mainCamera.transform.SetPositionX(center - cameraWidth / 3f + cameraWidth * 0.5f);

		var spawnItems 				= gameObject.GetOrAddComponent<SpawnItem>();
		spawnItems.ItemParent 		= _mapTransform;	
		
		InitStar();
		InitIAP();

		_isGameFinished 			= false;

		// OnStart runs 0.02 s later, so stage play, camera start and music begin only after the
		// rest of this set-up has finished.
		gameObject.PlayAction(DelayCallFuncAction.Create(0.02f, OnStart));
		Messenger.AddListener<Stage>(EventID.StageFinished, OnStageFinished);
		Messenger.AddListener<Player>(EventID.PlayerDied, OnPlayerDied);

		GamePrefs.PreviewSkillLevel = 0;

		// The coroutine loops for the life of this object and stops with it.
		StartCoroutine(LateFixedUpdate());
	}
	
	/// <summary>
	/// Second phase of start-up: enables multi-touch and ad tracking, starts stage play, camera and
	/// music, then chooses between the deploy intro and a fast start.
	/// </summary>
	private void OnStart()
	{
		Input.multiTouchEnabled = true;
		Singleton<Manager>.Instance.TrackAdsEnabled = true;
		
		_stage.Play();
		CameraManager.Instance.OnStart();
		SoundManager.PlayMusic();

		EnterStartGame();
	}

	/// <summary>
	/// Tears down scene-wide state. Managers are touched only if still active, and time scale goes
	/// back to 1 so the next scene does not start paused or slowed.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();

		if(Singleton<Manager>.Active)
		{
			Singleton<Manager>.Instance.TrackAdsEnabled = false;
		}

		Time.timeScale = 1f;

		if(Singleton<SoundManager>.Active)
		{
			SoundManager.StopMusic();
		}
		
		PathHelper.Clear();		
		DestroyEffects();

		EffectManager.Destroy();
		DamageData3.ClearPool();
		ShakeManager.Clear();
		EntityManager.Clear();
		ItemManager.ClearPools();
		GameManager.ResetBoosters();

		GameManager.MainCanvas = null;

		Scheduler.Clear();
		// Static references are cleared before _instance is nulled, so Active turns false only
		// after the statics are gone.
		ClearStatics();
		Cache.Clear();
		_instance = null;

		OnDestroyIAP();
	}

	private void OnStageFinished(Stage stage)
	{
		OnWin();
	}

	private void OnPlayerDied(Player player)
	{
		OnLose();
	}

	/// <summary>
	/// Handles the stage-finished event. The _isGameFinished guard means only the first win or loss
	/// counts until OnRevive clears it.
	/// </summary>
	private void OnWin()
	{
		if(_isGameFinished)
		{
			return;
		}
		
		_isGameFinished			= true;

		// Clearing zone 1, stage 1 sets UnlockShop if it is still 0.
		if(_currentZone == 1 && _currentStage == 1 && GamePrefs.UnlockShop == 0)
		{
			GamePrefs.UnlockShop = 1;
		}

		// Saving happens before the win is logged, so the star count logged is the one just
		// stored.
		EndGameSave();

		Manager.LogEventStageWin(_currentZone, _currentStage, StarFlagHelper.Count(Star.CollectedStarFlag));

        OnGameFinished(true);
	}
	
	/// <summary>
	/// Handles player death with the same guard as OnWin. The area is logged 1-based.
	/// </summary>
	private void OnLose()
	{
		if(_isGameFinished)
		{
			return;
		}
		
		_isGameFinished			= true;
		DieCount 				+= 1;

		Manager.LogEventStageLose(_currentZone, _currentStage, _stage.CurrentAreaIndex + 1);

        OnGameFinished(false);
	}

	/// <summary>
	/// Handler for the PauseGame event. Pausing cancels a running resume countdown so its callback
	/// cannot unpause the game later.
	/// </summary>
	private void SetPauseGame(bool paused)
	{
		SoundManager.SetPaused(paused);
		
		if(paused && _countdown != null)
		{
			_countdown.Cancel();
			_countdown = null;
		}

		SetPaused(paused);
	}
	
	/// <summary>
	/// Acts only when the state changes. A second SetPaused(true) would otherwise save 0 as
	/// _pauseTimeScale and leave the game frozen after unpausing.
	/// </summary>
	public void SetPaused(bool paused)
	{
		if(_isPaused != paused)
		{
			_isPaused = paused;

			if(_isPaused)
			{
				_pauseTimeScale = Time.timeScale;
				Time.timeScale = 0f;
			}
			else
			{
				Time.timeScale = _pauseTimeScale;
			}

			EntityManager.SetPaused(paused);
		}
	}

	public void OnQuit()
	{
		Manager.LogEventStageQuit(_currentZone, _currentStage, _stage.CurrentAreaIndex + 1);
	}
	
	/// <summary>
	/// Clears _isGameFinished so that a later win or loss is handled again. Music, the
	/// PlayerRevived broadcast and each Entity's OnPlayerRevived wait for the player's revive
	/// sequence to call back.
	/// </summary>
	public void OnRevive()
	{
		Manager.LogEventStageRevive(_currentZone, _currentStage, _stage.CurrentAreaIndex + 1);
		_isGameFinished 		= false;

		MainPlayer.OnRevive(delegate ()
		{
			SoundManager.PlayMusic();
			Messenger.Broadcast(EventID.PlayerRevived);
			
			var entities		= FindObjectsOfType<Entity>();
			
			for(int i = 0; i < entities.Length; ++i)
			{
				entities[i].OnPlayerRevived();
			}
		});
	}

    /// <summary>
    /// Stops entities and hides the enemy arrow. If the player is mid-skill, the rest waits for
    /// OnPlayerSkillFinished; otherwise it runs after a slow-motion window.
    /// </summary>
    private void OnGameFinished(bool isWin)
	{
		EntityManager.OnGameFinished(isWin);
		SetShowEnemyNavigation(false);

		if(MainPlayer.Skilling)
		{
			_playerSkillFinishedCallback = delegate ()
			{
				OnGameFinishedCallback(isWin);
			};
		}
		else
		{
			var config = SingletonScriptableObject<UITransitionConfig>.Instance;
			DoSlowMotion(config.EndGameSlowMotionTimeScale, config.EndGameSlowMotionTime, delegate ()
			{
				OnGameFinishedCallback(isWin);
			});
		}
	}

	/// <summary>
	/// On a win, the stage-clear text and OnGameEnded run on two independent delays from
	/// UITransitionConfig. On a loss, only OnGameEnded is delayed.
	/// </summary>
	private void OnGameFinishedCallback(bool isWin)
	{
		var config = SingletonScriptableObject<UITransitionConfig>.Instance;
		if(isWin)
		{
			gameObject.DelayCall(config.WinGameStageClearDelay, ShowStageClear);
			gameObject.DelayCall(config.WinGameDelay, delegate ()
			{
				OnGameEnded(true);
			});
		}
		else
		{
			gameObject.DelayCall(config.LoseGameDelay, delegate ()
			{
				OnGameEnded(false);
			});
		}
	}

	/// <summary>
	/// The field is cleared before the callback runs, so a re-entrant call cannot run it twice.
	/// </summary>
	public void OnPlayerSkillFinished()
	{
		if(_playerSkillFinishedCallback != null)
		{
			var callback 			= _playerSkillFinishedCallback;
			_playerSkillFinishedCallback = null;
			callback();
		}
	}

	/// <summary>
	/// A win pulls in the on-screen items and collects them after WinGameUIDelay; a loss broadcasts
	/// LoseGame straight away.
	/// </summary>
	private void OnGameEnded(bool isWin)
	{
		SoundManager.StopMusic();
		MainPlayer.OnGameEnded();

		if(isWin)
		{
			// 스테이지 클리어 상태에서 화면상 아이템들을 끌어당김.
			// CollectItems()에서 아이템들을 먹음.
			HoldItemsInScreen();
			gameObject.DelayCall(SingletonScriptableObject<UITransitionConfig>.Instance.WinGameUIDelay, CollectItems);		
		}
		else
		{
			Messenger.Broadcast(EventID.LoseGame);
		}
	}
	
	/// <summary>
	/// Scales the current speed rather than setting it outright. With Speed 1 and timeScale 0.2,
	/// time runs at 0.2 for the duration, then returns to 1 before the callback runs.
	/// </summary>
	private void DoSlowMotion(float timeScale, float duration, System.Action callback)
	{
		float speed				= Speed;
		Speed 					= speed * timeScale;
		
		gameObject.DelayCall(duration, delegate ()
		{
			Speed 				= speed;
			callback();
		}, true);
	}

	private void CheckStar()
	{
		var stars 				= FindObjectsOfType<Star>();
		var starFlags			= new List<StarFlag>();

		for(int i = 0; i < stars.Length; ++i)
		{
			var star			= stars[i];

			if(starFlags.Contains(star.Flag))
			{
				continue;
			}

			starFlags.Add(star.Flag);
		}
	}

	/// <summary>
	/// With a checkpoint, the stars already collected up to it become the begin flags; otherwise
	/// the stage's saved stars serve as both values. The ints are cast straight to StarFlag.
	/// </summary>
	private void InitStar()
	{
		var checkPoint			= StageDataManager.GetCurrentCheckpoint(_currentZone, _currentStage);
		var stageData			= StageDataManager.GetStageData(_currentZone, _currentStage);

		if(checkPoint != null)
		{
			Star.InitStarFlag((StarFlag)stageData.Star, (StarFlag)checkPoint.CheckpointStar);
		}
		else
		{
			Star.InitStarFlag((StarFlag)stageData.Star, (StarFlag)stageData.Star);
		}
	}

	/// <summary>
	/// Adds coin value to CollectedCoin. After the game has finished, the value also goes into
	/// _lastPCMoney, because EndGameSave has already taken its snapshot.
	/// </summary>
	private void OnCollectItem(ItemObject item)
	{
		if(item.ItemType == ItemType.Coin)
		{
			CollectedCoin += item.Value;

			if(_isGameFinished)
			{
				_lastPCMoney += item.Value;
			}
		}
	}

	/// <summary>
	/// Pausing is refused while already paused or once the game has finished.
	/// </summary>
	public bool CanPause()
	{
		return !_isPaused && !_isGameFinished;
	}

	/// <summary>
	/// The enemy arrow stops updating once the game has finished.
	/// </summary>
	private void Update()
	{
		if(_isGameFinished)
		{
			return;
		}

		UpdateNavigation();
	}
	
	private void FixedUpdate()
	{
		if(_isPaused)
		{
			return;
		}
		
		// Entity fixed updates are skipped while paused.
		EntityManager.FixedUpdate();	
	}
	
	/// <summary>
	/// WaitForFixedUpdate resumes after each fixed step, so EntityManager.LateFixedUpdate follows
	/// that step's EntityManager.FixedUpdate.
	/// </summary>
	private IEnumerator LateFixedUpdate()
	{
		while(true)
		{
			yield return _waitForFixedUpdate;

			if(_isPaused)
			{
				continue;
			}

			EntityManager.LateFixedUpdate();	
		}
	}
	
	private void LateUpdate()
	{
		if(_isPaused)
		{
			return;
		}

		// Scheduled work does not advance while paused.
		Scheduler.OnLateUpdate();
	}

	/// <summary>
	/// When no video is loaded, the callback gets NotReady without pausing. Otherwise the result
	/// reaches the callback only after the resume countdown.
	/// </summary>
	public void ShowRewardedVideo(System.Action<VideoAdsResult> callback)
	{
		if(AdsManager.IsVideoLoaded)
		{
			OnShowAds();

			AdsManager.ShowRewardedVideo(new Callback<VideoAdsResult>(delegate(VideoAdsResult result)
			{
				OnAdsClosed(delegate ()
				{
					callback(result);
				});
			}));
		}
		else
		{
			callback(VideoAdsResult.NotReady);
		}
	}

	/// <summary>
	/// When no interstitial is ready, the callback runs at once; otherwise it runs after the ad
	/// closes and the countdown ends.
	/// </summary>
	public void ShowInterstitial(System.Action callback)
	{
		if(AdsManager.IsInterstitialReady)
		{
			OnShowAds();

			AdsManager.ShowInterstitial(delegate ()
			{
				OnAdsClosed(callback);
			});
		}
		else
		{
			callback();
		}
	}

	/// <summary>
	/// Unlike ShowRewardedVideo, this skips the loaded check and always goes through the ad pause
	/// and resume path.
	/// </summary>
	public void ShowRewardedVideo2(System.Action<VideoAdsResult> callback)
	{
		OnShowAds();

		AdsManager.ShowRewardedVideo(new Callback<VideoAdsResult>(delegate(VideoAdsResult result)
		{
			OnAdsClosed(delegate ()
			{
				callback(result);
			});
		}));
	}

	/// <summary>
	/// Same ad pause and resume path, passing the success flag on after the countdown.
	/// </summary>
	public void ShowRewardedInterstitial(System.Action<bool> callback)
	{
		OnShowAds();

		AdsManager.ShowRewardedInterstitial(new Callback<bool>(delegate(bool success)
		{
			OnAdsClosed(delegate ()
			{
				callback(success);
			});
		}));
	}

	/// <summary>
	/// Cancels touches and disables the banner and player controls before pausing. The existing
	/// pause state is saved first so that OnAdsClosed can restore it.
	/// </summary>
	private void OnShowAds()
	{
		Manager.CancelTouches();
		SimpleSingleton<MainGameUI>.Instance.EnableBannerAds(false);
		PlayerController.Instance.SetActive(false);

		_isPausedWhenShowAds 	= _isPaused;
		SetPaused(true);
	}

	/// <summary>
	/// Creates a countdown of 3 over ResumeCountdownDuration. When it ends, it restores the pre-ad
	/// pause state, turns the banner and controls back on and only then calls the callback.
	/// </summary>
	private void OnAdsClosed(System.Action callback)
	{
		var countdown			= SingletonScriptableObject<PrefabFactory>.Instance.Countdown;
		var obj 				= countdown.Create(GameManager.MainCanvas);

		// Moved to the first sibling slot, so the canvas's other children are drawn over it.
		obj.transform.SetAsFirstSibling();
		_countdown = obj.GetComponent<Countdown>();
		_countdown.Construct(3, Configs.ResumeCountdownDuration, delegate 
		{
			SetPaused(_isPausedWhenShowAds);
			SimpleSingleton<MainGameUI>.Instance.EnableBannerAds(true);
			PlayerController.Instance.SetActive(true);
			_countdown = null;
			callback();
		});
	}
	
	/// <summary>
	/// Parents the overlay to the main camera and offsets it along the camera's local z by the
	/// camera's own distance; a camera at local z -10 gives the overlay local z 10. It is then
	/// scaled to the camera's width and height.
	/// </summary>
	private static GameObject CreateMapOverlay()
	{
		var camera 					= Camera.main;
		var obj 					= Instantiate(SingletonScriptableObject<EffectFactory>.Instance.MapOverlay);
		obj.transform.SetParent(camera.transform);
		obj.transform.localPosition = new Vector3(0f, 0f, -camera.transform.localPosition.z);
		
		var spriteRenderer 			= obj.GetComponent<SpriteRenderer>();
		obj.transform.localScale	= spriteRenderer.GetScale(CameraHelper.GetWidth(camera), CameraHelper.GetHeight(camera));

		return obj;
	}

	/// <summary>
	/// Drops the cached overlay and kills its tween, so the next scene's first Show creates new
	/// ones.
	/// </summary>
	private static void DestroyEffects()
	{
		_playerSpecialSkillOverlay 			= null;
		_playerSpecialSkillOverlayTween.SafeKill();
	}

	/// <summary>
	/// The first call creates the overlay and fades its alpha from 0 to 230/255 over 0.1 s. Later
	/// calls reactivate it and replay the same tween forward.
	/// </summary>
	public static void ShowPlayerSpecialSkillOverlay()
	{
		if(_playerSpecialSkillOverlay == null)
		{
			_playerSpecialSkillOverlay 	= CreateMapOverlay();

			var spriteRenderer 			= _playerSpecialSkillOverlay.GetComponent<SpriteRenderer>();
			spriteRenderer.sortingLayerID = Constants.SortingLayerCharacterID;
			spriteRenderer.sortingOrder = SortingOrder.SpecialSkillOverlay;
			
			var color 					= new Color(0f, 0f, 0f, 0f);
			spriteRenderer.color 		= color;
			
			_playerSpecialSkillOverlayTween = DOTween.To(delegate (float a)
			{
				color.a 			= a;
				spriteRenderer.color = color;
			}, 0f, 230f / 255f, PlayerSpecialSkillOverlayDuration).SetAutoKill(false);

			// When Hide plays the tween back to its start, this deactivates the overlay.
			_playerSpecialSkillOverlayTween.onRewind = delegate ()
			{
				_playerSpecialSkillOverlay.SetActive(false);
			};
		}
		else
		{
			_playerSpecialSkillOverlay.SetActive(true);
			_playerSpecialSkillOverlayTween.PlayForward();
		}
	}

	/// <summary>
	/// Does nothing before the first Show, because the tween is still null.
	/// </summary>
	public static void HidePlayerSpecialSkillOverlay()
	{
		if(_playerSpecialSkillOverlayTween != null)
		{
			_playerSpecialSkillOverlayTween.PlayBackwards();
		}
	}

	public static int PlayerLevelUpBonusCoin
	{
		get { return SingletonScriptableObject<PlayerLevelConfig>.Instance.GetBonus(GamePrefs.PlayerLevel); }
	}

	/// <summary>
	/// Adds the same bonuses EndGameSave gives, plus CollectedCoin. It reads LastPCLevel from the
	/// instance, so the level-up part depends on EndGameSave having run.
	/// </summary>
	public static int PlayerTotalBonusCoin
	{
		get
		{
			int totalCoin 	= PlayerHPBonusCoin;

			if(PlayerManaBonusCoin > 0)
			{
				totalCoin 	+= PlayerManaBonusCoin;
			}

			if(_instance.LastPCLevel < GamePrefs.PlayerLevel)
			{
				totalCoin 	+= SingletonScriptableObject<PlayerLevelConfig>.Instance.GetBonus(GamePrefs.PlayerLevel);
			}
			
			totalCoin 		+= CollectedCoin;

			return totalCoin;
		}
	}

	/// <summary>
	/// Percentage of HP left times BonusPerHPPercent, truncated. With Hp 50 of 200, the bonus is 25
	/// × BonusPerHPPercent, so 50 if the rate is 2.
	/// </summary>
	public static int PlayerHPBonusCoin
	{
		get
		{
			var player 		= MainPlayer;
			int bonusCoin 	= (int)((float)player.Hp / (float)player.TotalHp * 100f * Configs.BonusPerHPPercent);
			
			return bonusCoin;
		}
	}

	/// <summary>
	/// Returns 0 when the special skill is unavailable or mana is empty; otherwise it uses the same
	/// percentage formula as the HP bonus with BonusPerManaPercent.
	/// </summary>
	public static int PlayerManaBonusCoin
	{
		get
		{
			var player 		= MainPlayer;

			if(!player.CanDoSpecialSkill())
			{
				return 0;
			}

			if(player.Mana <= 0)
			{
				return 0;
			}

			int bonusCoin 	= (int)((float)player.Mana / (float)player.TotalMana * 100f * Configs.BonusPerManaPercent);

			return bonusCoin;
		}
	}

	private void ShowStageClear()
	{
		TextManager.ShowHighlight(HighlightText.StageClear);
	}

	/// <summary>
	/// Gathers on-screen coins and gems, then finishes the win after EndGameCollectItemTime.
	/// </summary>
	private void CollectItems()
	{
		CollectAllCoinsInScreen();
		
		gameObject.DelayCall(SingletonScriptableObject<UITransitionConfig>.Instance.EndGameCollectItemTime, CompleteStageClear);
	}

	private void CompleteStageClear()
	{
		// The listener is removed before WinGame is broadcast, so coins collected afterwards no
		// longer add to CollectedCoin.
		Messenger.RemoveListener<ItemObject>(EventID.ItemCollected, OnCollectItem);

		Messenger.Broadcast(EventID.WinGame);
	}

	/// <summary>
	/// Scans colliders on every layer inside the camera. Each coin goes straight into
	/// CollectedCoin, _lastPCMoney and GamePrefs.Coin; a gem is added only if Collect returns true.
	/// </summary>
	private void CollectAllCoinsInScreen()
	{
		TraverseCollidersInScreen(delegate (Collider2D collider)
		{
			if(collider.IsItem())
            {
				var item 		= collider.GetComponent<ItemObject>();
                if(item != null)
                {
					if(item.ItemType == ItemType.Coin)
					{
						CollectedCoin += item.Value;
						_lastPCMoney += item.Value;
						
						item.CollectEndGame();
                        // 날아가는 아이템에 뒤섞여서 호출하지 않아도 된다. GamePrefs만 증가시켜도 된다.
                        GamePrefs.Coin += item.Value;
					}
					else if(item.ItemType == ItemType.Gem)
					{
						if(item.Collect())
							GamePrefs.Gem += item.Value;
					}
				}
			}
		});
	}

	/// <summary>
	/// Calls HoldItemEndGame on each on-screen item so it stays until CollectItems runs.
	/// </summary>
	private void HoldItemsInScreen()
	{
		TraverseCollidersInScreen(delegate (Collider2D collider)
		{
			if(collider.IsItem())
            {
				var item 		= collider.GetComponent<ItemObject>();
                if(item != null)
                {
					item.HoldItemEndGame();
				}
			}
		});
	}

	public int LastPCMoney { get { return _lastPCMoney; } }
	public int LastPCLevel { get { return _lastPCLevel; } }
	public int LastPCStar { get { return _lastPCStar; } }
	public int LastPCNextLevelStar { get { return _lastPCNextLevelStar; } }
	public int LastPCHP { get { return _lastPCHP; } }
	public int LastPCMana { get { return _lastPCMana; } }

	/// <summary>
	/// The snapshot is taken before stars and coin bonuses are added, so the LastPC* values show
	/// the pre-reward state. Stars added are the collected count minus the begin count; for
	/// example, 3 − 1 = 2.
	/// </summary>
	private void EndGameSave()
	{
		//클리어하여 체크포인트 데이타 삭제
		StageDataManager.ResetCheckpoint(_currentZone, _currentStage);
		
		//다음 스테이지 언락
		StageDataManager.UnlockNextStage();
		
		//별 저장
		StageDataManager.SetStar(_currentZone, _currentStage, Star.CollectedStarFlag);
		
		//경험치 저장
		_lastPCLevel				= GamePrefs.PlayerLevel;
		_lastPCStar					= PCInfo.Exp;
		_lastPCNextLevelStar		= PCInfo.ExpToNextLevel(_lastPCLevel);
		
		_lastPCMoney				= GamePrefs.Coin;
		_lastPCHP					= MainPlayer.Hp;
		_lastPCMana					= MainPlayer.Mana;
		
		PCInfo.AddStar(StarFlagHelper.Count(Star.CollectedStarFlag) -
					   StarFlagHelper.Count(Star.BeginStarFlag));

		GamePrefs.Coin				+= PlayerHPBonusCoin;
		GamePrefs.Coin				+= PlayerManaBonusCoin;
		
		// True when AddStar above raised the level; the new level's bonus is then paid.
		if(_lastPCLevel < GamePrefs.PlayerLevel)
		{
			GamePrefs.Coin			+= SingletonScriptableObject<PlayerLevelConfig>.Instance.GetBonus(GamePrefs.PlayerLevel);
		}

		GameDataManager.SaveLocal();
	}

	/// <summary>
	/// Listeners are removed in OnDestroyIAP.
	/// </summary>
	private void InitIAP()
	{
		Messenger.AddListener(EventID.IAPStart, OnIAPStart);
		Messenger.AddListener<string>(EventID.IAPPurchased, OnIAPFinish);
		Messenger.AddListener<string>(EventID.IAPPurchaseFailed, OnIAPFinish);
	}

	/// <summary>
	/// Starts a 20 s timeout that finishes the purchase flow with an empty id if no result arrives.
	/// </summary>
	private void OnIAPStart()
	{
		_iapFinished			= false;
		_iapCountDownTween 		= gameObject.DelayCall(IAPTimeOut, delegate ()
		{
			OnIAPFinish(string.Empty);
		});
	}

	/// <summary>
	/// Whichever comes first, the result or the timeout, kills the timer and broadcasts IAPFinish;
	/// later calls return early.
	/// </summary>
	private void OnIAPFinish(string unused)
	{
		if(_iapFinished)
		{
			return;
		}
		
		_iapCountDownTween.SafeKill();
		Messenger.Broadcast(EventID.IAPFinish);
		_iapFinished 			= true;
	}

	private void OnDestroyIAP()
	{
		_iapCountDownTween.SafeKill();
		Messenger.RemoveListener(EventID.IAPStart, OnIAPStart);
		Messenger.RemoveListener<string>(EventID.IAPPurchased, OnIAPFinish);
		Messenger.RemoveListener<string>(EventID.IAPPurchaseFailed, OnIAPFinish);
	}

	/// <summary>
	/// Arrow shown at the screen edge toward the nearest off-screen target enemy while no target is
	/// in view.
	/// </summary>
	private EnemyNavigation _enemyNavigation;
	private Enemy _navEnemy;
	/// <summary>
	/// Live target enemies, added on spawn and removed on death.
	/// </summary>
	private readonly List<Enemy> _targetEnemies = new List<Enemy>();
	/// <summary>
	/// Targets not yet seen inside the camera. UpdateNavigation marks them appeared and removes
	/// them once they enter view.
	/// </summary>
	private readonly List<Enemy> _hiddenEnemies = new List<Enemy>();

	private void InitNavigation()
	{
		_enemyNavigation = Instantiate(SingletonScriptableObject<PrefabFactory>.Instance.EnemyNavigation).GetComponent<EnemyNavigation>();
		_navEnemy = null;

		Messenger.AddListener<Enemy>(EventID.EnemySpawned, OnEnemySpawned);
		Messenger.AddListener<Enemy>(EventID.EnemyDied, OnEnemyDied);
	}

	/// <summary>
	/// Only targets are tracked. A target spawned inside the camera is marked appeared at once;
	/// otherwise it waits in _hiddenEnemies.
	/// </summary>
	private void OnEnemySpawned(Enemy enemy)
	{
		if(enemy.IsTarget)
		{
			_targetEnemies.Add(enemy);	

			if(!enemy.IsAppeared)
			{
				if(CameraManager.IsInCamera(enemy.Collider))
				{
					enemy.IsAppeared = true;
				}
				else
				{
					_hiddenEnemies.Add(enemy);
				}
			}
		}
	}

	/// <summary>
	/// If the dying enemy was the arrow's target, a new nearest target is chosen. When none
	/// remains, UpdateEnemyNavigation hides the arrow.
	/// </summary>
	private void OnEnemyDied(Enemy enemy)
	{
		if(enemy.IsTarget)
		{
			_targetEnemies.Remove(enemy);
			_hiddenEnemies.Remove(enemy);

			if(enemy == _navEnemy)
			{
				_navEnemy = GetNavigationEnemy();
				UpdateEnemyNavigation();
			}
		}
	}

	private void SetShowEnemyNavigation(bool show)
	{
		_enemyNavigation.SetShow(show);

		if(!show)
		{
			_navEnemy 			= null;
		}
	}

	/// <summary>
	/// Nearest appeared target to the player, or null. A single target is returned only if it has
	/// appeared. With appeared enemies at distances 8 and 5, the one at 5 wins; unappeared ones are
	/// skipped, and target stays null if none has appeared.
	/// </summary>
	private Enemy GetNavigationEnemy()
	{
		int length 				= _targetEnemies.Count;

		if(length == 0)
		{
			return null;
		}
		else if(length == 1)
		{
			var enemy 			= _targetEnemies[0];
			return enemy.IsAppeared ? enemy : null;
		}

		var playerPos 			= MainPlayer.transform.position;
		var target 				= _targetEnemies[0];
		float minDistance 		= float.MaxValue;

		if(target.IsAppeared)
		{
			minDistance 		= playerPos.GetDistance(target.transform.position);
		}
		else
		{
			target 				= null;
		}

		for(int i = 1; i < length; ++i)
		{
			var enemy 			= _targetEnemies[i];

			if(!enemy.IsAppeared)
			{
				continue;
			}

			float distance 		= playerPos.GetDistance(enemy.transform.position);
			if(distance < minDistance)
			{
				target 			= enemy;
				minDistance 	= distance;
			}
		}

		return target;
	}

	/// <summary>
	/// True if any target, appeared or not, overlaps the camera.
	/// </summary>
	private bool HasEnemyInCameraWindow()
	{
		for(int i = 0, count = _targetEnemies.Count; i < count; ++i)
		{
			if(CameraManager.IsInCamera(_targetEnemies[i].Collider))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Clamps the enemy's center into the camera rectangle inset by the navigation paddings, then
	/// rotates the arrow from that point toward the enemy. A target at x 30 with a right bound of
	/// 12 puts the arrow at x 12.
	/// </summary>
	private void UpdateEnemyNavigation()
	{
		if(_navEnemy == null)
		{
			SetShowEnemyNavigation(false);
			return;
		}

		var target 				= _navEnemy.CenterPosition;	

		float left 				= CameraManager.CameraLeft + Configs.NavigationWindowPaddingLeft;
		float right 			= CameraManager.CameraRight - Configs.NavigationWindowPaddingRight;
		float bottom 			= CameraManager.CameraBottom + Configs.NavigationWindowPaddingBottom;
		float top 				= CameraManager.CameraTop - Configs.NavigationWindowPaddingTop;

		float x 				= Mathf.Clamp(target.x, left, right);
		float y 				= Mathf.Clamp(target.y, bottom, top);

		var pos 				= new Vector3(x, y, 0f);

		_enemyNavigation.transform.position = pos;
		_enemyNavigation.transform.localRotation = pos.GetRotation(target);
	}

	/// <summary>
	/// First promotes hidden targets that are now in view, iterating backward because entries are
	/// removed. Then it hides the arrow when a target is in view, moves it while it is shown, or
	/// shows it for the nearest appeared target when none is in view.
	/// </summary>
	private void UpdateNavigation()
	{
		int hiddenCount			= _hiddenEnemies.Count;

		if(hiddenCount > 0)
		{
			for(int i = hiddenCount - 1; i >= 0; --i)
			{
				var enemy 		= _hiddenEnemies[i];

				if(enemy.IsAppeared)
				{
					_hiddenEnemies.Remove(enemy);
				}
				else if(CameraManager.IsInCamera(enemy.Collider))
				{
					enemy.IsAppeared = true;
					_hiddenEnemies.Remove(enemy);
				}
			}
		}
	
		if(_enemyNavigation.IsShow)
		{
			if(HasEnemyInCameraWindow())
			{
				SetShowEnemyNavigation(false);
			}
			else
			{
				UpdateEnemyNavigation();
			}
		}
		else if(!HasEnemyInCameraWindow())
		{
			_navEnemy 			= GetNavigationEnemy();
			if(_navEnemy != null)
			{
				SetShowEnemyNavigation(true);
				UpdateEnemyNavigation();
			}
		}
	}

	private Vector3 _originalPosition;
	private Animator _truckAnimator;
	private GameObject _truckObj;

	/// <summary>
	/// Deploy is skipped when the inspector flag is set or when the stage resumes from a
	/// checkpoint.
	/// </summary>
	private bool IsSkipDeploy()
	{
		if(_skipDeploy)
		{
			return true;
		}

		if(StageDataManager.GetCurrentCheckpoint(GamePrefs.CurrentZone, GamePrefs.CurrentStage) != null)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// A skipped deploy fills the booster UI instantly and shows the controls. Otherwise the player
	/// is hidden, shown after PlayerDeployDelay and given control after PlayerActiveDelay, while a
	/// truck drives in on its own tween.
	/// </summary>
	private void EnterStartGame()
	{
		if(IsSkipDeploy())
		{
			PlayerPropertieInit(true);
			SimpleSingleton<MainGameUI>.Instance.SetShowControlButtons(true);
			return;
		}

		IsDeploying 			= true;
		HidePlayer();
		
		gameObject.DelayCall(SingletonScriptableObject<UITransitionConfig>.Instance.PlayerDeployDelay, ShowPlayer);
		gameObject.DelayCall(SingletonScriptableObject<UITransitionConfig>.Instance.PlayerActiveDelay, delegate()
		{
			IsDeploying 		= false;
			SimpleSingleton<MainGameUI>.Instance.SetShowControlButtons(true);
		});

		_originalPosition 	= MainPlayer.transform.position;

		_truckObj = SingletonScriptableObject<PrefabFactory>.Instance.PlayerTruck.Create();
		
		var playerType 		= MainPlayer.PlayerType;
		if(playerType.IsHero())
		{
			var adapter		= _truckObj.GetComponent<SpriteAdapter>();
			adapter.Sprite	= SingletonScriptableObject<SpriteFactory>.Instance.GetHeroDeployAvatar(playerType);
		}

		var trans = _truckObj.transform;
		// The truck starts PlayerTruckHorizontalDistance left of the player, drives to the
		// player's x, waits StopDuration, then drives the same distance past it to the right
		// before being destroyed.
		trans.position = _originalPosition + Vector3.left * SingletonScriptableObject<UITransitionConfig>.Instance.PlayerTruckHorizontalDistance;

		_truckAnimator = trans.GetComponentInChildren<Animator>();
		var seq = DOTween.Sequence();
		seq.SetDelay(SingletonScriptableObject<UITransitionConfig>.Instance.EnterDelay);
		seq.Append(trans.DOMoveX(_originalPosition.x, SingletonScriptableObject<UITransitionConfig>.Instance.EnterDuration)
			.OnComplete(OnDeployPlayer)
			.SetEase(SingletonScriptableObject<UITransitionConfig>.Instance.EaseIn));

		seq.Append(trans.DOMoveX(_originalPosition.x + SingletonScriptableObject<UITransitionConfig>.Instance.PlayerTruckHorizontalDistance, 
							  SingletonScriptableObject<UITransitionConfig>.Instance.LeaveDuration)
			.SetDelay(SingletonScriptableObject<UITransitionConfig>.Instance.StopDuration)
			.SetEase(SingletonScriptableObject<UITransitionConfig>.Instance.EaseIn));

		seq.OnComplete(OnCompleteDeploy);
	}

	/// <summary>
	/// Runs when the truck arrives; after DelayOpen its animator is reset and the open animation
	/// plays.
	/// </summary>
	private void OnDeployPlayer()
	{
		gameObject.DelayCall(SingletonScriptableObject<UITransitionConfig>.Instance.DelayOpen, delegate()
		{
			_truckAnimator.Rebind();
			_truckAnimator.Play(HashDictionary.Open);
		});
	}

	private void OnCompleteDeploy()
	{
		Destroy(_truckObj);
	}

	private void HidePlayer()
	{
		MainPlayer.SetShow(false);
	}
	
	/// <summary>
	/// Records booster use for missions if one is equipped, then shows the player and starts the
	/// animated booster UI.
	/// </summary>
	private void ShowPlayer()
	{
		if(GameManager.BoosterEquipped)
		{
			MissionManager.OnUseBooster();
		}
		MainPlayer.SetShow(true);
		PlayerPropertieInit();
	}

	/// <summary>
	/// The animated path chains shield, then mana, then damage, each step waiting for its UI appear
	/// callback before the next. The fast path sets all three at once.
	/// </summary>
	private void PlayerPropertieInit(bool fastInit = false)
	{
		if(!fastInit)
		{
			PlayBoosterShield();
		} else 
		{
			SimpleSingleton<MainGameUI>.Instance.SetBoosterDamage(GameManager.EnableBoosterDamage);
			SimpleSingleton<MainGameUI>.Instance.SetBoosterShield(MainPlayer.ShieldCmp.NormalizedCount);
			SimpleSingleton<MainGameUI>.Instance.SetBoosterMana(MainPlayer.ExtraManaCmp.NormalizedCount);
			EndPropertieInit();
		}
	}
	
	private void PlayBoosterShield()
	{
		if(GameManager.EnableBoosterShield)
		{
			SimpleSingleton<MainGameUI>.Instance.AppearBoosterShield(MainPlayer.ShieldCmp.NormalizedCount, PlayBoosterMana);
		}
		else
		{
			PlayBoosterMana();
		}
	}

	private void PlayBoosterMana()
	{
		if(GameManager.EnableBoosterMana)
		{
			SimpleSingleton<MainGameUI>.Instance.AppearBoosterMana(MainPlayer.ExtraManaCmp.NormalizedCount, PlayBoosterDamage);
		}
		else
		{
			PlayBoosterDamage();
		}
	}

	private void PlayBoosterDamage()
	{
		if(GameManager.EnableBoosterDamage)
		{
			SingletonScriptableObject<EffectFactory>.Instance.FXBoosterDamage.Create(MainPlayer.CenterPosition + SingletonScriptableObject<EffectFactory>.Instance.FXBoosterDamage.transform.position);
			EffectManager.ShowMapOverlay(1f);
			SimpleSingleton<MainGameUI>.Instance.AppearBoosterDamage(EndPropertieInit);
		}
		else
		{
			EndPropertieInit();
		}
	}

	private void EndPropertieInit()
	{
		// The banner starts only after the booster chain has finished.
		AdsManager.StartShowBanner();
	}

	/// <summary>
	/// Shows the secret-item notice and effect at the position and reports the discovery to
	/// missions.
	/// </summary>
	public static void OnHitSecretItem(Vector3 position)
	{
		TextManager.ShowNotification(NotificationText.SecretItem, position);
		SingletonScriptableObject<EffectFactory>.Instance.CollectSecretItem.Create(position);

		MissionManager.OnDiscover(DiscoveryTarget.SecretItem);
	}

	private static void ClearStatics()
	{
		MainPlayer 				= null;
		Boss 					= null;
		BossHpBar 				= null;
	}

	private BasePool _normalDamageText;
	private BasePool _criticalDamageText;

    /// <summary>
    /// Separate pools for normal and critical damage text, each built from its EffectFactory
    /// prefab.
    /// </summary>
    private void InitTextEffect()
	{
		_normalDamageText = new BasePool(SingletonScriptableObject<EffectFactory>.Instance.TextNormalDamage, 3);
		_criticalDamageText = new BasePool(SingletonScriptableObject<EffectFactory>.Instance.TextCriticalDamage, 3);
	}

	/// <summary>
	/// Spawns at the hit position plus the prefab's own position as an offset; the effect hands
	/// itself back to the pool through the callback.
	/// </summary>
	public void CreateNormalDamageText(int damage, Vector3 spawnPos)
	{
		var effect = _normalDamageText.GetObject().GetComponent<FloatTextEffect>();

		effect.PlayDamageText(
			spawnPos + SingletonScriptableObject<EffectFactory>.Instance.TextNormalDamage.transform.position,
			damage,
			15,
			delegate (GameObject returnObj) 
			{
				_normalDamageText.ReturnObject(returnObj);
			}, 
			0.09f,
			0.8f
		);
	}

	/// <summary>
	/// Same as CreateNormalDamageText, but uses the critical pool and prefab.
	/// </summary>
	public void CreateCriticalDamageText(int damage, Vector3 spawnPos)
	{
		var effect = _criticalDamageText.GetObject().GetComponent<FloatTextEffect>();

		effect.PlayDamageText(
			spawnPos + SingletonScriptableObject<EffectFactory>.Instance.TextCriticalDamage.transform.position,
			damage,
			15,
			delegate (GameObject returnObj) 
			{
				_criticalDamageText.ReturnObject(returnObj);
			}, 
			0.13f,
			1f
		);
	}


	/// <summary>
	/// Wrappers giving the enemy windows their own names over CameraManager checks; the normal
	/// window adds the configured paddings.
	/// </summary>
	public static bool IsOutOfEnemyActiveWindow(Collider2D collider)
	{
		return CameraManager.IsOutOfCamera(collider);
	}

	public static bool IsInEnemyNormalWindow(Collider2D collider)
	{
		return CameraManager.IsInCamera(collider, Configs.EnemyNormalWindowHPadding, Configs.EnemyNormalWindowVPadding);
	}

	public static Collider2D GetBelowPlatform(Vector3 position, float maxDistance = -1f)
	{
		return GetBelowPlatform(position.x, position.y, maxDistance);
	}

	/// <summary>
	/// A negative maxDistance selects MaxDistanceFromPlatform. It casts straight down from (x, y),
	/// returns the first platform collider in the result buffer, and returns null if none is hit;
	/// hits are limited by the size of Cache.RaycastHits.
	/// </summary>
	public static Collider2D GetBelowPlatform(float x, float y, float maxDistance = -1f)
	{
		if(maxDistance < 0f)
		{
			maxDistance 		= MaxDistanceFromPlatform;
		}

		RaycastHit2D[] hits 	= Cache.RaycastHits;
		int length			 	= Physics2D.LinecastNonAlloc(new Vector2(x, y), new Vector2(x, y - maxDistance), hits);
		for(int i = 0; i < length; ++i)
		{
			var collider 		= hits[i].collider;
			if(collider != null && collider.IsPlatform()) 
			{
				return collider;
			}
		}

		return null;
	}

	private static readonly float ScreenHorizontalExtra = 0.2f;
	private static readonly float ScreenBottomExtra = 0.1f;

	/// <summary>
	/// Widens the camera box by 0.2 on each side and 0.1 at the bottom, finds colliders on the
	/// enemy layer and returns their Enemy components in a list taken from Cache.
	/// </summary>
	public static List<Enemy> GetEnemiesInScreen()
	{
		// Top 상단은 탐색할 필요가 없다.
		float left, bottom, right, top;
		CameraHelper.GetAABB(Camera.main, out left, out bottom, out right, out top);
		left 					-= ScreenHorizontalExtra;
		right 					+= ScreenHorizontalExtra;
		bottom 					-= ScreenBottomExtra;

		var colliders 			= Cache.Colliders;
		int length 				= Physics2D.OverlapAreaNonAlloc(new Vector2(left, bottom),
															    new Vector2(right, top), 
															    colliders, 
															    LayerMasks.Enemy);

		var enemies 			= Cache.GetEnemyList();
		for(int i = 0; i < length; ++i)
		{
			var collider 		= colliders[i];
			if(collider.IsEnemy())
			{
				enemies.Add(collider.GetComponent<Enemy>());
			}
		}

		return enemies;
	}

	/// <summary>
	/// Same search as the overload above, keeping only enemies for which accept returns true.
	/// </summary>
	public static List<Enemy> GetEnemiesInScreen(System.Func<Enemy, bool> accept)
	{
		// Top 상단은 탐색할 필요가 없다.
		float left, bottom, right, top;
		CameraHelper.GetAABB(Camera.main, out left, out bottom, out right, out top);
		left 					-= ScreenHorizontalExtra;
		right 					+= ScreenHorizontalExtra;
		bottom 					-= ScreenBottomExtra;

		var colliders 			= Cache.Colliders;
		int length 				= Physics2D.OverlapAreaNonAlloc(new Vector2(left, bottom),
															    new Vector2(right, top), 
															    colliders, 
															    LayerMasks.Enemy);

		var enemies 			= Cache.GetEnemyList();
		for(int i = 0; i < length; ++i)
		{
			var collider 		= colliders[i];
			if(collider.IsEnemy())
			{
				var enemy 		= collider.GetComponent<Enemy>();
				if(accept(enemy))
				{
					enemies.Add(enemy);
				}
			}
		}

		return enemies;
	}

	/// <summary>
	/// Calls back for each collider in the exact camera box on the given layers; the results go
	/// through the shared Cache.Colliders buffer.
	/// </summary>
	public static void TraverseCollidersInScreen(System.Action<Collider2D> callback, int layerMask)
	{
		float left, bottom, right, top;
		CameraHelper.GetAABB(Camera.main, out left, out bottom, out right, out top);
		
		var colliders 			= Cache.Colliders;
		int length 				= Physics2D.OverlapAreaNonAlloc(new Vector2(left, bottom),
															    new Vector2(right, top), 
															    colliders, 
															    layerMask);
		for(int i = 0; i < length; ++i)
		{
			callback(colliders[i]);
		}
	}

	/// <summary>
	/// Checks all layers. The extras are applied only when positive: hExtra widens both sides and
	/// vExtra extends both top and bottom.
	/// </summary>
	public static void TraverseCollidersInScreen(System.Action<Collider2D> callback, float hExtra = 0f, float vExtra = 0f)
	{
		float left, bottom, right, top;
		CameraHelper.GetAABB(Camera.main, out left, out bottom, out right, out top);

		if(hExtra > 0f)
		{
			left				-= hExtra;
			right				+= hExtra;
		}

		if(vExtra > 0f)
		{
			bottom				-= vExtra;
			top					+= vExtra;
		}
		
		var colliders 			= Cache.Colliders;
		int length 				= Physics2D.OverlapAreaNonAlloc(new Vector2(left, bottom),
															    new Vector2(right, top), 
															    colliders);

		for(int i = 0; i < length; ++i)
		{
			callback(colliders[i]);
		}
	}
}
