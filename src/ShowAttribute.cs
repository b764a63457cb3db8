using UnityEngine;

/// <summary>
/// Shows the field in the inspector, under the given label, only while the field named by
/// fieldName is set.
/// </summary>
public class ShowAttribute : PropertyAttribute
{
    public ShowAttribute(string fieldName, string label)
    {
        FieldName = fieldName;
        Label = label;
    }

    public string FieldName { get; private set; }
    public string Label { get; private set; }
}
