/*
 * On start, creates the in-game shop truck under this object's parent at this position, then
 * destroys itself.
 */
using UnityEngine;

public class ShopSpawner : MonoBehaviour
{
    private void Start()
    {
        SingletonScriptableObject<PrefabFactory>.Instance.ShopInGameTruck.Create(transform.parent, transform.position);
        Destroy(gameObject);
    }
}
