/*
 * Tracks a collect-type mission. A Star target listens for the star-collected event and counts one
 * per star. Any other target is mapped to an item type, and collected items of that type add to
 * Count. Construct sets the flag and item type before the base Construct call, and both listener
 * methods branch on the same flag, so the event that is added is the one that is removed.
 */
using UnityEngine;

public class CollectionMission : Mission {
  public override MissionAction Action { get { return MissionAction.Collect; } }
  public override int TargetId { get { return (int)_target; } }

  private CollectionTarget _target;
  private bool _isTargetStar;
  private ItemType _itemType;

  /// <summary>
  /// Star has no item type, so it keeps ItemType.None and is counted through the star event instead
  /// of item filtering.
  /// </summary>
  public void Construct(CollectionTarget target, int total, int count, MissionLevel level) {
    _target = target;
    if (target == CollectionTarget.Star) {
      _isTargetStar = true;
      _itemType = ItemType.None;
    } else {
      _isTargetStar = false;
      _itemType = target.ToItemType();
    }
    Construct(total, count, level);
  }

  protected override void AddEventListener() {
    if (_isTargetStar) {
      Messenger.AddListener<GameObject>(EventID.StarCollected, OnStarCollected, true);
    } else {
      Messenger.AddListener<ItemObject>(EventID.ItemCollected, OnItemCollected, true);
    }
  }

  protected override void RemoveEventListener() {
    if (_isTargetStar) {
      Messenger.RemoveListener<GameObject>(EventID.StarCollected, OnStarCollected, true);
    } else {
      Messenger.RemoveListener<ItemObject>(EventID.ItemCollected, OnItemCollected, true);
    }
  }

  public override string GetDescription() {
    return string.Format("Collect {0} {1}", _total, _target.GetName(_total));
  }

  private void OnStarCollected(GameObject star) {
    Count++;
  }

  private void OnItemCollected(ItemObject item) {
    if (item.ItemType == _itemType) {
      // Coins count by their value, so one coin item worth 5 adds 5; any other matching item adds
      // 1.
      if (_itemType == ItemType.Coin) {
        Count += item.Value;
      } else {
        Count++;
      }
    }
  }
}
