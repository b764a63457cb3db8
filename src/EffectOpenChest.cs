/*
 * Plays the reward chest sequence. Construct rolls the rewards from the config, sizes the row of
 * reward slots and sends the chest along a QuadBezierAction through _control to _end over
 * _duration. When the flight ends, the chest glows, opens and spawns one reward UI per item at
 * half-second intervals into evenly spaced slots across _parentItemBonus. After the last item the
 * rewards are granted through Manager and PCInfo and the idle animation starts. A left click then
 * runs the finish callback, hides the overlay and destroys the chest. Construct must run first,
 * since it sets up the animator, items, slots and overlay that the coroutine and Update use.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Net.Mime;
using Mission2.Chest.Reward;
using UnityEngine;

public class EffectOpenChest : MonoBehaviour {
    /// <summary>
    /// Config 
    /// </summary>
    [SerializeField]
    private MissionChestRewardConfig _config;
    
    /// <summary>
    /// Transform
    /// </summary>
    private float _sizeWidthItemBonus;
    /// <summary>
    /// _sizeWidthItemBonus is the total row width the rewards are spread over, and _sizeWidth is
    /// one slot of that row; both are set together in InitPoint.
    /// </summary>
    private float _sizeWidth;
    
    
    /// <summary>
    /// Effect
    /// </summary>
    private Animator _animator;
    /// <summary>
    /// Animator trigger hashes, computed once and shared by all instances: open fires after the
    /// flight, showItem fires for each spawned reward, and open_idle fires after the last one.
    /// </summary>
    private static readonly int OpenChest = Animator.StringToHash("open");
    private static readonly int ShowItem = Animator.StringToHash("showItem");
    private static readonly int OpenIdle = Animator.StringToHash("open_idle");

    [SerializeField]
    private float _duration;

    [SerializeField]
    private Vector3 _end;

    [SerializeField]
    private Vector3 _control;

    [SerializeField]
    private GameObject _itemBonus;

    [SerializeField]
    private RectTransform _parentItemBonus;

    [SerializeField] 
    protected GameObject _glow;
    
    /// <summary>
    /// Pause between consecutive reward spawns; the one instance is reused for every yield.
    /// </summary>
    private WaitForSeconds SpawnTime =  new WaitForSeconds(0.5f);
    private OverlayUI _overlay;
    /// <summary>
    /// Stays false until every reward is spawned and granted, so Update ignores clicks made during
    /// the animation.
    /// </summary>
    private bool _touchEnable = false;

    private RewardItemData[] _items;
    
    private Action _onFinishEffect;

    /// <summary>
    /// Narrows the row by 100 units only when there are exactly two rewards, so a pair sits closer
    /// together; any other count uses the full parent width.
    /// </summary>
    private float GetOffet(int totalItem)
    {
        if (totalItem == 2)
        {
            return -100;
        }
        return 0;
    }
    
    /// <summary>
    /// Init
    /// </summary>
    /// <param name="start"></param>
    /// <param name="overLay"></param>
    public void Construct(Vector3 start, OverlayUI overLay, Action callback)
    {
        _animator = GetComponent<Animator>();
        _onFinishEffect = callback;
        transform.position = start;
        
        
        // InitPoint reads _items.Length, so the rewards must be rolled before it runs.
        _items = _config.GetRandomItems();

        InitPoint();
        _overlay = overLay;
        _glow.SetShow(false);
        QuadBezierAction qBeAction = QuadBezierAction.BezierTo(_control, _end, _duration);
        // The glow, the open trigger and the spawn coroutine start only in the flight's completion
        // callback.
        gameObject.PlayAction(qBeAction, () =>
        {
            _glow.SetShow(true);
            _animator.SetTrigger(OpenChest);
            StartCoroutine(SpawnItemBonus());
        }, true);
        // The overlay is shown over the same duration as the flight.
        _overlay.OnShow(_duration);
    }

    private void InitPoint()
    {
        int total = _items.Length;
        // Example: a 600-wide parent with three items gives a 600 row and 200-wide slots; with two
        // items the row shrinks to 500 and each slot is 250.
        _sizeWidthItemBonus =  _parentItemBonus.sizeDelta.x + GetOffet(total);
        _sizeWidth = _sizeWidthItemBonus / total;
    }

    /// <summary>
    /// Get Point
    /// </summary>
    /// <param name="count"></param>
    /// <returns></returns>
    private Vector2 GetPoint(int count)
    {
        // count is 1-based: slot n is centred at rowStart + width*n - width/2. With a 600 row of
        // three slots at anchor x 0, counts 1 to 3 give x = -200, 0 and 200.
        Vector2 parentAnchor = _parentItemBonus.anchoredPosition;
        float posStart = parentAnchor.x - _sizeWidthItemBonus / 2f;
        float posX = posStart + _sizeWidth * count - _sizeWidth / 2f;
        return new Vector2(posX, parentAnchor.y);
    }
    
    /// <summary>
    /// Spawn
    /// </summary>
    /// <returns></returns>
    private IEnumerator SpawnItemBonus()
    {
        int itemCount = _items.Length; 
        var count = 0;
        while (true)
        {
            // count++ runs before GetPoint(count) is evaluated, so item i lands in slot i+1. At
            // least one item is required, because the first spawn happens before the count is
            // checked.
            this.SpawnItem(_items[count++], GetPoint(count));
            yield return SpawnTime;
            // After the pause that follows the final spawn, the rewards are granted, the idle
            // animation starts and clicks are accepted.
            if (count == itemCount)
            {
                AddBonus();
                _animator.SetTrigger(OpenIdle);
                _touchEnable = true;
                break;
            }
        }

        yield return null;
    }

    /// <summary>
    /// Item
    /// </summary>
    /// <param name="item"></param>
    private void SpawnItem(RewardItemData item, Vector3 end)
    {
        _animator.SetTrigger(ShowItem);
        // Each reward is created under the chest at the chest's position. If it carries
        // ItemBonusUI, it flies from there toward its slot in _parentItemBonus, and the burst
        // effect plays only for such items.
        var obj = _itemBonus.CreateUI(transform);
        obj.transform.position = transform.position;
        ItemBonusUI itemBonus = obj.GetComponent<ItemBonusUI>();
        
        if (itemBonus != null)
        {
            SpawnEffect();
            
            itemBonus.Construct(item,transform.position, end, _parentItemBonus);
        }
    }

    private void Update()
    {
        // Once touch is enabled, any left click runs the finish callback, hides the overlay with
        // the same duration and removes the whole chest object.
        if (Input.GetMouseButtonDown(0) && _touchEnable)
        {
            _onFinishEffect();
            _overlay.OnHide(_duration);
            Destroy(gameObject);
        }
        
        // The glow turns clockwise at 100 degrees per second on every frame, including during the
        // flight.
        _glow.transform.Rotate(new Vector3(0, 0, -100) * Time.deltaTime);
    }

    /// <summary>
    /// Fx
    /// </summary>
    private void SpawnEffect()
    {
        var pos = transform.position;
        // The open-chest effect is created one world unit above the chest and parented to it.
        pos.y += 1;
        SingletonScriptableObject<EffectFactory>.Instance.FxOpenChest.Create(transform, pos);
    }

    private void AddBonus()
    {
        int total = _items.GetLength();
        for (int i = 0; i < total; i++)
        {
            var item = _items[i];
            var type = item.Type;
            var count = item.Count;
            // Entries with a zero or negative count are skipped, and reward types not listed in
            // the switch grant nothing.
            if (count <= 0)
            {
                continue;
            }
            switch (type)
            {
                case RewardItemType.Coin:
                    Manager.AddCoinDirect(count);
                    break;
                case RewardItemType.Gem:
                    Manager.AddGemDirect(count);
                    break;
                case RewardItemType.Star:
                    PCInfo.AddStar(count);
                    break;
                case RewardItemType.DamageBooster:
                    Manager.AddBoosterDirect(count, Booster.Damage);
                    break;
                case RewardItemType.ShieldBooster:
                    Manager.AddBoosterDirect(count, Booster.Shield);
                    break;
                case RewardItemType.ManaBooster:
                    Manager.AddBoosterDirect(count, Booster.Mana);
                    break;
            }
        }
    }
}
