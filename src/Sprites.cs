/*
 * Builds border meshes from a sliced sprite by tiling its edge slices. IITiledBorder draws two
 * vertical columns, `_row1` rows on the left and `_row2` on the right, each with an optional
 * fractional row on top. UTiledBorder draws a U: a bottom run of `_column` inner-width pieces,
 * plus an optional fraction, and a left and right side, each a corner piece with `_row` rows and
 * an optional fraction above it. Each OnUpdate counts its quads, allocates arrays of exactly that
 * size, fills them with SetQuad or the sub-quad variants through running offsets, and passes them
 * to UpdateMesh. DoubleSprite is an inspector-editable pair of sprites with read-only access.
 */
using UnityEngine;

public class IITiledBorder : SpriteBehaviour {
    public int Row {
        get { return _row; }
        set { Set(ref _row, value); }
    }
    public int Column {
        get { return _column; }
        set { Set(ref _column, value); }
    }
    public int Row1 {
        get { return _row1; }
        set { Set(ref _row1, value); }
    }
    public int Row2 {
        get { return _row2; }
        set { Set(ref _row2, value); }
    }
    [SerializeField]
    [Range(0f, 1f)]
    private float _extraRow;
    public float ExtraRow {
        get { return _extraRow; }
        set { Set(ref _extraRow, value); }
    }
    [SerializeField]
    [Range(0f, 1f)]
    private float _extraColumn;
    public float ExtraColumn {
        get { return _extraColumn; }
        set { Set(ref _extraColumn, value); }
    }
    [SerializeField]
    [Range(0f, 1f)]
    private float _extraRow1;
    public float ExtraRow1 {
        get { return _extraRow1; }
        set { Set(ref _extraRow1, value); }
    }
    [SerializeField]
    [Range(0f, 1f)]
    private float _extraRow2;
    public float ExtraRow2 {
        get { return _extraRow2; }
        set { Set(ref _extraRow2, value); }
    }
    [SerializeField]
    private float _offset = 0f;
    public float Offset {
        get { return _offset; }
        set { Set(ref _offset, value); }
    }

    [SerializeField]
    private int _row = 1;

    [SerializeField]
    private int _column = 1;

    [SerializeField]
    private int _row1 = 1;

    [SerializeField]
    private int _row2 = 1;

    /// <summary>
    /// The inner slice size times the whole-plus-fractional counts. An inner size of 1×1 with
    /// `_column` 3 and `_extraColumn` 0.5 gives a width of 3.5.
    /// </summary>
    public override Vector2 Size {
        get {
            if (_sprite != null) {
                float width, height;
                SpriteHelper.GetInnerSize(_sprite, out width, out height);
                return new Vector2(width * (_column + _extraColumn), height * (_row + _extraRow));
            }
            else {
                return base.Size;
            }
        }
    }

    /// <summary>
    /// `_row` and `_extraRow` only size the rectangle used for pivot placement. The drawn rows come
    /// from `_row1` and `_row2`.
    /// </summary>
    protected override void OnUpdate() {
        float column = _column + _extraColumn;
        float row1 = _row1 + _extraRow1;
        float row2 = _row2 + _extraRow2;

        if (row1 <= 0f && row2 <= 0f) {
            ClearMesh();
            return;
        }

        float left = SpriteHelper.GetBorderLeft(_sprite);
        float right = SpriteHelper.GetBorderRight(_sprite);
        float width = SpriteHelper.GetInnerWidth(_sprite);
        float height = SpriteHelper.GetInnerHeight(_sprite);
        float totalWidth = width * column;
        float totalHeight = height * (_row + _extraRow);
        // One quad per whole row on each side, plus one per side that has a fraction. This must
        // equal the number of quads written below; for example, `_row1` 2 with a fraction of 0.5
        // and `_row2` 2 gives 5.
        int count = _row1 + _row2;
        if (_extraRow1 > 0) count++;
        if (_extraRow2 > 0) count++;

        var vertices = new Vector3[count * 4];
        var triangles = new int[count * 6];
        var uvs = new Vector2[count * 4];

        float lefttop_y, lefttop_x, rightbot_x, rightbot_y;
        // In the code that follows, `lefttop_y` is used as the left x and `lefttop_x` as the top
        // y.
        PivotHelper.GetVertices(_pivot, totalWidth, totalHeight, out lefttop_y, out lefttop_x, out rightbot_x, out rightbot_y);

        // The left column sits one border width outside the inner rectangle's left edge, pulled
        // inward by `_offset`. The right column mirrors it.
        float rectleft = lefttop_y - left + _offset;
        float rectright = rightbot_x + right - _offset;
        float texleft, textop, texright, texbot, texinnerleft, texinnertop, texinnerright, texinnerbot;
        SpriteHelper.GetUVs(_sprite, out texleft, out textop, out texright, out texbot, out texinnerleft, out texinnertop, out texinnerright, out texinnerbot);

        // Left pieces sample u from `texleft` to `texinnerleft`, and right pieces (the names
        // ending in 1) sample from `texinnerright` to `texright`.
        var uv_topleft = new Vector2(texleft, texinnertop);
        var uv_botleft = new Vector2(texleft, textop);
        var uv_topright = new Vector2(texinnerleft, texinnertop);
        var uv_botright = new Vector2(texinnerleft, textop);
        var uv_topleft1 = new Vector2(texinnerright, texinnertop);
        var uv_botleft1 = new Vector2(texinnerright, textop);
        var uv_topright1 = new Vector2(texright, texinnertop);
        var uv_botright1 = new Vector2(texright, textop);

        int triangleOffset = 0;
        int uvOffset = 0;

        float xmin = rectleft;
        float xmax = xmin + left;
        float ymax = lefttop_x;

        if (_extraRow1 > 0) {
            // The frame of the fractional row is a full row shifted up by (1 - fraction) × height.
            // With a fraction of 0.25, a height of 1 and a top of 0, it spans 0.75 to -0.25, and
            // the whole rows then start at -0.25.
            ymax += (1f - _extraRow1) * height;
            SetVSubQuad(vertices, triangles, uvs, ref triangleOffset, ref uvOffset, xmin, ymax, xmax, ymax - height, uv_topleft, uv_botleft, uv_topright, uv_botright, -_extraRow1);
            ymax -= height;
        }

        for (int i = 0; i < _row1; i++) {
            float ymin = ymax - height;
            SetQuad(vertices, triangles, uvs, ref triangleOffset, ref uvOffset, xmin, ymax, xmax, ymin, uv_topleft, uv_botleft, uv_topright, uv_botright);
            ymax = ymin;
        }

        xmax = rectright;
        xmin = xmax - right;
        ymax = lefttop_x;

        if (_extraRow2 > 0) {
            ymax += (1f - _extraRow2) * height;
            SetVSubQuad(vertices, triangles, uvs, ref triangleOffset, ref uvOffset, xmin, ymax, xmax, ymax - height, uv_topleft1, uv_botleft1, uv_topright1, uv_botright1, -_extraRow2);
            ymax -= height;
        }

        for (int i = 0; i < _row2; i++) {
            float ymin = ymax - height;
            SetQuad(vertices, triangles, uvs, ref triangleOffset, ref uvOffset, xmin, ymax, xmax, ymin, uv_topleft1, uv_botleft1, uv_topright1, uv_botright1);
            ymax = ymin;
        }

        UpdateMesh(vertices, triangles, uvs, null);
    }
}

public class UTiledBorder : SpriteBehaviour {
    public int Row {
        get { return _row; }
        set { Set(ref _row, value); }
    }
    public int Column {
        get { return _column; }
        set { Set(ref _column, value); }
    }
    [SerializeField]
    [Range(0f, 1f)]
    private float _extraRow;
    public float ExtraRow {
        get { return _extraRow; }
        set { Set(ref _extraRow, value); }
    }
    [SerializeField]
    [Range(0f, 1f)]
    private float _extraColumn;
    public float ExtraColumn {
        get { return _extraColumn; }
        set { Set(ref _extraColumn, value); }
    }
    [SerializeField]
    private float _offset = 0f;
    public float Offset {
        get { return _offset; }
        set { Set(ref _offset, value); }
    }

    [SerializeField]
    private int _row = 1;

    [SerializeField]
    private int _column = 1;

    public override Vector2 Size {
        get {
            if (_sprite != null) {
                float width, height;
                SpriteHelper.GetInnerSize(_sprite, out width, out height);
                return new Vector2(width * (_column + _extraColumn), height * (_row + _extraRow));
            }
            else {
                return base.Size;
            }
        }
    }

    protected override void OnUpdate() {
        float row = _row + _extraRow;
        float column = _column + _extraColumn;

        if (row <= 0f || column <= 0f) {
            ClearMesh();
            return;
        }

        float left = SpriteHelper.GetBorderLeft(_sprite);
        float right = SpriteHelper.GetBorderRight(_sprite);
        float bottom = SpriteHelper.GetBorderBottom(_sprite);
        float width = SpriteHelper.GetInnerWidth(_sprite);
        float height = SpriteHelper.GetInnerHeight(_sprite);
        float totalWidth = width * column;
        float totalHeight = height * row;
        // The bottom run has `_column` pieces. Each side has a corner plus `_row` rows, hence
        // (`_row` + 1) × 2. Each side fraction adds one quad per side, and the bottom fraction
        // adds one. For example, `_column` 3 and `_row` 2 give 9, or 12 with both fractions.
        int count = _column + (_row + 1) * 2;
        if (_extraRow > 0) count += 2;
        if (_extraColumn > 0) count++;

        var vertices = new Vector3[count * 4];
        var triangles = new int[count * 6];
        var uvs = new Vector2[count * 4];

        float lefttop_y, lefttop_x, rightbot_x, rightbot_y;
        PivotHelper.GetVertices(_pivot, totalWidth, totalHeight, out lefttop_y, out lefttop_x, out rightbot_x, out rightbot_y);

        float rectleft = lefttop_y - left + _offset;
        float rectright = rightbot_x + right - _offset;
        // The bottom edge of the corner pieces, one border height below the inner rectangle.
        float rectbot = rightbot_y - bottom;

        float texleft, textop, texright, texbot, texinnerleft, texinnertop, texinnerright, texinnerbot;
        SpriteHelper.GetUVs(_sprite, out texleft, out textop, out texright, out texbot, out texinnerleft, out texinnertop, out texinnerright, out texinnerbot);
        var uv_left_bot = new Vector2(texleft, texbot);
        var uv_left_mid = new Vector2(texleft, texinnertop);
        var uv_innerleft_bot = new Vector2(texinnerleft, texbot);
        var uv_innerleft_mid = new Vector2(texinnerleft, texinnertop);
        var uv_innerright_bot = new Vector2(texinnerright, texbot);
        var uv_innerright_mid = new Vector2(texinnerright, texinnertop);
        var uv_right_bot = new Vector2(texright, texbot);
        var uv_right_mid = new Vector2(texright, texinnertop);
        var uv_left_top = new Vector2(texleft, textop);
        var uv_innerleft_top = new Vector2(texinnerleft, textop);
        var uv_innerright_top = new Vector2(texinnerright, textop);
        var uv_right_top = new Vector2(texright, textop);

        int triangleOffset = 0;
        int uvOffset = 0;

        // The bottom run lies under the inner rectangle, from `rightbot_y` down to `rectbot`,
        // starting at its left x.
        float xmin = lefttop_y;
        for (int i = 0; i < _column; i++) {
            float xmax = xmin + width;
            SetQuad(vertices, triangles, uvs, ref triangleOffset, ref uvOffset, xmin, rightbot_y, xmax, rectbot, uv_innerleft_bot, uv_innerleft_mid, uv_innerright_bot, uv_innerright_mid);
            xmin = xmax;
        }
        // extra
        if (_extraColumn > 0) {
            SetHSubQuad(vertices, triangles, uvs, ref triangleOffset, ref uvOffset, xmin, rightbot_y, xmin + width, rectbot, uv_innerleft_bot, uv_innerleft_mid, uv_innerright_bot, uv_innerright_mid, _extraColumn);
        }

        // Each side's outer edge moves inward by 2 pixels while its inner edge stays put. On the
        // left, for example, `rectleft` + `offset` + (`left` - `offset`) equals the old `rectleft`
        // + `left`.
        float offset = 2f / _sprite.pixelsPerUnit; // reduce overlap
        left -= offset;
        right -= offset;
        rectleft += offset;
        rectright -= offset;

        // This runs after the bottom run has been written, so only the side pieces get these UVs.
        // Their sampled strip is narrowed by 2 texels at the edge toward the inner area.
        float offset1 = 2f / _sprite.texture.width; // preventing crack
        uv_innerleft_bot.x = uv_innerleft_mid.x = uv_innerleft_top.x = uv_innerleft_bot.x - offset1;
        uv_innerright_bot.x = uv_innerright_mid.x = uv_innerright_top.x = uv_innerright_bot.x + offset1;

        // 0.
        float xmin_0 = rectleft;
        float xmax_0 = xmin_0 + left;
        float ymax_0 = rightbot_y;
        SetQuad(vertices, triangles, uvs, ref triangleOffset, ref uvOffset, xmin_0, ymax_0, xmax_0, ymax_0 - bottom, uv_left_bot, uv_left_mid, uv_innerleft_bot, uv_innerleft_mid);
        // The side columns stack upward from the corner: each row spans from `ymax_0` up to
        // `ymax_0` plus `height`.
        for (int i = 0; i < _row; i++) {
            float ymin_1 = ymax_0 + height;
            SetQuad(vertices, triangles, uvs, ref triangleOffset, ref uvOffset, xmin_0, ymin_1, xmax_0, ymax_0, uv_left_mid, uv_left_top, uv_innerleft_mid, uv_innerleft_top);
            ymax_0 = ymin_1;
        }
        if (_extraRow > 0) {
            // The fraction sits on top of the side column and receives the fraction negated.
            SetVSubQuad(vertices, triangles, uvs, ref triangleOffset, ref uvOffset, xmin_0, ymax_0 + height, xmax_0, ymax_0, uv_left_mid, uv_left_top, uv_innerleft_mid, uv_innerleft_top, -_extraRow);
        }

        // 2.
        float ymax_2 = rightbot_y;
        float xmax_2 = rectright;
        SetQuad(vertices, triangles, uvs, ref triangleOffset, ref uvOffset, xmax_2 - right, ymax_2, xmax_2, ymax_2 - bottom, uv_innerright_bot, uv_innerright_mid, uv_right_bot, uv_right_mid);
        for (int i = 0; i < _row; i++) {
            float ymin_1 = ymax_2 + height;
            SetQuad(vertices, triangles, uvs, ref triangleOffset, ref uvOffset, xmax_2 - right, ymin_1, xmax_2, ymax_2, uv_innerright_mid, uv_innerright_top, uv_right_mid, uv_right_top);
            ymax_2 = ymin_1;
        }
        if (_extraRow > 0) {
            SetVSubQuad(vertices, triangles, uvs, ref triangleOffset, ref uvOffset, xmax_2 - right, ymax_2 + height, xmax_2, ymax_2, uv_innerright_mid, uv_innerright_top, uv_right_mid, uv_right_top, -_extraRow);
        }

        UpdateMesh(vertices, triangles, uvs, null);
    }
}

[System.Serializable]
public class DoubleSprite {
    [SerializeField]
    private Sprite _sprite1;
    public Sprite Sprite1 {
        get { return _sprite1; }
    }
    [SerializeField]
    private Sprite _sprite2;
    public Sprite Sprite2 {
        get { return _sprite2; }
    }
}
