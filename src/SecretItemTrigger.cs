/*
 * Drops a configured item when the player enters the trigger box that TriggerBehaviour sets up.
 */
using UnityEngine;

public class SecretItemTrigger : TriggerBehaviour
{
    [SerializeField]
    private SpawnItemData _item;

    public SpawnItemData Item
    {
        get { return _item; }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (ColliderHelper.IsPlayer(col))
        {
            var pos = transform.position;

            // The hit is reported only when SpreadItem returns true, but the trigger object is
            // destroyed either way.
            if (ItemSpread.SpreadItem(pos, _item))
            {
                MainGame.OnHitSecretItem(pos);
            }

            Destroy(gameObject);
        }        
    }
}
