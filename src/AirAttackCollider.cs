using UnityEngine;

/// <summary>
/// The player's air-attack hit box: touching an enemy that can still take damage calls the callback
/// given to Construct.
/// </summary>
public class AirAttackCollider : MonoBehaviour
{
    private Callback _onHitEnemy;

    public void Construct(Callback onHitEnemy)
    {
        _onHitEnemy = onHitEnemy;
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (_onHitEnemy == null || !col.IsEnemy())
        {
            return;
        }

        Enemy enemy = col.GetComponent<Enemy>();
        if (enemy != null && (enemy.Died || !enemy.Damageable))
        {
            return;
        }

        _onHitEnemy();
    }
}
