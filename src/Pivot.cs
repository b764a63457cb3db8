/// <summary>
/// TopLeft is the default (0). PivotHelper.ToHorizontal and ToVertical reduce a pivot to one axis,
/// so all nine anchor points exist.
/// </summary>
public enum Pivot
{
    TopLeft,
    Top,
    TopRight,
    Left,
    Center,
    Right,
    BottomLeft,
    Bottom,
    BottomRight
}
