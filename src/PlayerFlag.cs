/*
 * Bit flags for a player, set and tested with PlayerFlagExtensions.
 */
using System;

[Flags]
public enum PlayerFlag
{
    None = 0,
    IgnoreLandingPlatform = 1
}
