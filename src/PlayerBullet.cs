/*
 * Base for player attack hit objects. Damage and Force are looked up from PlayerBulletConfig by
 * the serialized bullet type on every read, so they reflect the player's current stats and levels.
 */
using UnityEngine;

public class PlayerBullet : MonoBehaviour
{
    [SerializeField]
    protected PlayerBulletType _type;

    public int Damage
    {
        get
        {
            return SingletonScriptableObject<PlayerBulletConfig>.Instance.GetDamage(_type);
        }
    }
    
    public int Force
    {
        get
        {
            return SingletonScriptableObject<PlayerBulletConfig>.Instance.GetForce(_type);
        }
    }
    
    public virtual bool Static { get { return false; } }
}
