/*
 * Names the Line and Rectangle shape kinds, as values 0 and 1.
 */
namespace Cydavia.Shapes
{
    public enum ShapeType
    {
        Line,
        Rectangle
    }
}
