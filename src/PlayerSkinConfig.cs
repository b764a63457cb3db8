using System;
using UnityEngine;

/// <summary>
/// Costume sprites of the base player, one entry per costume combo index.
/// </summary>
[Serializable]
public class PlayerSkinConfig
{
    [SerializeField] private PlayerSkinData[] _skinDatas = new PlayerSkinData[Configs.NumCostume];

    public PlayerSkinData[] SkinDatas { get { return _skinDatas; } }
}
