using UnityEngine;

/// <summary>
/// A loot bag that opens only for an ad. A player hit asks for a rewarded video when one is
/// loaded, otherwise for a rewarded interstitial when one is loaded or the player owns the
/// no-video option (which grants it without an ad); with neither, the hit just shakes the bag.
/// Only a rewarded result opens it and spreads its AdsItem; a refused or failed ad leaves it to be
/// hit again.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class AdsChest : ObjectBehaviour, IDamageable
{
    [SerializeField]
    private AdsItem _item = new AdsItem();

    [SerializeField]
    private GameObject _openEffect;

    [SerializeField]
    private float _destroyDelay = 0.5f;

    private Animator _animator;
    private bool _isWaitingAds;
    private bool _isOpened;

    protected override void Awake()
    {
        base.Awake();
        _animator = GetComponentInChildren<Animator>();
    }

    public bool CanDamagedBy(ObjectType type)
    {
        return type.IsPlayer();
    }

    public bool OnDamaged(DamageData3 data)
    {
        if (_isOpened || _isWaitingAds || !data.IsSenderPlayer())
        {
            return false;
        }

        if (_animator != null)
        {
            _animator.SetTrigger(TriggerHelper.BeHit);
        }

        var game = MainGame.Instance;
        if (AdsManager.IsVideoLoaded)
        {
            _isWaitingAds = true;
            Manager.LogEventGetAdsTV();
            game.ShowRewardedVideo(result =>
            {
                var rewarded = result == VideoAdsResult.Rewarded;
                Manager.LogEventGetVideoBag(rewarded);
                OnAdsFinished(rewarded);
            });
        }
        else if (GamePrefs.NoVideoAdsChest || AdsManager.IsInterstitialLoaded)
        {
            _isWaitingAds = true;
            Manager.LogEventGetAdsTV();
            game.ShowRewardedInterstitial(success =>
            {
                Manager.LogEventGetInterstitialBag(success);
                OnAdsFinished(success);
            });
        }
        return true;
    }

    private void OnAdsFinished(bool rewarded)
    {
        _isWaitingAds = false;
        // The bag may have been removed while the ad was up.
        if (this == null || !rewarded)
        {
            return;
        }
        Open();
    }

    private void Open()
    {
        _isOpened = true;
        _collider.enabled = false;
        if (_animator != null)
        {
            _animator.SetTrigger(TriggerHelper.Broken);
        }

        var position = new Vector3(ColliderHelper.Center(_collider), ColliderHelper.Top(_collider), transform.position.z);
        if (_openEffect != null)
        {
            EffectManager.PlayEffect2(_openEffect, position);
        }
        ItemSpread.SpreadItem(position, _item);

        Destroy(gameObject, _destroyDelay);
    }
}
