/*
 * Enemy projectile base whose default Cancel just destroys the projectile's game object.
 */
using UnityEngine;

public class BaseEnemyBullet : MonoBehaviour 
{
	public virtual void Cancel()
	{
		Destroy(gameObject);
	}
}
