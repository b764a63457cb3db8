/*
 * Draws thin black vertical divider lines inside a bar, one per whole unit of a possibly
 * fractional count, giving the fractional remainder a proportionally narrower last segment at the
 * right end.
 */
using DG.Tweening;
using UnityEngine;

public static class BarLineUI {
    public static void CreateLine(RectTransform parent, float totalSeed, float lineWidth = 1f) {
        ClearLines( parent );
        
        int   numFullLine = (int) Mathf.Floor( totalSeed );
        float lastPart    = totalSeed % 1f; // 0 - 0.99
        // Example: totalSeed 3.5 in a 350-wide parent gives lastPart 0.5, lastLineWidth 50 and
        // flexedLineWidth 100, so the inner lines go at -75 and 25 and a final line at 125 marks
        // off the 50-wide remainder.
        float lastLineWidth =
            lastPart / totalSeed * parent.rect.width; // 0 ~ maxWidth
        float flexedLineWidth =
            ( parent.rect.width - lastLineWidth ) / numFullLine; // flexedWidth
        float minWidth = -parent.rect.width / 2f;
        for ( int i = 0; i < numFullLine - 1; i++ ) {
            Line( parent, lineWidth, minWidth + flexedLineWidth * ( i + 1 ) );
        }

        if ( lastPart > 0f )
            Line( parent, lineWidth, -minWidth - lastLineWidth );
    }

    public static RectTransform Line( RectTransform parent, float lineWidth, float posX ) {
        RectTransform line = new GameObject( "Line", typeof( RectTransform ) )
           .GetComponent<RectTransform>();
        var bg = line.gameObject.AddComponent<UnityEngine.UI.Image>();
        bg.color = Color.black;
        bg.sprite = SpriteFactory.Instance.Pixel;
        // The lines are decoration only, so they ignore raycasts and never block clicks beneath
        // them.
        bg.raycastTarget = false;

        line.SetParent( parent );
        line.sizeDelta = new Vector2( lineWidth, parent.rect.height );
        line.anchoredPosition3D = new Vector3( posX, 0f, 0f );
        // SetParent keeps the world transform by default, so the local scale is reset to one
        // afterwards.
        line.localScale = Vector3.one;
        return line;
    }

    public static void ClearLines( RectTransform rect ) {
        for ( int i = 0; i < rect.childCount; i++ ) {
            GameObject.Destroy( rect.GetChild( i ).gameObject );
        }
    }
}
