using UnityEngine;

/// <summary>
/// Like ShowAttribute with two conditions: the field is shown, under the label, only while both
/// named fields are set.
/// </summary>
public class ShowAttribute2 : PropertyAttribute
{
    public ShowAttribute2(string fieldName1, string fieldName2, string label)
    {
        FieldName1 = fieldName1;
        FieldName2 = fieldName2;
        Label = label;
    }

    public string FieldName1 { get; private set; }
    public string FieldName2 { get; private set; }
    public string Label { get; private set; }
}
