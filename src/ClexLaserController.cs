/*
 * Drives the Clex skill's laser sprite. It grows the beam, keeps it on a target transform, sweeps
 * the beam for enemies and fades it out, one phase at a time. The owning skill calls Construct
 * once, Play on each use, OnAppear when the beam fires, OnReverseAttack and OnFinishAttack from
 * animation events, and OnUpdate every frame. Each phase swaps _updateCallback and resets _time.
 * Hits are found by casting lines between the previous and current beam angle and passed to
 * ClexSkill.OnDamageEnemy; every enemy it accepts goes into _damagedEnemies so it is tested no
 * more in that pass. Timing uses unscaled delta time, so game slow-down does not stretch the beam.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClexLaserController : MonoBehaviour
{
    private enum LaserState
    {
        None,
        Appear,
        Attack,
        Disappear,
    }

    [SerializeField] SpriteRenderer _laserRenderer, _overlayRenderer;

    private Vector2 _laserSize, _overlaySize;
    /// <summary>
    /// _overlayDeltaLength is how much wider the overlay sprite is than the laser as authored, so
    /// the overlay keeps that margin at every length SetLength applies.
    /// </summary>
    private float _laserLength, _overlayDeltaLength;
    private float _overlayStartAlpha;

    private Cydavia.Entity.PC.ClexSkill _clexSkill;
    private Transform _targetTransform;
    private float _appearTime;
    private float _laserRotation;

    private float _time;
    private System.Action _updateCallback;

    /// <summary>
    /// Both fades are created in Construct and advanced by hand with unscaled time in UpdateAttack
    /// and UpdateDisappear.
    /// </summary>
    private BaseAction _overlayFadeAction, _laserFadeAction;

    private List<Enemy> _damagedEnemies = new List<Enemy>();

    /// <summary>
    /// Beam position and angle at the previous hit test; UpdateAttack sweeps from these toward the
    /// current values.
    /// </summary>
    private Vector3 _lastPosition;
    private float _lastAngle;

    private static readonly float OverlayMinAlpha = 0.1f;
    private static readonly float OverlayFadeDuration = 0.01f;
    private static readonly float LaserFadeDuration = 0.1f;
    private static readonly float AngleStep = 5;

    private void Awake()
    {
        // The full laser length is the laser renderer's width as loaded; SetLength later
        // overwrites the live sizes, so they are read here first.
        _laserSize = _laserRenderer.size;
        _overlaySize = _overlayRenderer.size;
        _laserLength = _laserSize.x;
        _overlayDeltaLength = _overlaySize.x - _laserLength;
        _overlayStartAlpha = _overlayRenderer.color.a;
    }

    public void Construct(Cydavia.Entity.PC.ClexSkill clexSkill, Transform targetTransform, float appearTime)
    {
        _clexSkill = clexSkill;
        _targetTransform = targetTransform;
        _appearTime = appearTime;
        // The overlay flickers between its alpha and 0.1 in a 0.01 s linear ping-pong loop, while
        // the laser fades once to 0 over 0.1 s.
        _overlayFadeAction = FadeAction.Create(OverlayMinAlpha, false, false, OverlayFadeDuration, Ease2.Linear, LerpDirection.PingPongLoop);
        _laserFadeAction = FadeAction.Create(0, false, true, LaserFadeDuration, null, LerpDirection.Forward);
    }

    public void Play(HDirection direction)
    {
        // Facing left makes UpdateLaser add a 180 degree turn around z to the target's rotation.
        _laserRotation = direction.IsLeft() ? 180 : 0;
        // Clearing here lets enemies hit by the previous use be hit again.
        _damagedEnemies.Clear();

        _time = 0;
        // Nothing is updated until OnAppear starts the grow phase.
        _updateCallback = UpdateNone;
    }

    /// <summary>
    /// With a laser width of 10 and an overlay width of 12 the margin is 2, so SetLength(5) gives
    /// the overlay 7; length 0 collapses the overlay to 0 instead of leaving the margin visible.
    /// </summary>
    private void SetLength(float length)
    {
        _laserSize.x = length;
        _laserRenderer.size = _laserSize;

        _overlaySize.x = length > 0
            ? length + _overlayDeltaLength
            : 0;
        _overlayRenderer.size = _overlaySize;
    }

    private float Angle { get { return transform.rotation.eulerAngles.z; } }

    /// <summary>
    /// Both alphas are restored because the fades of a previous use leave them changed.
    /// </summary>
    public void OnAppear()
    {
        SetLength(0);
        UpdateLaser();
        _laserRenderer.SetAlpha(1);
        _overlayRenderer.SetAlpha(_overlayStartAlpha);

        _time = 0;
        _updateCallback = UpdateAppear;
    }

    private void OnAttack()
    {
        _overlayFadeAction.Play(_overlayRenderer.gameObject);
        _lastPosition = transform.position;
        _lastAngle = Angle;

        // Start and end angle are equal, so only the single line at the current angle is tested
        // once the beam reaches full length.
        var enemies = GetEnemiesInScreen(_lastPosition, _lastAngle, _lastAngle);
        var numEnemies = enemies.Count;
        if (numEnemies > 0)
        {
            for (var i = 0; i < numEnemies; ++i)
            {
                var enemy = enemies[i];
                if (_clexSkill.OnDamageEnemy(enemy))
                    _damagedEnemies.Add(enemy);
            }
        }
        // The list came from the enemy cache and has to go back to it.
        Cache.ReturnEnemyList(enemies);

        _time = 0;
        _updateCallback = UpdateAttack;
    }

    public void OnReverseAttack()
    {
        _damagedEnemies.Clear();
    }

    public void OnFinishAttack()
    {
       OnDisappear();
    }

    private void OnDisappear()
    {
        _laserFadeAction.Play(_laserRenderer.gameObject);

        _time = 0;
        _updateCallback = UpdateDisappear;
    }

    public void OnUpdate()
    {
        _updateCallback();
    }

    private void UpdateNone()
    {
    }

    /// <summary>
    /// With _appearTime 0.1, after 0.05 s the ratio is 0.5 and the beam is half length; at ratio 1
    /// or more the length is set to full and the attack starts in the same frame.
    /// </summary>
    private void UpdateAppear()
    {
        _time += Helper.UnscaledDeltaTime;
        var ratio = _time / _appearTime;
        if (ratio < 1)
        {
            SetLength(_laserLength * ratio);
            UpdateLaser();
        }
        else
        {
            SetLength(_laserLength);
            UpdateLaser();
            OnAttack();
        }
    }

    private void UpdateAttack()
    {
        UpdateLaser();

        var endPos = transform.position;
        // The tested position is the midpoint of this frame's position and the last tested one,
        // and that midpoint becomes the new last position, so the hit line trails fast movement; z
        // comes from the current position.
        endPos.x = (endPos.x + _lastPosition.x) * 0.5f;
        endPos.y = (endPos.y + _lastPosition.y) * 0.5f;
        _lastPosition = endPos;
        var endAngle = Angle;
        // skipStart is set because the line at _lastAngle was already tested in the previous call.
        var enemies = GetEnemiesInScreen(endPos, _lastAngle, endAngle, true);
        _lastAngle = endAngle;
        var numEnemies = enemies.Count;
        if (numEnemies > 0)
        {
            for (var i = 0; i < numEnemies; ++i)
            {
                var enemy = enemies[i];
                if (_clexSkill.OnDamageEnemy(enemy))
                    _damagedEnemies.Add(enemy);
            }
        }
        Cache.ReturnEnemyList(enemies);

        var deltaTime = Helper.UnscaledDeltaTime;
        _overlayFadeAction.Update(deltaTime);
    }

    private void UpdateDisappear()
    {
        UpdateLaser();

        // The beam keeps tracking the target while it fades; once the fade reports true, OnUpdate
        // does nothing more.
        if (_laserFadeAction.Update(Helper.UnscaledDeltaTime))
            _updateCallback = UpdateNone;
    }

    private void UpdateLaser()
    {
        transform.position = _targetTransform.position;
        transform.rotation = _targetTransform.rotation;
        if (_laserRotation != 0)
            transform.Rotate(0, 0, _laserRotation);
    }

    /// <summary>
    /// Returns a cache list of on-screen enemies that are damageable, not yet in _damagedEnemies,
    /// and crossed by some tested line; the caller returns it to the cache. With no candidates, the
    /// empty candidate list itself is returned.
    /// </summary>
    private List<Enemy> GetEnemiesInScreen(Vector3 startPos, float startAngle, float endAngle, bool skipStart = false)
    {
        var screenEnemies = MainGame.GetEnemiesInScreen(enemy => { return enemy.Damageable && !_damagedEnemies.Contains(enemy); });
        if (screenEnemies.Count > 0)
        {
            var rangedEnemies = Cache.GetEnemyList();
            if (!skipStart)
                AddEnemiesIntersectLine(startPos, startAngle, screenEnemies, rangedEnemies);
            if (screenEnemies.Count > 0)
            {
                var totalAngle = endAngle - startAngle;
                if (totalAngle != 0)
                {
                    // Steps are at most 5 degrees: a 12 degree sweep gives (int)(12/5)+1 = 3 steps
                    // of 4 degrees, testing start+4, start+8 and start+12. The start angle is
                    // tested only when skipStart is false.
                    var numSteps = (int)((Mathf.Abs(totalAngle) - Mathf.Epsilon) / AngleStep) + 1;
                    var angleStep = totalAngle / numSteps;
                    var angle = startAngle;
                    for (var i = 0; i < numSteps; ++i)
                    {
                        angle += angleStep;
                        AddEnemiesIntersectLine(startPos, angle, screenEnemies, rangedEnemies);
                        // Stops early once every candidate has been moved to the result.
                        if (screenEnemies.Count == 0)
                            break;
                    }
                }
            }
            Cache.ReturnEnemyList(screenEnemies);
            return rangedEnemies;
        }
        return screenEnemies;
    }

    /// <summary>
    /// Tests a segment 20 units long from startPos at the given angle in degrees against each
    /// candidate's collider, and moves the enemies it crosses from screenEnemies to rangeEnemies.
    /// </summary>
    private void AddEnemiesIntersectLine(Vector3 startPos, float angle, List<Enemy> screenEnemies, List<Enemy> rangeEnemies)
    {
        var numEnemies = screenEnemies.Count;
        if (numEnemies > 0)
        {
            angle = angle * Mathf.Deg2Rad;
            var startIndex = rangeEnemies.Count;
            var endPos = startPos;
            endPos.x += Mathf.Cos(angle) * 20;
            endPos.y += Mathf.Sin(angle) * 20;
            // Walking backwards keeps RemoveAt from shifting unvisited items. Inserting each at
            // startIndex keeps the moved enemies in their original order, after any already added.
            for (var i = numEnemies - 1; i >= 0; --i)
            {
                var enemy = screenEnemies[i];
                if (enemy.Collider.IsIntersect(startPos, endPos))
                {
                    screenEnemies.RemoveAt(i);
                    rangeEnemies.Insert(startIndex, enemy);
                }
            }
        }
    }
}
