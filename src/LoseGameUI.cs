/*
 * Runs the screen shown after the player dies: an arrive animation, a ten-second revive countdown,
 * then either a revive or a lose screen whose bottom panel offers replay, shop and stage
 * selection. A small state machine of BaseState objects drives it. Update advances _stateTime and
 * calls the current state's update hook, and each state moves on once its animation length has
 * passed. Awake records the death on the current checkpoint and fixes the revive price. Each exit
 * button stores a scene-loading callback in onLeftCallback, which the leave state runs after its
 * animation.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LoseGameUI : MonoBehaviour, IKeyEventListener {

	/// <summary>
	/// Extra wait in seconds after the arrive animation before the countdown starts.
	/// </summary>
	private static readonly float CountDownStateDelay = 0.5f;
	/// <summary>
	/// Window in seconds in which a second tap on the countdown ends it at once.
	/// </summary>
	private static readonly float DoubleTapRate = 0.3f;

	[Header ("UI Reference")]
	[SerializeField] private Text _txtCountDown;
	[SerializeField] private Text _txtPrice;

  [Space]

	[SerializeField] private Button _btnReplay;
	[SerializeField] private Button _btnStageSelection;
	[SerializeField] private TruckButton _btnWatchAds;
	[SerializeField] private TruckButton _btnPurchaseRevive;

  [Space]

  [SerializeField] private Transform _shopButtonRoot;
	[SerializeField] private Transform _bottomUI;

	[SerializeField] private TouchPanel _countDownTouchPanel;

	/// <summary>
	/// Remaining countdown seconds. _timeTick is the whole second shown, and starts equal to it so
	/// the text first reads 10.
	/// </summary>
	private float _timeCountDown = 10;
	private int _timeTick = 10;

	private float _arriveAnimLength;
	private float _endTimeAnimLength;
	private float _comeBackAnimLength;
	private float _leaveAnimLength;

	private int _revivePrice;

	private Tween _bottomTween;

	private Animator _animator;
	private CanvasGroup _bottomCanvasGroup;

	#region Double Tap

	private float _doubleTapTime;
	private Vector3 _countDownTextOriginalScale;

	#endregion

	#region State

	private BaseState _countDownState;
	private BaseState _arriveState;
	private BaseState _loseState;
	private BaseState _leaveState;
	private BaseState _reviveState;

	private BaseState _currentState;
	private float _stateTime;

	#endregion

	/// <summary>
	/// Each exit path sets this just before entering the leave state, and it runs once the leave
	/// animation has played.
	/// </summary>
	private System.Action onLeftCallback;

	/// <summary>
	/// Makes the lose state slide the bottom panel in only once, and lets the back key act only
	/// after the panel has appeared.
	/// </summary>
	private bool _showedBottomUI;

	private void Awake() {
		KeyManager.AddListener(this);
		_animator = GetComponent<Animator>();
		_bottomCanvasGroup = _bottomUI.GetComponent<CanvasGroup>();
		_bottomUI.SetShow(false);
		EnableReviveButtons(false);
		// The death is counted on the checkpoint and saved straight away; OnEnterRevive undoes the
		// count if the player revives. Replay is hidden whenever a checkpoint exists.
		if (StageDataManager.GetCurrentCheckpoint() != null) {
			StageDataManager.GetCurrentCheckpoint().DieTime++;
			StageDataManager.GetCurrentCheckpoint().Purchased = false;
			StageDataManager.SaveCheckpoint();
			_btnReplay.SetShow(false);
		}
		// The cost tier is the death count, less one when an ads revive was used; for example
		// DieCount 2 with ReviveAds set looks up GetReviveCost(1).
		_revivePrice = SingletonScriptableObject<EconomicConfig>.Instance.GetReviveCost(MainGame.DieCount - (MainGame.ReviveAds ? 1 : 0));
	}

	private void InitBottomTween() {
		// Moves the panel 400 units down and builds a paused tween back up to its first height.
		// Auto-kill is off so the leave state can replay it backwards. OnStart shows the panel but
		// keeps it non-interactive until the slide ends, and rewinding to the start hides it
		// again.
		_bottomUI.SetLocalPositionY(_bottomUI.localPosition.y - 400f);
		_bottomTween = _bottomUI.DOLocalMoveY(_bottomUI.localPosition.y + 400f, 0.4f, false).SetAutoKill(false).SetEase(Ease.OutBack).OnStart(() => {
			_bottomUI.SetShow(true);
			_bottomCanvasGroup.interactable = false;
		}).OnComplete(() => {
			_bottomCanvasGroup.interactable = true;
		}).OnRewind(() => {
			_bottomUI.SetShow(false);
		}).Pause();
	}

	/// <summary>
	/// Order matters: animation lengths and UI must be ready before InitState enters the arrive
	/// state, which plays its animation at once.
	/// </summary>
	private void Start() {
		InitAnim();
		InitUI();
		InitState();
		InitCountDown();
		InitBottomTween();
	}

	private void InitAnim() {
		_arriveAnimLength = _animator.GetLength("Arrive");
		_comeBackAnimLength = _animator.GetLength("ComeBack");
		_leaveAnimLength = _animator.GetLength("Leave");
		_endTimeAnimLength = _animator.GetLength("Endtime");
	}

	private void InitUI() {
		_btnWatchAds.Button.onClick.AddListener(OnClickWatchAds);
		// The price is read once here, so it stays fixed for this screen.
		_btnPurchaseRevive.GetComponent<ShopBuyButton>().Init(new BuyData(BuyType.Gem, _revivePrice), OnBuyRevive);
		_btnReplay.onClick.AddListener(OnClickReplay);
		_btnStageSelection.onClick.AddListener(OnClickStageSelection);
		_txtPrice.text = _revivePrice.ToString();
		// While the shop is still locked, neither the shop button nor stage selection is offered.
		if (GamePrefs.UnlockShop == 0) {
			_shopButtonRoot.SetShow(false);
			_btnStageSelection.SetShow(false);
		}
		else {
			SingletonScriptableObject<PrefabFactory>.Instance.ShopButton.CreateUI(_shopButtonRoot).GetComponent<ShopButton>().Construct(OnClickShop);
		}
	}

	private void Update() {
		UpdateState();
	}

	#region Revive Button

	private void EnableReviveAdsButton(bool isEnable) {
		// Once MainGame.ReviveAds is set, the ads button stays disabled whatever is asked.
		if (MainGame.ReviveAds) {
			isEnable = false;
		}
		_btnWatchAds.Enabled = isEnable;
	}

	private void EnableReviveButtons(bool isEnable) {
		EnableReviveAdsButton(isEnable);
		_btnPurchaseRevive.Enabled = isEnable;
	}

	private void OnClickWatchAds() {
		OnClickButton();
		// The flag is set before the video shows, and the revive state is entered only from the
		// video's callback.
		MainGame.ReviveAds = true;
		AdsManager.ShowRewardedVideo(() => {
			ChangeState(_reviveState);
		}, true);
	}

	private void OnBuyRevive(bool success) {
		OnClickButton();
		if (!success) {
			return;
		}
		ChangeState(_reviveState);
	}

	private void OnClickReplay() {
		onLeftCallback = () => {
			TransitionManager.ReloadScene();
		};
		ChangeState(_leaveState);
	}

	/// <summary>
	/// Both this and stage selection wait for the interstitial ad's callback before starting to
	/// leave.
	/// </summary>
	private void OnClickShop() {
		AdsManager.ShowInterstitial(() => {
			StageSelection.OpenShop = true;
			onLeftCallback = () => {
				TransitionManager.LoadStageSelection();
			};
			ChangeState(_leaveState);
		});
	}

	private void OnClickStageSelection() {
		AdsManager.ShowInterstitial(() => {
			onLeftCallback = () => {
				TransitionManager.LoadScene("StageSelection");
			};
			ChangeState(_leaveState);
		});
	}

	#endregion

	private void OnClickButton() {
		SoundManager.PlaySound(SoundID.ButtonClick);
	}

	private void OnDestroy() {
		_bottomTween.SafeKill();
		SoundManager.StopSound(SoundID.ReviveCountDown);
		KeyManager.RemoveListener(this);
	}

	public void OnUpdateKey() {
		if (KeyManager.BackPressed) {
			// During the countdown, Back acts as a countdown tap. On the lose screen it acts as
			// the stage selection button, but only once the panel is up and that button is usable
			// and visible.
			if (_currentState == _countDownState) {
				OnCountDownClick();
			}
			else if (_currentState == _loseState && _showedBottomUI) {
				if (!_btnStageSelection.interactable || !_btnStageSelection.gameObject.activeInHierarchy) {
					return;
				}
				OnClickStageSelection();
			}
		}
	}

	#region State

	#region Arrive State

	private void OnEnterArrive() {
		_animator.Play(HashDictionary.Arrive);
	}

	private void OnUpdateArrive() {
		// For example, with a 1s arrive clip the countdown begins after 1.5s.
		if (_stateTime > _arriveAnimLength + CountDownStateDelay) {
			ChangeState(_countDownState);
		}
	}

	private void OnExitArrive() {

	}

	#endregion

	#region Count Down State

	private void InitCountDown() {
		_txtCountDown.text = _timeTick.ToString();
		_countDownTextOriginalScale = _txtCountDown.transform.localScale;
	}

	private void OnEnterCountDown() {
		EnableReviveButtons(true);
		SoundManager.PlaySound(SoundID.ReviveCountDown, SoundType.Loop);
		_countDownTouchPanel.OnClick += OnCountDownClick;
		_doubleTapTime = 0f;
	}

	private void OnUpdateCountDown() {
		// While any popup is open, time stands still, including the double-tap window.
		if (PopupBehaviour.PopupCount > 0) {
			return;
		}
		_doubleTapTime -= Time.deltaTime;
		_timeCountDown -= Time.deltaTime;
		// The text changes whenever the time crosses a whole second: 9.98 floors to 9, which is
		// below 10, so 9 is shown with a 1.2x pulse that shrinks back over 0.5s. Clamping shows 0
		// when the time dips below zero, in the same frame that switches to lose.
		if (Mathf.Floor(_timeCountDown) < _timeTick) {
			_timeTick = (int)Mathf.Floor(_timeCountDown);
			_timeTick = Mathf.Clamp(_timeTick, 0, 10);
			_txtCountDown.text = _timeTick.ToString();
			_txtCountDown.transform.localScale = _countDownTextOriginalScale * 1.2f;
			_txtCountDown.transform.DOScale(_countDownTextOriginalScale, 0.5f);
		}
		if (_timeCountDown < 0f) {
			ChangeState(_loseState);
		}
	}

	private void OnExitCountDown() {
		_countDownTouchPanel.OnClick -= OnCountDownClick;
		SoundManager.StopSound(SoundID.ReviveCountDown);
	}

	/// <summary>
	/// A first tap drops the remainder to the whole second (7.6 becomes 7.0, so the next frame
	/// already shows 6) and opens the double-tap window. A second tap inside the window sets 0,
	/// which the next update takes below zero and into the lose state.
	/// </summary>
	private void OnCountDownClick() {
		if (_doubleTapTime > 0f) {
			_timeCountDown = 0f;
		}
		else {
			_timeCountDown = Mathf.Floor(_timeCountDown);
			_doubleTapTime = DoubleTapRate;
		}
	}

	#endregion

	private void InitState() {
		_arriveState = new BaseState(OnEnterArrive, OnUpdateArrive, OnExitArrive);
		_countDownState = new BaseState(OnEnterCountDown, OnUpdateCountDown, OnExitCountDown);
		_loseState = new BaseState(OnEnterLose, OnUpdateLose, OnExitLose);
		_leaveState = new BaseState(OnEnterLeave, OnUpdateLeave, OnExitLeave);
		_reviveState = new BaseState(OnEnterRevive, OnUpdateRevive, OnExitRevive);

		_currentState = _arriveState;
		_currentState.Enter();
	}

	private void UpdateState() {
		_stateTime += Time.deltaTime;
		_currentState.Update();
	}

	private void ChangeState(BaseState newState) {
		// The timer is reset before Exit and Enter, so the new state measures its time from the
		// switch.
		_stateTime = 0f;
		_currentState.Exit();
		_currentState = newState;
		newState.Enter();
	}

	#region Leave State

	private void OnEnterLeave() {
		_bottomCanvasGroup.interactable = false;
		// Plays the panel slide in reverse alongside the leave animation; the rewind hides the
		// panel.
		_bottomTween.PlayBackwards();
		_animator.Play(HashDictionary.Leave);
	}

	private void OnUpdateLeave() {
		// The object is deactivated right after the callback, which stops further updates, so the
		// callback runs once.
		if (_stateTime > _leaveAnimLength && onLeftCallback != null) {
			onLeftCallback();
			gameObject.SetActive(false);
		}
	}

	private void OnExitLeave() {
		
	}

	#endregion

	#region Lose State

	private void OnEnterLose() {
    SoundManager.PlaySound(SoundID.LoseGame);
		EnableReviveButtons(false);
		_animator.Play(HashDictionary.EndTime);
	}

	private void OnUpdateLose() {
		// The panel slides in once the end-time animation length has passed.
		if (!_showedBottomUI && _stateTime > _endTimeAnimLength) {
			_bottomTween.PlayForward();
			_showedBottomUI = true;
		}
	}

	private void OnExitLose() {
		
	}

	#endregion

	#region Revive State

	private void OnEnterRevive() {
		EnableReviveButtons(false);
		_animator.Play(HashDictionary.ComeBack);
		if (StageDataManager.GetCurrentCheckpoint() != null) {
			// Undoes the death counted in Awake and marks the checkpoint as purchased.
			StageDataManager.GetCurrentCheckpoint().Purchased = true;
			StageDataManager.GetCurrentCheckpoint().DieTime--;
			StageDataManager.SaveCheckpoint();
		}
	}

	private void OnUpdateRevive() {
		// After the come-back animation, MainGame is told of the revive and this screen is
		// destroyed. OnDestroy then stops the countdown loop sound and unregisters the key
		// listener.
		if (_stateTime > _comeBackAnimLength) {
			MainGame.Instance.OnRevive();
			Destroy(gameObject);
		}
	}

	private void OnExitRevive() {
		
	}

	#endregion

	#endregion

}
