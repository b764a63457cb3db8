/*
 * Buy button for one character, which sets the avatar sprite and then runs the base Init with that
 * character's BuyData from the costume config.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopBuyCharacterButton : ShopBuyButton
{
    [SerializeField] private Image _heroIcon;

    public void Init(PlayerType playerType, Callback<bool> buyCallback = null)
    {
        BuyData buyData = SingletonScriptableObject<ShopConfig>.Instance.CostumeConfig.GetCharacterBuyData(playerType);
        _heroIcon.sprite = SingletonScriptableObject<SpriteFactory>.Instance.GetCharacterAvatar(playerType);
        Init(buyData, buyCallback);
    }
}
