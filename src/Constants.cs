/*
 * Tag and scene names, plus the ids of two sorting layers found by name.
 */
using UnityEngine;

/// <summary>
/// Tags, scene names and sorting layers shared by the scripts.
/// </summary>
public static class Constants
{
    #region Tags

    public const string Player = "Player";
    public const string Enemy = "Enemy";
    public const string Item = "Item";
    public const string Obstacle = "Obstacle";
    public const string Platform = "Platform";
    public const string Block = "Block";

    #endregion

    #region Scenes

    public const string Shop = "Shop";
    public const string StageSelection = "StageSelection";
    public const string Story = "Story";

    #endregion

    #region Sorting layers

    /// <summary>
    /// These are static readonly, not const, so they are computed once when the class is first used
    /// and cannot serve as switch labels.
    /// </summary>
    public static readonly int SortingLayerCharacterID = SortingLayer.NameToID("Character");
    public static readonly int SortingLayerUIID = SortingLayer.NameToID("UI");

    #endregion
}
