/// <summary>
/// Values 0..3 index the shop permanent products and buttons. None is last and is not a valid
/// option (PermanentHelper.NumPermanent).
/// </summary>
public enum Permanent
{
    RemoveAdsChest,
    RemoveEnforcedAds,
    DoubleCoinEndGame,
    FreeContinueCheckpoint,
    None
}
