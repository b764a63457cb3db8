/*
 * Base for enemy bullets holding damage, force and a down-slide distance. BulletManager chooses
 * how to spawn a bullet from IsStatic and IsDynamic, both false unless a subclass overrides them,
 * and GetDamageData packs these settings for a hit.
 */
using UnityEngine;

public class EnemyBullet : BaseEnemyBullet
{
	[SerializeField] private int _damage = 1;
	[SerializeField] private int _force = 1;
	[SerializeField] protected GameObject _collisionEffect;
	[SerializeField] private float _downSlideDistance = -1;

	public int Damage	{ get { return _damage;} }
	public int Force	{ get { return _force; } }

	public virtual bool IsStatic { get { return false; } }
	public virtual bool IsDynamic { get { return false; } }

	protected DamageData3 GetDamageData(MonoBehaviour sender, HDirection direction)
	{
		var damageData = DamageData3.Create(sender, _damage, _force, direction);
		damageData.SetDownSlideDistance(_downSlideDistance);
		return damageData;
	}
}
