/*
 * Turns a request for a type, level and count of items into individually launched ItemObjects.
 * Public SpreadItem overloads validate the request, split coin amounts through
 * ItemConfig.ConvertCoin and choose a force range from the count. SpreadItem2 limits gems by
 * FreeGemSpawner.Count and substitutes max-level coins for the excess. The private SpreadItem
 * rotates through left, right and middle launch directions, and SpawnItem creates and initialises
 * each item through ItemManager.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public static class ItemSpread
{
    /// <summary>
    /// Raises each spawn point by 0.1 units.
    /// </summary>
    private static readonly Vector3 itemSpawnOffset = new Vector3(0, 0.1f, 0);

    /// <summary>
    /// Every path through SpreadItem2 ends in this overload, so the offset is applied exactly once.
    /// </summary>
    public static void SpreadItem(ItemType itemType, Vector3 spawnPos, int numItem, int level = 1,
        ForceRangeType forceRangeType = ForceRangeType.Normal)
    {
        var forceRange = ItemConfig.Instance.GetForceRange(forceRangeType);
        spawnPos += itemSpawnOffset;
        SpreadItem(itemType, spawnPos, numItem, level, forceRange.forceX, forceRange.forceY);
    }

    /// <summary>
    /// Gems are limited by FreeGemSpawner.Count. For example, a count of 5 with 3 free spawns 3
    /// gems and 2 coins at Configs.CoinMaxLevel and leaves the counter at 0; a count of 2 with 3
    /// free leaves 1 and spawns 2 gems through the final call.
    /// </summary>
    public static void SpreadItem2(ItemType itemType, Vector3 spawnPos, int count, int level = 1,
        ForceRangeType forceRangeType = ForceRangeType.Normal)
    {
        if (itemType == ItemType.Gem)
        {
            var s = FreeGemSpawner.Count;
            FreeGemSpawner.Count -= Mathf.Min(count, s);

            if (count > s)
            {
                SpreadItem(itemType, spawnPos, s, level, forceRangeType);
                var e = count - s;
                if (e > 0)
                {
                    SpreadItem(ItemType.Coin, spawnPos, e, Configs.CoinMaxLevel, forceRangeType);
                }

                return;
            }
        }

        SpreadItem(itemType, spawnPos, count, level, forceRangeType);
    }

    public static void SpreadItem(UnityEngine.Vector3 position, EnemyItem item)
    {
        SpreadItem(position, item.Type, item.Level, item.Count);
    }

    public static void SpreadItem(UnityEngine.Vector3 position, AdsItem item)
    {
        SpreadItem(position, item.Type, item.Level, item.Count);
    }

    /// <summary>
    /// Ignores non-positive counts and None. ConvertCoin splits coins into level groups, and each
    /// group's force range is chosen from the total count, not from the group's own count.
    /// </summary>
    public static void SpreadItem(Vector3 position, ItemType type, int level, int count)
    {
        if (count <= 0 || type == ItemType.None)
            return;
        if (type == ItemType.Coin)
        {
            var splits = ItemConfig.Instance.ConvertCoin(level, count);
            // A null split falls through and spreads the coins at the given level.
            if (splits != null)
            {
                for (int i = 0; i < splits.Count; i++)
                {
                    var item = splits[i];
                    SpreadItem2(ItemType.Coin, position, item.Count, item.Level,
                        ItemConfig.Instance.GetForceRangeType(count));
                }

                return;
            }
        }

        SpreadItem2(type, position, count, level, ItemConfig.Instance.GetForceRangeType(count));
    }

    /// <summary>
    /// Returns false without spawning when the type is None, the level is below 1 or the count is
    /// below 1.
    /// </summary>
    public static bool SpreadItem(Vector3 position, SpawnItemData item)
    {
        var type = item.Type;
        if (type == ItemType.None)
            return false;
        var level = item.Level;
        if (level < 1)
            return false;
        var count = item.Count;
        if (count < 1)
            return false;
        SpreadItem2(type, position, count, level, ItemConfig.Instance.GetForceRangeType(count));
        return true;
    }

    /// <summary>
    /// Spreads items outwards in a sequential manner, cycling through left, right and middle from a random start.
    /// </summary>
    /// <param name="itemType">The type of item to spread.</param>
    /// <param name="spawnPos">The position to spread the items.</param>
    /// <param name="numItem">The number of items to spread.</param>
    /// <param name="level">The level of the spread items.</param>
    /// <param name="horizontalForce">The range of horizontal force applied to the items.</param>
    /// <param name="verticalForce">The range of vertical force applied to the items.</param>
    private static void SpreadItem(ItemType itemType, Vector2 spawnPos, int numItem, int level,
        RangedFloat horizontalForce, RangedFloat verticalForce)
    {
        // The integer Range excludes 3, so the start is 0, 1 or 2; directions then rotate, e.g. a
        // start of 2 gives middle, left, right, middle for four items.
        var currDirection = Random.Range(0, 3);
        for (int i = 0; i < numItem; i++)
        {
            float xForce = 0f;

            switch (currDirection)
            {
                case 0: // Left
                    xForce = -horizontalForce.Random;
                    break;
                case 1: // Right
                    xForce = horizontalForce.Random;
                    break;
                case 2: // Middle
                    // The middle force is symmetric around zero, within the average of min and
                    // max, e.g. a 2–4 range gives -3 to 3.
                    float range = (horizontalForce.Max + horizontalForce.Min) / 2;
                    xForce = Random.Range(-range, range);
                    break;
            }

            // spawnPos is a Vector2 here, so the caller's z is dropped and items start at z 0;
            // vertical force is drawn anew for each item.
            SpawnItem(spawnPos, itemType, level, xForce, verticalForce.Random);

            // Increment direction
            currDirection = (currDirection + 1 > 2) ? 0 : currDirection + 1;
        }
    }

    private static void SpawnItem(Vector3 spawnPosition, ItemType itemType, int level, float horizontalForce,
        float verticalForce)
    {
        var go = ItemManager.CreateItem(itemType, level);
        var item = go.GetComponent<ItemObject>();
        // The force pair becomes the item's initial velocity.
        item.Init(spawnPosition, new Vector2(horizontalForce, verticalForce));
    }

    /// <summary>
    /// Moves the spawn point away from platform edges that the item may land on, but not up platforms or off a ledge.
    /// </summary>
    private static void SafeSpawnPoint(ref Vector3 spawnPosition)
    {
        // Searches 0.8 units either side of the point.
        float minorDist = 0.8f;
        float leftPoint = spawnPosition.x - minorDist;
        float rightPoint = spawnPosition.x + minorDist;

        RaycastHit2D[] hits = Physics2D.RaycastAll(spawnPosition + Vector3.left * minorDist, Vector3.right,
            minorDist * 2);

        foreach (RaycastHit2D hit in hits)
        {
            ICollidable collidable = hit.collider.GetComponent<ICollidable>();
            // Hits without ICollidable or without a bottom side are skipped.
            if (collidable == null || !collidable.IsCollidableBottom()) continue;

            // A platform whose transform is left of the point and whose Right() reaches the left
            // window pushes the point to 0.8 beyond that edge; otherwise a Left() inside the right
            // window pushes the point to 0.8 before it.
            if ((hit.transform.position.x < spawnPosition.x) && (hit.collider.Right() > leftPoint))
            {
                spawnPosition.Set(hit.collider.Right() + minorDist, spawnPosition.y, spawnPosition.z);
            }
            else if (hit.collider.Left() < rightPoint)
            {
                spawnPosition.Set(hit.collider.Left() - minorDist, spawnPosition.y, spawnPosition.z);
            }

            // Stops at the first qualifying hit, even if neither branch moved the point.
            break;
        }
    }
}
