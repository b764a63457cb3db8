/*
 * Base gun with no ammo and no shooting. Subclasses override the ammo, data and action members,
 * and call AmmoChanged so listeners receive the new remaining and maximum counts.
 */
using UnityEngine;

public class GunComponent
{
    protected Player _player => MainGame.MainPlayer;

    public virtual int MaxAmmo { get; set; }

    public virtual int RemainAmmo { get { return 0; } }

    public event Callback<int, int> OnAmmoChanged;

    public virtual bool OutOfAmmo => true;

    public virtual bool ReadyToShoot { get { return false; } }

    public virtual bool Automatic { get { return false; } }

    public virtual GunData GunData
    {
        get { return null; }
    }

    /// <summary>
    /// Clamped to 0..100; for example, 3 of 10 gives 30. A count of zero or less returns 0 before
    /// GunData is read, so the base class, whose GunData is null, returns 0.
    /// </summary>
    public float RemainingAmmoPercentage => RemainAmmo <= 0 ? 0f : RemainAmmo >= GunData.Ammo ? 100f : RemainAmmo * 100f / GunData.Ammo;

    /// <summary>
    /// A gun with no maximum ammo counts as full.
    /// </summary>
    public bool IsFull => RemainAmmo == MaxAmmo || MaxAmmo <= 0;

    public bool IsUsable => MaxAmmo > 0;

    public virtual void Contruct(GunData data)
    {
        
    }

    public virtual void Update()
    {
        
    }

    protected void AmmoChanged()
    {
        // The out-of-ammo effect plays before listeners hear of the change.
        if (RemainAmmo <= 0)
        {
            OnOutOfAmmo();
        }
        OnAmmoChanged.SafeInvoke(RemainAmmo, MaxAmmo);
    }

    public virtual void Reload(int ammo = -1)
    {
        
    }

    public virtual void Shoot(Transform target, Vector3 offset, HDirection direction, float hideDistance = 0)
    {
        
    }

    public virtual void DestroyGun()
    {
        
    }

    protected virtual void OnOutOfAmmo()
    {
        if (GunData.OutOfAmmoEffect != null)
        {
            GunData.OutOfAmmoEffect.CreateWithLocal(_player.transform.position, _player.Direction);
        }
    }
}
