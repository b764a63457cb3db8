/// <summary>
/// None (0) plays nothing. The special skill sounds are consecutive from 35: the player's skill
/// plays (SoundID)(35 + level - 1), one sound per special skill level.
/// </summary>
public enum SoundID
{
    None = 0,
    ButtonClick,
    ButtonLock,
    PopupShow,
    PopupHide,
    Purchase,
    CoinCollect,
    PlusStar,
    LevelCharge,
    LevelPop,
    LevelUp,
    MissionChange,
    MissionFinish,
    CheckpointAppear,
    PlayerJump,
    PlayerLanding,
    PlayerThrow,
    PlayerStun,
    PlayerDie,
    EnemyBurned,
    Revive,
    ReviveCountDown,
    LoseGame,
    SpecialSkill1 = 35,
    SpecialSkill2,
    SpecialSkill3,
    SpecialSkill4,
    SpecialSkill5
}
