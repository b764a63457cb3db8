using System;
using UnityEngine;

/// <summary>
/// Unlock prices of the zones, zone 1 first.
/// </summary>
public class ZoneConfig : SingletonScriptableObject<ZoneConfig>
{
    /// <summary>
    /// Price to open a zone early: ZoneValue, plus PreviourStageValue for each stage of the
    /// previous zone still locked.
    /// </summary>
    [Serializable]
    public class ZoneData
    {
        [SerializeField] private BuyData _zoneValue = new BuyData(BuyType.Gem, 0);
        [SerializeField] private BuyData _previourStageValue = new BuyData(BuyType.Gem, 0);

        public BuyData ZoneValue { get { return _zoneValue; } }

        public BuyData PreviourStageValue { get { return _previourStageValue; } }
    }

    [SerializeField] private ZoneData[] _zoneDatas;

    /// <summary>
    /// zone is 1-based; zones past the list read the last entry.
    /// </summary>
    public ZoneData GetZoneData(int zone)
    {
        return _zoneDatas[Mathf.Clamp(zone, 1, _zoneDatas.Length) - 1];
    }
}
