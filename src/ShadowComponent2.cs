/*
 * Variant of the drop shadow that finds the target's collider itself, runs from LateUpdate and can
 * be given its ground through OnEnterBottom. While the ground collider is the target's parent
 * transform, the shadow follows it with no raycast. Otherwise the ground is cast for again every
 * 0.1 seconds, and the shadow is hidden when none is found. InitShadow casts and positions once,
 * so the shadow is placed before the first frame.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;

public class ShadowComponent2
{
	private static readonly float MaxHeight = 3.5f * Configs.TileHeight;
	private static readonly float MinAlpha = 0.1f;
	private static readonly float MaxAlpha = 1f;
	private static readonly float HideAlpha = 0f;

	private float _raycastRate = 0.1f;

	private Transform _targetTransform;
	private Transform _shadowTransform;
	private SpriteRenderer _spriteRenderer;
	private Collider2D _targetCollider;
	private Collider2D _groundCollider;
	private ICollisionListener _collisionListener;
	private float _raycastCD;

	private Vector2 _start;
	private Vector2 _end;

	public ShadowComponent2(Transform targetTransform, float shadowSize = 1)
	{
		_targetTransform = targetTransform;
		_targetCollider = targetTransform.GetComponent<Collider2D>();
		_spriteRenderer = SingletonScriptableObject<PrefabFactory>.Instance.ItemShadow.Create(targetTransform).GetComponent<SpriteRenderer>();
		_shadowTransform = _spriteRenderer.transform;
		_shadowTransform.SetScaleXY(shadowSize);
	}

	public void InitShadow()
	{
		RaycastGround();
		LateUpdate();
	}

	public void SetShow(bool show)
	{
		_spriteRenderer.gameObject.SetShow(show);
	}

	/// <summary>
	/// First positions the shadow on the known ground. Then, unless the target rides its parent, it
	/// casts again when the cooldown runs out and positions again. The shadow stays visible
	/// whenever a ground collider is set, whatever its height relative to the target.
	/// </summary>
	public void LateUpdate()
	{
		if (_groundCollider != null)
		{
			_shadowTransform.SetPositionXY(_targetTransform.position.x, _groundCollider.Top());
			_spriteRenderer.SetAlpha(Mathf.Lerp(MaxAlpha, MinAlpha, (_targetTransform.position.y - _groundCollider.Top()) / MaxHeight));
			if (_groundCollider.transform == _targetTransform.parent)
			{
				return;
			}
		}
		if (_raycastCD > 0)
		{
			_raycastCD -= Time.deltaTime;
		}
		else
		{
			_raycastCD = _raycastRate;
			RaycastGround();
		}

		if (_groundCollider == null)
		{
			_spriteRenderer.SetAlpha(HideAlpha);
			return;
		}
		_shadowTransform.SetPositionXY(_targetTransform.position.x, _groundCollider.Top());
		_spriteRenderer.SetAlpha(Mathf.Lerp(MaxAlpha, MinAlpha, (_targetTransform.position.y - _groundCollider.Top()) / MaxHeight));
	}

	private void RaycastGround()
	{
		_start.x = _targetTransform.position.x;
		// The line starts 0.01 below the collider bottom, outside the target's own collider, and
		// reaches MaxHeight down. Only the first platform among the hits in the shared Cache
		// buffer becomes ground.
		_start.y = _targetCollider.Bottom() - 0.01f;
		_end.x = _start.x;
		_end.y = _start.y - MaxHeight;

		var hits = Cache.RaycastHits;
		int hitCount = Physics2D.LinecastNonAlloc(_start, _end, hits);
		if (hitCount == 0)
		{
			_groundCollider = null;
			return;
		}
		for (int i = 0; i < hitCount; i++)
		{
			if (hits[i].collider.IsPlatform())
			{
				_groundCollider = hits[i].collider;
				return;
			}
		}
		_groundCollider = null;
	}

	/// <summary>
	/// Sets the ground straight from a collision callback, replacing the last cast result until the
	/// next cast.
	/// </summary>
	public void OnEnterBottom(Collider2D col)
	{
		_groundCollider = col;
	}
	public void OnExitBottom(Collider2D col)
	{
	}
}
