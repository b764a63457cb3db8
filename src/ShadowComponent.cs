/*
 * Drop shadow for a moving object, kept as a plain class that its owner drives by calling Update
 * each frame. It casts a line straight down from just below the owner's collider and takes the
 * first platform collider hit as ground. The shadow sprite sits on that ground's top, under the
 * owner, and fades as the owner rises. Raycasts are throttled to one per 0.1 seconds, while
 * position and alpha are refreshed on every call; ForceUpdate does both at once.
 */
using UnityEngine;

public class ShadowComponent
{
	private static readonly float MaxHeight = 3.5f * Configs.TileHeight;
	private static readonly float MinAlpha = 0.1f;
	private static readonly float MaxAlpha = 1f;
	private static readonly float HideAlpha = 0f;

	private float _raycastRate = 0.1f;

	private Transform _targetTransform;
	private Transform _shadowTransform;
	private SpriteRenderer _spriteRenderer;
	private Collider2D _collider;
	private Collider2D _groundCollider;
	private float _raycastCD;

	private Vector2 _start;
	private Vector2 _end;

	public ShadowComponent(Collider2D collider, Transform transform, float shadowSize = 1)
	{
		_collider = collider;

		var targetTransform = transform;
		_spriteRenderer = SingletonScriptableObject<PrefabFactory>.Instance.ItemShadow.Create(targetTransform).GetComponent<SpriteRenderer>();
		_shadowTransform = _spriteRenderer.transform;

		_shadowTransform.SetScaleXY(shadowSize, shadowSize);

		_targetTransform = targetTransform;
	}

	public void Update()
	{
		if (_raycastCD > 0)
		{
			_raycastCD -= Time.deltaTime;
		}
		else
		{
			_raycastCD = _raycastRate;
			RaycastGround();
		}
		FixShadowPosition();
	}

	public void ForceUpdate()
	{
		RaycastGround();
		FixShadowPosition();
	}

	private void FixShadowPosition()
	{
		if (_groundCollider == null)
		{
			_spriteRenderer.SetAlpha(HideAlpha);
			return;
		}
		// Ground whose top is above the target counts as nothing below it, so the shadow is
		// hidden.
		if (_groundCollider.Top() > _targetTransform.position.y)
		{
			_spriteRenderer.SetAlpha(HideAlpha);
			return;
		}
		_shadowTransform.SetPositionXY(_targetTransform.position.x, _groundCollider.Top());
		// Alpha fades linearly from 1 on the ground to 0.1 at MaxHeight. Mathf.Lerp clamps the
		// ratio, so a target 1.75 tiles up gets 0.55, and any target past 3.5 tiles stays at 0.1.
		_spriteRenderer.SetAlpha(Mathf.Lerp(MaxAlpha, MinAlpha, (_targetTransform.position.y - _groundCollider.Top()) / MaxHeight));
	}

	private void RaycastGround()
	{
		_start.x = _targetTransform.position.x;
		_start.y = _collider.Bottom() - 0.01f;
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
}
