using UnityEngine;

/// <summary>
/// Shows a number of seconds in the inspector as days, hours, minutes and seconds, under the
/// given label.
/// </summary>
public class TimeAttribute : PropertyAttribute
{
    public TimeAttribute(string label)
    {
        Label = label;
    }

    public string Label { get; private set; }
}
