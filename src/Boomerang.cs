using DG.Tweening;
using UnityEngine;

/// <summary>
/// The gorilla's boomerang. Throw sends it BoomerangDistance forward over BoomerangDurationIn
/// (BoomerangEaseIn) and back to the throw point over BoomerangDurationOut (BoomerangEaseOut),
/// leaving ghosts behind; then it hides. OverallProgress runs from 0 at the throw to 1 on return.
/// Touching the player on the way hurts them toward the boomerang's heading.
/// </summary>
public class Boomerang : MonoBehaviour
{
    private GorillaConfig _config;
    private Entity _owner;
    private GhostingEffect _ghost;

    private Vector3 _startPosition;
    private float _outX;
    private HDirection _direction;
    private float _time;
    private bool _isFlying;
    private float _overallProgress;
    private Sequence _flight;

    public float OverallProgress
    {
        get { return _overallProgress; }
    }

    public void Init(GorillaConfig config, Entity owner, GhostingEffect ghost)
    {
        _config = config;
        _owner = owner;
        _ghost = ghost;
        Disappear();
    }

    public void Throw(Vector3 position, HDirection direction)
    {
        _startPosition = position;
        _direction = direction;
        _outX = position.x + direction.Sign() * _config.BoomerangDistance;
        _time = 0f;
        _overallProgress = 0f;
        _isFlying = true;

        transform.position = position;
        gameObject.SetActive(true);

        _flight.SafeKill();
        _flight = DOTween.Sequence();
        _flight.Append(transform.DOMoveX(_outX, _config.BoomerangDurationIn).SetEase(_config.BoomerangEaseIn));
        _flight.Append(transform.DOMoveX(position.x, _config.BoomerangDurationOut).SetEase(_config.BoomerangEaseOut));
        if (_ghost != null)
        {
            _ghost.Emitting = true;
        }
    }

    /// <summary>
    /// Stops the flight at once and hides the boomerang; progress goes back to 0.
    /// </summary>
    public void Disappear()
    {
        _isFlying = false;
        _overallProgress = 0f;
        _flight.SafeKill();
        _flight = null;
        if (_ghost != null)
        {
            _ghost.Emitting = false;
        }
        gameObject.SetActive(false);
    }

    private float TotalDuration
    {
        get { return _config.BoomerangDurationIn + _config.BoomerangDurationOut; }
    }

    private bool IsReturning
    {
        get { return _time >= _config.BoomerangDurationIn; }
    }

    private void Update()
    {
        if (!_isFlying)
        {
            return;
        }

        // The flight sequence moves the boomerang; the clock here only measures the progress.
        _time += Time.deltaTime;

        var total = TotalDuration;
        _overallProgress = total > 0f ? Mathf.Clamp01(_time / total) : 1f;

        if (_overallProgress >= 1f)
        {
            _isFlying = false;
            _flight.SafeKill();
            _flight = null;
            transform.SetPositionX(_startPosition.x);
            if (_ghost != null)
            {
                _ghost.Emitting = false;
            }
            gameObject.SetActive(false);
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (!_isFlying || !ColliderHelper.IsPlayer(col))
        {
            return;
        }

        var player = col.GetComponent<Player>();
        if (player == null)
        {
            return;
        }

        var heading = IsReturning ? _direction.Reverse() : _direction;
        player.OnDamaged(_owner, _config.RangedDamage, _config.RangedForce, _config.DownSlideDistance, heading);
    }
}
