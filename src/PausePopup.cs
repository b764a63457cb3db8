/*
 * Pauses the game while the popup is open and lets the player resume or quit to stage selection.
 * Awake broadcasts the pause, fills in the stage label and stars, and wires the buttons. Close,
 * used by Resume and the back key, broadcasts the unpause once the transition is no longer
 * playing. The show transition slides the stage label down, fans the buttons out from the Resume
 * button and stretches the panel to its full height.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PausePopup : PopupBehaviour
{
    [SerializeField, Header("UI References")]
    private Text _txtStage;

    [SerializeField] private Button _btnResume;
    [SerializeField] private Button _btnSound;
    [SerializeField] private Button _btnMusic;
    [SerializeField] private Button _btnStageSelection;
    [SerializeField] private RectTransform _panelTransform;
    [SerializeField] private GameObject _star1, _star2, _star3;

    private readonly float TransitionDuration = 0.2f;

    protected override void Awake()
    {
        // The stage-selection button is hidden and the panel made 150 units shorter before
        // base.Awake, so InitTransitionTween reads the shortened height as its target.
        if (GamePrefs.UnlockShop <= 0)
        {
            this._btnStageSelection.gameObject.SetShow(false);

            this._panelTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, this._panelTransform.rect.height - 150f);
            
        }

        base.Awake();

        this.SetPaused(true);

        this._txtStage.text = string.Format("Stage {0}-{1}", GamePrefs.CurrentZone, GamePrefs.CurrentStage);

        // Close is overridden below, so Resume also sends the unpause.
        this._btnResume.onClick.AddListener(Close);
        this._btnStageSelection.onClick.AddListener(this.OnClickStageSelection);

        // Shows one star object per collected star flag, up to three.
        int stars = StarFlagHelper.Count(Star.CollectedStarFlag);
        if (stars >= 1) this._star1.SetShow(true);
        if (stars >= 2) this._star2.SetShow(true);
        if (stars >= 3) this._star3.SetShow(true);
    }

    protected override void InitTransitionTween()
    {
        Vector3 btnPos = this._btnResume.transform.localPosition;

        // The label's parent starts 700 units above its place and moves back down.
        this._transitionSequence.Join(this.GetButtonTween(this._txtStage.transform.parent, this._txtStage.transform.parent.localPosition + Vector3.up * 700f));
        // The sound, music and stage-selection buttons all start at the Resume button's position
        // and move out to their own.
        this._transitionSequence.Join(this.GetButtonTween(this._btnSound.transform, btnPos));
        this._transitionSequence.Join(this.GetButtonTween(this._btnMusic.transform, btnPos));
        this._transitionSequence.Join(this.GetButtonTween(this._btnStageSelection.transform, btnPos));

        
        float height = this._panelTransform.rect.height;
        float width = this._panelTransform.rect.width;

        // The panel starts with its height equal to its width, then grows back to the stored
        // height.
        this._panelTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, width);

        this._transitionSequence.Join(this._panelTransform.DOSizeDelta(new Vector2(width, height), TransitionDuration));
    }

    private Tween GetButtonTween(Transform target, Vector3 startPos)
    {
        // Moves the target to startPos now and returns a tween back to its old spot, so the
        // sequence plays from startPos.
        Vector3 origin = target.localPosition;
        target.localPosition = startPos;

        return target.DOLocalMove(origin, TransitionDuration);
    }

    /// <summary>
    /// Empty override, so clicking the background never closes the pause menu.
    /// </summary>
    protected override void OnClickPopupBackground()
    {

    }

    public override void Close()
    {
        // Checked here too, so the unpause below is skipped while a transition is still running.
        if (this._transitionSequence.IsPlaying())
            return;

        base.Close();
        this.SetPaused(false);
    }

    public override void OnUpdateKey()
    {
        base.OnUpdateKey();
    }

    private void OnClickStageSelection()
    {
        // The button is hidden when the shop is locked, and this keeps the handler from acting
        // then.
        if (!this._btnStageSelection.gameObject.activeInHierarchy)
            return;

        MessagePopup.CreateConfirm("Are you sure you want to quit?\n Current progress will be lost.", this.OnConfirmStageSelection);
    }

    private void OnConfirmStageSelection(bool isOK)
    {
        if (!isOK)
            return;

        MainGame.Instance.OnQuit();
        TransitionManager.LoadStageSelection();
    }

    private void SetPaused(bool paused)
    {
        Messenger.Broadcast(EventID.PauseGame, paused);
    }

    public static PausePopup Create(Transform parent)
    {
        PausePopup popup = PopupHelper.Open<PausePopup>(SingletonScriptableObject<PrefabFactory>.Instance.PausePopup, parent);
        return popup;
    }
}
