/*
 * Runs the player character as a state machine in which each behaviour (stand, walk, run, jump,
 * fall, attack, shoot, grab, throw, slip, die, auto-run) is an agent object, and SetAgent is the
 * single place that switches between them. Button events arrive through Messenger listeners:
 * navigation buttons are forwarded at once, while action buttons the current agent does not
 * consume are buffered for a short time. Each fixed step first moves the body through MoveHelper,
 * corrected by CollisionHelper, and counts down immortality. The late step then runs the collision
 * callbacks, the input buffer and the current agent's update. Health, shield, mana and extra mana
 * live in separate HPComponent objects, and lowering HP or mana drains the shield or extra mana
 * first. OnStart wires all of this in a fixed order and then applies any checkpoint.
 */
using DG.Tweening;

using UnityEngine;

using Cydavia.Entity.PC;

public class Player : Entity
{
    /// <summary>
    /// Jumping starts enabled; ExecActionButton checks JumpEnabled before it allows either a ground
    /// jump or a double jump.
    /// </summary>
    public Player()
    {
        JumpEnabled = true;
    }

    // mark: type
    public override ObjectType Type
    {
        get
        {
            return ObjectType.Player;
        }
    }

    public virtual PlayerType PlayerType
    {
        get
        {
            return PlayerType.Alex;
        }
    }

    public bool IsHero()
    {
        return PlayerType.IsHero();
    }

    public override bool IsPlayer
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Only exactly zero counts as mortal: a positive countdown from SetImmortal and the permanent
    /// -1 set on a win both stop the player from being knocked down.
    /// </summary>
    public override bool Fallable
    {
        get
        {
            return _immortalTime == 0;
        }
    }

    /// <summary>
    /// The answer comes from the active agent, so whether a hit lands depends on the state the
    /// player is in at that moment.
    /// </summary>
    protected override bool CanBeDamagedBy(ObjectBehaviour damageSender, HDirection damagedDirection)
    {
        return _agent.CanBeDamagedBy(damageSender, damagedDirection);
    }

    // mark: 角色末性配置
    protected override int ConfigHp
    {
        get
        {
            return PCInfo.HP;
        }
    }

    protected virtual int ConfigMana
    {
        get
        {
            return PCInfo.Mana;
        }
    }

    protected virtual int ConfigSkillMana
    {
        get
        {
            return _config.SkillMana;
        }
    }

    protected virtual int ConfigWeight
    {
        get
        {
            return PCInfo.Weight;
        }
    }

    // mark: 攻击配置
    public virtual GroundAttackHit[] GroundAttackHits
    {
        get
        {
            return _config.GroundAttackHits;
        }
    }

    /// <summary>
    /// 地面攻击伤害特效Prefab
    /// </summary>
    public virtual DoubleGameObject GroundAttackDamageEffect
    {
        get
        {
            return _config.GroundAttackDamageEffect;
        }
    }

    public virtual AirAttackHit[] AirAttackHits
    {
        get
        {
            return _config.AirAttackHits;
        }
    }

    public virtual MoveData AirAttackMove
    {
        get
        {
            return _config.AirAttackMove;
        }
    }

    public virtual float AirAttackMinHeight
    {
        get
        {
            return _config.AirAttackMinHeight;
        }
    }

    public virtual float AirAttackMinTime
    {
        get
        {
            return _config.AirAttackMinTime;
        }
    }

    /// <summary>
    /// 空中技能起飞特效Prefab
    /// </summary>
    public virtual GameObject AirAttackEffectPrefab
    {
        get
        {
            return _config.AirAttackEffect;
        }
    }

    /// <summary>
    /// 空中技能伤害特效Prefab
    /// </summary>
    public virtual DoubleGameObject AirAttackDamageEffectPrefab
    {
        // The array is indexed from level 1, so AirAttackLevel 1 reads element 0 and level 2 reads
        // element 1; this getter expects the level to be at least 1.
        get
        {
            return _config.AirAttackDamageEffects[GamePrefs.AirAttackLevel - 1];
        }
    }

    /// <summary>
    /// 空中技能伤害碰撞器Prefab
    /// </summary>
    public virtual GameObject AirAttackColliderPrefab
    {
        get
        {
            return _config.PlayerAirBulletPrefab;
        }
    }

    /// <summary>
    /// 空中后撤移动数据
    /// </summary>
    public virtual MoveData AirBackwardMove
    {
        get
        {
            return _config.AirBackwardMove;
        }
    }

    public virtual float AirBackwardTime
    {
        get
        {
            return _config.AirBackwardTime;
        }
    }

    /// <summary>
    /// 更新 DoubleJumpType
    /// </summary>
    public virtual DoubleJumpType DoubleJumpType
    {
        get
        {
            // 0 级禁用, 1 级开启, 2 级开启影响
            int level = GamePrefs.DoubleJumpLevel;
            // Levels above 2 also yield Attack, and any level below 1, negative values included,
            // yields None.
            if (level < 1)
            {
                return DoubleJumpType.None;
            }
            else if (level == 1)
            {
                return DoubleJumpType.Normal;
            }
            else
            {
                return DoubleJumpType.Attack;
            }
        }
    }

    public virtual DoubleJumpAttackData DoubleJumpAttackData
    {
        get
        {
            // A new data object is built on every read: the damage comes from the bullet config
            // entry for the current DoubleJumpLevel applied to PCInfo.Damage, while the prefab,
            // timings, effect and sound come from _config.
            var bulletPrefab = _config.DoubleJumpBulletPrefab;

            var bulletConfig = SingletonScriptableObject<PlayerBulletConfig>.Instance;
            var baseDamage = PCInfo.Damage;
            var level = GamePrefs.DoubleJumpLevel;

            var bulletData = bulletConfig.GetDoubleJumpAttackData(level);
            var damage = bulletData.GetDamage(baseDamage);
            var force = bulletData.Force;

            var bulletTime = _config.DoubleJumpBulletTime;
            var attackTime = _config.DoubleJumpAttackTime;
            var effectPrefab = _config.DoubleJumpAttackEffect;

            return new DoubleJumpAttackData(bulletPrefab, damage, force, bulletTime, attackTime, effectPrefab, _config.DoubleJumpAttackSound);
        }
    }

    protected virtual GrabData GrabData
    {
        get
        {
            // Returning null when HoldThrowLevel is 0 is what makes CreateAgents skip both the
            // grab agent and the grabber.
            return GamePrefs.HoldThrowLevel > 0 ? _config.GrabData : null;
        }
    }

    /// <summary>
    /// 跑是否可以
    /// 一期是跑步
    /// </summary>
    public virtual bool RunEnabled
    {
        get
        {
            // RunAttackLevel 1 turns on running only; RunAttackEnabled needs level 2 or higher, so
            // level 1 gives running without the run attack.
            return GamePrefs.RunAttackLevel > 0;
        }
    }

    /// <summary>
    /// 跑攻击可以
    /// </summary>
    public virtual bool RunAttackEnabled
    {
        get
        {
            return GamePrefs.RunAttackLevel > 1;
        }
    }

    public virtual RunData RunData
    {
        get
        {
            return _config.RunData;
        }
    }

    public virtual RunAttackDataAdapter RunAttackDataAdapter
    {
        get
        {
            return _config.RunAttackDataAdapter;
        }
    }

    public virtual DefendData DefendData
    {
        get
        {
            // With null here InitAgents creates no Defend agent, so OnDefend only has something to
            // enter when a subclass returns data.
            return null;
        }
    }

    public virtual bool CanDoSpecialSkill()
    {
        return GamePrefs.SpecialSkillLevel > 0;
    }

    // mark: 碰撞
    private CollisionHelper _collisionHelper = new CollisionHelper();

    /// <summary>
    /// 初始化碰撞数据
    /// </summary>
    private void InitCollision()
    {
        // The helper is bound to this player first, and then its six platform events are routed to
        // the handlers below; OnStart calls this after HP, mana and movement are set up and before
        // the agents are constructed.
        _collisionHelper.Construct(this);
        _collisionHelper.OnLandingPlatform = OnLandingPlatform;
        _collisionHelper.OnForwardPlatform = OnForwardPlatform;
        _collisionHelper.OnStickPlatform = OnStickPlatform;
        _collisionHelper.OnHitPlatform = OnHitPlatform;
        _collisionHelper.OnOutOfPlatform = OnOutOfPlatform;
        _collisionHelper.OnLostPlatform = OnLostPlatform;
    }

    /// <summary>
    /// Colliders are sorted by category in a fixed order (platform, block, enemy, item, obstacle),
    /// and anything that matches none of these goes to the helper's generic handler.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (ColliderHelper.IsPlatform(col))
        {
            // Touching the platform the player already stands on refreshes the saved ground point
            // and restarts the helper on it; any other platform goes through the helper's ordinary
            // enter path.
            if (col == _platform)
            {
                SaveGroundInfo();
                _collisionHelper.OnStart(col);
            }
            else
            {
                _collisionHelper.OnTriggerEnterPlatform(col);
            }
        }
        else if (ColliderHelper.IsBlock(col))
        {
            // A block collider named "Min" is passed on only while DeltaX is negative, and any
            // other block only while DeltaX is positive; with no horizontal movement neither kind
            // is registered.
            if (col.name == "Min")
            {
                if (DeltaX < 0)
                {
                    _collisionHelper.OnTriggerEnterBlock(col);
                }
            }
            else
            {
                if (DeltaX > 0)
                {
                    _collisionHelper.OnTriggerEnterBlock(col);
                }
            }
        }
        else if (ColliderHelper.IsEnemy(col))
        {
            // Enemies are reported both to the collision helper and to the current agent, which
            // decides how to react to the contact.
            _collisionHelper.OnTriggerEnterEnemy(col);
            _agent.OnEnterEnemy(col);
        }
        else if (ColliderHelper.IsItem(col))
        {
            OnTriggerEnterItem(col);
        }
        else if (ColliderHelper.IsObstacle(col))
        {
            _agent.OnEnterObstacle(col);
        }
        else
        {
            _collisionHelper.OnTriggerEnter(col);
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        // Only leaving the current platform detaches the player; leaving any other platform
        // changes nothing here.
        if (ColliderHelper.IsPlatform(col))
        {
            if (col == _platform)
            {
                DetachPlatform();
            }
        }
        else if (ColliderHelper.IsEnemy(col))
        {
            _agent.OnExitEnemy(col);
        }
        else if (ColliderHelper.IsItem(col))
        {
            OnTriggerExitItem(col);
        }
        // Unlike the enter handler, the helper's exit callback runs for every collider, whatever
        // its category.
        _collisionHelper.OnTriggerExit(col);
    }

    private void OnTriggerEnterItem(Collider2D col)
    {
        var item = col.GetComponent<ItemObject>();

        // An item that is not ready yet is given a callback that collects it once it becomes
        // ready; OnTriggerExitItem clears that callback, so an item the player has walked away
        // from is not picked up later.
        if (item.IsReady)
        {
            OnHitItem(item);
        }
        else
        {
            item.OnReady = () => OnHitItem(item);
        }
    }

    private void OnTriggerExitItem(Collider2D col)
    {
        var item = col.GetComponent<ItemObject>();

        item.OnReady = null;
    }

    /// <summary>
    /// 碰到道具
    /// </summary>
    private void OnHitItem(ItemObject item)
    {
        // Only the five listed item types do anything; any other type is touched without effect.
        var type = item.ItemType;

        if (type == ItemType.Hp)
        {
            OnHitHp(item);
        }
        else if (type == ItemType.Mana)
        {
            OnHitMana(item);
        }
        else if (type == ItemType.Coin)
        {
            OnHitCoin(item);
        }
        else if (type == ItemType.Gun)
        {
            OnHitAmmo(item);
        }
        else if (type == ItemType.Gem)
        {
            OnHitGem(item);
        }
    }

    private void OnHitHp(ItemObject hp)
    {
        if (Died)
        {
            return;
        }

        // When HP is full the item only shows a notification and stays in the world; when Collect
        // returns false HP is also left unchanged.
        if (_hpCmp.IsFull)
        {
            hp.ShowNotification(NotificationText.FullHp);
        }
        else if (hp.Collect())
        {
            _hpCmp.Count += hp.Value;
        }
    }

    private void OnHitMana(ItemObject mana)
    {
        if (Died)
        {
            return;
        }

        // Mana can only be picked up once the special skill is unlocked; otherwise the item shows
        // the Locked notice and is not collected.
        if (CanDoSpecialSkill())
        {
            if (_manaCmp.IsFull)
            {
                mana.ShowNotification(NotificationText.FullMana);
            }
            else if (mana.Collect())
            {
                _manaCmp.Count += mana.Value;
            }
               
        }
        else
        {
            mana.ShowNotification(NotificationText.Locked);
        }


    }

    private void OnHitCoin(ItemObject coin)
    {
        // Coins, and gems below, skip the Died and full checks and go straight into GamePrefs
        // whenever Collect succeeds.
        if (coin.Collect())
        {
            GamePrefs.Coin += coin.Value;
        }
    }

    private void OnHitAmmo(ItemObject ammo)
    {
        if (Died)
        {
            return;
        }

        // This check returns early for an item that is not ready yet, so nothing is shown or
        // collected.
        if (!ammo.IsReady)
        {
            return;
        }

        if (_gunCmp.IsUsable)
        {
            if (_gunCmp.IsFull)
            {
                ammo.ShowNotification(NotificationText.FullGun);
            }
            else if (ammo.Collect())
            {
                // Reload is called with no amount, and the broadcast tells listeners that shooting
                // is available again.
                _gunCmp.Reload();

                Messenger.Broadcast(EventID.PlayerShootable, true);
            }
        }
        else
        {
            ammo.ShowNotification(NotificationText.Locked);
        }
    }

    private void OnHitGem(ItemObject gem)
    {
        if (gem.Collect())
        {
            GamePrefs.Gem += gem.Value;
        }
    }

    public void OnItemReady(ItemObject item)
    {
        // The overlap check keeps an item that becomes ready after the player has moved away from
        // being collected.
        if (IsOverlap(item.Collider))
        {
            OnHitItem(item);
        }
    }

    /// <summary>
    /// 碰到尖刺
    /// </summary>
    public void OnHitSpike(DamageData3 data)
    {
        // The flag makes OnLandingPlatform ignore landings until OnFixedUpdate resets all flags on
        // the next step, so the bounce below is not cut short by the ground under the spike.
        _flags = _flags.Add(PlayerFlag.IgnoreLandingPlatform);
        
        var died = false;
        var damage = data.Damage;

        // Positive damage goes through the Hp setter, so the shield absorbs it first; negative
        // damage kills outright; zero damage changes no HP but still bounces the player out below.
        if (damage > 0)
        {
            PlayDamagedEffect();
            Hp -= damage;

            if (_hpCmp.IsEmpty)
            {
                died = true;
            }

        }
        else if (damage < 0)
        {
            // 直接死掉
            _hpCmp.Count = 0;
            died = true;
        }

        // The top edge of the collider that sent the damage is used both as the body's resting
        // height on death and as the base of the escape jump.
        var holeTop = ColliderHelper.Top(data.Sender.GetComponent<Collider2D>());

        // 是否是水下
        var isUnderWater = false;
        var obstacle = data.CastSender<ObstacleBehaviour>();
        if (obstacle != null && obstacle.ObstacleType.IsWater())
        {
            isUnderWater = true;
        }

        if (died)
        {
            // On land the body is snapped to the hole's top edge before dying; in water it is left
            // where it sank.
            if (!isUnderWater)
            {
                transform.SetPositionY(holeTop);
            }
            _shadow.SetShow(false);
            OnDie(HDirection.None);
        }
        else
        {
            OnGround();
            // The jump height measures from the collider's bottom to the hole top plus
            // HoleJumpHeight; for example bottom 2.0, top 3.0 and HoleJumpHeight 1.5 give 2.5. The
            // jump sound plays only out of water.
            OnJumpUp(holeTop - ColliderHelper.Bottom(_collider) + _config.HoleJumpHeight, _config.HoleJumpSpeedY, false, !isUnderWater);
            SetAnimationTrigger(TriggerHelper.HitSpike);
        }
    }

    // mark: Collision
    /// <summary>
    /// 已经落在台子上
    /// </summary>
    private void OnLandingPlatform(Collider2D platform)
    {
        if (_flags.Contains(PlayerFlag.IgnoreLandingPlatform))
        {
            return;
        }

        // The platform is attached and the landing sound and effect play even while stunned; a
        // stun then returns before ground info is saved and before the agent is told about the
        // landing.
        AttachPlatform(platform);

        SoundManager.PlaySound(SoundID.PlayerLanding);
        EffectManager.PlayLandingEffect(transform);

        if (Stunning)
        {
            return;
        }

        if (Died)
        {
            var hasObstacle = false;

            // For a dead player, a line from 0.1 below to 0.9 above the position is tested for
            // obstacles; if one is found the ground point is not saved, so the last saved point is
            // kept for OnRevive.
            var p1 = (Vector2)transform.position;
            p1.y -= 0.1f;
            var p2 = p1;
            p2.y += 1;
            var hits = Cache.RaycastHits;
            var n = Physics2D.LinecastNonAlloc(p1, p2, hits);
            for (var i = 0; i < n; ++i)
            {
                var collider = hits[i].collider;
                if (collider.HasComponent<ObstacleBehaviour>())
                {
                    hasObstacle = true;
                    break;
                }
            }

            if (!hasObstacle)
            {
                SaveGroundInfo();
            }
        }
        else
        {
            SaveGroundInfo();
        }

        // Landing is true only while the agent's OnLanding runs, so agent code can tell that a
        // landing caused the call.
        Landing = true;
        _agent.OnLanding();
        Landing = false;
    }

    private void OnForwardPlatform(Collider2D platform)
    {
        // Stepping forward onto a platform attaches it just like landing, but it saves no ground
        // info and plays no sound.
        AttachPlatform(platform);

        // 通知一个枪怪响应
        Messenger.Broadcast(EventID.PlayerForwardPlatform, this);
    }

    private void OnStickPlatform(Collider2D platform)
    {
        _agent.OnStickPlatform();
    }

    private void OnHitPlatform(Collider2D platform)
    {

    }

    private void OnOutOfPlatform(Collider2D platform)
    {
        _agent.OnOutOfPlatform();
    }

    private void OnLostPlatform(Collider2D platform)
    {
        _agent.OnLostPlatform();
    }

    public Enemy GrabbedEnemy
    {
        get
        {
            return _grabbedEnemy;
        }
    }

    public HDirection ThrowDirection
    {
        get
        {
            return _throwDirection;
        }
    }

    public Collider2D SlipCollider
    {
        get
        {
            return _slipCollider;
        }
    }

    /// <summary>
    /// Set true only around the agent's landing callback in OnLandingPlatform.
    /// </summary>
    public bool Landing { get; private set; }

    private Enemy _grabbedEnemy;
    private HDirection _throwDirection;
    private Collider2D _slipCollider;

    // mark: Effect
    public GameObject PlayAttackEffect(GameObject prefab, HDirection direction)
    {
        // A null prefab gives null instead of an instance, so callers have to handle a missing
        // effect.
        if (prefab != null)
        {
            return prefab.CreateWithLocal(transform.position, direction);
        }

        return null;
    }

    // mark: Shake
    private static readonly float HorizontalShakeAngle = 15.0f * Mathf.Deg2Rad;
    // 水平抖动方向
    private static readonly Vector3 HShakeRightDir = new Vector3(Mathf.Cos(HorizontalShakeAngle), Mathf.Sin(HorizontalShakeAngle), 0);
    /// <summary>
    /// Both vectors point 15 degrees above the horizontal (about 0.966, 0.259 for the right one),
    /// and the left one mirrors the x part.
    /// </summary>
    private static readonly Vector3 HShakeLeftDir = new Vector3(-HShakeRightDir.x, HShakeRightDir.y, 0);

    public void PlayHorizontalShake()
    {
        // The shake vector is chosen by the facing direction, and any facing that is not left uses
        // the right vector.
        PlayShake(Direction.IsLeft() ? HShakeLeftDir : HShakeRightDir);
    }

    public void PlayDownShake()
    {
        CameraManager.Instance.DownShake(Direction);
    }

    public void PlayShake()
    {
        // The shake follows this step's movement since LastPosition; when the player did not move,
        // the facing direction's value is used as the x component instead.
        var v = transform.position - LastPosition;
        if (v.x == 0 && v.y == 0)
        {
            v.x = Direction.ToValue();
        }
        PlayShake(v);
    }

    public void PlayShake(Vector3 dir)
    {
        CameraManager.Instance.ElasticShake(dir);
    }

    // mark: Attack
    /// <summary>
    /// 创建子弹
    /// </summary>
    public int CreateBullet(GameObject bulletPrefab, int damage, int force, GameObject damageEffectPrefab, bool isForceDamage = false, bool isSpecialSkill = false, bool isCritical = false)
    {
        // The hit box is taken from the bullet prefab placed at the player's position and facing.
        // Every damageable object inside it is offered a new pooled DamageData3, which goes back
        // to the pool after each target. The return value counts how many targets accepted the
        // damage.
        float left, top, right, bottom;
        var pos = transform.position;
        var dir = Direction;
        BulletHelper.GetAABB(bulletPrefab, pos, dir, out left, out top, out right, out bottom);

        var count = 0;

        // 判断碰撞区域内的可伤害对象
        BulletHelper.TraverseDamageableObjects(left, top, right, bottom, (collider, iDamageable) =>
        {
            var ok = true;
            // Special skill damage never hits chests.
            if (isSpecialSkill && collider.HasComponent<Chest>())
            {
                ok = false;
            }

            if (ok && iDamageable.CanDamagedBy(ObjectType.Player))
            {
                var data = DamageData3.Create(this, damage, force, isForceDamage, isSpecialSkill, isCritical);
                // With no facing, each target is pushed by which side of the player it is on;
                // otherwise every target gets the player's facing.
                if (dir.IsNone())
                {
                    data.SetDirection(collider.transform.position.x < pos.x);
                }
                else
                {
                    data.SetDirection(dir);
                }
                data.SetAABB(left, top, right, bottom);
                data.SetEffectPrefab(damageEffectPrefab);

                if (iDamageable.OnDamaged(data))
                {
                    count++;
                }
                data.ReturnToPool();
            }
            return true;
        });

        return count;
    }

    /// <summary>
    /// 创建子弹
    /// </summary>
    public bool CreateBullet(Vector3 localPosition, BoxCollider2D boxCollider, DamageData3 damageData)
    {
        // One caller-owned damageData is reused for every target and is not returned to the pool
        // here; its box and direction are rewritten per target from the target's position relative
        // to the player.
        var isHit = false;

        float left, top, right, bottom;
        BulletHelper.GetAABB(transform, localPosition, boxCollider, out left, out top, out right, out bottom);
        var cols = Cache.Colliders;
        // Results land in the shared Cache.Colliders buffer, so at most that buffer's length of
        // colliders is examined.
        int n = Physics2D.OverlapAreaNonAlloc(new Vector2(left, top), new Vector2(right, bottom), cols);
        for (var c = 0; c < n; ++c)
        {
            var collider = cols[c];
            var iDamageable = collider.GetComponent<IDamageable>();
            if (iDamageable != null)
            {
                var ok = true;
                if (damageData.IsSpecialSkill && collider.HasComponent<Chest>())
                {
                    ok = false;
                }

                if (ok && iDamageable.CanDamagedBy(ObjectType.Player))
                {
                    damageData.SetAABB(left, top, right, bottom);
                    damageData.SetDirection(collider.transform.position.x < transform.position.x);
                    if (iDamageable.OnDamaged(damageData))
                    {
                        isHit = true;
                    }
                }
            }
        }

        return isHit;
    }

    /// <summary>
    /// Same as the overload above, but the accept filter runs before any component lookup, and
    /// callback fires once for each collider that accepted the damage.
    /// </summary>
    public bool CreateBullet(Vector3 localPosition, BoxCollider2D boxCollider, DamageData3 damageData, System.Func<Collider2D, bool> accept, System.Action<Collider2D> callback)
    {
        var isHit = false;

        float left, top, right, bottom;
        BulletHelper.GetAABB(transform, localPosition, boxCollider, out left, out top, out right, out bottom);
        var cols = Cache.Colliders;
        int n = Physics2D.OverlapAreaNonAlloc(new Vector2(left, top), new Vector2(right, bottom), cols);
        for (var c = 0; c < n; ++c)
        {
            var collider = cols[c];
            if (accept(collider))
            {
                var iDamageable = collider.GetComponent<IDamageable>();
                if (iDamageable != null)
                {
                    var ok = true;
                    if (damageData.IsSpecialSkill && collider.HasComponent<Chest>())
                    {
                        ok = false;
                    }

                    if (ok && iDamageable.CanDamagedBy(ObjectType.Player))
                    {
                        damageData.SetAABB(left, top, right, bottom);
                        damageData.SetDirection(collider.transform.position.x < transform.position.x);
                        if (iDamageable.OnDamaged(damageData))
                        {
                            isHit = true;

                            callback(collider);
                        }
                    }
                }
            }
        }
        return isHit;
    }

    /**************************/
    /*   Mark. Player Control */
    /**************************/
    private bool InputEnabled
    {
        get
        {
            return _inputEnabled;
        }
        set
        {
            _inputEnabled = value;
        }
    }

    public ControlButtonType HoldingNavigationButtonType
    {
        get
        {
            return _controller.HoldingNavigationButtonType;
        }
    }

    public ControlButtonType HoldingActionButtonType
    {
        get
        {
            return _controller.HoldingActionButtonType;
        }
    }

    public ControlButtonType NavigationButtonType
    {
        get
        {
            return _navigationButtonType;
        }
    }

    public ControlButtonType ActionButtonType
    {
        get
        {
            return _actionButtonType;
        }
    }

    /// <summary>
    /// 是否可以接受操作
    /// </summary>
    public bool ControlEnabled
    {
        get
        {
            // Input is accepted only while the game is not paused, no forced stand is active and
            // input has been enabled.
            return !MainGame.Instance.Paused && !_isForceStand && _inputEnabled;
        }
    }

    public void ClearActionButton()
    {
        _actionButtonType = ControlButtonType.None;
        // A time of -1 marks the buffer as empty, so UpdateController's countdown stops.
        _actionButtonTime = -1;
    }

    /// <summary>
    /// 重置空手技能时间
    /// </summary>
    private void ResetAirAttack()
    {
        // -1 stops the air attack timer; UpdateController only advances it while it is zero or
        // more.
        _airAttackTime = -1;
        _airAttackAgent.Reset();
    }

    private void InitController()
    {
        // The three listeners added here are removed in DestroyController from OnDestroy, and both
        // lists have to stay in step.
        _controller = PlayerController.Instance;

        Messenger.AddListener<ControlButtonType>(EventID.ControlButtonPressed, OnButtonPressed);
        Messenger.AddListener<ControlButtonType>(EventID.ControlButtonReleased, OnButtonReleased);
        Messenger.AddListener<ControlButtonType>(EventID.ControlButtonCanceled, OnButtonCanceled);
    }

    private void DestroyController()
    {
        Messenger.RemoveListener<ControlButtonType>(EventID.ControlButtonPressed, OnButtonPressed);
        Messenger.RemoveListener<ControlButtonType>(EventID.ControlButtonReleased, OnButtonReleased);
        Messenger.RemoveListener<ControlButtonType>(EventID.ControlButtonCanceled, OnButtonCanceled);
    }

    private HDirection ControlDirection
    {
        get
        {
            return _navigationButtonType.Direction();
        }
    }

    /// <summary>
    /// 是否转身成功
    /// </summary>
    public bool UpdateDirection()
    {
        // The player turns only when the held navigation button points the other way; for example
        // facing Right with Left held turns and returns true, while no button, the same direction
        // or a facing of None returns false.
        if (_navigationButtonType == ControlButtonType.Left)
        {
            if (Direction == HDirection.Right)
            {
                Direction = HDirection.Left;

                return true;
            }
        }
        else if (_navigationButtonType == ControlButtonType.Right)
        {
            if (Direction == HDirection.Left)
            {
                Direction = HDirection.Right;

                return true;
            }
        }
        return false;
    }

    private void ClearControlButtons()
    {
        _navigationButtonType = ControlButtonType.None;
        _actionButtonType = ControlButtonType.None;
    }

    private void OnButtonPressed(ControlButtonType type)
    {
        // Navigation presses are stored and forwarded to the agent. An action the agent does not
        // consume at once is buffered for ActionButtonCacheTime seconds, so OnContinue or the air
        // attack check can still carry it out later.
        if (type.IsNavigation())
        {
            _navigationButtonType = type;

            _agent.OnNavigationButtonPressed(type);
        }
        else
        {
            _actionButtonType = type;
            if (_agent.OnActionButtonPressed(type))
            {
                _actionButtonType = ControlButtonType.None;
            }
            else
            {
                _actionButtonTime = _config.ActionButtonCacheTime;
            }
        }
    }

    private void OnButtonReleased(ControlButtonType type)
    {
        if (type.IsNavigation())
        {
            // A release only clears navigation when it matches the stored button; for example
            // press Left, press Right, release Left leaves Right active.
            if (_navigationButtonType == type)
            {
                _navigationButtonType = ControlButtonType.None;

                _agent.OnNavigationButtonReleased(type);
            }
        }
        else
        {
            // Action releases always reach the agent, and they do not clear the buffered action.
            _agent.OnActionButtonReleased(type);
        }
    }

    private void OnButtonCanceled(ControlButtonType type)
    {
        // A cancel is handled exactly like a release.
        OnButtonReleased(type);
    }

    private void UpdateController()
    {
        // 动作时间
        if (_actionButtonTime > 0)
        {
            // The buffer runs out after its cache time; for example 0.2 s with 0.02 s steps clears
            // the action on the tenth step.
            _actionButtonTime -= Time.deltaTime;
            if (_actionButtonTime <= 0)
            {
                _actionButtonType = ControlButtonType.None;
            }
        }
        // 空中技能
        if (_airAttackTime >= 0)
        {
            // The timer starts at 0 in OnAirBackward and counts up; once it reaches
            // AirAttackMinTime a buffered attack fires the air attack if CanAirAttack agrees, and
            // OnAirAttack sets the timer back to -1.
            _airAttackTime += Time.deltaTime;

            // 检查空中技能
            if (_airAttackTime >= AirAttackMinTime && _actionButtonType.IsAttack() && CanAirAttack())
            {
                OnAirAttack();
            }
        }
    }

    // mark: State
    public PlayerConfig Config
    {
        get
        {
            return _config;
        }
    }

    public virtual HeroConfig HeroConfig
    {
        get
        {
            return null;
        }
    }

    /// <summary>
    /// 角色移动速度
    /// </summary>
    public float MoveSpeed
    {
        get
        {
            return _speedX;
        }
    }

    public bool ReadyToShoot
    {
        get
        {
            return _gunCmp.ReadyToShoot;
        }
    }

    private bool CanShootAutomatic
    {
        get
        {
            // Automatic fire needs a usable gun that has ammo left and is an automatic type.
            return _gunCmp.IsUsable && !_gunCmp.OutOfAmmo && _gunCmp.Automatic;
        }
    }

    public int TotalAmmo
    {
        get
        {
            return _gunCmp.MaxAmmo;
        }
    }

    public int Ammo
    {
        get
        {
            return _gunCmp.RemainAmmo;
        }
        set
        {
            _gunCmp.Reload(value);
        }
    }

    public int Mana
    {
        get
        {
            return _manaCmp.Count;
        }
        set
        {
            // A drop of c is taken from extra mana first, and base mana only loses the part that
            // PenetrateCount reports for c; for example 10 mana set to 7 gives c = 3. Raising or
            // keeping the value writes base mana directly and never refills extra mana.
            var c = _manaCmp.Count - value;
            if (c > 0)
            {
                var extraCount = _extraManaCmp.PenetrateCount(c);
                _extraManaCmp.Count -= c;
                _manaCmp.Count -= extraCount;
            }
            else
            {
                _manaCmp.Count = value;
            }
        }
    }

    public int TotalMana
    {
        get
        {
            return _manaCmp.Total;
        }
    }

    /// <summary>
    /// 已消耗基础魔
    /// 不计算额外魔
    /// </summary>
    public int LostMana
    {
        get
        {
            // Counts base mana only: a Total of 100 with a Count of 70 gives 30.
            return _manaCmp.Total - _manaCmp.Count;
        }
    }

    public GunComponent GunController
    {
        get
        {
            return _gunCmp;
        }
    }

    /// <summary>
    /// 当前血量
    /// 减少时先减少额外血量
    /// </summary>
    public override int Hp
    {
        get
        {
            return base.Hp;
        }
        set
        {
            // Same rule as Mana: a loss first comes off the shield, and HP drops only by what
            // PenetrateCount returns for it, while healing writes HP directly and never restores
            // the shield.
            var c = _hpCmp.Count - value;
            if (c > 0)
            {
                var shieldCount = _shieldCmp.PenetrateCount(c);
                _shieldCmp.Count -= c;
                _hpCmp.Count -= shieldCount;
            }
            else
            {
                _hpCmp.Count = value;
            }
        }
    }

    public HPComponent HPCmp
    {
        get
        {
            return _hpCmp;
        }
    }

    public HPComponent ShieldCmp
    {
        get
        {
            return _shieldCmp;
        }
    }

    public HPComponent ManaCmp
    {
        get
        {
            return _manaCmp;
        }
    }

    public HPComponent ExtraManaCmp
    {
        get
        {
            return _extraManaCmp;
        }
    }

    protected override bool HasShadow
    {
        get
        {
            return true;
        }
    }

    public override bool Damageable
    {
        get
        {
            return _agent.Damageable;
        }
    }

    public bool Visible
    {
        get
        {
            return _agent.Visible;
        }
    }

    public bool SpecialSkillActive
    {
        get
        {
            // True once base mana covers the cost cached in _skillMana; extra mana is not counted
            // here.
            return _manaCmp.Count >= _skillMana;
        }
    }

    public bool HasAttackEffect
    {
        get
        {
            // Attack effects depend only on a skin component being attached to this object.
            return _playerSkinCmp != null;
        }
    }

    public bool JumpEnabled { get; set; }

    private bool DoubleJumpEnabled { get; set; }

    public bool DoubleJumpable
    {
        get
        {
            // DoubleJumpEnabled is cleared by OnDoubleJump and set again by OnGround, so the
            // player gets one double jump per stay in the air, and only when the double jump level
            // is unlocked.
            return DoubleJumpEnabled && DoubleJumpType != DoubleJumpType.None;
        }
    }

    public bool IsDoubleJump { get; private set; }

    public bool PlayJumpSound { get; private set; }

    public float HPNormalizedCount
    {
        get
        {
            return _hpCmp.NormalizedCount;
        }
    }

    public float RemainingHpPercentage
    {
        get
        {
            return _hpCmp.RemainingPercentage;
        }
    }

    public float ManaNormalizedCount
    {
        get
        {
            return _manaCmp.NormalizedCount;
        }
    }

    public float RemainingManaPercentage
    {
        get
        {
            // Gives -1 instead of a percentage while the special skill is locked.
            return CanDoSpecialSkill() ? _manaCmp.RemainingPercentage : -1;
        }
    }

    public float RemainingAmmoPercentage
    {
        get
        {
            // Gives -1 instead of a percentage while the gun is unusable.
            return _gunCmp.IsUsable ? _gunCmp.RemainingAmmoPercentage : -1;
        }
    }

    protected override HPComponent BuildHPComponent()
    {
        // SetImmortal casts _hpCmp to ExtraHPComponent, which only works because this override
        // builds that type.
        return new ExtraHPComponent();
    }

    /// <summary>
    /// 0 means mortal, a positive value is a countdown in seconds, and -1 means immortal until
    /// changed.
    /// </summary>
    private float _immortalTime;
    private int _skillMana;
    private bool _isForceStand;

    /// <summary>
    /// Last safe standing point and facing, saved from static platforms and used by OnRevive.
    /// </summary>
    private Vector3 _lastGroundPos;
    private HDirection _lastGroundDirection;

    private PlayerSkinComponent _playerSkinCmp;
    private GunComponent _gunCmp;

    // mark: Init
    protected override void Awake()
    {
        base.Awake();

        // Grab and throw availability is decided here from GamePrefs levels, once, before OnStart
        // runs.
        CreateAgents();
    }

    protected override void OnStart()
    {
        // The skin component is looked up before InitGun, which applies the gun skin through it
        // when one exists.
        _playerSkinCmp = GetComponent<PlayerSkinComponent>();
        InitSkin();

        // 额外魔
        _extraManaCmp.Construct(SingletonScriptableObject<BoosterConfig>.Instance.ManaAmount, 0);

        // The booster flag only chooses -1 or 0 as the second Construct argument; the amount
        // always comes from BoosterConfig.
        if (GameManager.EnableBoosterMana)
        {
            _extraManaCmp.Construct(SingletonScriptableObject<BoosterConfig>.Instance.ManaAmount, -1);
        }
        else
        {
            _extraManaCmp.Construct(SingletonScriptableObject<BoosterConfig>.Instance.ManaAmount, 0);
        }

        if (GameManager.EnableBoosterShield)
        {
            _shieldCmp.Construct(SingletonScriptableObject<BoosterConfig>.Instance.ShieldAmount, -1);
        }
        else
        {
            _shieldCmp.Construct(SingletonScriptableObject<BoosterConfig>.Instance.ShieldAmount, 0);
        }

        // The base start runs after the booster components exist and before anything that reads
        // weight, gun or HP values.
        base.OnStart();

        Weight = ConfigWeight;

        // A checkpoint that recorded the damage booster switches it on globally before the gun and
        // damage values are set up.
        var checkpoint = StageDataManager.GetCurrentCheckpoint(GamePrefs.CurrentZone, GamePrefs.CurrentStage);
        if (checkpoint != null && checkpoint.BoosterDamage)
        {
            GameManager.EnableBoosterDamage = true;
        }

        InitGun();

        InitMove();
        InitController();
        InitPlayerDamage();
        InitPlayerPropertie();
        ApplyPlayerPropertie();
        InitCollision();

        InitAgents();

        // Input finishes enabled because Play sets it, and OnStand then picks stand or fall from
        // whether the player is on the ground.
        InputEnabled = false;
        Play();
        OnStand();

        if (checkpoint != null)
        {
            // The checkpoint is loaded last so its HP, mana, ammo and booster values overwrite the
            // full defaults set above.
            Load(checkpoint);
        }

        SimpleSingleton<MainGameUI>.Instance.ConstructPlayerInfoUI();
    }

    public void InitGun()
    {
        // Mark: Gun
        if (_gunCmp == null)
        {
            // The gun component is created once per player; Clex, Dlex and Alex all get the normal
            // gun, and the ammo event is hooked to the animator.
            switch (PlayerType)
            {
                case PlayerType.Clex:
                case PlayerType.Dlex:
                case PlayerType.Alex:
                    _gunCmp = new GunNormalComponent();
                    break;
                default:
                    break;
            }
            _gunCmp.OnAmmoChanged += OnAmmoChanged;
        }

        GunData gunData = null;
        // Non-hero players take gun data from config by ShootingAttackLevel, while heroes use
        // their HeroConfig; null data leaves the component without gun data and skin.
        if (!IsHero())
        {
            gunData = _config.GetGunData(GamePrefs.ShootingAttackLevel);
        }
        else
        {
            gunData = HeroConfig.GunData;
        }

        if (gunData != null)
        {
            _gunCmp.Contruct(gunData);

            if (_playerSkinCmp != null)
            {
                _playerSkinCmp.ApplyGunSkin(gunData);
            }
        }
    }

    private void OnAmmoChanged(int remainAmmo, int maxAmmo)
    {
        // The HasGun parameter tracks whether any ammo remains, not whether a gun exists.
        Animator.SetBool(TriggerHelper.HasGun, remainAmmo > 0);
    }

    protected override void OnDestroy()
    {
        _gunCmp.DestroyGun();

        DestroyController();

        base.OnDestroy();
    }

    public void Shoot(Vector3 shootPosition, float hideDistance)
    {
        GunController.Shoot(transform, shootPosition, Direction, hideDistance);
    }

    public void SetImmortal(float time)
    {
        var hpCmp = (ExtraHPComponent)_hpCmp;

        // The HP component takes damage only when time is exactly 0; -1 gives lasting immortality
        // because OnFixedUpdate only counts down positive values.
        hpCmp.Damageable = time == 0;

        _immortalTime = time;
    }

    public override void OnGameFinished(bool win)
    {
        if (win)
        {
            // A win makes the player permanently immortal; a loss changes nothing here.
            SetImmortal(-1);
        }
    }

    public void OnGameEnded()
    {
        if (Died)
        {
            return;
        }

        // Any movement is stopped and the stand animation shown, then input is shut off and the
        // stored buttons are dropped so nothing carries over.
        if (Walking || Running)
        {
            StopMove();
            AnimationTrigger = TriggerHelper.Stand;
        }
        InputEnabled = false;
        ClearControlButtons();

    }

    public override bool CanDamagedBy(BulletType type)
    {
        return type.IsEnemyBullet();
    }

    public override bool CanDamagedBy(ObjectType type)
    {
        return type == ObjectType.Enemy;
    }

    public bool IsOverlap(Transform transform, DetectRange detectRange)
    {
        float left, top, right, bottom;
        detectRange.GetAABB(transform, out left, out top, out right, out bottom);

        return IsOverlap(left, top, right, bottom);
    }

    public bool IsOverlap(Transform transform, AttackRange attackRange)
    {
        float left, top, right, bottom;
        attackRange.GetAABB(transform, out left, out top, out right, out bottom);

        return IsOverlap(left, top, right, bottom);
    }

    public bool WillFall(float moveDistance)
    {
        // Returns false while a move of moveDistance in the facing direction keeps the body's
        // centre within half its width of the platform edge. Example: left edge 0, half width 0.5,
        // x 1.0, move 0.3 gives 0.7 > -0.5, so no fall. Past that point, a vertical line just
        // beyond the edge is tested, and any platform there counts as continuing ground. Any
        // facing other than left is handled as right.
        var p1 = transform.position;

        var halfW = ColliderHelper.Width(_collider) * 0.5f;
        if (Direction.IsLeft())
        {
            var left = ColliderHelper.Left(_platform);
            if (p1.x - moveDistance > left - halfW)
            {
                return false;
            }

            var x = left - Configs.CollisionEps;
            var p2 = new Vector2(x, p1.y - 0.1f);
            var p3 = new Vector2(x, p1.y + ColliderHelper.Height(_collider));
            var hits = Cache.RaycastHits;
            var n = Physics2D.LinecastNonAlloc(p2, p3, hits);
            for (var i = 0; i < n; ++i)
            {
                var collider = hits[i].collider;
                if (ColliderHelper.IsPlatform(collider))
                {
                    return false;
                }
            }
        }
        else
        {
            var right = ColliderHelper.Right(_platform);
            if (p1.x + moveDistance < right + halfW)
            {
                return false;
            }

            var x = right + Configs.CollisionEps;
            var p2 = new Vector2(x, p1.y - 0.1f);
            var p3 = new Vector2(x, p1.y + ColliderHelper.Height(_collider));
            var hits = Cache.RaycastHits;
            var n = Physics2D.LinecastNonAlloc(p2, p3, hits);
            for (var i = 0; i < n; ++i)
            {
                var collider = hits[i].collider;
                if (ColliderHelper.IsPlatform(collider))
                {
                    return false;
                }
            }
        }

        return true;
    }

    // Mark: Move
    private MoveHelper _moveHelper = new MoveHelper();

    public HDirection MoveDirection
    {
        get
        {
            return _moveHelper.HDirection;
        }
        set
        {
            _moveHelper.HDirection = value;
        }
    }

    private void Play()
    {
        // Input is switched on; OnStart and OnRevive call this after setup.
        InputEnabled = true;
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();

        // The per-step flags, including IgnoreLandingPlatform from OnHitSpike, last only until the
        // next fixed step.
        _flags = PlayerFlag.None;

        var deltaTime = Time.deltaTime;

        // mark: 更新移动
        UpdateMove(deltaTime);

        // A position that fails the validity check kills the player at once, facing reversed, and
        // skips the gun and immortality updates for that step.
        if (!IsValidPosition())
        {
            StopMove();
            OnDie(Direction.Reverse());
            return;
        }

        _gunCmp.Update();

        if (_immortalTime > 0)
        {
            // When the countdown passes zero, SetImmortal(0) makes the player damageable again.
            _immortalTime -= Time.deltaTime;
            if (_immortalTime <= 0)
            {
                SetImmortal(0);
            }
        }
    }

    public override void OnLateFixedUpdate()
    {
        // Order matters: collision callbacks may change platform state, then the buffered input is
        // checked, and only then does the agent update with those results.
        _collisionHelper.OnUpdate();

        UpdateController();

        _agent.OnUpdate();

        base.OnLateFixedUpdate();
    }

    public void Load(CheckpointData checkpointData)
    {
        // Hp and Mana go through their setters, so a lowered value is first taken from shield or
        // extra mana; the shield and extra mana counts are set afterwards and replace that
        // whenever the checkpoint stores them (count of 0 or more).
        Hp = checkpointData.GetHP(TotalHp);
        Mana = checkpointData.GetMana(TotalMana);
        Ammo = checkpointData.GetAmmo(TotalAmmo);

        if (checkpointData.ShieldCount >= 0)
        {
            GameManager.EnableBoosterShield = true;
            _shieldCmp.Count = checkpointData.ShieldCount;
        }
        if (checkpointData.ExtraManaCount >= 0)
        {
            GameManager.EnableBoosterMana = true;
            _extraManaCmp.Count = checkpointData.ExtraManaCount;
        }

        if (checkpointData.BoosterDamage)
        {
            GameManager.EnableBoosterDamage = true;
        }
    }

    private float Height
    {
        get
        {
            // Height is 0 while attached to a platform; otherwise a line is cast 1000 units down
            // from just below the collider.
            if (_platform != null)
            {
                return 0;
            }

            var bounds = _collider.bounds;
            var p = new Vector2(bounds.center.x, bounds.min.y - 0.05f);
            var p2 = new Vector2(p.x, p.y - 1000);
            var hits = Cache.RaycastHits;
            var n = Physics2D.LinecastNonAlloc(p, p2, hits);
            for (var i = 0; i < n; ++i)
            {
                var collider = hits[i].collider;
                if (collider != null)
                {
                    var collidable = collider.GetComponent<ICollidable>();
                    if (collidable != null && collidable.IsCollidableTop())
                    {
                        // The first hit, in the returned order, whose ICollidable has a collidable
                        // top sets the height above that top; with no such hit float.MaxValue is
                        // returned, which passes any minimum height check.
                        return transform.position.y - ColliderHelper.Top(collider);
                    }
                }
            }

            return float.MaxValue;
        }
    }

    #region 被攻击
    // Mark: BodyAttacked
    protected override void OnStun(HDirection direction)
    {
        // The hit direction is ignored; the stun agent is entered the same way from every side.
        OnStun();
    }

    protected override void OnFall(HDirection direction, float downSlideDistance)
    {
        OnFallDown(downSlideDistance);
    }

    protected override void OnDie(HDirection direction)
    {
        // Input is turned off before the die agent is entered, so buffered or new presses cannot
        // override death.
        InputEnabled = false;
        OnDie();
    }
    #endregion

    /// <summary>
    /// 强制站立
    /// </summary>
    public void ForceStand()
    {
        // Repeated calls do nothing. The control buttons are hidden, and walking or running
        // switches to standing; ControlEnabled stays false until Resume.
        if (_isForceStand)
        {
            return;
        }

        _isForceStand = true;

        SimpleSingleton<MainGameUI>.Instance.SetShowControlButtons(false);

        if (Walking || Running)
        {
            SetAgent(_standAgent);
        }
    }

    public void Resume()
    {
        if (!_isForceStand)
        {
            return;
        }

        _isForceStand = false;

        // The control buttons come back only when the game is not paused.
        if (!MainGame.Instance.Paused)
        {
            SimpleSingleton<MainGameUI>.Instance.SetShowControlButtons(true);
        }
    }

    /// <summary>
    /// 保存落脚点数据
    /// </summary>
    private void SaveGroundInfo()
    {
        // Only static platforms are saved. The x value is clamped to stay CollisionEps inside the
        // edges; for example left edge 0, eps 0.01 and x -0.2 save x 0.01.
        if (_platform != null && _platform.IsStatic())
        {
            _lastGroundPos = transform.position;
            _lastGroundDirection = Direction;

            var left = ColliderHelper.Left(_platform) + Configs.CollisionEps;
            if (_lastGroundPos.x < left)
            {
                _lastGroundPos.x = left;
            }
            else
            {
                var right = ColliderHelper.Right(_platform) - Configs.CollisionEps;
                if (_lastGroundPos.x > right)
                {
                    _lastGroundPos.x = right;
                }
            }
        }
    }

    // mark: State
    public int NormalGunDamage
    {
        get
        {
            return _normalGunDamage;
        }
    }

    public int SpecialGunDamage
    {
        get
        {
            return _specialGunDamage;
        }
    }

    private void InitPlayerDamage()
    {
        // Gun damage is only computed for a usable gun; otherwise both values stay 0.
        if (_gunCmp.IsUsable)
        {
            _normalGunDamage = PCInfo.GunDamage;
            _specialGunDamage = PCInfo.GunDamageInfo.GetFinal(_gunCmp.GunData.SpecialBullet.Damage);
        }
    }

    public override MoveHelper MoveHelper
    {
        get
        {
            return _moveHelper;
        }
    }

    public float JumpHeight
    {
        set
        {
            _moveHelper.JumpHeight = value;
        }
    }

    public float JumpSpeed
    {
        set
        {
            _moveHelper.JumpSpeed = value;
        }
    }

    private void InitMove()
    {
        // The jump and speed values set here are the defaults that ResetMoveSpeed and OnJumpUp
        // later overwrite or restore.
        _jumpHeight = _config.JumpHeight;
        _speedX = _config.WalkSpeed;
        _speedY = _config.JumpSpeed;
    }

    public override void StopMove()
    {
        _moveHelper.Stop();
    }

    private void SetSpeed(float speed)
    {
        _speedX = speed;
        // Unlike Walk, this changes the speed of the current movement without starting a new one.
        _moveHelper.SetSpeed(speed);
    }

    /// <summary>
    /// 往前走
    /// </summary>
    public void Walk(float speed)
    {
        _speedX = speed;
        _moveHelper.HMove(speed, Direction);
    }

    public override void HMoveBy(float delta, float speed, HDirection direction, System.Action callback)
    {
        _speedX = speed;
        _moveHelper.HMoveBy(delta, speed, direction, callback);
    }

    public void HMoveBy(AnimationCurveData curveData, HDirection direction, System.Action callback)
    {
        // The reported speed is the curve's distance over its duration; for example Target 3 and
        // Duration 0.5 give 6.
        _speedX = curveData.Target / curveData.Duration;
        _moveHelper.HMoveBy(curveData, direction, callback);
    }

    public void HMoveTo(float endX, float speed, System.Action callback)
    {
        _speedX = speed;

        // The player turns toward endX first and then moves the absolute distance; for example x 4
        // and endX 1 turn the player by the sign of -3 and move 3 units.
        var deltaX = endX - transform.position.x;
        Direction = deltaX.ToHDirection();
        _moveHelper.HMoveBy(Mathf.Abs(deltaX), speed, Direction, callback);
    }

    public void DMoveDown(float angle, float speed, float acc, HDirection direction)
    {
        _moveHelper.DMoveDown(angle, speed, acc, direction);
    }

    public void DMoveUp(float angle, float speed, float acc, HDirection direction)
    {
        _moveHelper.DMoveUp(angle, speed, acc, direction);
    }

    public void MoveForward(MoveData data)
    {
        // Forward uses the descending diagonal in the facing direction, and backward the rising
        // one in the opposite direction.
        _moveHelper.DMoveDown(data.Angle, data.Speed, data.Acc, Direction);
    }

    public void MoveBackward(MoveData data)
    {
        _moveHelper.DMoveUp(data.Angle, data.Speed, data.Acc, Direction.Reverse());
    }

    public void JumpUp()
    {
        // A double jump passes _jumpHeight minus DoubleJumpTop as an extra argument to the helper;
        // both jumps use the horizontal direction of the held navigation button.
        if (IsDoubleJump)
        {
            _moveHelper.JumpUp(_jumpHeight, _speedX, _speedY, _jumpHeight - _config.DoubleJumpTop, ControlDirection);
        }
        else
        {
            _moveHelper.JumpUp(_jumpHeight, _speedX, _speedY, ControlDirection);
        }
    }

    public void JumpUp(float height, float speedX, float speedY, HDirection direction)
    {
        _speedX = speedX;

        _moveHelper.JumpUp(height, speedX, speedY, direction);
    }

    public void JumpDown()
    {
        _moveHelper.JumpDown(_jumpHeight, _speedX, _speedY, ControlDirection);
    }

    public void JumpDown(float height, float speedX, float speedY, HDirection direction)
    {
        _speedX = speedX;

        _moveHelper.JumpDown(height, speedX, speedY, direction);
    }

    public void ResetMoveSpeed()
    {
        _speedX = _config.WalkSpeed;
    }

    private void UpdateMove(float deltaTime)
    {
        // Movement is applied only when the helper reports some; the collision helper clamps both
        // deltas before the transform moves.
        if (_moveHelper.Update(deltaTime))
        {
            var deltaX = _moveHelper.DeltaX;
            var deltaY = _moveHelper.DeltaY;

            _collisionHelper.Fix(ref deltaX, ref deltaY);

            Translate(deltaX, deltaY);
        }
    }

    private void InitPlayerPropertie()
    {
        // Heroes keep the ammo capacity from their own gun data; other players take it from
        // PCInfo.
        if (!IsHero())
        {
            _gunCmp.MaxAmmo = PCInfo.Ammo;
        }
    }

    private void ApplyPlayerPropertie()
    {
        // HP and mana are built at full configured size, and the skill cost is cached for
        // ExecActionButton and SpecialSkillActive.
        _hpCmp.Construct(ConfigHp, -1);
        _manaCmp.Construct(ConfigMana, -1);

        _skillMana = ConfigSkillMana;
    }

    private void InitSkin()
    {
        if (_playerSkinCmp != null)
        {
            _playerSkinCmp.ApplyHatSkin(GamePrefs.PlayerHatIndex);
            _playerSkinCmp.ApplyShirtSkin(GamePrefs.PlayerShirtIndex);
        }
    }

    private PlayerController _controller;
    private ControlButtonType _navigationButtonType;
    private ControlButtonType _actionButtonType;
    /// <summary>
    /// Both timers use -1 as "not running".
    /// </summary>
    private float _actionButtonTime = -1;
    private float _airAttackTime = -1;
    private bool _inputEnabled;

    [SerializeField]
    private PlayerConfig _config;

    private HPComponent _manaCmp = new HPComponent();
    private HPComponent _extraManaCmp = new HPComponent ();
    private HPComponent _shieldCmp = new HPComponent();

    private float _jumpHeight;
    private float _speedX;
    private float _speedY;

    private int _normalGunDamage;
    private int _specialGunDamage;

    private PlayerFlag _flags;

    /// <summary>
    /// While true, OnStand enters the auto-run agent instead of the stand agent.
    /// </summary>
    private bool _isAutoRun;

    // Mark: Agent
    protected Cydavia.Entity.PC.BaseSkill _skillAgent;
    private Cydavia.Entity.PC.Grab _grabAgent;
    private Cydavia.Entity.PC.Grabber _grabber;
    private Cydavia.Entity.PC.BaseThrow _throwAgent;
    private Cydavia.Entity.PC.Defend _defend;
    private Cydavia.Entity.PC.Stand _standAgent = new Cydavia.Entity.PC.Stand();
    private Cydavia.Entity.PC.Walk _walkAgent = new Cydavia.Entity.PC.Walk();
    private Cydavia.Entity.PC.Run _runAgent = new Cydavia.Entity.PC.Run();
    private Cydavia.Entity.PC.RunAttack _runAttackAgent = new Cydavia.Entity.PC.RunAttack();
    private Cydavia.Entity.PC.JumpUp _jumpUpAgent = new Cydavia.Entity.PC.JumpUp();
    private Cydavia.Entity.PC.JumpDown _jumpDownAgent = new Cydavia.Entity.PC.JumpDown();
    private Cydavia.Entity.PC.Fall _fallAgent = new Cydavia.Entity.PC.Fall();
    private Cydavia.Entity.PC.Stun _stunAgent = new Cydavia.Entity.PC.Stun();
    private PlayerGroundShooting _groundShootingAgent = new PlayerGroundShooting();
    protected Cydavia.Entity.PC.GroundAttack _groundAttackAgent = new Cydavia.Entity.PC.GroundAttack();
    private Cydavia.Entity.PC.AirAttack _airAttackAgent = new Cydavia.Entity.PC.AirAttack();
    private Cydavia.Entity.PC.AirBackward _airBackwardAgent = new Cydavia.Entity.PC.AirBackward();
    private Cydavia.Entity.PC.FallDown _fallDownAgent = new Cydavia.Entity.PC.FallDown();
    private Cydavia.Entity.PC.Slip _slipAgent = new Cydavia.Entity.PC.Slip();
    private Cydavia.Entity.PC.Die _dieAgent = new Cydavia.Entity.PC.Die();
    private Cydavia.Entity.PC.AutoRun _autoRunAgent = new Cydavia.Entity.PC.AutoRun();

    /// <summary>
    /// Starting with the Null agent lets the first SetAgent call OnExit without a null check.
    /// </summary>
    private Cydavia.Entity.PC.PlayerAgent _agent = Cydavia.Entity.PC.PlayerAgent.Null;
    private Cydavia.Entity.PC.PlayerAgent _prevAgent;

    public PlayerState PrevState
    {
        get
        {
            // None until the first real state change has happened.
            return _prevAgent != null ? _prevAgent.State : PlayerState.None;
        }
    }

    public bool Standing
    {
        get
        {
            return _agent == _standAgent;
        }
    }

    public bool Walking
    {
        get
        {
            return _agent == _walkAgent;
        }
    }

    public bool Running
    {
        get
        {
            // Running also covers the run attack, so ForceStand and OnGameEnded stop both.
            return _agent == _runAgent || _agent == _runAttackAgent;
        }
    }

    public bool Skilling
    {
        get
        {
            return _agent == _skillAgent;
        }
    }

    public bool Attacking
    {
        get
        {
            return _agent == _groundAttackAgent || _agent == _airAttackAgent || Skilling;
        }
    }

    public override bool Stunning
    {
        get
        {
            return _agent == _stunAgent;
        }
    }

    public bool FallingDown
    {
        get
        {
            return _agent == _fallDownAgent;
        }
    }

    public bool Falling
    {
        get
        {
            return _agent == _fallAgent;
        }
    }

    public bool PrevRunJumping
    {
        get
        {
            // True only when the previous state was a jump started while running.
            if (_prevAgent != null)
            {
                if (_prevAgent == _jumpUpAgent)
                {
                    return _jumpUpAgent.Running;
                }
                else if (_prevAgent == _jumpDownAgent)
                {
                    return _jumpDownAgent.Running;
                }
            }
            return false;
        }
    }

    public Cydavia.Entity.PC.Grabber Grabber
    {
        get
        {
            return _grabber;
        }
    }

    public Cydavia.Entity.PC.Walk WalkAgent
    {
        get
        {
            return _walkAgent;
        }
    }

    public Cydavia.Entity.PC.Run RunAgent
    {
        get
        {
            return _runAgent;
        }
    }

    protected virtual void CreateAgents()
    {
        // Grab and grabber exist only when GrabData is set; throw and skill agents come from
        // virtual factories so subclasses can replace them.
        var grabPlayerCfg = this.GrabData;
        if (grabPlayerCfg != null)
        {
            _grabAgent = new Cydavia.Entity.PC.Grab();
            _grabber = new Cydavia.Entity.PC.Grabber(grabPlayerCfg);
        }

        _throwAgent = CreateThrowAgent();

        _skillAgent = CreateSkillAgent();
    }

    protected virtual Cydavia.Entity.PC.BaseThrow CreateThrowAgent()
    {
        // The throw agent is created only once HoldThrowLevel is above 0, matching the rule for
        // GrabData.
        var throwPlayerCfg = GamePrefs.HoldThrowLevel > 0 ? _config.ThrowData : null;
        if (throwPlayerCfg != null)
        {
            var skill = new Cydavia.Entity.PC.Throw();
            skill.Construct(throwPlayerCfg);

            return skill;
        }
        return null;
    }

    protected virtual Cydavia.Entity.PC.BaseSkill CreateSkillAgent()
    {
        var skill = new Cydavia.Entity.PC.Skill();
        skill.Construct(_config);
        return skill;
    }

    private void InitAgents()
    {
        // Every agent is given this player before use; the optional grab, throw and defend agents
        // are constructed only when they exist.
        if (_grabber != null)
        {
            _grabber.Construct(this);
        }

        _standAgent.Construct(this);
        _walkAgent.Construct(this);
        _runAgent.Construct(this);
        _runAttackAgent.Construct(this);
        _jumpUpAgent.Construct(this);
        _jumpDownAgent.Construct(this);
        _fallAgent.Construct(this);
        _stunAgent.Construct(this);


        _groundAttackAgent.Construct(this);
        _groundShootingAgent.Construct(this);
        _airAttackAgent.Construct(this);
        _airBackwardAgent.Construct(this);
        _skillAgent.Construct(this);
        _fallDownAgent.Construct(this);
        _slipAgent.Construct(this);
        _dieAgent.Construct(this);

        if (_grabAgent != null)
        {
            _grabAgent.Construct(this);
        }
        if (_throwAgent != null)
        {
            _throwAgent.Construct(this);
        }

        _autoRunAgent.Construct(this);

        var defendData = this.DefendData;
        if (defendData != null)
        {
            _defend = new Cydavia.Entity.PC.Defend();
            _defend.Construct(this);
        }

        // Listening for enemy deaths lets OnEnemyDied drop a grabbed enemy that dies mid-hold.
        Messenger.AddListener<Enemy>(EventID.EnemyDied, OnEnemyDied);
    }

    private void SetAgent(Cydavia.Entity.PC.PlayerAgent agent)
    {
        // While ammo remains, every state change tells listeners whether the new agent allows
        // shooting.
        if (Ammo > 0)
        {
            if (agent.Shootable)
            {
                Messenger.Broadcast(EventID.PlayerShootable, true);
            }
            else
            {
                Messenger.Broadcast(EventID.PlayerShootable, false);
            }
        }

        // Leaving the grab state for anything but a throw lets the enemy go: the grabber releases
        // when moving to stand and stops otherwise. Moving to a throw keeps the enemy for
        // ThrowEnemy and just stops the grabber.
        if (_agent == _grabAgent)
        {
            if (agent != _throwAgent)
            {
                // 放弃被抓的敌人
                ReleaseEnemy();

                if (agent == _standAgent)
                {
                    _grabber.OnRelease();
                }
                else
                {
                    _grabber.Stop();
                }
            }
            else
            {
                _grabber.Stop();
            }
        }

        if (_agent != agent)
        {
            _agent.OnExit();

            // The walk agent's run start time is kept only when walking turns into standing or
            // running.
            if (_agent == _walkAgent && agent != _standAgent && agent != _runAgent)
            {
                _walkAgent.SetRunStartTime(-1);
            }

            // A jump started from a ground state saves the take-off point as the revive position.
            if (_agent == _standAgent || _agent == _walkAgent || _agent == _runAgent || _agent == _runAttackAgent)
            {
                if (agent == _jumpUpAgent)
                {
                    // 开始跳跃时保存落脚点信息
                    SaveGroundInfo();
                }
            }

            _prevAgent = _agent;
            _agent = agent;
        }
        // OnEnter runs even when the agent is unchanged, so re-entering a state restarts it
        // without an OnExit.
        _agent.OnEnter();
    }

    public void OnGround()
    {
        // 在地上
        DeltaY = 0;

        // Landing stops the air attack timer and gives back the double jump.
        ResetAirAttack();
        DoubleJumpEnabled = true;
    }

    public void OnStand()
    {
        // Only a grounded player can stand or auto-run; otherwise the fall agent is entered.
        if (IsGround)
        {
            OnGround();

            if (_isAutoRun)
            {
                SetAgent(_autoRunAgent);
            }
            else
            {
                SetAgent(_standAgent);
            }
        }
        else
        {
            OnFall();
        }
    }

    public void OnWalk()
    {
        SetAgent(_walkAgent);
    }

    public void OnRun()
    {
        // The run start time goes to the walk agent, and SetAgent keeps it when walking changes
        // into running.
        _walkAgent.SetRunStartTime(Time.time);
        SetAgent(_runAgent);
    }

    public void OnRunAttack()
    {
        SetAgent(_runAttackAgent);
    }

    public void OnJumpUp()
    {
        OnJumpUp(_config.JumpHeight, _config.JumpSpeed, false);
    }

    public void OnJumpUp(float height, float speed, bool isDoubleJump = false, bool playJumpSound = true)
    {
        // These values are read by JumpUp while the jump agent runs.
        _jumpHeight = height;
        _speedY = speed;

        IsDoubleJump = isDoubleJump;
        PlayJumpSound = playJumpSound;

        SetAgent(_jumpUpAgent);
    }

    public void OnDoubleJump()
    {
        Manager.LogEventUseSkill(SkillType.DoubleJump);

        // The double jump is used up until the next OnGround.
        DoubleJumpEnabled = false;

        OnJumpUp(_config.JumpHeight, _config.JumpSpeed, true);
    }

    public void OnJumpDown()
    {
        IsDoubleJump = false;

        SetAgent(_jumpDownAgent);
    }

    public void OnFall()
    {
        SetAgent(_fallAgent);
    }

    public void OnStun()
    {
        ResetAirAttack();
        SetAgent(_stunAgent);
    }

    public void OnGroundAttack()
    {
        SetAgent(_groundAttackAgent);
    }

    public void OnGroundShootingAttack()
    {
        // With the run attack unlocked, a call from another state first moves to walk (a
        // navigation button held) or stand (none held) and returns without shooting; the next call
        // then enters shooting. Example: running with Right held leads to walk first, then to
        // shooting. Without the run attack, a running player is slowed to walk speed and shoots at
        // once.
        if (RunAttackEnabled)
        {
            if (_agent != _groundShootingAgent)
            {
                if (HoldingNavigationButtonType != ControlButtonType.None)
                {
                    if (_agent != _walkAgent)
                    {
                        OnWalk();
                        return;
                    }
                }
                else if (_agent != _standAgent)
                {
                    OnStand();
                    return;
                }
            }
        }
        else
        {
            if (_agent == _runAgent)
            {
                SetSpeed(_config.WalkSpeed);
            }
        }

        SetAgent(_groundShootingAgent);
    }

    public void OnAirAttack()
    {
        Manager.LogEventUseSkill(SkillType.AirAttack);

        // Stopping the timer keeps UpdateController from firing a second air attack.
        _airAttackTime = -1;
        SetAgent(_airAttackAgent);
    }

    public void OnAirBackward()
    {
        // Starting the timer at 0 lets UpdateController fire a buffered attack once
        // AirAttackMinTime has passed.
        _airAttackTime = 0;
        SetAgent(_airBackwardAgent);
    }

    public void OnDefend()
    {
        SetAgent(_defend);
    }

    public void OnSpecialSkill()
    {
        Manager.LogEventUseSkill(SkillType.SpecialSkill);
        SetAgent(_skillAgent);
    }

    public void OnFallDown(float slideDistance)
    {
        _fallDownAgent.SlideDistance = slideDistance;

        SetAgent(_fallDownAgent);
    }

    public void OnSlip(Collider2D col)
    {
        // The slip agent reads this collider through SlipCollider.
        _slipCollider = col;

        SetAgent(_slipAgent);
    }

    public void OnDie()
    {
        SetAgent(_dieAgent);

        // Death is broadcast after the die agent has been entered.
        Messenger.Broadcast(EventID.PlayerDied, this);
    }

    public void OnRevive(global::System.Action callback)
    {
        // HP and base mana are refilled, while shield and extra mana are not restored.
        _hpCmp.Count = _hpCmp.Total;
        _manaCmp.Count = _manaCmp.Total;

        // The platform is cleared before attaching to the saved ground point, so the old platform
        // reference is not reused.
        _platform = null;
        AttachPlatform(_lastGroundPos.x, _lastGroundPos.y);
        Direction =_lastGroundDirection;

        SetShow(false);

        EffectManager.PlayEffect(_config.ReviveEffectPrefab, transform.position, false);
        SoundManager.PlaySound(SoundID.Revive);

        // After 0.2 seconds hidden, the player reappears, stands, regains input and runs the
        // callback. It then becomes immortal for ReviveImmortalTime and deals revive area damage
        // that skips chests.
        gameObject.DelayCall(0.2f, new DG.Tweening.TweenCallback(() =>
        {
            SetShow(true);
            OnStand();
            InputEnabled = true;
            callback();

            SetImmortal(_config.ReviveImmortalTime);

            int damage, force;
            SingletonScriptableObject<PlayerBulletConfig>.Instance.GetReviveBullet(out damage, out force);

            PlayerStaticBullet.AreaDamage(this, _config.ReviveBulletPrefab, damage, force, _config.SpecialSkillDamageEffect, true, (collider) =>
            {
                return !collider.transform.HasComponent<Chest>();
            });
        }), false);
    }

    public void OnContinue()
    {
        // A buffered action wins over a held navigation button, and with neither the player
        // stands.
        StopMove();
        UpdateDirection();
        if (ExecActionButton())
        {
            return;
        }
        if (ExecNavigationButton())
        {
            return;
        }
        OnStand();
    }

    public void Grab(Enemy enemy)
    {
        var pos = enemy.transform.position;

        // 调整被抓的敌人位置
        var col = enemy.Collider;
        // The enemy is moved so its near edge sits CollisionPadding away from the player on the
        // facing side; for example player left 5.0, enemy right 4.8 and padding 0.1 shift it by
        // 0.1, leaving its right edge at 4.9.
        if (Direction.IsLeft())
        {
            pos.x += ColliderHelper.Left(_collider) - ColliderHelper.Right(col) - Configs.CollisionPadding;
        }
        else
        {
            pos.x += ColliderHelper.Right(_collider) - ColliderHelper.Left(col) + Configs.CollisionPadding;
        }

        enemy.transform.position = pos;

        _grabbedEnemy = enemy;
        // The enemy is told to face back toward the player.
        enemy.OnGrabbed(Direction.Reverse());

        SetAgent(_grabAgent);
    }

    public void ReleaseEnemy()
    {
        if (_grabbedEnemy != null)
        {
            var enemy = _grabbedEnemy;
            // The field is cleared before OnReleased so a nested call to this method sees no
            // enemy.
            _grabbedEnemy = null;
            enemy.OnReleased();
        }
    }

    public void OnThrow(HDirection direction)
    {
        Manager.LogEventUseSkill(SkillType.HoldThrow);

        _throwDirection = direction;

        SetAgent(_throwAgent);
    }

    public void ThrowEnemy(ThrowDataAdapter data)
    {
        // The enemy leaves the field before it is thrown in the player's facing direction.
        var enemy = _grabbedEnemy;
        _grabbedEnemy = null;
        enemy.OnThrowed(data, Direction);
    }

    public void MoveTo(float endX, global::System.Action callback = null)
    {
        // With _isAutoRun set, any later OnStand enters auto-run, so a player that is jumping or
        // falling starts it once grounded. The buttons are hidden only if they were showing, and
        // only those are shown again on arrival.
        _isAutoRun = true;

        var mainGameUI = SimpleSingleton<MainGameUI>.Instance;
        var showingControlButtons = mainGameUI.ShowingControlButtons;

        _autoRunAgent.Construct(endX, () =>
        {
            _isAutoRun = false;

            if (showingControlButtons)
            {
                mainGameUI.SetShowControlButtons(true);
            }

            OnStand();
            callback.SafeInvoke();
        });
        if (Standing || Walking || Running)
        {
            SetAgent(_autoRunAgent);
        }

        if (showingControlButtons)
        {
            mainGameUI.SetShowControlButtons(false);
        }
    }

    private void OnEnemyDied(Enemy enemy)
    {
        // Only the grabbed enemy matters: its death stops the grabber and returns the player to
        // stand.
        if (enemy == _grabbedEnemy)
        {
            _grabbedEnemy = null;
            _grabber.Stop();
            OnStand();
        }
    }

    /// <summary>
    /// 检查是否可以空中技能
    /// </summary>
    public bool CanAirAttack()
    {
        // 在地面，不能空中技能
        if (IsGround)
        {
            return false;
        }

        // 起跳后空中技能间隔
        if (_airAttackTime >= 0 && _airAttackTime < AirAttackMinTime)
        {
            return false;
        }

        // 是否可以空中技能
        if (!_airAttackAgent.CanAttack())
        {
            return false;
        }

        return Height >= AirAttackMinHeight;
    }

    public void ExecNavigationButton(ControlButtonType type)
    {
        var direction = type.Direction();

        // Facing and movement direction are both set from the button.
        Direction = direction;
        MoveDirection = direction; 
    }

    public bool ExecActionButton(ControlButtonType type)
    {
        if (type.IsAttack())
        {
            // On the ground with ammo and a shootable agent, an attack counts as handled even when
            // the gun is not ready, so it never falls through to a melee attack.
            if (IsGround && Ammo > 0 && _agent.Shootable)
            {
                if (_gunCmp.ReadyToShoot)
                {
                    OnGroundShootingAttack();
                }
                return true;
            }
            else if (IsGround)
            {
                if (_agent.GroundAttackEnabled)
                {
                    OnGroundAttack();
                    return true;
                }
            }
            else
            {
                if (CanAirAttack())
                {
                    OnAirAttack();
                    return true;
                } 
            }
        }
        else if (type.IsJump())
        {
            if (JumpEnabled)
            {
                if (IsGround)
                {
                    OnJumpUp();
                    return true;
                }
                else if (DoubleJumpable && MovingDown)
                {
                    OnDoubleJump();
                    return true;
                }
            }
        }
        else if (type.IsSkill())
        {
            // The skill needs a mana pool, ground contact and an agent that allows it; the cost
            // goes through the Mana setter, so extra mana pays first.
            if (_manaCmp.Total > 0 && IsGround && _agent.SpecialSkillEnabled)
            {
                if (_manaCmp.Count >= _skillMana)
                {
                    this.Mana -= _skillMana;
                    OnSpecialSkill();
                    return true;
                }
            }
        }

        return false;
    }

    public bool ExecNavigationButton()
    {
        // A held navigation button always starts walking, whatever the current state.
        if (_navigationButtonType != ControlButtonType.None)
        {
            OnWalk();
            return true;
        }
        return false;
    }

    public bool ExecActionButton()
    {
        // The buffer is cleared only when the stored action was carried out; otherwise it waits
        // for its timer.
        if (ExecActionButton(_actionButtonType))
        {
            ClearActionButton();
            return true;
        }
        return false;
    }

    /// <summary>
    /// 更新手枪连射
    /// </summary>
    public void UpdateGun()
    {
        // While attack is held with an automatic gun, every call tries a fresh attack, and the
        // gun's ReadyToShoot check sets the actual fire rate.
        if (HoldingActionButtonType == ControlButtonType.Attack)
        {
            if (CanShootAutomatic)
            {
                ExecActionButton(ControlButtonType.Attack);
            }
        }
    }

    public void SetString(string s)
    {

    }
}
