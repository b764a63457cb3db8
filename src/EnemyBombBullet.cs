/*
 * Short-lived blast area: Construct schedules its own destruction 0.1 s later, and during that
 * window every living Entity entering the trigger is damaged with the bomb entity as sender.
 */
using UnityEngine;

[RequireComponent(typeof(CircleCollider2D))]
public class EnemyBombBullet : EnemyBullet
{
	private Entity _bomb;
	
	public void Construct(Entity bomb)
	{
		_bomb = bomb;
		gameObject.PlayAction(DelayAction.Create(0.1f), () => Destroy(gameObject));
	}

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Contacts before Construct are ignored.
        if(_bomb == null)
            return;

        var entity = col.GetComponent<Entity>();
        if(entity != null && !entity.Died)
        {
            entity.OnDamaged(GetDamageData(_bomb, entity.Direction));
        }
    }

    private void OnDrawGizmos()
    {
        if (_bomb == null)
        {
            return;
        }

        GizmosHelper.DrawCircle(transform.position, 1.33f, 10);
    }
}
