using UnityEngine;

/// <summary>
/// The stage camera, on the main camera object. After OnStart it follows the player, keeping the
/// horizontal offset it had then (MainGame puts the player a third of the way across), and it
/// follows the player's height only while the player stands on ground, so a fall or death leaves
/// the view. The view never crosses DeadBoundLeft/DeadBoundRight while following. Following stops
/// while Paused or Locked, during a ManualMove, and in any frame in which something else moved the
/// camera (a tween). Shakes are offsets from ShakeManager added on top of that position.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraManager : SimpleSingleton<CameraManager>
{
    /// <summary>
    /// Fraction of the remaining distance closed per second (frame-rate independent enough at 60
    /// fps: 10 closes about a sixth of the gap each frame).
    /// </summary>
    private static readonly float FollowSpeedX = 10f;
    private static readonly float FollowSpeedY = 5f;

    /// <summary>
    /// A down shake points 75 degrees below the horizontal, leaning toward the given side.
    /// </summary>
    private static readonly float DownShakeAngle = 75f * Mathf.Deg2Rad;
    private static readonly float DefaultDownShakeLength = 0.2f;
    private static readonly float DefaultDownShakeSpeed = 7f;
    private static readonly float DefaultElasticShakeLength = 0.1f;
    private static readonly float DefaultElasticShakeSpeed = 5f;

    /// <summary>
    /// Bounds far enough away to mean "no wall"; Area uses the same value for an open right side.
    /// </summary>
    private static readonly float Unbounded = 1e6f;

    private Camera _camera;
    private Player _player;
    private bool _started;
    private bool _locked;
    private float _offsetX;
    private float _offsetY;

    /// <summary>
    /// Where the camera is without shake; _lastPosition is what this component last wrote, so a
    /// difference at LateUpdate means another script or tween moved the camera.
    /// </summary>
    private Vector3 _basePosition;
    private Vector3 _lastPosition;
    private Vector3 _shakeOffset;

    private bool _isManualMoving;
    private Vector3 _manualTarget;
    private float _manualSpeed;
    private Callback _manualCallback;

    private float _deadBoundLeft = -Unbounded;
    private float _deadBoundRight = Unbounded;

    public bool Paused { get; set; }

    public float DeadBoundLeft
    {
        get { return _deadBoundLeft; }
        set { _deadBoundLeft = value; }
    }

    public float DeadBoundRight
    {
        get { return _deadBoundRight; }
        set { _deadBoundRight = value; }
    }

    private static Camera MainCamera
    {
        get
        {
            var manager = SimpleSingleton<CameraManager>._instance;
            if (manager != null && manager._camera != null)
            {
                return manager._camera;
            }
            return Camera.main;
        }
    }

    public static float CameraLeft
    {
        get
        {
            var camera = MainCamera;
            return camera != null ? camera.GetLeft() : 0f;
        }
    }

    public static float CameraRight
    {
        get
        {
            var camera = MainCamera;
            return camera != null ? camera.GetRight() : 0f;
        }
    }

    public static float CameraTop
    {
        get
        {
            var camera = MainCamera;
            return camera != null ? camera.GetTop() : 0f;
        }
    }

    public static float CameraBottom
    {
        get
        {
            var camera = MainCamera;
            return camera != null ? camera.GetBottom() : 0f;
        }
    }

    /// <summary>
    /// True when the collider's box touches the camera view. Without a camera nothing is in view.
    /// </summary>
    public static bool IsInCamera(Collider2D collider)
    {
        var camera = MainCamera;
        if (camera == null)
        {
            return false;
        }
        float left, bottom, right, top;
        camera.GetAABB(out left, out bottom, out right, out top);
        return collider.IsOverlap(left, bottom, right, top);
    }

    /// <summary>
    /// The view is first shrunk by the paddings on each side, so the collider must reach that far
    /// inside to count.
    /// </summary>
    public static bool IsInCamera(Collider2D collider, float hPadding, float vPadding)
    {
        var camera = MainCamera;
        if (camera == null)
        {
            return false;
        }
        float left, bottom, right, top;
        camera.GetAABB(out left, out bottom, out right, out top);
        return collider.IsOverlap(left, bottom, right, top, hPadding, vPadding);
    }

    public static bool IsOutOfCamera(Collider2D collider)
    {
        return !IsInCamera(collider);
    }

    protected override void Awake()
    {
        base.Awake();
        _camera = GetComponent<Camera>();
        _basePosition = transform.position;
        _lastPosition = _basePosition;
    }

    /// <summary>
    /// Starts following MainGame's player from the camera's current position.
    /// </summary>
    public void OnStart()
    {
        _player = MainGame.MainPlayer;
        var position = transform.position;
        _basePosition = position - _shakeOffset;
        _lastPosition = position;
        if (_player != null)
        {
            var playerPosition = _player.transform.position;
            _offsetX = _basePosition.x - playerPosition.x;
            _offsetY = _basePosition.y - playerPosition.y;
        }
        _started = true;
    }

    public void Lock()
    {
        _locked = true;
    }

    public void UnLock()
    {
        _locked = false;
    }

    /// <summary>
    /// Moves the view at speed units per second to the point offset from the boss (from the
    /// current view when there is no boss), keeping the camera's depth, then calls onComplete.
    /// A speed of zero or less jumps there at once.
    /// </summary>
    public void ManualMove(Vector3 offset, float speed, Callback onComplete)
    {
        var origin = MainGame.Boss != null ? MainGame.Boss.transform.position : _basePosition;
        var target = origin + offset;
        target.z = _basePosition.z;

        _manualTarget = target;
        _manualSpeed = speed;
        _manualCallback = onComplete;
        _isManualMoving = true;
    }

    /// <summary>
    /// A random circular shake for gameplay hits. It is skipped while the camera is locked for a
    /// cinematic, which uses ManualShake instead.
    /// </summary>
    public void Shake(float radius, float speed, float duration)
    {
        if (_locked)
        {
            return;
        }
        ShakeManager.Shake(radius, speed, duration);
    }

    /// <summary>
    /// The same circular shake, played whatever state the camera is in.
    /// </summary>
    public void ManualShake(float radius, float speed, float duration)
    {
        ShakeManager.Shake(radius, speed, duration);
    }

    public void DownShake(HDirection direction)
    {
        DownShake(direction, DefaultDownShakeLength, DefaultDownShakeSpeed);
    }

    public void DownShake(HDirection direction, float length, float speed)
    {
        var dir = new Vector3(direction.Sign() * Mathf.Cos(DownShakeAngle), -Mathf.Sin(DownShakeAngle), 0f);
        ShakeManager.Shake(dir, length, speed);
    }

    public void ElasticShake(Vector3 direction)
    {
        ElasticShake(direction, DefaultElasticShakeLength, DefaultElasticShakeSpeed);
    }

    public void ElasticShake(Vector3 direction, float length, float speed)
    {
        ShakeManager.Shake(direction, length, speed);
    }

    private void LateUpdate()
    {
        var current = transform.position;
        var movedOutside = current != _lastPosition;
        if (movedOutside)
        {
            _basePosition = current - _shakeOffset;
        }

        if (_isManualMoving)
        {
            UpdateManualMove();
        }
        else if (!movedOutside && _started && !_locked && !Paused)
        {
            Follow();
        }

        UpdateShake();

        var position = _basePosition + _shakeOffset;
        transform.position = position;
        _lastPosition = position;
    }

    private void Follow()
    {
        if (_player == null)
        {
            return;
        }

        var deltaTime = Time.deltaTime;
        var playerPosition = _player.transform.position;

        var targetX = playerPosition.x + _offsetX;
        _basePosition.x = Mathf.Lerp(_basePosition.x, targetX, FollowSpeedX * deltaTime);

        if (_player.IsGround && !_player.Died)
        {
            var targetY = playerPosition.y + _offsetY;
            _basePosition.y = Mathf.Lerp(_basePosition.y, targetY, FollowSpeedY * deltaTime);
        }

        // The right wall is applied first, so when both walls are closer than the view is wide
        // the left one wins.
        var halfWidth = _camera.GetWidth() * 0.5f;
        if (_basePosition.x > _deadBoundRight - halfWidth)
        {
            _basePosition.x = _deadBoundRight - halfWidth;
        }
        if (_basePosition.x < _deadBoundLeft + halfWidth)
        {
            _basePosition.x = _deadBoundLeft + halfWidth;
        }
    }

    private void UpdateManualMove()
    {
        if (_manualSpeed > 0f)
        {
            _basePosition = Vector3.MoveTowards(_basePosition, _manualTarget, _manualSpeed * Time.deltaTime);
        }
        else
        {
            _basePosition = _manualTarget;
        }

        if (_basePosition == _manualTarget)
        {
            _basePosition = _manualTarget;
            _isManualMoving = false;
            // Cleared before the call, so the callback may start another manual move.
            var callback = _manualCallback;
            _manualCallback = null;
            callback.SafeInvoke();
        }
    }

    /// <summary>
    /// ShakeManager hands back movement since the last frame; the sum is kept as the offset and
    /// reset once every shaker has settled, so rounding never drifts the view.
    /// </summary>
    private void UpdateShake()
    {
        float deltaX = 0f;
        float deltaY = 0f;
        if (ShakeManager.Update(ref deltaX, ref deltaY))
        {
            _shakeOffset.x += deltaX;
            _shakeOffset.y += deltaY;
        }
        else if (ShakeManager.IsFinished())
        {
            _shakeOffset = Vector3.zero;
        }
    }
}
