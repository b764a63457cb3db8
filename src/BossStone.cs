using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rocks the gorilla calls down. MakeItRain drops StoneCount stones across the camera view,
/// one every Interval seconds, starting on the side away from the boss and ending next to it. A
/// stone falls from above the view at FallSpeed until its bottom reaches the platform below it (or
/// the view's bottom), hurting the player once if it touches them on the way, and breaks on landing.
/// </summary>
public class BossStone : SimpleSingleton<BossStone>
{
    private class FallingStone
    {
        public Transform Transform;
        public Collider2D Collider;
        public float Delay;
        public float GroundY;
        public float BottomOffset;
        public bool HitPlayer;
    }

    /// <summary>
    /// Stones start this far above the top of the view.
    /// </summary>
    private static readonly float SpawnHeight = 1f;

    [SerializeField]
    private GameObject _stonePrefab;

    [SerializeField]
    private int _stoneCount = 5;

    [SerializeField]
    private float _interval = 0.3f;

    [SerializeField]
    private float _fallSpeed = 15f;

    /// <summary>
    /// Stones keep this far inside the left and right edges of the view.
    /// </summary>
    [SerializeField]
    private float _edgePadding = 1f;

    [SerializeField]
    private int _damage = 1;

    [SerializeField]
    private int _force = 1;

    private readonly List<FallingStone> _stones = new List<FallingStone>();

    /// <summary>
    /// The stage's BossStone, made from PrefabFactory's prefab the first time one is needed.
    /// </summary>
    public static new BossStone Instance
    {
        get
        {
            var instance = SimpleSingleton<BossStone>.Instance;
            if (instance == null)
            {
                var prefab = SingletonScriptableObject<PrefabFactory>.Instance.BossStone;
                if (prefab != null)
                {
                    instance = Instantiate(prefab).GetComponent<BossStone>();
                    SimpleSingleton<BossStone>._instance = instance;
                }
            }
            return instance;
        }
    }

    public void MakeItRain(bool bossOnLeft)
    {
        var count = Mathf.Max(_stoneCount, 0);
        if (count == 0)
        {
            return;
        }

        var left = CameraManager.CameraLeft + _edgePadding;
        var right = CameraManager.CameraRight - _edgePadding;
        var top = CameraManager.CameraTop + SpawnHeight;
        var bottom = CameraManager.CameraBottom;
        var step = (right - left) / count;

        for (int i = 0; i < count; i++)
        {
            // Slot 0 is the leftmost; with the boss on the left the first stone takes the last slot.
            var slot = bossOnLeft ? count - 1 - i : i;
            var x = left + step * (slot + Random.Range(0.25f, 0.75f));
            _stones.Add(CreateStone(new Vector3(x, top, 0f), bottom, i * _interval));
        }
    }

    /// <summary>
    /// Removes every stone still waiting or falling.
    /// </summary>
    public void ClearStone()
    {
        for (int i = 0; i < _stones.Count; i++)
        {
            if (_stones[i].Transform != null)
            {
                Destroy(_stones[i].Transform.gameObject);
            }
        }
        _stones.Clear();
    }

    private FallingStone CreateStone(Vector3 position, float viewBottom, float delay)
    {
        GameObject obj;
        if (_stonePrefab != null)
        {
            obj = _stonePrefab.Create(transform, position);
        }
        else
        {
            // Without art a stone is a plain one-unit box.
            obj = new GameObject("Stone");
            obj.transform.SetParent(transform);
            obj.transform.position = position;
            obj.AddComponent<BoxCollider2D>().isTrigger = true;
        }

        var stone = new FallingStone();
        stone.Transform = obj.transform;
        stone.Collider = obj.GetComponent<Collider2D>();
        stone.Delay = delay;
        stone.BottomOffset = stone.Collider != null ? position.y - ColliderHelper.Bottom(stone.Collider) : 0f;

        var platform = MainGame.GetBelowPlatform(position.x, position.y, position.y - viewBottom + SpawnHeight);
        stone.GroundY = platform != null ? ColliderHelper.Top(platform) : viewBottom;

        obj.SetActive(delay <= 0f);
        return stone;
    }

    private void Update()
    {
        var deltaTime = Time.deltaTime;
        var player = MainGame.MainPlayer;

        for (int i = _stones.Count - 1; i >= 0; i--)
        {
            var stone = _stones[i];
            if (stone.Transform == null)
            {
                _stones.RemoveAt(i);
                continue;
            }

            if (stone.Delay > 0f)
            {
                stone.Delay -= deltaTime;
                if (stone.Delay > 0f)
                {
                    continue;
                }
                stone.Transform.gameObject.SetActive(true);
            }

            var position = stone.Transform.position;
            position.y -= _fallSpeed * deltaTime;
            var landed = position.y - stone.BottomOffset <= stone.GroundY;
            if (landed)
            {
                position.y = stone.GroundY + stone.BottomOffset;
            }
            stone.Transform.position = position;

            if (!stone.HitPlayer && player != null && stone.Collider != null && player.Collider != null
                && ColliderHelper.IsOverlap(stone.Collider, player.Collider))
            {
                stone.HitPlayer = true;
                HitPlayer(player, position);
            }

            if (landed)
            {
                var effect = SingletonScriptableObject<EffectFactory>.Instance.StoneHitEffect;
                if (effect != null)
                {
                    EffectManager.PlayEffect(effect, new Vector3(position.x, stone.GroundY, position.z));
                }
                Destroy(stone.Transform.gameObject);
                _stones.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// The hit is sent as from the boss, so the player reacts to a boss attack, and knocks the
    /// player away from the stone.
    /// </summary>
    private void HitPlayer(Player player, Vector3 stonePosition)
    {
        MonoBehaviour sender = MainGame.Boss != null ? (MonoBehaviour)MainGame.Boss : this;
        var direction = player.transform.position.x < stonePosition.x ? HDirection.Left : HDirection.Right;
        player.OnDamaged(sender, _damage, _force, direction);
    }

    protected override void OnDestroy()
    {
        ClearStone();
        base.OnDestroy();
    }
}
