using UnityEngine;

/// <summary>
/// Shows the field in the inspector only while the field named by conditionField is set.
/// </summary>
public class ConditionalShowAttribute : PropertyAttribute
{
    public ConditionalShowAttribute(string conditionField)
    {
        ConditionField = conditionField;
    }

    public string ConditionField { get; private set; }
}
