public static class ControlButtonTypeExtensions
{
    public static bool IsNone(this ControlButtonType type)
    {
        return type == ControlButtonType.None;
    }

    /// <summary>
    /// Left and Right move the player; every other button is an action.
    /// </summary>
    public static bool IsNavigation(this ControlButtonType type)
    {
        return type == ControlButtonType.Left || type == ControlButtonType.Right;
    }

    public static bool IsAction(this ControlButtonType type)
    {
        return type == ControlButtonType.Attack
            || type == ControlButtonType.Jump
            || type == ControlButtonType.Skill
            || type == ControlButtonType.Shooting;
    }

    public static bool IsAttack(this ControlButtonType type)
    {
        return type == ControlButtonType.Attack;
    }

    public static bool IsJump(this ControlButtonType type)
    {
        return type == ControlButtonType.Jump;
    }

    public static bool IsSkill(this ControlButtonType type)
    {
        return type == ControlButtonType.Skill;
    }

    /// <summary>
    /// The facing a navigation button asks for; HDirection.None for any other button.
    /// </summary>
    public static HDirection Direction(this ControlButtonType type)
    {
        switch (type)
        {
            case ControlButtonType.Left:
                return HDirection.Left;
            case ControlButtonType.Right:
                return HDirection.Right;
            default:
                return HDirection.None;
        }
    }
}
