/*
 * Draws one sprite repeated left to right Count times with a fixed gap. Each OnUpdate builds fresh
 * vertex, triangle and UV arrays and passes them to UpdateMesh. Width, TileStep and Size report
 * the resulting dimensions. GetCountForRecycle estimates how many tiles are needed to cover a
 * camera width.
 */
using UnityEngine;

public class HTiledSprite : SpriteBehaviour
{
    [SerializeField] float _space;
    [SerializeField] int _count = 1;

    public int Count
    {
        get => _count;
        set => Set(ref _count, value);
    }

    public float Width
    {
        get
        {
            if (this._sprite != null)
            {
                var width = _sprite.GetWidth();
                // For example, a width of 10, a space of 2 and a Count of 3 give 30 + 4 = 34; a
                // single tile has no gap.
                return _count == 1 ? width : width * _count + _space * (_count - 1);
            }

            return 0;
        }
    }

    public float TileStep
    {
        get
        {
            if (this._sprite != null)
            {
                // Distance between the left edges of neighbouring tiles.
                return _sprite.GetWidth() + _space;
            }

            return 0;
        }
    }

    public override Vector2 Size
    {
        get
        {
            if (this._sprite != null)
            {
                return new Vector2(Width, _sprite.GetHeight());
            }

            return base.Size;
        }
    }

    public int GetCountForRecycle(float cameraWidth)
    {
        if (_sprite != null)
        {
            var targetWidth = _sprite.GetWidth();
            // Smallest count whose tiles and gaps reach cameraWidth; one more tile is added when
            // the overhang on each side is less than a tile. For example, with width 30, space 0
            // and a camera of 100: ceil(100/30) = 4, the total is 120, the overhang is 10 < 30, so
            // the result is 5.
            var count = Mathf.CeilToInt((cameraWidth + _space) / (targetWidth + _space));
            // 计算当前缩略图的总长
            var totalWidth = targetWidth * count + _space * (count - 1);
            // 显示出来的宽度
            var width = (totalWidth - cameraWidth) * 0.5f;
            if (width < targetWidth)
            {
                count++;
            }

            return count;
        }

        return 0;
    }

    protected override void OnUpdate()
    {
        if (_count < 1)
        {
            // A count below 1 clears the mesh instead of building empty arrays.
            ClearMesh();
            return;
        }

        var width1 = _sprite.GetWidth();
        var height1 = _sprite.GetHeight();
        // The pivot box spans all tiles plus the gaps between them.
        var totalWidth = width1 * _count + _space * (_count - 1);
        var totalHeight = height1;
        var vertices = new Vector3[_count * 4];
        var triangles = new int[_count * 6];
        var uvs = new Vector2[_count * 4];

        // 基点
        float left, top, right, bottom;
        this._pivot.GetVertices(totalWidth, totalHeight, out left, out top, out right, out bottom);

        // 四个UV
        float u0, v0, u1, v1;
        _sprite.GetUVs(out u0, out v0, out u1, out v1);
        // The four UV corners come from the sprite's rectangle, and every tile reuses them.
        var uv0 = new Vector2(u0, v1);
        var uv1 = new Vector2(u0, v0);
        var uv2 = new Vector2(u1, v1);
        var uv3 = new Vector2(u1, v0);

        var vertexIndex = 0;
        var triangleIndex = 0;

        var x1 = left;
        for (int i = 0; i < _count; i++)
        {
            var x2 = x1 + width1;

            SetQuad(vertices, triangles, uvs, ref vertexIndex, ref triangleIndex, x1, top, x2, bottom,
                uv0, uv1, uv2, uv3);

            // The next tile starts after this one plus the gap.
            x1 = x2 + _space;
        }

        UpdateMesh(vertices, triangles, uvs);
    }
}
