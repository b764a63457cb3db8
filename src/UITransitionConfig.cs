/*
 * Gathers the timing and easing values for UI and game transitions into one asset. These cover
 * shop focus, zone and stage unlocks, the stage-info and level-up popups, the start-game truck and
 * the end-game sequence. Values are edited in the inspector; the initializers are the defaults for
 * a new asset.
 */
using UnityEngine;

using DG.Tweening;

/// <summary>
/// Config animation timing for UI transitions.
/// Singleton scriptable object.
/// </summary>
public class UITransitionConfig : SingletonScriptableObject<UITransitionConfig>
{
	#region Variables
	[SerializeField]
	[Header("Unlock new")]
	private float _delayFocusShop = 0.8f;

	[SerializeField]
	[Header("Unlock zone")]
	private float _delayBeforePlayUnlockZone = 0.5f;
	[SerializeField]
	private float _delayBeforePlayUnlockAnimation = 0.5f;

		#region Unlock stage
	/// <summary>
	/// Here Header comes before SerializeField; attribute order does not change serialization.
	/// </summary>
	[Header("Unlock stage")]
	[SerializeField]
	private float _delayBeforePlayUnlockStage = 0.5f;
		#endregion

			#region StageInfoPopupTiming

	[SerializeField]
	[Header("Stage Info Popup")]
	private float _delayBeforeStageInfoPopup = 1.0f;

		#endregion

			#region LevelUpPopupTiming

	[Header("Level Up Popup")]
	[SerializeField]
	private float _starBarDuration = 0.5f;

	[SerializeField]
	private float _delayBeforeFlash = 0.5f;

	[SerializeField]
	private float _flashDuration = 0.5f;

		#endregion

	#region StartGameTruck
	[SerializeField]
	[Header("Start Game Truck")]
	private float _playerDeployDelay = 1f;
	[SerializeField]
	private float _playerActiveDelay = 1.2f;

	/// <summary>
	/// A distance, not a time, unlike the other truck fields.
	/// </summary>
	[SerializeField]
	private float _playerTruckHorizontalDistance = 20.0f;

	[SerializeField]
	private float _enterDelay = 0.2f;

	[SerializeField]
	private float _enterDuration = 1.2f;

	[SerializeField]
	private float _stopDuration = 1.2f;

	[SerializeField]
	private float _delayOpen = 0.2f;

	[SerializeField]
	private float _leaveDuration = 1f;

	/// <summary>
	/// DOTween easing curves for the truck's entry and exit; both default to Linear.
	/// </summary>
	[SerializeField]
	private Ease _easeIn = Ease.Linear;

	[SerializeField]
	private Ease _easeOut = Ease.Linear;
	#endregion

	#region End game
	[Header("End Game")]
	[SerializeField]
	[InspectorName("Slow Motion Speed")]
	private float _endGameSlowMotionTimeScale = 0.3f;

	[SerializeField]
	[InspectorName("Slow Motion Time")]
	private float _endGameSlowMotionTime = 2f;

	[SerializeField]
	[InspectorName("Stage Clear Delay")]
	private float _winGameStageClearDelay = 0.8f;

	[SerializeField]
	[InspectorName("Win Game Delay")]
	[Tooltip("Exclude slow motion time")]
	private float _winGameDelay = 3f;

	[SerializeField]
	[InspectorName("Win Game UI Delay")]
	private float _winGameUIDelay = 2f;

	[SerializeField]
	[InspectorName("Lose Game Delay")]
	private float _loseGameDelay = 0.8f;

	/// <summary>
	/// Has no inspector label override, so the inspector shows the name derived from the field.
	/// </summary>
	[SerializeField]
	private float _endGameCollectItemTime = 1f;

	#endregion
	#endregion

	#region Properties
	/// <summary>
	/// Getters only, so these values change only through the asset in the editor, not from code.
	/// </summary>
	public float DelayFocusShop { get { return _delayFocusShop; } }
	public float DelayBeforePlayUnlockZone { get { return _delayBeforePlayUnlockZone; } }
	/// <summary>
	/// The property name drops "Play", unlike its field _delayBeforePlayUnlockAnimation; search by
	/// the property when tracing callers.
	/// </summary>
	public float DelayBeforeUnlockAnimation { get { return _delayBeforePlayUnlockAnimation; } }
	public float DelayBeforePlayUnlockStage { get { return _delayBeforePlayUnlockStage; } }

	/* StageInfoPopupTiming */
	public float DelayBeforeStageInfoPopup { get { return _delayBeforeStageInfoPopup; } }

	/* LevelUpPopupTiming */
	public float StarBarDuration { get { return _starBarDuration; } }
	public float DelayBeforeFlash { get { return _delayBeforeFlash; } }
	public float FlashDuration { get { return _flashDuration; } }

	/* StartGameTruck */
	public float PlayerDeployDelay { get { return _playerDeployDelay; } }
	public float PlayerActiveDelay { get { return _playerActiveDelay; } }
	/// <summary>
	/// Returned as stored, with no check on sign or range.
	/// </summary>
	public float PlayerTruckHorizontalDistance { get { return _playerTruckHorizontalDistance; } }
	public float EnterDelay { get { return _enterDelay; } }
	public float EnterDuration { get { return _enterDuration; } }
	public float StopDuration { get { return _stopDuration; } }
	public float DelayOpen { get { return _delayOpen; } }
	public float LeaveDuration { get { return _leaveDuration; } }
	public Ease EaseIn { get { return _easeIn; } }
	public Ease EaseOut { get { return _easeOut; } }

	/* End game */
	public float EndGameSlowMotionTimeScale { get { return _endGameSlowMotionTimeScale; } }
	public float EndGameSlowMotionTime { get { return _endGameSlowMotionTime; } }
	public float WinGameStageClearDelay { get { return _winGameStageClearDelay; } }
	public float WinGameDelay { get { return _winGameDelay; } }
	public float WinGameUIDelay { get { return _winGameUIDelay; } }
	public float LoseGameDelay { get { return _loseGameDelay; } }
	public float EndGameCollectItemTime { get { return _endGameCollectItemTime; } } 
	#endregion
}
