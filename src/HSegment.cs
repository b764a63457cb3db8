/*
 * Horizontal segment placed in the editor. Its transform position gives the left end and the
 * height, and the serialized length gives the right end. Data2 copies these into a new
 * HSegmentElement on each read. The gizmo takes its color from an HSegmentListInspector on this
 * object or a parent.
 */
using UnityEngine;

[SelectionBase]
public class HSegment : MonoBehaviour
{
    #region Fields

    [SerializeField]
    [InspectorName("Length")]
    private float _x2 = 1f;

    private Color _color = Color.blue;

    #endregion Fields

    #region Properties

    public Color Color
    {
        set { _color = value; }
    }

    public HSegmentElement Data2
    {
        get
        {
            var position = transform.position;
            // With a negative length X2 falls below X1, and HSegmentElement.Contains then matches
            // no x.
            return new HSegmentElement(position.y, position.x, position.x + _x2);
        }
    }

    #endregion Properties

    private void OnValidate()
    {
        // 同步颜色
        var list = transform.GetComponentInParent<HSegmentListInspector>();
        // Without an HSegmentListInspector above it, the segment keeps its last color, blue at
        // first.
        if (list != null)
        {
            _color = list.Color;
        }
    }

    private void OnDrawGizmos()
    {
        var position = transform.position;

        float x1 = position.x;
        float x2 = position.x + _x2;

        float y1 = position.y;

        GizmosHelper.DrawHLine(y1 + 0.01f, x1, x2, _color);
        GizmosHelper.DrawHLine(y1, x1, x2, _color);
        GizmosHelper.DrawHLine(y1 - 0.01f, x1, x2, _color);
    }
}
