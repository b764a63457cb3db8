using UnityEngine;

/// <summary>
/// Draws a horizontal line of the given thickness above the field in the inspector.
/// </summary>
public class InspectorLineAttribute : PropertyAttribute
{
    public InspectorLineAttribute(float thickness)
    {
        Thickness = thickness;
    }

    public float Thickness { get; private set; }
}
