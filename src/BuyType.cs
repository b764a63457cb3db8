/// <summary>
/// Five buy kinds; nothing here attaches behaviour or values to them.
/// </summary>
public enum BuyType
{
    Free,
    Coin,
    Gem,
    Video,
    IAP
}
