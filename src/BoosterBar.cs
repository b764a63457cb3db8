/*
 * Resource bar for a single booster type: it starts from the stored booster total, uses shorter
 * add timings and a scale-only pulse, and gives each flying plus fragment that booster's icon.
 */
using DG.Tweening;
using UnityEngine;

public class BoosterBar : ResourceBar {
    private Booster _type;

    protected override float AddDelay {
        get { return 0.5f; }
    }

    protected override float AddDuration {
        get { return 0.4f; }
    }
    
    protected override GameObject _plusPrefab {
        get { return PrefabFactory.Instance.BoosterPlusObj; }
    }
    
    public void Construct( Booster type ) {
        _type = type;
        base.Construct( GamePrefs.GetTotalBooster( type ) );
    }
    
    
    /// <summary>
    /// Unlike the base version, this pulse only scales the bar up by 5% and back, and no background
    /// fade is set up.
    /// </summary>
    protected override void InitAnimSequence() {
        _plusAnimSequence = DOTween.Sequence();
        _plusAnimSequence.Join( transform
           .DOScale( transform.localScale.x * 1.05f, AddDuration * .5f )
           .SetEase( Ease.OutQuart ).SetLoops( 2, LoopType.Yoyo ) );
        _plusAnimSequence.SetAutoKill( false );
        _plusAnimSequence.SetUpdate( true );
        _plusAnimSequence.Pause();
    }

    protected override Tween PlayLinear( int resourceCount, Vector3 startPosition ) {
        int numFragment = GetNumFragment( resourceCount );
        
        var tween = AddResourceHelper.PlayPlusLinear( startPosition, AddPos, _plusPrefab, numFragment, AddDelay, AddDuration, .5f, OnSpawnPlusObj );
 
        return tween;
    }

    /// <summary>
    /// Passed as the spawn callback in PlayLinear, so each fragment gets the icon for the type
    /// stored by Construct.
    /// </summary>
    private void OnSpawnPlusObj( Transform obj ) {
        obj.GetComponent<UnityEngine.UI.Image>().sprite =
            SpriteFactory.Instance.IconBooster( _type );
    }
}
