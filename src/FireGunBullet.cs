/*
 * Gun bullet moved by a DOTween move rather than by the base class's per-step movement, which is
 * switched off here by the empty FixedUpdate. It finishes once the move is done and its particles
 * have died.
 */
using DG.Tweening;
using UnityEngine;

public class FireGunBullet : BaseGunBullet
{
    [SerializeField]
    private AnimationCurve _speedOverTime;

    private BoxCollider2D _boxCollder2D;
    private ParticleSystem _particle;

    private Tween _moveTween;
    private Tween _turnOffColliderTween;

    private HDirection _currentDirection;

    private void Awake()
    {
        _boxCollder2D = GetComponent<BoxCollider2D>();
        _particle = GetComponentInChildren<ParticleSystem>();
    }

    public override void Init(Vector3 spawnPosition, HDirection direction, GunBulletData gunBulletData, Entity owner, float hideDistance = 0)
    {
        base.Init(spawnPosition, direction, gunBulletData, owner, hideDistance);

        // Travel time is Range divided by bullet speed, but the distance adds the player's move
        // speed when the player is moving. For example, Range 10, Speed 15 and player speed 5 give
        // about 0.67 s and about 13.3 units.
        float playerSpeed = _bulletData.Speed + (MainGame.MainPlayer.IsMoved ? MainGame.MainPlayer.MoveSpeed : 0f);

        float distance = _bulletData.Range;

        _boxCollder2D.enabled = true;

        _currentDirection = direction;

        float time = distance / _bulletData.Speed;

        float offset = playerSpeed * time;

        var endPos = spawnPosition + new Vector3(offset * direction.Sign(), 0);

        // Kills any earlier tween, so a reused bullet does not run two moves at once.
        _moveTween.SafeKill();

        _moveTween = transform.DOMove(endPos, time).SetEase(_speedOverTime).OnComplete(()=> 
        {
            // A disabled collider marks the move as done; Update finishes the bullet once the
            // particles have also died.
            _boxCollder2D.enabled = false;
        });
    }

    protected override void FixedUpdate()
    {
    }

    private void Update()
    {
        if(!_boxCollder2D.enabled && !_particle.IsAlive())
        {
            FinishBullet();
        }

        // Tracks changes in the owner's facing and calls the direction hook before storing the new
        // facing.
        if (_owner.Direction != _currentDirection)
        {
            OnDirectionChanged();
            _currentDirection = _owner.Direction;
        }
    }

    private void OnDirectionChanged()
    {
    }
}
