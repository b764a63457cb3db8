/*
 * Flies a special-skill projectile along a quadratic Bezier arc from the player's position to a
 * target enemy or to a point on a platform. Construt picks the end point, sets the control point
 * and starts the action. Whichever comes first, reaching the end or touching the target enemy,
 * plays the skill effect, spawns a skill bullet through BulletManager and destroys this object.
 */
using UnityEngine;

public class FireBullet : MonoBehaviour
{
    [SerializeField]
    private float _duration = 1;

    [SerializeField]
    private float _offsetY = 5;

    private Vector3 _start;
    private Vector3 _control;
    private Vector3 _end;
    private readonly Vector3 Offset = new Vector3(1, 0, 0);

    private Player _player;

    private Enemy _target;

    public void Construt(Enemy target, Vector3 player, Platform platform = null)
    {
        _player = MainGame.MainPlayer;

        _start = player;

        if (target != null)
        {
            _end = target.transform.position;
            _target = target;
        }
        else if (platform != null)
        {
            Vector3 platformPos = platform.transform.position;
            Camera mainCam = Camera.main;

            var leftX = CameraHelper.GetLeft(mainCam);
            var rightX = CameraHelper.GetRight(mainCam);

            // A platform whose centre is on screen is aimed at one unit right of its centre.
            // Otherwise the aim is its collider's right edge, shifted by the integer Random.Range
            // result of -2 or -1.
            if (platformPos.x > leftX && platformPos.x < rightX)
            {
                _end = platform.transform.position + Offset;
            }
            else
            {
                float rand = UnityEngine.Random.Range(-2, 0);
                float rightPosX = platform.GetComponent<Collider2D>().GetRight(rand);
                // If that point is off screen, a random point within 4 units inside the left or
                // right camera edge is used instead, with each side equally likely.
                if (rightPosX < leftX || rightPosX > rightX)
                {
                    bool rndLeft = UnityEngine.Random.Range(0, 2) > 0;
                    if (rndLeft)
                    {
                        rightPosX = leftX + UnityEngine.Random.Range(0f, 4);
                    }
                    else
                    {
                        rightPosX = rightX + UnityEngine.Random.Range(-4f, 0);
                    }
                }
                _end = new Vector3(rightPosX, platform.transform.position.y, 0);
            }
        }

        Vector3 cPos = _control;

        // The control point sits halfway in x and _offsetY above the start; for example, start
        // (0,0), end x 8 and _offsetY 5 give (4,5).
        cPos.x = _end.x - (_end.x - _start.x) / 2;
        cPos.y = _start.y + _offsetY;
        cPos.z = 0;

        _control = cPos;

        QuadBezierAction action = QuadBezierAction.BezierTo(_control, _end, _duration, false);
        gameObject.PlayAction(action, () =>
        {
            // On completion, the skill bullet spawns at the end point with the special damage
            // effect.
            EffectManager.PlaySpecicalSkill(_player.Config.FireBulletEffectPrefab, transform);

            BulletManager.CreatePlayerBullet(_player.Config.SkillBulletPrefab, _player, _end + BulletManager.OffsetFireBullet,
                HDirection.None, _player.Config.SpecialSkillDamageEffect, false, false);

            Destroy(gameObject);
        }, true);
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        Enemy enemy = col.GetComponent<Enemy>();
        // Only the chosen target triggers the early hit, which spawns at the target's position
        // with the attack damage effect instead.
        if (enemy != null && enemy == _target)
        {
            EffectManager.PlaySpecicalSkill(_player.Config.FireBulletEffectPrefab, transform);

            BulletManager.CreatePlayerBullet(_player.Config.SkillBulletPrefab, _player, _target.transform.position + BulletManager.OffsetFireBullet,
				HDirection.None, _player.Config.AttackDamagePrefab, false, false);

            Destroy(gameObject);
        }
    }
}
