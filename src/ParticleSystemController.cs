/*
 * Drives a ParticleSystem by hand: Awake turns off automatic emission and reads the particle count
 * range from the first burst, and Emit moves the object and fires that many particles. Construct
 * sets the emitter's facing and an offset and can emit once right away, HEmit lays down a
 * horizontal trail of emits toward a target, and Destroy waits for any live particles to finish
 * before removing the object.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleSystemController : MonoBehaviour
{
    private static readonly Vector3 LeftRotation = Vector3.zero;
    /// <summary>
    /// Right-facing emitters turn the shape 180 degrees about X, which mirrors the emission
    /// direction of the zero rotation used for left.
    /// </summary>
    private static readonly Vector3 RightRotation = new Vector3(180f, 0f, 0f);

    private ParticleSystem _particleSystem;
    private int _minEmitCount;
    private int _maxEmitCount;
    private Vector3 _offset;

    /// <summary>
    /// Created lazily and shared by every instance, because the cleanup coroutine only ever waits
    /// the same half second.
    /// </summary>
    private static WaitForSeconds _waitForSeconds;

    private static WaitForSeconds WaitForSeconds
    {
        get
        {
            if (_waitForSeconds == null)
            {
                _waitForSeconds = new WaitForSeconds(0.5f);
            }

            return _waitForSeconds;
        }
    }

    private void Awake()
    {
        _particleSystem = GetComponent<ParticleSystem>();

        // Automatic emission is switched off, so particles appear only through Emit; the burst
        // settings are read here purely to decide how many particles to emit.
        var emission = _particleSystem.emission;
        emission.enabled = false;

        if (emission.burstCount > 0)
        {
            var countCurve = emission.GetBurst(0).count;

            // Only constant and two-constant burst counts are read. Any other curve mode leaves
            // both counts at 0, so Emit then emits nothing.
            switch (countCurve.mode)
            {
                case ParticleSystemCurveMode.Constant:
                    _minEmitCount = _maxEmitCount = Mathf.RoundToInt(countCurve.constant);
                    break;
                case ParticleSystemCurveMode.TwoConstants:
                    _minEmitCount = Mathf.RoundToInt(countCurve.constantMin);
                    _maxEmitCount = Mathf.RoundToInt(countCurve.constantMax);
                    break;
            }
        }
        else
        {
            _minEmitCount = _maxEmitCount = 1;
        }
    }

    /// <summary>
    /// Only the X and Y of the offset move the emit position, so Z stays as passed. The direction
    /// is set before the first Emit, so that first emission already uses the new rotation.
    /// </summary>
    public void Construct(Vector3 position, Vector3 offset, HDirection direction, bool emitAtAwake = true)
    {
        _offset = offset;

        position.x += offset.x;
        position.y += offset.y;

        SetDirection(direction);

        if (emitAtAwake)
        {
            Emit(position);
        }
    }

    private void SetDirection(HDirection direction)
    {
        var shape = _particleSystem.shape;
        shape.rotation = direction.IsLeft() ? LeftRotation : RightRotation;
    }

    public void Emit(Vector3 position)
    {
        transform.position = position;

        // Random.Range with ints excludes its upper bound, so the +1 makes the maximum reachable.
        // For example, a 2–4 burst emits 2, 3 or 4 particles.
        var particleCount = _minEmitCount == _maxEmitCount
            ? _minEmitCount
            : Random.Range(_minEmitCount, _maxEmitCount + 1);

        _particleSystem.Emit(particleCount);
    }

    /// <summary>
    /// Steps from the current position toward the target's X plus the offset, emitting once per
    /// step and stopping when less than one step remains. For example, from x = 0 toward 1.0 with
    /// step 0.3 it emits at 0.3, 0.6 and 0.9. The object is left at the last emit point, since Emit
    /// moves the transform, and Y is taken from the target plus the offset for every emit.
    /// </summary>
    public void HEmit(Transform target, float step)
    {
        var position = transform.position;
        position.y = target.position.y + _offset.y;

        var endX = target.position.x + _offset.x;
        var deltaX = endX - position.x;

        if (deltaX > 0f)
        {
            while (deltaX >= step)
            {
                position.x += step;
                Emit(position);

                deltaX -= step;
            }
        }
        else
        {
            while (-deltaX >= step)
            {
                position.x -= step;
                Emit(position);

                deltaX += step;
            }
        }
    }

    /// <summary>
    /// Keeps the object alive while any particle, including those of child systems, is still alive.
    /// Otherwise it is destroyed at once.
    /// </summary>
    public void Destroy()
    {
        if (_particleSystem.IsAlive(true))
        {
            StartCoroutine(CheckIfAlive());
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Polls every half second rather than every frame, so removal can lag up to 0.5 s behind the
    /// last particle dying.
    /// </summary>
    private IEnumerator CheckIfAlive()
    {
        while (true)
        {
            yield return WaitForSeconds;

            if (!_particleSystem.IsAlive(true))
            {
                Destroy(gameObject);
                break;
            }
        }
    }
}
