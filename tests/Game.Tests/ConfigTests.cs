using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The rules the game reads from its data assets.</summary>
public class ConfigTests : GameTest
{
    /// <summary>StageMenu prices a checkpoint by DieTime (less one for an ad continue); LoseGameUI a revive by DieCount (less one for an ad revive).</summary>
    [Fact]
    public void CheckpointAndRevivePricesRiseWithEachDeath()
    {
        SingletonScriptableObject<EconomicConfig>.Preload("Configs", () => { });
        Engine.Step();
        EconomicConfig config = SingletonScriptableObject<EconomicConfig>.Instance;

        Assert.Equal(100, CheckpointPrice(config, 1, false));
        Assert.Equal(300, CheckpointPrice(config, 3, false));
        Assert.Equal(200, CheckpointPrice(config, 3, true));
        Assert.Equal(100, CheckpointPrice(config, 1, true));

        Assert.Equal(5, RevivePrice(config, 1, false));
        Assert.Equal(15, RevivePrice(config, 3, false));
        Assert.Equal(5, RevivePrice(config, 1, true));
    }

    private static int CheckpointPrice(EconomicConfig config, int dieTime, bool checkpointAds)
    {
        return config.GetCheckpointCost(dieTime + (checkpointAds ? -1 : 0));
    }

    private static int RevivePrice(EconomicConfig config, int dieCount, bool reviveAds)
    {
        return config.GetReviveCost(dieCount - (reviveAds ? 1 : 0));
    }

    [Fact]
    public void StarsRaiseThePlayerLevelAndItsStats()
    {
        Launch();
        Assert.Equal(1, PCInfo.Level);
        Assert.Equal(36, PCInfo.HPInfo.Base);
        Assert.Equal(42, PCInfo.ManaInfo.Base);
        Assert.Equal(36, PCInfo.BaseDamage);
        int expAdded = 0;
        Messenger.AddListener<int>(EventID.ExpChanged, star => expAdded = star);

        // Level 2 needs 5 stars and level 3 needs 7 more: 13 stars reach level 3 with 1 left.
        PCInfo.AddStar(13);
        Assert.Equal(13, expAdded);
        Assert.Equal(3, GamePrefs.PlayerLevel);
        Assert.Equal(1, PCInfo.Exp);
        Assert.Equal(48, PCInfo.HPInfo.Base);
        Assert.Equal(50, PCInfo.ManaInfo.Base);
        Assert.Equal(44, PCInfo.BaseDamage);
        Assert.Equal(9, PCInfo.ExpToNextLevel());
        Assert.Equal(8, PCInfo.TotalStarToLevelUp());
        Assert.Equal(200, SingletonScriptableObject<PlayerLevelConfig>.Instance.GetBonus(PCInfo.Level));
    }

    [Fact]
    public void ASoldierConfigBuildsTheAttackStateItNames()
    {
        Launch();
        ConfigFactory factory = SingletonScriptableObject<ConfigFactory>.Instance;
        Assert.IsType<WalkAttack>(AttackOf(factory.GetSoldierConfig(EnemyType.Wolf, 1, DifficultType.Hard)));
        Assert.IsType<Attack>(AttackOf(factory.GetSoldierConfig(EnemyType.Puss, 1, DifficultType.Normal)));
        Assert.IsType<RollAttack>(AttackOf(factory.GetSoldierConfig(EnemyType.Fox, 1, DifficultType.Easy)));
    }

    /// <summary>
    /// A soldier as the wave spawns it (collider, animated body, skin), awake and constructed with
    /// the config, then its attack state. (A Prepare attack reads the animator, which the soldier
    /// takes only in Start, so it is left to the stage tests.)
    /// </summary>
    private static Agent AttackOf(SoldierConfig config)
    {
        GameObject go = new GameObject(config.EnemyType.ToString());
        go.SetActive(false);
        go.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1.4f);
        GameObject body = new GameObject("Body");
        body.transform.SetParent(go.transform, false);
        body.AddComponent<Animator>();
        go.AddComponent<SkinController>();
        Soldier soldier = go.AddComponent<Soldier>();
        go.SetActive(true);
        soldier.Construct(config, 1);
        Assert.Same(config, soldier.Config);
        return config.CreateAttack(soldier);
    }
}
