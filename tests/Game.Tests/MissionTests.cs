using System;
using Mission2.Chest.Reward;
using UnityEngine;
using Xunit;

/// <summary>The current mission progressing and paid with chest keys, and the mission chest opening.</summary>
public class MissionTests : ProgressSceneTest
{
    /// <summary>A mission chest reward config of one reward set.</summary>
    private static MissionChestRewardConfig ChestRewards(params (RewardItemType Type, int Count)[] items)
    {
        // Each (type, count) pair becomes one item of a single reward set.
        RewardItemData[] datas = Array.ConvertAll(items, item =>
        {
            RewardItemData data = new RewardItemData();
            SetField(data, "_type", item.Type);
            SetField(data, "_count", item.Count);
            return data;
        });
        RewardData reward = new RewardData();
        SetField(reward, "_items", datas);
        MissionChestRewardConfig config = ScriptableObject.CreateInstance<MissionChestRewardConfig>();
        SetField(config, "_rewards", new[] { reward });
        return config;
    }

    [Fact]
    public void ACompletedMissionPaysItsCoinsAndKeyIntoTheChestThenTheNextMissionTakesItsPlace()
    {
        // The second starter mission (collect 3 stars), with a chest available.
        Seed(2, () =>
        {
            GamePrefs.MissionStartNextIndex = 1;
            GamePrefs.MissionChestCount = 1;
        });
        Launch();
        Mission mission = MissionManager.CurrentMission;
        Assert.Equal(MissionAction.Collect, mission.Action);
        int coin = GamePrefs.Coin;

        for (int i = 0; i < 3; i++)
        {
            // Three stars complete the collect-3 mission.
            Messenger.Broadcast(EventID.StarCollected, new GameObject("Star"));
        }
        // The progress is saved to the mission JSON at once, before any payout.
        Assert.Contains(",d:3,", GamePrefs.MissionJson);
        StageSelection.Instance.HorizontalScrollSnap.ScrollTo(1);

        // Keys in flight still reach the chest while the game is paused (time scale 0).
        Assert.True(Engine.RunUntil(() => GetField<int>(StageSelection.Instance, "_waitKey") > 0, 6f));
        Time.timeScale = 0f;
        Engine.RunFor(6f);
        // Restored so the rest of the test runs at normal speed.
        Time.timeScale = 1f;

        MissionRewardData reward = SingletonScriptableObject<MissionConfig>.Instance.GetReward(MissionLevel.Newbie);
        Assert.Equal(reward.Key, GamePrefs.MissionChestKey);
        Assert.Equal(coin + reward.Coin, GamePrefs.Coin);
        Assert.NotSame(mission, MissionManager.CurrentMission);
        // The next mission is what is saved now.
        Assert.Equal(MissionManager.CurrentMission.Serialize(), GamePrefs.MissionJson);
    }

    /// <summary>A mission to discover a secret area is offered once stage 1-2 is reached, not before.</summary>
    [Fact]
    public void ASecretAreaMissionUnlocksAtStageOneTwo()
    {
        Seed(1);
        Launch();
        MissionData secretArea = new MissionData(MissionAction.Discover, (int)DiscoveryTarget.SecretArea, 1, MissionLevel.Newbie);
        Assert.False(secretArea.IsUnlocked());
        // Unlocking up to stage 1-2 alone flips the check.
        StageDataManager.UnlockToStage(1, 2);
        Assert.True(secretArea.IsUnlocked());
    }

    [Fact]
    public void ALockedChestRefusesTheKeysOfACompletedMission()
    {
        // The day's chest already opened: none left until its timer ends.
        Seed(2, () =>
        {
            GamePrefs.MissionStartNextIndex = 1;
            GamePrefs.MissionChestId = 1;
            GamePrefs.MissionChestCount = 0;
        });
        Launch();
        // -1 stands for no chest left to fill.
        Assert.Equal(-1, MissionChest.Instance.GetMaxKey(1));
        int coin = GamePrefs.Coin;

        for (int i = 0; i < 3; i++)
        {
            Messenger.Broadcast(EventID.StarCollected, new GameObject("Star"));
        }
        StageSelection.Instance.HorizontalScrollSnap.ScrollTo(1);
        Engine.RunFor(6f);

        // No keys are stored and no chest is gained, but the mission's coins are still paid.
        Assert.Equal(0, GamePrefs.MissionChestKey);
        Assert.Equal(0, GamePrefs.MissionChestCount);
        Assert.Equal(coin + SingletonScriptableObject<MissionConfig>.Instance.GetReward(MissionLevel.Newbie).Coin, GamePrefs.Coin);
    }

    [Fact]
    public void AReadyChestOpensPayingItsRewardAndTheNextChestLocksUntilItsTime()
    {
        Seed(2, () =>
        {
            GamePrefs.MissionChestCount = 1;
            GamePrefs.MissionChestKey = 5;
        });
        Launch();
        // The effect gets a known reward set (50 coins, 2 gems), so the payout can be checked
        // exactly.
        SetField(SingletonScriptableObject<PrefabFactory>.Instance.EffectOpenChest.GetComponent<EffectOpenChest>(), "_config",
            ChestRewards((RewardItemType.Coin, 50), (RewardItemType.Gem, 2)));
        int coin = GamePrefs.Coin;
        int gem = GamePrefs.Gem;

        MissionChest.Instance.OnClick();
        // Three seconds let the opening play, and a mouse press then closes the effect.
        Engine.RunFor(3f);
        Input.SetMouseButton(0, true);
        Engine.Step();

        Assert.Equal(coin + 50, GamePrefs.Coin);
        Assert.Equal(gem + 2, GamePrefs.Gem);
        Assert.Null(UnityEngine.Object.FindObjectOfType<EffectOpenChest>());
        Assert.Equal(Vector3.one, MissionChest.Instance.transform.localScale);
        // The next chest id is stored with its count and keys cleared and its unlock time in the
        // future.
        Assert.Equal(1, GamePrefs.MissionChestId);
        Assert.Equal(0, GamePrefs.MissionChestCount);
        Assert.Equal(0, GamePrefs.MissionChestKey);
        Assert.True(GamePrefs.MissionChestUnlockTime > DateTime.Now);
    }
}
