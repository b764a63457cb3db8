using UnityEngine;

/// <summary>
/// Draws a [Flags] enum field as a multi-select mask in the inspector.
/// </summary>
public class EnumFlagsAttribute : PropertyAttribute
{
}
