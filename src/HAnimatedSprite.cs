/*
 * Tiles one sprite horizontally across `Width`, scrolled by `Offset`. The mesh is a cut left
 * piece, whole tiles, zero-width padding quads and a cut right piece. OnRender first wraps
 * `_offset` into the range (-spriteWidth, 0], so raising or lowering it without bound keeps
 * scrolling.
 */
using UnityEngine;

public class HAnimatedSprite : MeshBehaviour2 {
    public float Width {
        get { return _width; }
        set { Set(ref _width, value); }
    }
    public float Offset {
        get { return _offset; }
        set { Set(ref _offset, value); }
    }

    [SerializeField]
    private Sprite _sprite;

    [SerializeField]
    private float _offset = 0f;

    [SerializeField]
    private float _width = 1f;

    protected override Texture2D MainTexture {
        get { return _sprite != null ? _sprite.texture : null; }
    }
    protected override int QuadCount {
        get {
            if (_sprite == null || _width <= 0) return 0;
            // This is the number of whole tiles plus 2 for the cut end pieces. For a width of 5
            // and a sprite width of 2, that is 2 + 2 = 4.
            return (int)(_width / SpriteHelper.GetWidth(_sprite)) + 2;
        }
    }
    protected override void OnRender() {
        float spriteWidth, spriteHeight;
        SpriteHelper.GetSize(_sprite, out spriteWidth, out spriteHeight);
        // Wraps the offset by whole sprite widths. With a sprite width of 2, an offset of 3
        // becomes -1, and -5 becomes -1 as well.
        if (_offset < 0) {
            while (-_offset >= spriteWidth) {
                _offset += spriteWidth;
            }
        }
        else if (_offset > 0) {
            do {
                _offset -= spriteWidth;
            } while (_offset > 0);
        }
        float left, top;
        PivotHelper.GetTopLeft(_pivot, _width, spriteHeight, out left, out top);
        // This is how much of the left tile is visible. For an offset of -0.5 and a sprite width
        // of 2, it is 1.5.
        float tillingXOffset = _offset < 0 ? spriteWidth + _offset : 0f;
        float x0 = left + tillingXOffset;
        float y1 = top - spriteHeight;

        SetUVs(_sprite);
        // When the visible part of the first tile is wider than the whole strip, one cut piece
        // fills the full width.
        if (tillingXOffset > _width) {
            AddHSubQuad(x0 - spriteWidth, top, x0, y1, -_offset / spriteWidth, (-_offset + _width) / spriteWidth);
        }
        else {
            AddHSubQuad(tillingXOffset > 0 ? x0 - spriteWidth : left, top, x0, y1, -tillingXOffset / spriteWidth);
        }
        int count = (int)((_width - tillingXOffset) / spriteWidth);
        for (int c = 0; c < count; c++) {
            left = x0;
            x0 += spriteWidth;
            AddQuad(left, top, x0, y1);
        }
        // Zero-width quads pad the mesh so the number of quads written matches `QuadCount`,
        // whatever `count` this offset gives.
        for (int i = _quadCount - 2 - count; i > 0; i--) {
            AddQuad(x0, top, x0, y1);
        }
        float rightWidth = _width - tillingXOffset - count * spriteWidth;
        AddHSubQuad(x0, top, rightWidth > 0 ? x0 + spriteWidth : x0, y1, rightWidth / spriteWidth);
    }
}
