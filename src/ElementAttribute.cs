using UnityEngine;

/// <summary>
/// Inspector label for the elements of an array field, e.g. [Element("Hit")] shows "Hit 1",
/// "Hit 2"...; without a name the field's own name is used.
/// </summary>
public class ElementAttribute : PropertyAttribute
{
    public ElementAttribute()
    {
    }

    public ElementAttribute(string name)
    {
        Name = name;
    }

    public string Name { get; private set; }
}
