/*
 * Leaves a trail of fading sprite copies. Init builds a pool of disabled renderers sized from the
 * config. Each Update first ages and fades the live ghosts, then, while emitting, counts down
 * _emitTime and stamps the next pool slot with the target's pose, sprite and StartAlpha. An age of
 * -1 marks an idle slot, and emitting into a busy slot restarts it. Update does nothing until Init
 * has set the config.
 */
using UnityEngine;

/// <summary>
/// Leaves fading copies of a target's sprite behind it while Emitting: one every GhostRate
/// seconds, starting at StartAlpha and fading to nothing over GhostDuration. The copies come from a
/// fixed pool of NumGhostSprite renderers, reused oldest first.
/// </summary>
public class GhostingEffect : MonoBehaviour
{
    private GorillaConfig _config;
    private Transform _target;
    private SpriteRenderer _targetRenderer;

    private SpriteRenderer[] _ghosts = new SpriteRenderer[0];
    private float[] _ghostAges = new float[0];
    private int _nextGhost;
    private float _emitTime;

    /// <summary>
    /// Ghosts are left only while this is set and the target is active.
    /// </summary>
    public bool Emitting { get; set; }

    public void Init(GorillaConfig config, Transform target)
    {
        // Calling Init again destroys the previous pool first, so its ghost objects are not left
        // in the scene.
        DestroyGhosts();

        _config = config;
        _target = target;
        _targetRenderer = target != null ? target.GetComponentInChildren<SpriteRenderer>(true) : null;

        // Clamped so that a negative NumGhostSprite gives an empty pool instead of an array-size
        // exception; Emit then does nothing.
        var count = Mathf.Max(config.NumGhostSprite, 0);
        _ghosts = new SpriteRenderer[count];
        _ghostAges = new float[count];
        for (int i = 0; i < count; i++)
        {
            // Created without a parent, so each ghost stays where it was stamped while the target
            // moves on.
            var ghost = new GameObject(string.Format("Ghost {0}", i + 1));
            var ghostRenderer = ghost.AddComponent<SpriteRenderer>();
            ghostRenderer.enabled = false;
            _ghosts[i] = ghostRenderer;
            _ghostAges[i] = -1f;
        }
        _nextGhost = 0;
        _emitTime = 0f;
    }

    private void Update()
    {
        if (_config == null)
        {
            return;
        }

        var deltaTime = Time.deltaTime;
        // Aging runs before emitting, so a ghost stamped this frame keeps its full StartAlpha
        // until the next frame.
        UpdateGhosts(deltaTime);

        if (Emitting && _target != null && _target.gameObject.activeInHierarchy)
        {
            _emitTime -= deltaTime;
            if (_emitTime <= 0f)
            {
                Emit();
                // Reset rather than added to, so at most one ghost appears per frame: with
                // GhostRate 0.1, a 0.25 s frame emits once and drops the leftover time.
                _emitTime = _config.GhostRate;
            }
        }
        else
        {
            // The first ghost of the next emission appears at once.
            _emitTime = 0f;
        }
    }

    private void Emit()
    {
        if (_ghosts.Length == 0)
        {
            return;
        }

        var ghost = _ghosts[_nextGhost];
        _ghostAges[_nextGhost] = 0f;
        // Round-robin: with 3 slots the index goes 0, 1, 2, 0, overwriting the oldest stamp even
        // while it is still fading.
        _nextGhost = (_nextGhost + 1) % _ghosts.Length;

        var ghostTransform = ghost.transform;
        ghostTransform.position = _target.position;
        ghostTransform.rotation = _target.rotation;
        ghostTransform.localScale = _target.localScale;

        ghost.sprite = _config.GhostSprite != null ? _config.GhostSprite : (_targetRenderer != null ? _targetRenderer.sprite : null);
        if (_targetRenderer != null)
        {
            // Drawn just behind the target.
            ghost.sortingLayerID = _targetRenderer.sortingLayerID;
            ghost.sortingOrder = _targetRenderer.sortingOrder - 1;
        }
        SetAlpha(ghost, _config.StartAlpha);
        ghost.enabled = true;
    }

    private void UpdateGhosts(float deltaTime)
    {
        var duration = _config.GhostDuration;
        for (int i = 0; i < _ghosts.Length; i++)
        {
            if (_ghostAges[i] < 0f || _ghosts[i] == null)
            {
                continue;
            }

            _ghostAges[i] += deltaTime;
            if (_ghostAges[i] >= duration)
            {
                _ghostAges[i] = -1f;
                _ghosts[i].enabled = false;
            }
            else
            {
                // Linear fade: StartAlpha 0.6, GhostDuration 0.5 and age 0.25 give alpha 0.3. A
                // duration of 0 or less hides the ghost before this division is reached.
                SetAlpha(_ghosts[i], _config.StartAlpha * (1f - _ghostAges[i] / duration));
            }
        }
    }

    private static void SetAlpha(SpriteRenderer spriteRenderer, float alpha)
    {
        var color = spriteRenderer.color;
        color.a = alpha;
        spriteRenderer.color = color;
    }

    private void DestroyGhosts()
    {
        for (int i = 0; i < _ghosts.Length; i++)
        {
            if (_ghosts[i] != null)
            {
                Destroy(_ghosts[i].gameObject);
            }
        }
        // Empty arrays rather than null let the loops and Emit's Length check run without a null
        // test.
        _ghosts = new SpriteRenderer[0];
        _ghostAges = new float[0];
    }

    private void OnDestroy()
    {
        // The ghosts are root objects, so they would outlive this component unless destroyed here.
        DestroyGhosts();
    }
}
