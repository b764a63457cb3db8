/*
 * Confirms the purchase of a special offer. A copy of the offer button is shown as a preview, and
 * the popup's own buy button runs the purchase. Its result is stored so that closing the popup
 * reports it to the caller's callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ConfirmPurchaseOfferPopup : PopupBehaviour
{
	[SerializeField]
	private ShopBuyButton _shopBuyButton;

	[SerializeField]
	private Transform _specialOfferRoot;

	private Callback<bool> _buyCallback;

	private bool _buySuccess;

	public void Construct(GameObject specialOfferButton, BuyData buyData, Callback<bool> buyCallback)
	{
		_buyCallback = buyCallback;
		GameObject go = specialOfferButton.Create(_specialOfferRoot);
		go.GetComponent<ShopOfferButton>().SwitchToConfirmUI();
		// The copy is switched to its confirm look first, and only then are its buy, offer and
		// zoom components removed, so buying is handled only by _shopBuyButton.
		go.RemoveComponent<ShopBuyButton>();
		go.RemoveComponent<ShopOfferButton>();
		go.RemoveComponent<ButtonZoom>();
		_shopBuyButton.Init(buyData, delegate(bool success)
		{
			_buySuccess = success;
			Close();
		});
	}

	/// <summary>
	/// _buySuccess stays false unless the buy callback reported success, so closing by any other
	/// path reports false.
	/// </summary>
	protected override void OnPopupClosed()
	{
		_buyCallback.SafeInvoke(_buySuccess);
		base.OnPopupClosed();
	}

	public static void Create(GameObject specialOfferButton, BuyData buyData, Callback<bool> buyCallback)
	{
        ConfirmPurchaseOfferPopup popup = PopupHelper.Open<ConfirmPurchaseOfferPopup>(SingletonScriptableObject<PrefabFactory>.Instance.ConfirmBuySpecialOffer,
                                                                                       GameManager.MainCanvas.transform);
        popup.Construct(specialOfferButton, buyData, buyCallback);
	}
}
