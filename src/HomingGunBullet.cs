/*
 * Makes a bullet home in on an enemy. Init sets a starting angle mirrored by facing and picks the
 * nearest living, damageable on-screen enemy. Each physics step then turns the bullet toward that
 * enemy at a limited rate and moves it forward along its rotation until its lifetime runs out.
 */
using UnityEngine;

public class HomingGunBullet : LinearGunBullet
{
    private float _lifeTime;
    private Enemy _focusTarget;

    public override void Init(
        Vector3 spawnPosition, HDirection direction,
        GunBulletData bulletData,
        Entity owner,
        float hideDistance = 0)
    {
        base.Init(spawnPosition, direction, bulletData, owner, hideDistance);

        if (direction.IsRight())
        {
            // With a StartAngle of 30, a right-facing shot starts at 30 degrees and a left-facing
            // one at 150.
            transform.eulerAngles = new Vector3(0, 0, _bulletData.StartAngle);
        }
        else
        {
            transform.eulerAngles = new Vector3(0, 0, 180 - _bulletData.StartAngle);
        }

        _lifeTime = 0;

        _spriteRenderer.enabled = true;
        // Facing comes from rotation alone, so the scale is reset in case it was flipped.
        transform.SetScaleX(1f);
        
        _focusTarget = null;
        
        GetTarget();
    }

    /// <summary>
    /// Runs once per Init and compares squared distances, which avoids square roots. If no enemy
    /// qualifies, the target stays null and the bullet flies straight.
    /// </summary>
    private void GetTarget()
    {
        var enemies = MainGame.GetEnemiesInScreen();
        var shortestLength = Mathf.Infinity;

        for (var i = 0; i < enemies.Count; i++)
        {
            if (enemies[i].Died || !enemies[i].Damageable)
            {
                continue;
            }

            var direction = enemies[i].CenterPosition - transform.position;
            var sqrLength = direction.sqrMagnitude;
            if (sqrLength < shortestLength)
            {
                shortestLength = sqrLength;
                _focusTarget = enemies[i];
            }
        }
    }

    protected override void FixedUpdate()
    {
        // If the target dies, steering stops and the bullet keeps its last heading. It does not
        // look for a new target.
        if (_focusTarget != null && !_focusTarget.Died)
        {
            var direction = _focusTarget.CenterPosition - transform.position;
            direction.Normalize();

            var angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            // Turns at most TurnSpeed multiplied by the step time, in degrees, per step toward the
            // angle that points at the target.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.AngleAxis(angle, Vector3.forward), _bulletData.TurnSpeed * Time.fixedDeltaTime);
        }
        
        transform.position += transform.right * Time.fixedDeltaTime * _bulletData.Speed;
        _lifeTime += Time.fixedDeltaTime;
        if (_lifeTime > _bulletData.LifeTime)
        {
            FinishBullet();
        }
    }
    
    public override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
        if (_focusTarget != null)
        {
            GizmosHelper.DrawLine(transform.position.x, transform.position.y, _focusTarget.CenterPosition.x, _focusTarget.CenterPosition.y, MyColor.Bullet);
        }
    }
}
