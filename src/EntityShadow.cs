/*
 * Places a shadow sprite under its entity each frame after movement. A grounded entity gets the
 * shadow at its own position at full opacity. For an airborne entity, a line is cast MaxHeight
 * down from just under its collider, platforms marked OverCharacter are skipped, and the shadow
 * goes on the first other platform top, fading with height. With no platform in range, the shadow
 * is hidden. Construct must run before LateUpdate can follow the entity.
 */
using UnityEngine;

public class EntityShadow : MonoBehaviour
{
    private Entity _entity;
    private Transform _entityTransform;
    private Collider2D _entityCollider;
    private SpriteRenderer _spriteRenderer;
    private Collider2D _platform;

    private Vector2 _start;
    private Vector2 _end;

    /// <summary>
    /// Reach of the downward search: three and a half tiles.
    /// </summary>
    private static readonly float MaxHeight = 3.5f * Configs.TileHeight;
    private static readonly Color MinColor = new Color(1, 1, 1, 0.1f);
    private static readonly Color MaxColor = new Color(1, 1, 1, 1f);
    private static readonly Color HideColor = new Color(1, 1, 1, 0f);

    /// <summary>
    /// Tracked so the setter only writes the renderer color when the value changes; Awake seeds it
    /// from the sprite's current alpha.
    /// </summary>
    private float _opacity = 1;

    /// <summary>
    /// Values at or below 0 hide the sprite, values at or above 1 show it fully, and anything
    /// between sets only the alpha.
    /// </summary>
    private float Opacity
    {
        set
        {
            if (_opacity != value)
            {
                _opacity = value;
                if (_opacity <= 0)
                {
                    _spriteRenderer.color = HideColor;
                }
                else if (_opacity >= 1)
                {
                    _spriteRenderer.color = MaxColor;
                }
                else
                {
                    Color color = MaxColor;
                    color.a = _opacity;
                    _spriteRenderer.color = color;
                }
            }
        }
    }

    void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _opacity = _spriteRenderer.color.a;
    }

    public void Construct(Entity entity)
    {
        _entity = entity;
        _entityTransform = entity.transform;
        _entityCollider = entity.Collider;
    }

    void LateUpdate()
    {
        // Without Construct there is nothing to follow, so the object's name is logged and the
        // frame is skipped.
        if (_entityTransform == null)
        {
            Debug.Log(gameObject.name);
			return;
		}

        Vector3 position = _entityTransform.position;

        // has platform
        Collider2D entityPlatform = _entity.Platform;
        if (entityPlatform != null)
        {
            Opacity = 1;
            transform.position = position;
        }
        else
        {
            // find platform
            _start.x = position.x;
            // The cast starts just under the entity's own collider.
            _start.y = ColliderHelper.Bottom(_entityCollider) - 0.01f;

            _end.x = _start.x;
            _end.y = _start.y - MaxHeight;

            RaycastHit2D[] hits = Cache.RaycastHits;
            int count = Physics2D.LinecastNonAlloc(_start, _end, hits);
            for (int i = 0; i < count; ++i)
            {
                Collider2D platform = hits[i].collider;
                if (ColliderHelper.IsPlatform(platform))
                {
                    Platform plat = platform.GetComponent<Platform>();
                    if (plat != null && plat.OverCharacter)
                        continue;

                    entityPlatform = platform;

                    float platformTop = ColliderHelper.Top(entityPlatform);
                    // Alpha falls linearly from 1 at the platform top to 0.1 at MaxHeight above
                    // it; an entity half of MaxHeight up gets 1 - 0.9 * 0.5 = 0.55.
                    Opacity = MaxColor.a - (MaxColor.a - MinColor.a) * ((position.y - platformTop) / MaxHeight);

                    Vector3 myPos = transform.position;
                    myPos.x = position.x;
                    myPos.y = platformTop;
                    transform.position = myPos;
                    break;
                }
            }

            if (entityPlatform == null)
            {
                Opacity = 0;
            }
        }
    }
}
