/*
 * Lists the kinds of chest reward, plus a helper that tells the three booster kinds apart from the
 * rest.
 */
namespace Mission2.Chest.Reward {
  public enum RewardItemType {
    Coin,
    Gem,
    Star,
    DamageBooster,
    ShieldBooster,
    ManaBooster
  }

  public static class ExtensionMethods {
    /// <summary>
    /// True only for DamageBooster, ManaBooster and ShieldBooster.
    /// </summary>
    public static bool IsBooster(this RewardItemType type) {
      return type == RewardItemType.DamageBooster
        || type == RewardItemType.ManaBooster
        || type == RewardItemType.ShieldBooster;
    }
  }
}
