using UnityEngine;

/// <summary>
/// Calls the named method on the component when the field is changed in the inspector.
/// </summary>
public class CheckChangeAttribute : PropertyAttribute
{
    public CheckChangeAttribute(string callback)
    {
        Callback = callback;
    }

    public string Callback { get; private set; }
}
