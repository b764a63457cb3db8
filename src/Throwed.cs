/// <summary>
/// Agent state for an owner that has been thrown. On entry it copies damage, force, direction and
/// effect prefabs from the owner's throw data, spawns a hit effect and hands the fall to a
/// FallDownHelper. While collision is on, each enemy the thrown body touches is damaged at most
/// once per throw. The first landing shakes the camera; when the fall completes, the owner either
/// dies and is destroyed after a delay, or stands up if the state is still active.
/// </summary>
public class Throwed : Agent {
    private int _bulletDamage;
    private int _bulletForce;
    private HDirection _direction;
    private UnityEngine.GameObject _damageEffectPrefab;
    private bool _isCollisionEnabled;
    private bool _isShaked;
    private FallDownHelper _fallDownHelper = new FallDownHelper();
    /// <summary>
    /// Enemies already hit during this throw; cleared in OnExit so the next throw can hit them
    /// again.
    /// </summary>
    private System.Collections.Generic.List<Enemy> _damagedEnemies = new System.Collections.Generic.List<Enemy>();
    public Throwed() {
    }
    public override bool Damageable {
        get {
            return false;
        }
    }
    public override bool CanBeGrabbed {
        get {
            return false;
        }
    }
    public override void OnStart() {
        _fallDownHelper.Owner = _owner;
    }
    public override void OnEnter() {
        base.OnEnter();
        Cydavia.Entity.PC.ThrowDataAdapter throwData = _owner.ThrowData;
        _bulletDamage = throwData.BulletDamage;
        _bulletForce = throwData.BulletForce;
        _direction = _owner.DamagedDirection;
        _damageEffectPrefab = throwData.BulletDamageEffectPrefab;
        _isCollisionEnabled = true;
        _isShaked = false;
        UnityEngine.GameObject damageEffect = throwData.DamageEffectPrefab;
        if (damageEffect != null) {
            ExtensionMethods.CreateWithLocalPosition(damageEffect, _owner.transform);
        }
        // The callback runs when the fall ends. Collision is switched off first so a settled body
        // stops hitting enemies; then the owner is either destroyed a second after the die trigger
        // or stood up.
        _fallDownHelper.Play(throwData.Parabola, throwData.Top, throwData.FallSlideDistance, _config.FallDownParabola, _config.FallDownSlideDistance, _config.FallDownSlideSpeed, true, new System.Action(() => {
            _isCollisionEnabled = false;
            if (_owner.Died) {
                AnimationTrigger = TriggerHelper.Die;
                UnityEngine.Object.Destroy(_owner.gameObject, 1f);
            } else if (!_isExited) {
                _owner.OnStandUp();
            }
        } ));
    }
    public override void OnExit() {
        base.OnExit();
        _damagedEnemies.Clear();
    }
    public override void OnLanding() {
        if (_fallDownHelper.IsFalling) {
            // While still falling after a landing, the owner is drawn just behind the player.
            _owner.SortingOrder = _player.SortingOrder - 1;
        }
        if (!_isShaked) {
            _isShaked = true;
            CameraManager.Instance.DownShake(_direction, 0.3f, 7f);
        }
        _fallDownHelper.OnLanding();
    }
    public override void OnOutOfPlatform() {
        _isCollisionEnabled = false;
        _fallDownHelper.OnOutOfPlatform();
    }
    public override void OnLostPlatform() {
        _fallDownHelper.OnLostPlatform();
    }
    public override void OnEnterEnemy(UnityEngine.Collider2D col) {
        if (!_isCollisionEnabled) {
            return;
        }
        Enemy enemy = col.GetComponent<Enemy>();
        if (!_damagedEnemies.Contains(enemy)) {
            _damagedEnemies.Add(enemy);
            enemy.OnDamaged(_owner, _bulletDamage, _bulletForce, _direction, _owner.Collider, _damageEffectPrefab);
        }
    }
}
