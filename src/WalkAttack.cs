/// <summary>
/// Agent state that picks one approach to the player on entry, in priority order: attack at once if
/// the player is within reach, else a random jump, else a random dash, else walk toward the player
/// and attack on arrival. The melee itself is delegated to a separate normal-attack agent, whose
/// callbacks are forwarded while _isAttacking is set. Jump and dash cooldowns start when those
/// moves begin and are counted down in OnOwnerUpdate. During a jump, a hitbox taken from the jump
/// bullet's bounds damages the player at most once.
/// </summary>
public class WalkAttack : Agent {
    private UnityEngine.Collider2D _collider;
    private WalkAttackData _data;
    private Agent _attack;
    private float _distance;
    private bool _isLeft;
    private bool _isAttacking;
    private float _y1;
    private float _y2;
    private float _dashRate;
    private bool _isDashing;
    private float _jumpBulletLeft;
    private float _jumpBulletTop;
    private float _jumpBulletRight;
    private float _jumpBulletBottom;
    private float _jumpRate;
    private float _jumpPrepareTime;
    private bool _isJumping;
    private bool _isJumpAttacked;
    public WalkAttack() {
    }
    /// <summary>
    /// The owner cannot be damaged mid-dash. It can be overlapped during a dash or jump, and
    /// grabbed only on the ground with neither under way.
    /// </summary>
    public override bool Damageable {
        get {
            return !_isDashing;
        }
    }
    public override bool CanBeOverlaped {
        get {
            return _isDashing || _isJumping;
        }
    }
    public override bool CanBeGrabbed {
        get {
            return _owner.IsGround && !(_isDashing || _isJumping);
        }
    }
    /// <summary>
    /// Readiness follows the delegated normal attack, not the jump or dash cooldowns.
    /// </summary>
    public override bool IsReady {
        get {
            return _attack.IsReady;
        }
    }
    private bool IsDashReady {
        get {
            return _dashRate <= 0f;
        }
    }
    private bool IsJumpReady {
        get {
            return _jumpRate <= 0f;
        }
    }
    public override void OnStart() {
        _collider = _owner.Collider;
        _data = _config.WalkAttackData;
        // The jump bullet's local bounds are cached once here and mapped to world space each frame
        // while jumping.
        _attack = _config.CreateNormalAttack(_owner);
        UnityEngine.GameObject jumpBullet = _data.JumpBullet;
        if (jumpBullet != null) {
            ExtensionMethods.GetLocalAABB(jumpBullet, out _jumpBulletLeft, out _jumpBulletTop, out _jumpBulletRight, out _jumpBulletBottom);
        }
    }
    public override void OnEnter() {
        base.OnEnter();
        _distance = _data.Distance;
        _owner.StopMove();
        _owner.SetDirectionToPlayer();
        _isLeft = ExtensionMethods.IsLeft(_owner.Direction);
        // The vertical band for the reach check is captured once on entry, so it does not follow
        // the owner if it later moves up or down.
        _y1 = ColliderHelper.Bottom(_collider);
        _y2 = ColliderHelper.Top(_collider);
        _isAttacking = false;
        _isDashing = false;
        _isJumping = false;
        // A negative value means no jump is pending; OnUpdate counts down only when it is above
        // zero.
        _jumpPrepareTime = -1f;
        if (IsCollidePlayer()) {
            OnAttack();
        } else if (_data.RandomJump && CanJump()) {
            float prepareTime = _data.JumpPrepareTime;
            if (prepareTime > 0f) {
                OnPrepareJump(prepareTime);
            } else {
                OnJump();
            }
        } else if (_data.RandomDash && CanDash()) {
            OnDash();
        } else {
            OnWalkAttack();
        }
    }
    public override void OnExit() {
        base.OnExit();
        if (_isAttacking) {
            _attack.OnExit();
        }
    }
    public override void OnUpdate() {
        if (_isAttacking) {
            _attack.OnUpdate();
        } else if (_isJumping) {
            if (!_isJumpAttacked && _data.JumpBullet != null) {
                float left, top, right, bottom;
                // Checked each frame of the jump until the first hit, so one jump damages the
                // player at most once.
                ExtensionMethods.GetAABB(_owner.transform, _jumpBulletLeft, _jumpBulletTop, _jumpBulletRight, _jumpBulletBottom, out left, out top, out right, out bottom);
                if (_player.IsOverlap(left, bottom, right, top)) {
                    _isJumpAttacked = true;
                    EnemyBullet bullet = _data.JumpBullet.GetComponent<EnemyBullet>();
                    _player.OnDamaged(_owner, bullet.Damage, bullet.Force, _owner.Direction);
                    UnityEngine.Vector3 hitPoint = ExtensionMethods.GetIntersectionCenter(_player.Collider, left, top, right, bottom);
                    EffectManager.PlayEffect(SingletonScriptableObject<EffectFactory>.Instance.DamagedEffect, hitPoint, false);
                }
            }
        } else if (!_isDashing) {
            if (IsCollidePlayer()) {
                OnAttack();
            } else if (_jumpPrepareTime > 0f) {
                _jumpPrepareTime -= UnityEngine.Time.deltaTime;
                if (_jumpPrepareTime <= 0f) {
                    OnJump();
                }
            }
        }
    }
    public override void OnOwnerUpdate() {
        _attack.OnOwnerUpdate();
        if (_dashRate > 0f) {
            _dashRate -= UnityEngine.Time.deltaTime;
        }
        if (_jumpRate > 0f) {
            _jumpRate -= UnityEngine.Time.deltaTime;
        }
    }
    /// <summary>
    /// The reach box runs from the owner's back edge to the point GetLeft or GetRight gives for
    /// _distance on the facing side, between the heights captured in OnEnter.
    /// </summary>
    private bool IsCollidePlayer() {
        float left, right;
        if (_isLeft) {
            left = ExtensionMethods.GetLeft(_collider, _distance);
            right = ColliderHelper.Right(_collider);
        } else {
            left = ColliderHelper.Left(_collider);
            right = ExtensionMethods.GetRight(_collider, _distance);
        }
        return _player.IsOverlap(left, _y1, right, _y2);
    }
    private bool CanDash() {
        if (!IsDashReady) {
            return false;
        }
        float borderDistance = _owner.DistanceToPlatformBorder;
        float dashDistance = _data.DashDistance;
        // A dash longer than the distance to the platform border is refused, and the landing point
        // must also be reachable.
        if (dashDistance > borderDistance) {
            return false;
        }
        return _owner.CanRunToPosition(_owner.transform.position.x + ExtensionMethods.Sign(_owner.Direction) * dashDistance);
    }
    private bool CanJump() {
        if (!IsJumpReady) {
            return false;
        }
        UnityEngine.Collider2D platform = _owner.Platform;
        Parabola2 parabola = _data.JumpParabola;
        HDirection direction = _owner.Direction;
        // The jump is allowed only if the landing x, one parabola distance ahead in the facing
        // direction, lies within the current platform; for example, x 4 facing left with distance
        // 3 gives target 1.
        float targetX = _owner.transform.position.x + ExtensionMethods.Sign(direction) * parabola.Distance;
        if (!ExtensionMethods.IsHInside(targetX, platform)) {
            return false;
        }
        return true;
    }
    private void OnAttack() {
        _isAttacking = true;
        _attack.OnEnter();
    }
    private void OnWalkAttack() {
        AnimationTrigger = TriggerHelper.WalkAttack;
        SoundManager.PlaySound(_data.SoundID);
        // Moves just far enough for the reach edge to meet the player's near edge: facing left
        // with the reach edge at 10 and the player's right edge at 6, it moves 4, and OnAttack
        // runs on arrival.
        float moveDistance = _isLeft ? ExtensionMethods.GetLeft(_collider, _distance) - _player.ColliderRight : _player.ColliderLeft - ExtensionMethods.GetRight(_collider, _distance);
        HMoveBy(moveDistance, _data.Speed, new System.Action(OnAttack));
    }
    private void OnDash() {
        _dashRate = _data.DashRate;
        _isDashing = true;
        AnimationTrigger = TriggerHelper.DashAttack;
        HMoveBy(_data.DashDistance, _data.DashSpeed, new System.Action(OnDashFinished));
    }
    /// <summary>
    /// After a dash the owner turns back toward the player and resets instead of attacking.
    /// </summary>
    private void OnDashFinished() {
        _isDashing = false;
        _owner.SetDirectionToPlayer();
        _owner.OnReset();
    }
    private void OnPrepareJump(float prepareTime) {
        AnimationTrigger = TriggerHelper.PrepareJump;
        _jumpPrepareTime = prepareTime;
    }
    private void OnJump() {
        _jumpRate = _data.JumpRate;
        _isJumping = true;
        _isJumpAttacked = false;
        AnimationTrigger = TriggerHelper.JumpAttack;
        UnityEngine.GameObject jumpEffect = _data.JumpBulletEffect;
        if (jumpEffect != null) {
            EffectManager.PlayEffect(jumpEffect, _owner.transform);
        }
        _owner.JumpUp(_data.JumpParabola);
    }
    private void OnJumpFinished() {
        _isJumping = false;
        _owner.OnReset();
    }
    /// <summary>
    /// Only a landing during a jump has an effect; OnJumpFinished then resets the owner.
    /// </summary>
    public override void OnLanding() {
        if (_isJumping) {
            OnJumpFinished();
        }
    }
}
