/// <summary>
/// Messenger event keys.
/// </summary>
public enum EventID
{
    // Currency and rewards
    AddCoinDirect,
    /// <summary>
    /// Members take implicit values counted from 0 in declaration order, so adding a key anywhere
    /// but the end renumbers every key after it.
    /// </summary>
    AddCoinPos,
    AddGemDirect,
    AddGemPos,
    AddBoosterDirect,
    AddBoosterPos,
    CoinChanged,
    GemChanged,
    ExpChanged,
    PlayerLevelChanged,
    ShopNotificationUpdated,
    MissionChestKeyChanged,
    MissionProgressChanged,

    // Purchases and ads
    IAPInitialized,
    /// <summary>
    /// The enum fixes no payload type; it comes only from the T each subscriber passes to
    /// EventListener.Add.
    /// </summary>
    IAPStart,
    IAPFinish,
    IAPPurchased,
    IAPPurchaseFailed,
    VideoStatusChanged,
    InterstitialStatusChanged,

    // Game flow
    PauseGame,
    WinGame,
    LoseGame,
    StageFinished,
    AreaStarted,
    AreaFinished,
    WaveStarted,
    WaveFinished,
    CheckpointTriggered,
    EnemySpawned,
    EnemyDied,
    ItemCollected,
    StarCollected,

    // Player
    ControlButtonPressed,
    ControlButtonReleased,
    ControlButtonCanceled,
    PlayerJump,
    PlayerLanding,
    PlayerForwardPlatform,
    PlayerStandUp,
    PlayerShootable,
    PlayerDied,
    PlayerRevived
}
