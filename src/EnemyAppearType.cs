/// <summary>
/// Three ways an enemy can appear: Run, Fall or Effect, valued 0 to 2.
/// </summary>
public enum EnemyAppearType
{
    Run,
    Fall,
    Effect
}
