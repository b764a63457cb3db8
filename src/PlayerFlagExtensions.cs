public static class PlayerFlagExtensions
{
    /// <summary>
    /// Returns the flags with flag set; the receiver itself is a value and is not changed.
    /// </summary>
    public static PlayerFlag Add(this PlayerFlag flags, PlayerFlag flag)
    {
        return flags | flag;
    }

    public static bool Contains(this PlayerFlag flags, PlayerFlag flag)
    {
        return (flags & flag) == flag;
    }
}
