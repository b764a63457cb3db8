using UnityEngine;

/// <summary>
/// Draws an int field as a drop-down whose names come from the named method (returning string[]).
/// </summary>
public class RuntimeEnumAttribute : PropertyAttribute
{
    public RuntimeEnumAttribute(string provider)
    {
        Provider = provider;
    }

    public string Provider { get; private set; }
}
