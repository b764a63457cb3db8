/*
 * Geometry and query helpers for hit detection. The GetAABB overloads turn a bullet's transform
 * and BoxCollider2D offsets into world-space box corners, mirroring the horizontal offset for
 * left-facing shots. The query methods then overlap that box against physics colliders through the
 * shared Cache.Colliders buffer, and SplashDamage applies damage to the collected enemies.
 */
using System;
using UnityEngine;

public static class BulletHelper
{
	/// <summary>
	/// Uses the prefab's local position and collider offset without any scale. Example: position x
	/// 5, offsets 0.5 and 0.25, width 2: facing right gives cX = 5.75, so x1 = 4.75 and x2 = 6.75;
	/// facing left gives cX = 4.25. The vertical offset is never mirrored.
	/// </summary>
	public static void GetAABB(GameObject bulletPrefab, Vector3 position, HDirection direction, out float x1, out float y1, out float x2, out float y2)
	{
		var offsetTransform = bulletPrefab.transform.localPosition;
		var boxCollider = bulletPrefab.GetComponent<BoxCollider2D>();

		var offsetCollider = boxCollider.offset;
		var size = boxCollider.size;

		float cX = 0;
		switch (direction)
		{
			case HDirection.Left:
				cX = position.x - (offsetTransform.x + offsetCollider.x);
				break;
			case HDirection.Right:
				cX = position.x + (offsetTransform.x + offsetCollider.x);
				break;
			default:
				cX = position.x;
				break;
		}
		var cY = position.y + (offsetTransform.y + offsetCollider.y);

		x1 = cX - size.x * 0.5f;
		x2 = x1 + size.x;

		y1 = cY - size.y * 0.5f;
		y2 = y1 + size.y;
	}

	public static void GetAABB(Transform transform, Vector3 localPosition, BoxCollider2D boxCollider, out float x1, out float y1, out float x2, out float y2)
	{
		var position = transform.position;
		// Facing comes from the sign of localScale.x: negative means left, and zero or positive
		// means right.
		var direction = transform.localScale.x < 0 ? HDirection.Left : HDirection.Right;

		var offsetCollider = boxCollider.offset;
		var size = boxCollider.size;

		float cX = 0;
		switch (direction)
		{
			case HDirection.Left:
				cX = position.x - (localPosition.x + offsetCollider.x);
				break;
			case HDirection.Right:
				cX = position.x + (localPosition.x + offsetCollider.x);
				break;
			default:
				cX = position.x;
				break;
		}
		var cY = position.y + (localPosition.y + offsetCollider.y);

		x1 = cX - size.x * 0.5f;
		x2 = x1 + size.x;

		y1 = cY - size.y * 0.5f;
		y2 = y1 + size.y;
	}

	/// <summary>
	/// Adds the offsets without mirroring, as if facing right.
	/// </summary>
	public static void GetAABB(GameObject bulletPrefab, Vector3 position, out float x1, out float y1, out float x2, out float y2)
	{
		var offsetTransform = bulletPrefab.transform.localPosition;
		var boxCollider = bulletPrefab.GetComponent<BoxCollider2D>();

		var offsetCollider = boxCollider.offset;
		var size = boxCollider.size;

		float cX = position.x + offsetTransform.x + offsetCollider.x;
		float cY = position.y + offsetTransform.y + offsetCollider.y;

		x1 = cX - size.x * 0.5f;
		x2 = x1 + size.x;

		y1 = cY - size.y * 0.5f;
		y2 = y1 + size.y;
	}

	public static int GetAllDamageableEnemies(float x1, float y1, float x2, float y2, Enemy[] enemies)
	{
		Collider2D[] array = Cache.Colliders;
		// Results are capped at the length of Cache.Colliders. The enemies array must hold as many
		// entries as can pass the filters, and only the first returned count entries are valid.
		int count = Physics2D.OverlapAreaNonAlloc(new Vector2(x1, y1), new Vector2(x2, y2), array, LayerMasks.Enemy);
		int cur = 0;
		for (int i = 0; i < count; ++i)
		{
			var col = array[i];

			if (ColliderHelper.IsEnemy(col))
			{
				var enemy = col.GetComponent<Enemy>();
				if (enemy.Damageable && enemy.CanDamagedBy(BulletType.PlayerBullet))
				{
					enemies[cur++] = enemy;
				}
			}
		}

		return cur;
	}

	public static int GetDamageables(float x1, float y1, float x2, float y2, IDamageable[] damageables)
	{
		Collider2D[] array = Cache.Colliders;
		// Filters by LayerMasks.DefaultOrEnemy and keeps any component that accepts damage from
		// the player.
		int count = Physics2D.OverlapAreaNonAlloc(new Vector2(x1, y1), new Vector2(x2, y2), array, LayerMasks.DefaultOrEnemy);
		int cur = 0;
		for (int i = 0; i < count; ++i)
		{
			var damageable = array[i].GetComponent<IDamageable>();

			if(damageable != null && damageable.CanDamagedBy(ObjectType.Player))
			{
				damageables[cur++] = damageable;
			}
		}

		return cur;
	}

	public static void TraverseDamageableObjects(float x1, float y1, float x2, float y2, Func<Collider2D, IDamageable, bool> callback)
	{
		Collider2D[] array = Cache.Colliders;
		// No layer mask is used here, so every layer is checked; iteration stops at the first
		// damageable for which the callback returns false.
		int count = Physics2D.OverlapAreaNonAlloc(new Vector2(x1, y1), new Vector2(x2, y2), array);
		for (int i = 0; i < count; ++i)
		{
			var col = array[i];
			var damageable = col.GetComponent<IDamageable>();

			if(damageable != null)
			{
				if(!callback(col, damageable))
				{
					break;
				}
			}
		}
	}

	public static void TraverseDamageableObjects(float x1, float y1, float x2, float y2, Action<Collider2D, IDamageable> callback)
	{
		Collider2D[] array = Cache.Colliders;
		int count = Physics2D.OverlapAreaNonAlloc(new Vector2(x1, y1), new Vector2(x2, y2), array);
		for (int i = 0; i < count; ++i)
		{
			var col = array[i];
			var damageable = col.GetComponent<IDamageable>();

			if (damageable != null)
			{
				// Unlike the Func overload, this visits every damageable found.
				callback(col, damageable);
			}
		}
	}

	public static void SplashDamage(Enemy[] enemies, int count, Player player, int damage, int force, HDirection direction)
	{
		// Without a direction, each enemy is pushed away from the player: one left of the player's
		// x goes left, and one at or right of it goes right.
		if (direction.IsNone())
		{
			var x = player.transform.position.x;
			for (int i = 0; i < count; ++i)
			{
				var enemy = enemies[i];
				if (enemy.transform.position.x < x)
				{
					enemy.OnDamaged(player, damage, force, HDirection.Left);
				}
				else
				{
					enemy.OnDamaged(player, damage, force, HDirection.Right);
				}
			}
		}
		else
		{
			for (int i = 0; i < count; ++i)
			{
				enemies[i].OnDamaged(player, damage, force, direction);
			}
		}
	}
}
