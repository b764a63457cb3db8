/// <summary>
/// Easing choices. Linear is its only member, with value 0.
/// </summary>
public enum Ease2
{
    Linear
}
