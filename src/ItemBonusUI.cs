/*
 * Builds a flying badge for one reward item. It picks an icon and count text by item type. It then
 * tweens the badge's anchored position to the end point and its scale to one over half a second.
 * When the move finishes, it reparents the badge.
 */
using DG.Tweening;
using Mission2.Chest.Reward;
using UnityEngine;
using UnityEngine.UI;

public class ItemBonusUI : MonoBehaviour {
  [SerializeField] private Image _icon;
  [SerializeField] private Text _txtBonus;

  private RectTransform _rectTransform;
  private readonly float Duration = 0.5f;

  public void Construct(RewardItemData item, Vector3 start, Vector3 end, Transform parent) {
    _rectTransform = GetComponent<RectTransform>();

    int count = item.Count;
    RewardItemType type = item.Type;
    _icon.sprite = GetIcon(type, count);

    // A booster with a count of 3 shows "x3", with the text moved down 20 and the font size set to
    // 50; other types show the bare number.
    if (type.IsBooster()) {
      _txtBonus.text = $"x{count}";

      var textRect = _txtBonus.GetComponent<RectTransform>();
      textRect.SetAnchoredPositionY(-20f);

      _txtBonus.fontSize = 50;
    } else {
      _txtBonus.text = count.ToString();
    }

    _rectTransform
      .DOAnchorPos(end, Duration)
      .OnComplete(delegate {
        transform.SetParent(parent);
      })
      .SetEase(Ease.Flash);
    transform.DOScale(Vector3.one, Duration).SetEase(Ease.Flash);
  }

  /// <summary>
  /// Coin, gem and star icons depend on the amount, while booster icons depend only on the booster
  /// kind; any other type yields null.
  /// </summary>
  private Sprite GetIcon(RewardItemType itemType, int count) {
    if (itemType == RewardItemType.Coin) {
      return SpriteFactory.Instance.GetCoinPackIcon(count);
    } else if (itemType == RewardItemType.Gem) {
      return SpriteFactory.Instance.GetGemPackIcon(count);
    } else if (itemType == RewardItemType.Star) {
      return SpriteFactory.Instance.GetStarPackIcon(count);
    } else if (itemType == RewardItemType.DamageBooster) {
      return SpriteFactory.Instance.IconBooster(Booster.Damage);
    } else if (itemType == RewardItemType.ShieldBooster) {
      return SpriteFactory.Instance.IconBooster(Booster.Shield);
    } else if (itemType == RewardItemType.ManaBooster) {
      return SpriteFactory.Instance.IconBooster(Booster.Mana);
    }
    return null;
  }
}
