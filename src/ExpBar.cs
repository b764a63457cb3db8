/*
 * Experience bar showing the player's level and progress toward the next level, with a pulse on
 * every text refresh. Experience can arrive as a fragment flying along a random curve, be resynced
 * from PCInfo, or be drained to zero for a level-up, after which the bar hides itself and opens
 * the level-up popup.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ExpBar : ResourceBar2 {
    private static readonly string StrMaxLevel = "Max";
    
    private static readonly float AnimScaleRatio = 1.1f;
    private static readonly float AnimDuration = 0.2f;
    
    private static readonly float LevelUpDuration = 0.5f;
    private static readonly float AddDuration = 1f; // NOTE: 값을 감소시키지 말 것

    [SerializeField] private Text _txtLevel;
    [SerializeField] private Image _imgProgress;
    [SerializeField] private Image _imgBarBG;
    [SerializeField] private GameObject _plusIcon;

    private int _nextLevelExp;
    private int _level;
    
    private Sequence _animSequence;
    
    protected override GameObject _resourcePrefab {
        get { return PrefabFactory.Instance.ExpPlusObj; }
    }
    
    void Awake() {
        InitAnimSequence();
    }

    protected virtual void InitAnimSequence() {
        _imgBarBG.SetAlpha( 0 );

        // animation
        _animSequence = DOTween.Sequence();
        _animSequence.Join( transform
           .DOScale( transform.localScale.x * AnimScaleRatio, AnimDuration * .5f )
           .SetEase( Ease.OutQuart ).SetLoops( 2, LoopType.Yoyo ) );
        _animSequence.Join( _imgBarBG.DOFade( 1.8f, AnimDuration * .5f )
           .SetEase( Ease.OutQuart ).SetLoops( 2, LoopType.Yoyo ) );
        _animSequence.SetAutoKill( false );
        _animSequence.SetUpdate( true );
        _animSequence.Pause();
    }

    public override void Construct( int resourceCount, Callback onClick ) {
        base.Construct( resourceCount, onClick );
        _plusIcon.SetActive( onClick != null );
    }

    /// <summary>
    /// UpdateResourceText reads the level and the threshold, so both are stored before the base
    /// call.
    /// </summary>
    public void Construct( int level, int exp, Callback onClick = null ) {
        _nextLevelExp = PCInfo.ExpToNextLevel( level );
        _level = level;
        
        base.Construct( exp, onClick );
    }

    public void UpdateExpBar() {
        _nextLevelExp = PCInfo.ExpToNextLevel();
        _level = PCInfo.Level;
        _resourceCount = PCInfo.Exp;
        _virtualResourceCount = _resourceCount;
        // Both counts already hold the new exp, so this zero add with no delay and no duration
        // changes no value.
        AddResource( 0, 0, 0 );
    }

    protected override void UpdateResourceText( int resource ) {
        _animSequence.Restart();
        _animSequence.Play();
        
        _txtLevel.text = _level.ToString();
        if ( _level >= Configs.PlayerMaxLevel ) {
            _imgProgress.fillAmount = 1;
            _txtResource.text = StrMaxLevel;
            GetComponent<Button>().interactable = false;
            _plusIcon.SetShow( false );
        }
        else {
            // The cast avoids integer division: 30 of 120 exp gives a fill of 0.25.
            _imgProgress.fillAmount = ( float ) resource / _nextLevelExp;
            _txtResource.text = $"{resource}/{_nextLevelExp}";
        }



    }

    public Sequence AddBezier( int resource, Vector3 startPos, float delay ) {
        // The counter jumps (zero duration) only after the delay plus the one-second flight, so it
        // changes when the fragment arrives.
        AddResource( resource, delay + AddDuration, 0 );
        // Matching z to the target keeps the whole flight in the bar's plane.
        startPos.Set(startPos.x, startPos.y, AddResourcePos.z);
        // The control point sits halfway along the path, shifted at random from 4 units down to 2
        // up, so successive fragments bend differently.
        Vector3 centerPoint =
            Vector3.Lerp( startPos, AddResourcePos, .5f )
          + Vector3.up * Random.Range( -4f, 2f );
        return AddResourceHelper.PlayPlusBezier( startPos, AddResourcePos, centerPoint,
            PrefabFactory.Instance.ExpPlusObj, delay, AddDuration )
           .OnComplete(()=> {SoundManager.PlaySound(SoundID.PlusStar);});
    }

    public void PlayLevelUp( Callback onComplete ) {
        // Adding the negative current exp drains the bar to zero over LevelUpDuration; the delayed
        // call waits the same time before hiding the bar and opening the popup.
        AddResource( -_resourceCount, 0, LevelUpDuration );
        DOVirtual.DelayedCall( LevelUpDuration, () => {
            gameObject.SetActive( false );
            LevelUpPopup.Create( onComplete, GamePrefs.PlayerLevel );
        } );
    }
}
