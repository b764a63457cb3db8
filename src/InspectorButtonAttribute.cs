using UnityEngine;

/// <summary>
/// Draws a button in the inspector that calls the named method.
/// </summary>
public class InspectorButtonAttribute : PropertyAttribute
{
    public InspectorButtonAttribute(string methodName)
    {
        MethodName = methodName;
    }

    public string MethodName { get; private set; }
}
