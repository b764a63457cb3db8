/*
 * An asset holding weighted reward sets. GetRandomItems copies each Weight into an array and lets
 * WeightedRandomHelper pick an index. It returns that set's own Items array, or null when the
 * index is negative.
 */
using UnityEngine;

namespace Mission2.Chest.Reward {
  public class MissionChestRewardConfig : ScriptableObject {
    [SerializeField] private RewardData[] _rewards;

    public RewardItemData[] GetRandomItems() {
      int length = _rewards.Length;
      int[] weights = new int[length];
      for (int i = 0; i < length; i++) {
        weights[i] = _rewards[i].Weight;
      }
      int index = WeightedRandomHelper.RandomChoice(weights);
      if (index >= 0) {
        return _rewards[index].Items;
      }
      return null;
    }
  }
}
