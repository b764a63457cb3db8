/*
 * A straight-moving gun bullet whose visibility is controlled through a SpriteRenderer found on
 * the object itself or, failing that, on a child.
 */
using DG.Tweening;
using UnityEngine;

public class LinearGunBullet : BaseGunBullet
{
    protected SpriteRenderer _spriteRenderer;

    private void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        if (_spriteRenderer == null)
        {
            _spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        }
    }

    public override void Init(
        Vector3 spawnPosition, HDirection direction,
        GunBulletData gunBulletData,
        Entity owner,
        float hideDistance = 0)
    {
        base.Init(spawnPosition, direction, gunBulletData, owner, hideDistance);
    }

    /// <summary>
    /// Assumes Awake found a renderer; otherwise this throws.
    /// </summary>
    protected override void RendererEnabled(bool isEnabled)
    {
        _spriteRenderer.enabled = isEnabled;
    }
}
