/*
 * Resource counter in which each add sets the real total at once but animates the displayed number
 * linearly toward it, usually alongside fragments flying to _addTarget. _resourceCount is the
 * target total and _virtualResourceCount is the number on screen. UpdateResourceCount links them
 * by starting a counter tween after a delay, and OnFinishPlus snaps the display to the total. The
 * most recent add sequence is kept in _sequence so ForceStopTweens, OnDestroy and application
 * pause can reach it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ResourceBar : MonoBehaviour {
    protected static readonly float AnimScaleRatio = 1.1f;
    protected static readonly float AnimDuration = 0.2f;
    
    private static readonly float SpreadDuration = 0.3f;
    private static readonly float SpreadDelay = .3f;
    
    private static readonly float AddDirectDuration = 0.15f;

    [SerializeField] protected Text _txtResource;
    [SerializeField] private Image _imgBarBG;
    [SerializeField] private GameObject _plusIcon;
    [SerializeField] private Transform _addTarget;

    protected Sequence _plusAnimSequence;

    private Tween _easeResourceTween;
    protected Sequence _sequence;

    /// <summary>
    /// Real total, updated as soon as an add is requested, so rapid adds accumulate before any
    /// animation finishes.
    /// </summary>
    protected int _resourceCount;
    /// <summary>
    /// Number currently displayed; it lags _resourceCount while the counter tween runs.
    /// </summary>
    private int _virtualResourceCount;

    protected float _spreadRadius = .8f;

    protected virtual GameObject _plusPrefab {
        get { return null; }
    }

    public Vector3 AddPos {
        get { return _addTarget.position; }
    }

    protected virtual int MaxFragment {
        get { return 30; }
    }
    
    protected virtual float AddDelay {
        get { return 0.7f; }
    }

    protected virtual float AddDuration {
        get { return 1f; }
    }

    protected virtual void Awake() {
        InitAnimSequence();
    }

    protected virtual void InitAnimSequence() {
        _imgBarBG.SetAlpha( 0 );

        // animation
        _plusAnimSequence = DOTween.Sequence();
        _plusAnimSequence.Join( transform
           .DOScale( transform.localScale.x * AnimScaleRatio, AnimDuration * .5f )
           .SetEase( Ease.OutQuart ).SetLoops( 2, LoopType.Yoyo ) );
        _plusAnimSequence.Join( _imgBarBG.DOFade( 1.8f, AnimDuration * .5f )
           .SetEase( Ease.OutQuart ).SetLoops( 2, LoopType.Yoyo ) );
        _plusAnimSequence.SetAutoKill( false );
        _plusAnimSequence.SetUpdate( true );
        _plusAnimSequence.Pause();
    }

    /// <summary>
    /// Shows the count at once; the button, plus icon and background image are active only when a
    /// click callback is given.
    /// </summary>
    public void Construct( int resourceCount, Callback onClick = null ) {
        _resourceCount = resourceCount;

        OnFinishPlus();

        if ( _plusIcon != null ) {
            _plusIcon.SetActive( onClick != null );
        }

        UnityEngine.UI.Button btn = GetComponent<Button>();
        btn.interactable = onClick != null;

        if ( GetComponent<UnityEngine.UI.Image>() != null ) {
            GetComponent<UnityEngine.UI.Image>().enabled = onClick != null;
        }
        
        if ( onClick != null ) {
            btn.onClick.AddListener( () => onClick.SafeInvoke() );
        }

    }

    private Sequence PlaySpread( Vector3 startPosition, int resourceCount ) {
        
        int numFragment = GetNumFragment( resourceCount );
        return AddResourceHelper.PlayPlusSpread( startPosition, AddPos, _plusPrefab, _spreadRadius, numFragment, SpreadDuration, SpreadDelay, AddDelay, AddDuration );
    }

    private Sequence PlayFollow( Transform followTarget, int resourceCount, float delay, float duration ) {
        int numFragment = GetNumFragment( resourceCount );
        return AddResourceHelper.PlayPlusFollow( followTarget, AddPos, _plusPrefab, numFragment, delay, duration );
    }

    protected virtual Tween PlayLinear( int resourceCount, Vector3 startPosition ) {
        int numFragment = GetNumFragment( resourceCount );
        return AddResourceHelper.PlayPlusLinear(startPosition, AddPos, _plusPrefab, numFragment, AddDelay, AddDuration, 1);
    }
    
    private Sequence PlayLinear2( int resourceCount, Vector3 startPos, float delay, float duration ) {
        int numFragment = GetNumFragment( resourceCount );
        return AddResourceHelper.PlayPlusLinear( startPos, _addTarget, _plusPrefab, numFragment, delay, duration );
    }

    /// <summary>
    /// Sets an absolute total; an equal value returns null without touching any tween.
    /// </summary>
    public Sequence SetDirect( int resource ) {
        if ( resource == _resourceCount ) {
            return null;
        }
        
        return _sequence = UpdateResourceCount( resource, 0, AddDirectDuration);
    }

    public Sequence AddDirect( int resource ) {
        if ( resource == 0 ) {
            return null;
        }

        return _sequence = UpdateResourceCount( _resourceCount + resource, 0, AddDirectDuration);
    }

    /// <summary>
    /// The fragment flight and the counter share one window: with duration 2 the wait is 0.7 and
    /// the play time 1.3, while with duration 0.5 the wait is capped at 0.5 and both then play
    /// instantly.
    /// </summary>
    public Sequence AddFollow( int resource, Transform followTarget, float duration ) {
        if ( resource == 0 ) {
            return null;
        }
        
        float delay = AddDelay;
        if (delay > duration) {
            delay = duration;
        }
        float playDuration = duration - delay;
        
        _sequence = DOTween.Sequence();
        _sequence.Join( PlayFollow( followTarget, resource, delay, playDuration ) );
        _sequence.Join( UpdateResourceCount( _resourceCount + resource, delay, playDuration) );
        _sequence.SetUpdate( true );

        return _sequence;
    }

    public Sequence AddSpread( int resource, Vector3 startPos ) {
        if ( resource == 0 ) {
            return null;
        }

        _sequence = DOTween.Sequence();
        _sequence.Join( PlaySpread( startPos, resource ) );
        // The counter waits for the spread (0.3 + 0.3) and AddDelay, which is 1.3 seconds by
        // default or 1.1 for BoosterBar.
        _sequence.Join( UpdateResourceCount( _resourceCount + resource, SpreadDuration + SpreadDelay + AddDelay, AddDuration ) );
        _sequence.SetUpdate( true );
        
        return _sequence;
    }
    
    public Sequence AddLinear( int resource, Vector3 startPos ) {
        if ( resource == 0 ) {
            return null;
        }
        
        _sequence = DOTween.Sequence();
        _sequence.Join( PlayLinear( resource, startPos ) );
        _sequence.Join( UpdateResourceCount( _resourceCount + resource, AddDelay, AddDuration ) );
        _sequence.SetUpdate( true );
        
        return _sequence;
    }

    /// <summary>
    /// A negative delay or duration selects the class defaults; this variant targets the _addTarget
    /// transform rather than its position.
    /// </summary>
    public Sequence AddLinear2( int resource, Vector3 startPos, float delay = -1f, float duration = -1f ) {
        if ( resource == 0 ) {
            return null;
        }

        delay = delay < 0f ? AddDelay : delay;
        duration = duration < 0f ? AddDuration : duration;
        
        _sequence = DOTween.Sequence();
        _sequence.Join( PlayLinear2( resource, startPos, delay, duration ) );
        _sequence.Join( UpdateResourceCount( _resourceCount + resource, delay, duration ) );
        _sequence.SetUpdate( true );
        
        return _sequence;
    }

    /// <summary>
    /// After the tweens are stopped, OnFinishPlus snaps the text to the real total.
    /// </summary>
    public void ForceStopTweens() {
        _sequence.SafeKill(false);
        _easeResourceTween.SafeKill(false);
        OnFinishPlus();
    }

    /// <summary>
    /// Sets the real total now and returns a sequence that, after the delay, starts a linear tween
    /// from the displayed count to whatever _resourceCount holds at that moment, so later adds are
    /// included.
    /// </summary>
    protected Sequence UpdateResourceCount( int resource, float delay, float duration ) {
        _resourceCount = resource;

        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval( delay );
        sequence.AppendCallback( () => {
            float targetDuration = duration;
            
            // If an earlier counter tween has more time left than the requested duration, the new
            // tween takes over that remaining time, e.g. 0.7 seconds left beats a 0.15-second
            // direct add, so the count never finishes sooner than it already would.
            if (_easeResourceTween != null && 
                _easeResourceTween.Duration() - _easeResourceTween.Elapsed() > duration) {
                targetDuration = _easeResourceTween.Duration() - _easeResourceTween.Elapsed();
            }
            _easeResourceTween.SafeKill(false);
            _easeResourceTween = DOTween.To( () => _virtualResourceCount, UpdateResourceUI,
                                             _resourceCount, targetDuration )
               .SetUpdate( true )
               .SetEase( Ease.Linear )
               .OnComplete( OnFinishPlus );
        } );
        sequence.SetUpdate( true );
        return sequence;
    }

    /// <summary>
    /// Called on every tween step; the pulse restarts only when idle, so fast counting does not
    /// retrigger it each frame.
    /// </summary>
    protected virtual void UpdateResourceUI( int resource ) {
        if ( _plusAnimSequence.IsPlaying() == false || _plusAnimSequence.IsComplete() ) {
            _plusAnimSequence.Restart();
            _plusAnimSequence.Play();
        }
        
        _virtualResourceCount = resource;
        _txtResource.text = resource.ToString();
    }

    /// <summary>
    /// Also runs when the counter tween completes, so the text always ends on the exact total.
    /// </summary>
    protected virtual void OnFinishPlus() {
        _virtualResourceCount = _resourceCount;
        _txtResource.text = _resourceCount.ToString();
    }

    /// <summary>
    /// The counter tween writes to _txtResource, so the tweens are stopped along with the object.
    /// </summary>
    protected virtual void OnDestroy() {
        _plusAnimSequence.SafeKill(false);
        _easeResourceTween.SafeKill(false);
        _sequence.SafeKill(false);
    }

    void OnApplicationPause( bool paused ) {
        if ( paused ) {
            _plusAnimSequence.SafePause();
            _sequence.SafePause();
            _easeResourceTween.SafePause();
        }
        else {
            _plusAnimSequence.SafePlay();
            _sequence.SafePlay();
            _easeResourceTween.SafePlay();
        }
    }

    /// <summary>
    /// Every add spawns between 1 and MaxFragment fragments: 3 gives 3, 50 gives 30, and zero or a
    /// negative amount still gives 1.
    /// </summary>
    protected virtual int GetNumFragment( int resource ) {
        return Mathf.Clamp( resource, 1, MaxFragment );
    }
}
