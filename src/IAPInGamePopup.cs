/*
 * Offers one coin or gem pack during play. Create opens the popup and builds a buy button for the
 * last coin pack or the first gem pack. A successful buy broadcasts the pack value and the icon
 * position. Close is blocked between the IAPStart and IAPFinish messages; the finish message
 * allows closing again and closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class IAPInGamePopup : PopupBehaviour , IPointerClickHandler
{
	[SerializeField]
	private Image _icon;
	
	[SerializeField]
	private Transform _buttonRoot;
	
	[SerializeField]
	private Button _btnClose;
	
	[SerializeField]
	private Text _description;
	
	private bool _closeAllowed = true;

	private ShopMiscConfig _config
	{
		get
		{
			return SingletonScriptableObject<ShopConfig>.Instance.MiscConfig;
		}
	}

	public void ConstructIAPCoin()
	{
		Construct(_config.CoinPacks[_config.CoinPacks.Length - 1], BuyType.Coin);
	}
	
	public void ConstructIAPGem()
	{
		Construct(_config.GemPacks[0], BuyType.Gem);
	}
	
	private void Construct(ShopProduct product, BuyType type)
	{
		ShopBuyButton comp = SingletonScriptableObject<PrefabFactory>.Instance.ShopBuyButton.CreateLocal(_buttonRoot).GetComponent<ShopBuyButton>();
		comp.Init(product.BuyData, delegate (bool success)
		{
			if (success)
			{
				if (type == BuyType.Coin)
				{
					Messenger.Broadcast(EventID.AddCoinPos, product.Value, _icon.transform.position);
				}
				else
				{
					Messenger.Broadcast(EventID.AddGemPos, product.Value, _icon.transform.position);
				}
			}
		});
		_icon.sprite = product.Icon;
		// The pack value is shown as a price string on a text object spawned under the icon.
		SingletonScriptableObject<PrefabFactory>.Instance.ShopValueText.CreateLocal(_icon.transform).GetComponent<Text>().text = product.Value.ToPriceString();
		// Any type other than Coin gets the gem colour and the word "Gems".
		string str = (type != BuyType.Coin) ? "9cff00" : "fff000";
		_description.text = string.Format("Buy more <color=#{0}>{1}</color>!", str, (type != BuyType.Coin) ? "Gems" : "Coins");
	}

	protected override void Awake()
	{
		base.Awake();
		Messenger.AddListener(EventID.IAPStart, OnIAPStart);
		Messenger.AddListener(EventID.IAPFinish, OnIAPFinish);
		_btnClose.onClick.AddListener(Close);
	}

	private void OnIAPStart()
	{
		_closeAllowed = false;
	}

	private void OnIAPFinish()
	{
		_closeAllowed = true;
		Close();
	}

	/// <summary>
	/// The close button and OnIAPFinish both pass through this check. OnIAPFinish sets the flag
	/// first, so its own close is not blocked.
	/// </summary>
	public override void Close()
	{
		if (_closeAllowed)
		{
			base.Close();
		}
	}

	/// <summary>
	/// Removes the two listeners added in Awake, so IAP messages no longer reach a destroyed popup.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		Messenger.RemoveListener(EventID.IAPStart, OnIAPStart);
		Messenger.RemoveListener(EventID.IAPFinish, OnIAPFinish);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		ShopCursorObj.Unfocus();
	}

	public static IAPInGamePopup Create(Transform root, BuyType desireType)
	{
		IAPInGamePopup iAPInGamePopup = PopupHelper.Open<IAPInGamePopup>(SingletonScriptableObject<PrefabFactory>.Instance.IAPInGamePopup, root);
		// Only Gem and Coin build content. Any other type returns the popup with no buy button and
		// no description.
		switch (desireType)
		{
		case BuyType.Gem:
			iAPInGamePopup.ConstructIAPGem();
			break;
		case BuyType.Coin:
			iAPInGamePopup.ConstructIAPCoin();
			break;
		}
		return iAPInGamePopup;
	}
}
