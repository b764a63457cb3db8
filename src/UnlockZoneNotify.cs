using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The notice offering the next locked zone for gems. It pops in, then its price counts from the
/// old price to the new one (the price grows with each stage of the previous zone still locked).
/// Buying unlocks the zone through StageSelection.UnlockZone; closing marks the notice as seen.
/// </summary>
public class UnlockZoneNotify : MonoBehaviour
{
    /// <summary>
    /// Seconds the notice takes to appear.
    /// </summary>
    public static readonly float TransitionDuration = 0.4f;

    /// <summary>
    /// Seconds the price takes to count to its new value, after the notice has appeared.
    /// </summary>
    public static readonly float UpdatePriceDuration = 1f;

    private static readonly string TitleFormat = "Unlock Zone {0}";

    [SerializeField] private Text _title;
    [SerializeField] private ShopBuyButton _buyButton;
    [SerializeField] private Button _btnClose;

    private int _zone;
    private int _shownPrice;
    private Sequence _sequence;
    private bool _closeHooked;

    /// <summary>
    /// Shows the offer for zone at fromGem gems, then counts the price to toGem, the price it is
    /// sold at. The caller activates the object.
    /// </summary>
    public void Init(int fromGem, int toGem, int zone)
    {
        _zone = zone;

        if (!_closeHooked && _btnClose != null)
        {
            _closeHooked = true;
            _btnClose.onClick.AddListener(OnClickClose);
        }

        if (_title != null)
        {
            _title.text = string.Format(TitleFormat, zone);
        }
        _buyButton.Init(new BuyData(BuyType.Gem, toGem), OnBuy);
        SetShownPrice(fromGem);

        _sequence.SafeKill();
        transform.localScale = Vector3.zero;
        _sequence = DOTween.Sequence().SetUpdate(true);
        _sequence.Append(transform.DOScale(1f, TransitionDuration).SetEase(Ease.OutBack));
        if (toGem != fromGem)
        {
            _sequence.Append(DOTween.To(() => _shownPrice, SetShownPrice, toGem, UpdatePriceDuration).SetEase(Ease.Linear));
        }
        _sequence.OnComplete(() =>
        {
            _sequence = null;
            SetShownPrice(toGem);
        });
    }

    private void SetShownPrice(int gem)
    {
        _shownPrice = gem;
        _buyButton.Text.text = gem.ToPriceString();
    }

    /// <summary>
    /// The buy button has already taken the gems when success is true. Without enough gems it
    /// sends the player to the gem packs and reports false.
    /// </summary>
    private void OnBuy(bool success)
    {
        Manager.LogEventBuyZone(_zone, success);
        if (!success)
        {
            return;
        }

        SoundManager.PlaySound(SoundID.Purchase);
        GamePrefs.SeenZoneUnlockNotify = true;
        Hide();
        StageSelection.Instance.UnlockZone(_zone, null);
    }

    private void OnClickClose()
    {
        SoundManager.PlaySound(SoundID.ButtonClick);
        GamePrefs.SeenZoneUnlockNotify = true;
        Hide();
    }

    private void Hide()
    {
        _sequence.SafeKill();
        _sequence = DOTween.Sequence().SetUpdate(true);
        _sequence.Append(transform.DOScale(0f, TransitionDuration).SetEase(Ease.InBack));
        _sequence.OnComplete(() =>
        {
            _sequence = null;
            gameObject.SetActive(false);
        });
    }

    private void OnDestroy()
    {
        _sequence.SafeKill();
    }
}
