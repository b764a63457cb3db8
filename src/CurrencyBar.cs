/*
 * Currency counter that pairs each counter update with a flying-fragment effect whose fragment
 * count and spread radius grow with the amount added. Subclasses supply the prefab and the
 * fragment ranges. Each add method passes the amount to AddResource with timing that matches its
 * animation, and most then start the matching AddResourceHelper effect. Every text refresh plays a
 * short scale-and-fade pulse unless one is already running.
 */
using DG.Tweening;
using UnityEngine;


public class CurrencyBar : ResourceBar2 {
    private static readonly float AnimScaleRatio = 1.1f;
    private static readonly float AnimDuration = 0.2f;
    
    private static readonly float SpreadDuration = 0.3f;
    private static readonly float SpreadDelay = .3f;
    private static readonly float AddDelay = 0.7f;
    private static readonly float AddDuration = 1f;

    private static readonly float AddDirectDuration = 0.15f;

    [SerializeField] private UnityEngine.UI.Image _imgBarBG;
    [SerializeField] private GameObject _plusIcon;

    private Sequence _animSequence;

    protected virtual int _minFragment {
        get { return 0; }
    }

    protected virtual int _maxFragment {
        get { return 0; }
    }
    
    protected virtual int _minFragmentRange {
        get { return 0; }
    }

    protected virtual int _maxFragmentRange {
        get { return 0; }
    }

    protected virtual float _minSpreadRadius {
        get { return 0.2f; }
    }
    
    protected virtual float _maxSpreadRadius {
        get { return 1.5f; }
    }
    
    void Awake() {
        InitAnimSequence();
    }
    
    /// <summary>
    /// The sequence is built once: auto-kill is off so it survives completion and can be restarted,
    /// it runs independent of time scale, and it is paused so nothing plays before the first text
    /// refresh. Each tween goes out and back in half of AnimDuration, so a whole pulse lasts 0.2
    /// seconds.
    /// </summary>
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
    
    public override void Construct( int resourceCount, Callback onClick = null ) {
        base.Construct( resourceCount, onClick );
        _plusIcon.SetActive( onClick != null );
    }
    
    /// <summary>
    /// Amounts below _minFragmentRange spawn one fragment each; above it the count is interpolated
    /// between _minFragment and _maxFragment, and InverseLerp clamps it at the top.
    /// </summary>
    private int GetNumFragment( int resourceCount ) {
        if ( resourceCount < _minFragmentRange )
            return resourceCount;
        
        float t = Mathf.InverseLerp( _minFragmentRange, _maxFragmentRange, resourceCount );
        return Mathf.RoundToInt( Mathf.Lerp( _minFragment, _maxFragment, t ) );
    }

    private float GetSpreadRadius( int resourceCount ) {
        float t = Mathf.InverseLerp( _minFragmentRange, _maxFragmentRange, resourceCount );
        return Mathf.Lerp( _minSpreadRadius, _maxSpreadRadius, t );
    }

    public Sequence AddSpread( int resourceCount, Vector3 startPosition ) {
        if ( resourceCount <= 0 ) return null;
        
        // The counter starts moving only after 0.7 + 0.3 + 0.3 = 1.3 seconds, once the fragments
        // have spread and begun travelling, and then runs for one second.
        AddResource( resourceCount, AddDelay + SpreadDelay + SpreadDuration, AddDuration );
        
        
        int numFragment = GetNumFragment( resourceCount );
        float spreadRadius = GetSpreadRadius( resourceCount );

        return AddResourceHelper.PlayPlusSpread( startPosition, AddResourcePos, _resourcePrefab, spreadRadius, numFragment, SpreadDuration, SpreadDelay, AddDelay, AddDuration );
    }

    public Sequence AddFollow(int resourceCount, Transform followTarget, float delay, float duration ) {
        if ( resourceCount <= 0 ) return null;

        AddResource( resourceCount, delay, duration);

        int numFragment = GetNumFragment( resourceCount );
        return AddResourceHelper.PlayPlusFollow( followTarget, AddResourcePos, _resourcePrefab, numFragment, delay, duration );
    }

    /// <summary>
    /// Only zero is rejected here, so a negative amount is passed on, whereas the other add methods
    /// return null for anything not positive.
    /// </summary>
    public void AddDirect( int resourceCount ) {
        if ( resourceCount == 0 ) return;
        AddResource( resourceCount, 0, AddDirectDuration );
    }

    public Tween AddSingleLinear(int resourceCount, Vector3 startPos, float delay) {
        if ( resourceCount <= 0 ) return null;
        
        // A zero duration makes the count change in one step once the delay has passed.
        AddResource( resourceCount, delay, 0 );
        return AddResourceHelper.PlayPlusSingleLinear( startPos, _addResourceTarget, _resourcePrefab, delay);
    }

    protected override void UpdateResourceText( int resource ) {
        base.UpdateResourceText( resource );

        if ( _animSequence.IsPlaying() == false || _animSequence.IsComplete() ) {
            _animSequence.Restart();
            _animSequence.Play();
        }
    }
}
