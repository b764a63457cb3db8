/*
 * Works out which nearby static, standable colliders an entity can reach by jumping along a
 * parabola from the platform it stands on, and caches the answer per platform and per id.
 * GetNeighbours looks up a ColliderForest keyed by platform and then a tree by id, and builds the
 * tree with BuildTree on a miss. TraverseBFS walks those cached neighbour lists layer by layer.
 * BuildTree fills static collider buffers and the entity and platform bounds. BuildNode, the
 * AddSpots methods, CanJumpUp and CanJumpDown read those values, so they only give meaningful
 * results inside a BuildTree call. Clear discards every cached tree.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 路径帮助器
/// </summary>
public static class PathHelper
{
    /// <summary>
    /// Capacity of each of the left and right spot lists that BuildNode fills for one neighbour.
    /// </summary>
    private static readonly int MaxSpot = 100;
    /// <summary>
    /// Initial capacity of the two BFS layer lists; they can still grow past it.
    /// </summary>
    private static readonly int MaxBFSChildren = 10;

    /// <summary>
    /// Sizes of the rise and fall sample arrays that TraverseUp and TraverseDown fill; the counts
    /// they return are kept in _upCount and _downCount.
    /// </summary>
    private static readonly int UpMaxPoint = 30;
    private static readonly int DownMaxPoint = 60;

    /// <summary>
    /// Maps a standing platform to its forest of trees, one tree per id; entries are only removed
    /// by Clear.
    /// </summary>
    private static Dictionary<Collider2D, ColliderForest> _forests =
        new Dictionary<Collider2D, ColliderForest>();

    /// <summary>
    /// 左边快速落脚点
    /// </summary>
    private static FixedList<float> _leftSpots = new FixedList<float>(MaxSpot);

    /// <summary>
    /// 右边快速落脚点
    /// </summary>
    private static FixedList<float> _rightSpots = new FixedList<float>(MaxSpot);

    /// <summary>
    /// 在BFS中临时的下一层数组
    /// </summary>
    private static List<Collider2D> _bfsColliders1 = new List<Collider2D>(MaxBFSChildren);

    /// <summary>
    /// 在BFS中临时的下一层数组
    /// </summary>
    private static List<Collider2D> _bfsColliders2 = new List<Collider2D>(MaxBFSChildren);

    /// <summary>
    /// 在BFS中已经访问过的碰撞器
    /// </summary>
    private static List<Collider2D> _bfsVisitedColliders = new List<Collider2D>(20);

    /// <summary>
    /// Rise samples as offsets from the takeoff point, filled once per AddSpots call and read by
    /// CanJumpUp.
    /// </summary>
    private static float[] _upXs = new float[UpMaxPoint];
    private static float[] _upYs = new float[UpMaxPoint];
    
    /// <summary>
    /// Fall samples as offsets from the jump apex, filled alongside the rise samples.
    /// </summary>
    private static float[] _downXs = new float[DownMaxPoint];
    private static float[] _downYs = new float[DownMaxPoint];


    // ================================================== PUBLIC //
    /// <summary>
    /// 获取平台上相邻的碰撞体
    /// </summary>
    /// <param name="id"></param>
    /// <param name="platform"></param>
    /// <param name="entity"></param>
    /// <param name="parabola"></param>
    public static ColliderNode[] GetNeighbours(int id, Collider2D platform, Collider2D entity, Parabola2 parabola)
    {
        ColliderForest treeInfo;
        ColliderTree tree = null;
        // An unseen platform gets an empty forest registered at once, so later calls take the
        // lookup path.
        if (_forests.TryGetValue(platform, out treeInfo))
        {
            tree = treeInfo.GetTree(id);
        }
        else
        {
            treeInfo = new ColliderForest();
            _forests.Add(platform, treeInfo);
        }

        // The tree is still null when the forest is new or holds no tree for this id; in both
        // cases it is built and stored.
        if (tree == null)
        {
            tree = BuildTree(id, platform, entity, parabola);
            treeInfo.AddTree(tree);
        }

        // Returns the cached array itself, so every caller for the same platform and id shares one
        // instance.
        return tree.Nodes;
    }

    /// <summary>
    /// 从平台出发按层广度优先遍历可以跳到的碰撞器
    /// </summary>
    /// <param name="id"></param>
    /// <param name="platform"></param>
    /// <param name="entity"></param>
    /// <param name="parabola"></param>
    /// <param name="accept">是否接受该碰撞器继续向下遍历</param>
    /// <param name="callback">参数为层数和碰撞器，返回false时停止遍历</param>
    public static void TraverseBFS(int id, Collider2D platform, Collider2D entity, Parabola2 parabola,
        Func<Collider2D, bool> accept, Func<int, Collider2D, bool> callback)
    {
        // Visited state lives in a reused static list, so a traversal must finish before another
        // one starts; Contains on it is a linear scan.
        _bfsVisitedColliders.Clear();

        // The platform's direct neighbours form depth 1. For example, if A reaches B and C, and B
        // reaches D, the callback sees (1,B), (1,C), then (2,D).
        ColliderNode[] neighbours = GetNeighbours(id, platform, entity, parabola);
        int count = neighbours.Length;
        int depth = 1;
        List<Collider2D> current = _bfsColliders1;
        current.Clear();
        for (var i = 0; i < count; i++)
        {
            var col = neighbours[i].Collider;
            // A collider is marked visited even if accept rejects it, so it is never offered again
            // at a deeper layer.
            _bfsVisitedColliders.Add(col);
            if (!accept(col))
            {
                continue;
            }

            // Returning false from the callback ends the whole traversal at once, with no later
            // layers.
            if (!callback(depth, col))
            {
                return;
            }

            current.Add(col);
        }

        // The start platform is marked only after depth 1, which keeps later layers from returning
        // to it.
        _bfsVisitedColliders.Add(platform);

        List<Collider2D> next = _bfsColliders2;
        // Stops once a layer yields no newly accepted colliders.
        while (current.Count > 0)
        {
            depth++;
            next.Clear();
            for (var i = 0; i < current.Count; i++)
            {
                // Each reached collider is treated as a platform in turn, so this may build and
                // cache a new tree for it.
                ColliderNode[] nodes = GetNeighbours(id, current[i], entity, parabola);
                for (var j = 0; j < nodes.Length; j++)
                {
                    var col = nodes[j].Collider;
                    if (_bfsVisitedColliders.Contains(col))
                    {
                        continue;
                    }

                    _bfsVisitedColliders.Add(col);
                    if (!accept(col))
                    {
                        continue;
                    }

                    if (!callback(depth, col))
                    {
                        return;
                    }

                    next.Add(col);
                }
            }

            // Swaps the two static lists so the next layer reuses the old one without allocating.
            var temp = current;
            current = next;
            next = temp;
        }
    }

    /// <summary>
    /// Parallel buffers of the in-range colliders that have an ICollidable component; only the
    /// first _colliderCount entries are valid.
    /// </summary>
    private static Collider2D[] _colliders;
    private static ICollidable[] _collidables;
    private static int _colliderCount;

    /// <summary>
    /// Bounds of the standing platform, set in BuildTree and read by every spot and path check.
    /// </summary>
    private static float _platformLeft;
    private static float _platformTop;
    private static float _platformRight;

    /// <summary>
    /// Entity box values from GetLBWH; left and bottom are added to standing positions to place the
    /// sampled boxes.
    /// </summary>
    private static float _colLeft;
    private static float _colBottom;
    private static float _colWidth;
    private static float _colHeight;
    
    /// <summary>
    /// Bounds of the neighbour under test, set at the start of BuildNode.
    /// </summary>
    private static float _neighbourLeft;
    private static float _neighbourTop;
    private static float _neighbourRight;

    /// <summary>
    /// 起点在x方向移动的步长（成正比于自身碰撞盒的大小）
    /// </summary>
    private static float _stepX;

    /// <summary>
    /// 起点在y方向移动的步长（成正比于自身碰撞盒的大小）
    /// </summary>
    private static float _stepY;

    /// <summary>
    /// 跳跃曲线点的数量
    /// </summary>
    private static int _upCount;

    /// <summary>
    /// 下落曲线点的数量
    /// </summary>
    private static int _downCount;

    /// <summary>
    /// 生成树
    /// </summary>
    /// <param name="id"></param>
    /// <param name="platform"></param>
    /// <param name="entity"></param>
    /// <param name="parabola"></param>
    /// <returns></returns>
    private static ColliderTree BuildTree(int id, Collider2D platform, Collider2D entity, Parabola2 parabola)
    {
        // 平台左边+5个格子 右边+5个格子 上边加上抛物线高度和自身高度 下边是平台底部-10格
        float left, top, right, bottom;
        // The search area is widened by 5 tiles on each side, raised by the jump height plus the
        // entity height, and lowered by 10 tiles below the platform.
        platform.GetAABB(out left, out top, out right, out bottom);
        left -= 5 * Configs.TileWidth;
        top += parabola.Height + entity.Height();
        right += 5 * Configs.TileWidth;
        bottom -= 10 * Configs.TileHeight;

        List<ColliderNode> nodes = null;
        // OverlapAreaNonAlloc writes into the shared cache array and returns at most its length,
        // so any extra colliders are left out.
        Collider2D[] colliders = Cache.Colliders;

        int num = Physics2D.OverlapAreaNonAlloc(new Vector2(left, bottom), new Vector2(right, top), colliders,
            LayerMasks.DefaultOrPlatform);
        // With no hits, nodes stays null and ColliderTree receives null.
        if (num > 0)
        {
            _colliders = Cache.Colliders2;
            _collidables = Cache.Collidables;
            _colliderCount = 0;
            // Keeps only colliders that have an ICollidable component, at the same index in both
            // parallel arrays.
            for (var i = 0; i < num; i++)
            {
                var col = colliders[i];
                ICollidable collidable = col.GetComponent<ICollidable>();
                if (collidable != null)
                {
                    _colliders[_colliderCount] = col;
                    _collidables[_colliderCount] = collidable;
                    _colliderCount++;
                }
            }
            
            // 自身碰撞器的左下宽高
            entity.GetLBWH(out _colLeft, out _colBottom, out _colWidth, out _colHeight);
            // 平台的包围盒参数
            platform.GetAABB(out _platformLeft, out _platformTop, out _platformRight);

            // Samples along the jump are spaced by half the entity's width and height.
            _stepX = _colWidth * 0.5f;
            _stepY = _colHeight * 0.5f;

            nodes = new List<ColliderNode>(_colliderCount);
            // 对范围内的每个碰撞器进行单次操作
            for (var i = 0; i < _colliderCount; i++)
            {
                var col = _colliders[i];
                // 跳过自身所在的平台
                if (col == platform)
                {
                    continue;
                }

                // 箱子上不站人，跳过
                if (col.GetComponent<Chest>() != null)
                {
                    continue;
                }
                
                // 为静止（无body）且可站立的碰撞器
                if (col.IsStatic() && col.IsStandable())
                {
                    // A null node means the collider offered no takeoff spot in either direction.
                    ColliderNode node = BuildNode(platform, entity, parabola, col);
                    if (node != null)
                    {
                        nodes.Add(node);
                    }
                }
            }
        }

        // The tree always carries the requested id, even when it has no nodes.
        return new ColliderTree(id, nodes);
    }

    /// <summary>
    /// 生成相邻碰撞器的节点，记录向左和向右跳过去的落脚点
    /// </summary>
    /// <param name="platform"></param>
    /// <param name="entity"></param>
    /// <param name="parabola"></param>
    /// <param name="neighbour"></param>
    /// <returns></returns>
    private static ColliderNode BuildNode(Collider2D platform, Collider2D entity, Parabola2 parabola,
        Collider2D neighbour)
    {
        // A worked case for the height check below: with platform top 2 and jump height 3, a
        // neighbour top of 5 or more is rejected.
        neighbour.GetAABB(out _neighbourLeft, out _neighbourTop, out _neighbourRight);
        // 如果相邻平台的顶部不低于抛物线的最高点 跳过 无法跳上去
        if (_neighbourTop >= _platformTop + parabola.Height)
        {
            return null;
        }

        // The spot lists are shared across neighbours, so they are cleared before each one.
        _leftSpots.Clear();
        _rightSpots.Clear();

        // 收集左方向快速落脚点
        AddSpotsForLeftDirection(_leftSpots, platform, parabola, neighbour);
        // 收集右方向快速落脚点
        AddSpotsForRightDirection(_rightSpots, platform, parabola, neighbour);
        // Copies to new arrays because the lists are reused; an empty side becomes null.
        float[] leftSpots = _leftSpots.IsNullOrEmpty() ? null : _leftSpots.ToArray();
        float[] rightSpots = _rightSpots.IsNullOrEmpty() ? null : _rightSpots.ToArray();
        
        // 如果都没有快速落脚点则返回
        if (leftSpots == null && rightSpots == null)
        {
            return null;
        }
        
        // The node keeps the neighbour together with the takeoff x positions that reach it in each
        // direction.
        return new ColliderNode(neighbour, leftSpots, rightSpots);
    }

    /// <summary>
    /// 收集左方向的快速落脚点
    /// </summary>
    /// <param name="spots"></param>
    /// <param name="platform"></param>
    /// <param name="parabola"></param>
    /// <param name="neighbour"></param>
    private static void AddSpotsForLeftDirection(FixedList<float> spots, Collider2D platform, Parabola2 parabola,
        Collider2D neighbour)
    {
        // 正在朝哪个方向跳
        HDirection direction = HDirection.Left;
        // 如果相邻平台的左边处于自身的左边则需要找出相邻平台与自身平台轨迹的交点
        if (_neighbourLeft < _platformLeft)
        {
            // 相邻平台低于自身平台时，尝试从平台边缘直接跳下
            if (_neighbourTop < _platformTop)
            {
                // 跳跃点特殊处理(需要 X 方向上的一个padding)
                var jumpPoint = new Vector3(_platformLeft - Configs.CollisionPadding - _colWidth*0.5f, _platformTop, 0f);

                float neighbourX = parabola.GetX(jumpPoint, direction, false, _neighbourTop);
                if (neighbourX >= _neighbourLeft && neighbourX <= _neighbourRight &&
                    CanJumpDown(jumpPoint, parabola, neighbour,
                        new Vector3(neighbourX, _neighbourTop, 0f)))
                {
                    // Only the x is stored; the takeoff y is always the platform top.
                    spots.Add(jumpPoint.x);
                }
            }

            // Ordinary jumps are tried first from the platform's left edge; the landing x at the
            // neighbour's top comes from GetX with the flag set.
            var platformX = _platformLeft;
            var platformPos = new Vector3(platformX, _platformTop, 0f);
            var neighbourX2 = parabola.GetX(platformPos, direction, true, _neighbourTop);

            // 落点超出相邻平台右边界
            if (neighbourX2 > _neighbourRight)
            {
                return;
            }

            // 突破neighbour平台左边界，可以调整自身平台直到没有突破点
            if (neighbourX2 < _neighbourLeft)
            {
                // For example, a landing at x 4 with the neighbour's left edge at 5 gives a gap of
                // 1, so takeoff and landing both move 1 to the right; this fails if the takeoff
                // leaves the platform.
                float gap = _neighbourLeft - neighbourX2;
                platformX += gap;
                if (platformX > _platformRight)
                {
                    return;
                }
                neighbourX2 += gap;
            }

            // 若能普通跳跃，则添加合法解
            float length = Mathf.Min(_platformRight - platformX, _neighbourRight - neighbourX2);
            AddSpots(spots, platform, platformX, length, parabola, direction, neighbour, neighbourX2);
        }
        else if (_neighbourTop > _platformTop)
        {
            // The neighbour does not extend past the platform's left side but sits higher, so the
            // jump starts from the right edge and the range is shifted leftward.
            var platformX = _platformRight;
            var platformPos = new Vector3(platformX, _platformTop, 0f);
            // 左轨迹线交点
            var neighbourX = parabola.GetX(platformPos, direction, true, _neighbourTop);
            if (neighbourX < _neighbourLeft)
            {
                return;
            }
           
            if (neighbourX > _neighbourRight)
            {
                float gap = neighbourX - _neighbourRight;
                platformX -= gap;
                if (platformX < _platformLeft)
                {
                    return;
                }
                neighbourX -= gap;
            }

            float length = Mathf.Min(platformX - _platformLeft, neighbourX - _neighbourLeft);
            // The range is passed by its left ends, so AddSpots samples toward the right from
            // there.
            AddSpots(spots, platform, platformX - length, length, parabola, direction, neighbour, neighbourX - length);
        }
    }

    private static void AddSpotsForRightDirection(FixedList<float> spots, Collider2D platform, Parabola2 parabola,
        Collider2D neighbour)
    {
        HDirection direction = HDirection.Right;
        // 同上AddSpotsForLeftDirection中对两个方向的区分，分段式求取落脚点
        
        // 如果相邻平台的右边处于自身的右边
        if (_neighbourRight > _platformRight)
        {
            // 是否添加了跳下的落脚点
            bool willPop = false;
            if (_neighbourTop < _platformTop)
            {
                // 跳跃点特殊处理(需要 X 方向上的一个padding)
                var jumpPoint = new Vector3(_platformRight + Configs.CollisionPadding + _colWidth*0.5f, _platformTop, 0f);
                float neighbourX = parabola.GetX(jumpPoint, direction, false, _neighbourTop);
                if (neighbourX >= _neighbourLeft && neighbourX <= _neighbourRight &&
                    CanJumpDown(jumpPoint, parabola, neighbour,
                        new Vector3(neighbourX, _neighbourTop, 0f)))
                {
                    spots.Add(jumpPoint.x);
                    willPop = true;
                }
            }

            var platformX = _platformRight;
            var platformPos = new Vector3(platformX, _platformTop, 0f);
            // Mirrors the left case: the takeoff starts at the right edge and shifts left when the
            // landing overshoots the neighbour.
            var neighbourX2 = parabola.GetX(platformPos, direction, true, _neighbourTop);

            // 落点超出相邻平台左边界
            if (neighbourX2 < _neighbourLeft)
            {
                return;
            }
            
            // 突破neighbour平台右边界，可以调整自身平台直到没有突破点
            if (neighbourX2 > _neighbourRight)
            {
                float gap = neighbourX2 - _neighbourRight;
                platformX -= gap;
                if (platformX < _platformLeft)
                {
                    return;
                }
                neighbourX2 -= gap;
            }

            float length = Mathf.Min(platformX - _platformLeft, neighbourX2 - _neighbourLeft);
            // 若能普通跳跃，则添加合法解
            AddSpots(spots, platform, platformX - length, length, parabola, direction, neighbour, neighbourX2 - length);

            // Moves the drop-off spot from the front of the list to the end, after the ordinary
            // takeoff spots.
            if (willPop)
            {
                float p = spots.RemoveFirst();
                spots.Add(p);
            }
        }
        else if (_neighbourTop > _platformTop)
        {
            // The neighbour is higher and does not extend past the platform's right side, so the
            // takeoff starts at the left edge and the range runs rightward.
            var platformX = _platformLeft;
            var platformPosition = new Vector3(platformX, _platformTop, 0f);
            var neighbourX = parabola.GetX(platformPosition, direction, true, _neighbourTop);
            if (neighbourX > _neighbourRight)
            {
                return;
            }
            
            if (neighbourX < _neighbourLeft)
            {
                float gap = _neighbourLeft - neighbourX;
                platformX += gap;
                if (platformX > _platformRight)
                {
                    return;
                }
                neighbourX += gap;
            }

            float length = Mathf.Min(_platformRight - platformX, _neighbourRight - neighbourX);
            AddSpots(spots, platform, platformX, length, parabola, direction, neighbour, neighbourX);
        }
    }

    /// <summary>
    /// 添加落点
    /// </summary>
    /// <param name="spots"></param>
    /// <param name="platform"></param>
    /// <param name="platformX"></param>
    /// <param name="length"></param>
    /// <param name="parabola"></param>
    /// <param name="direction"></param>
    /// <param name="neighbour"></param>
    /// <param name="neighbourX"></param>
    private static void AddSpots(
        FixedList<float> spots, 
        Collider2D platform, float platformX, 
        float length,
        Parabola2 parabola, HDirection direction, 
        Collider2D neighbour, float neighbourX)
    {
        // A zero or negative length adds nothing, including a range that has shrunk to a single
        // point.
        if (length <= 0f)
        {
            return;
        }

        var platformPos = new Vector3(platformX, platform.Top(), 0f);
        var neighbourPos = new Vector3(neighbourX, neighbour.Top(), 0f);
        // subjectOffsetX is the landing's horizontal offset from the apex. For example, offset -6
        // with Distance 4 gives -6 + 2 = -4.
        float offsetX = neighbourPos.x - platformPos.x;
        float subjectOffsetX = offsetX - Mathf.Sign(offsetX)*parabola.Distance*0.5f;
        // The vertical offset from the apex to the landing. For example, neighbour top 3, platform
        // top 1 and height 3 give 3 - 4 = -1.
        float offsetY = neighbourPos.y - (platformPos.y + parabola.Height);
        // Both sample sets are relative offsets, so they are computed once and reused for every
        // takeoff point in the range.
        _upCount = parabola.TraverseUp(direction, _stepX, _stepY, false, _upXs, _upYs);
        _downCount = parabola.TraverseDown(subjectOffsetX, offsetY, _stepX, _stepY, false, _downXs, _downYs);

        // 按自身宽度划分采样点的数量
        int p = Mathf.RoundToInt(length / _colWidth);
        if (p == 0)
        {
            // A range shorter than about half a width (p is 0) is tested once, at its midpoint;
            // for example, length 0.4 is tested at 0.2.
            platformPos.x += length*0.5f;
            neighbourPos.x += length*0.5f;
            if (CanJumpUp(platform, platformPos, parabola, direction, neighbour, neighbourPos))
            {
                spots.Add(platformPos.x);
            }
        }
        else
        {
            float step = length/p;
            for (var i = 0; i <= p; i++)
            {
                if (CanJumpUp(platform, platformPos, parabola, direction, neighbour, neighbourPos))
                {
                    spots.Add(platformPos.x);
                }
                // Takeoff and landing advance together, so their horizontal offset stays the same
                // as the one the samples were built from.
                platformPos.x += step;
                neighbourPos.x += step;
            }
        }
    }


    /// <summary>
    /// 检测从platformPos沿抛物线跳到neighbour的过程中是否有障碍物
    /// </summary>
    /// <param name="platform"></param>
    /// <param name="platformPos"></param>
    /// <param name="parabola"></param>
    /// <param name="direction"></param>
    /// <param name="neighbour"></param>
    /// <param name="neighbourPos"></param>
    /// <returns></returns>
    private static bool CanJumpUp(Collider2D platform, Vector3 platformPos, Parabola2 parabola, HDirection direction,
        Collider2D neighbour, Vector3 neighbourPos)
    {
        // x and b are the left and bottom of the entity box at takeoff; each sample offsets them.
        float x = platformPos.x + _colLeft;
        float b = platformPos.y + _colBottom;
        float x1, y1, x2, y2;

        // 上升曲线 
        for (var i = 0; i < _upCount; i++)
        {
            x1 = x + _upXs[i];
            // Here y2 holds the box bottom and y1 the top.
            y2 = b + _upYs[i];

            x2 = x1 + _colWidth;
            y1 = y2 + _colHeight;

            for (int j = 0; j < _colliderCount; j++)
            {
                var col = _colliders[j];
                // 忽略自身所在的平台
                if (col == platform)
                {
                    continue;
                }
                // During the rise, only colliders whose IsCollidableBottom is true block the jump;
                // the standing platform is skipped.
                if (_colliders[j].IsOverlap(x1, y2, x2, y1) && _collidables[j].IsCollidableBottom())
                {
                    return false;
                }
            }
        }

        // Moves the reference point to the apex, half the Distance in the jump direction and up by
        // Height, because the fall samples are relative to the apex.
        platformPos.x += direction.Sign()*parabola.Distance*0.5f;
        platformPos.y += parabola.Height;

        x = platformPos.x + _colLeft;
        b = platformPos.y + _colBottom;

        // 下落曲线
        for (var i = 0; i < _downCount; i++)
        {
            x1 = x + _downXs[i];
            y2 = b + _downYs[i];

            x2 = x1 + _colWidth;
            y1 = y2 + _colHeight;

            for (int j = 0; j < _colliderCount; j++)
            {
                var col = _colliders[j];
                // The landing collider is skipped so that touching it at the end does not count as
                // a block.
                if (col == neighbour)
                {
                    continue;
                }

                if (col.IsOverlap(x1, y2, x2, y1) && _collidables[j].IsCollidableTop())
                {
                    // A one-way collider whose top is above the box top is ignored during the
                    // fall.
                    if (col.IsOneway() && col.Top() > y1)
                    {
                        continue;
                    }
                    return false;
                }
            }
        }

        return true;
    }


    /// <summary>
    /// 从startPos到neighbourPos对应的轨迹是否会遇到阻挡
    /// </summary>
    /// <param name="startPos"></param>
    /// <param name="parabola"></param>
    /// <param name="neighbour"></param>
    /// <param name="neighbourPos"></param>
    /// <returns></returns>
    private static bool CanJumpDown(Vector3 startPos, Parabola2 parabola, Collider2D neighbour,
        Vector3 neighbourPos)
    {
        float x1, y2, x2, y1;

        // The offsets run straight from the drop-off point to the landing, with no apex shift, so
        // the fall samples start at the jump point.
        float offsetX = neighbourPos.x - startPos.x;
        float offsetY = neighbourPos.y - startPos.y;

        float startX = startPos.x + _colLeft;
        float startY = startPos.y + _colBottom;
        bool canJump = true;

        // The lambda records a block in canJump, which is the method's result, and returns false
        // at the first block.
        parabola.TraverseDown(offsetX, offsetY, _stepX, _stepY, false, (x, y) =>
        {
            x1 = startX + x;
            y2 = startY + y;

            x2 = x1 + _colWidth;
            y1 = y2 + _colHeight;

            for (var j = 0; j < _colliderCount; j++)
            {
                var col = _colliders[j];

                if (col == neighbour)
                {
                    continue;
                }

                if (col.IsOverlap(x1, y2, x2, y1))
                {
                    var collidable = _collidables[j];
                    if (collidable.IsCollidableTop())
                    {
                        // 忽略单向平台
                        if (collidable.IsOneway() && col.Top() >= y2)
                        {
                            continue;
                        }

                        canJump = false;
                        return false;
                    }
                }
            }
            return true;
        });

        return canJump;
    }

    /// <summary>
    /// 清理缓存
    /// </summary>
    public static void Clear()
    {
        // Discards all cached trees so the next GetNeighbours call rebuilds them, for example
        // after the jump parabola changes.
        _forests.Clear();
    }
}
