/*
 * Plays a stage through MainGameUI's control buttons: each test builds its area in OpenStage's
 * callback, then presses and releases ControlButtons and steps the engine until the player reaches
 * a position or a condition holds. The tests cover jumping onto a ledge and killing a soldier,
 * collecting a coin, HP, star and secret item and counting the coins, and saving at a checkpoint
 * with remove-ads bought. Results are read from the player, MainGame statics, GamePrefs and
 * StageDataManager.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>Playing a stage.</summary>
public class StagePlayTests : StageBuilder
{
    private ControlButton Button(string name)
    {
        // The control buttons are private fields of MainGameUI, looked up by name through
        // reflection.
        return GetField<ControlButton>(SimpleSingleton<MainGameUI>.Instance, name);
    }

    private static void Press(ControlButton button)
    {
        // Pointer events use the current EventSystem, as a real touch on the button would.
        button.OnPointerDown(new PointerEventData(EventSystem.current));
    }

    private static void Release(ControlButton button)
    {
        button.OnPointerUp(new PointerEventData(EventSystem.current));
    }

    /// <summary>
    /// The player runs right, jumps onto a ledge and lands on it, then attacks the soldier
    /// standing there until it dies and EnemyDied is broadcast.
    /// </summary>
    [Fact]
    public void PlayerRunsJumpsOntoALedgeAndKillsTheSoldierThere()
    {
        GameObject ledge = null;
        OpenStage(() =>
        {
            ledge = AddPlatform("Ledge", new Vector2(5.5f, 1.5f), 6f);
            AddSoldier(4.5f, 1.5f);
        });
        Enemy died = null;
        // The listener keeps the enemy passed with EnemyDied so the test can check it is the
        // soldier it attacked.
        Messenger.AddListener<Enemy>(EventID.EnemyDied, enemy => died = enemy);

        Press(Button("_rightButton"));
        // Twenty frames of running right move the player past x 1 before the jump.
        Engine.Run(20);
        Assert.True(Player.transform.position.x > 1f);
        Press(Button("_jumpButton"));
        Release(Button("_jumpButton"));
        // Landing is detected by the player's Platform becoming the ledge's collider.
        Assert.True(Engine.RunUntil(() => Player.Platform == ledge.GetComponent<Collider2D>(), 2f));
        Release(Button("_rightButton"));
        // The player's y must match the ledge's 1.5 to two decimal places.
        Assert.Equal(1.5f, Player.transform.position.y, 2);

        // The wait ends once a Soldier exists, then two more frames pass before it is looked up.
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<Soldier>() != null, 2f));
        Engine.Run(2);
        Soldier soldier = Object.FindObjectOfType<Soldier>();
        // Up to 20 attacks, stopping as soon as the listener has recorded a death.
        for (int i = 0; i < 20 && died == null; i++)
        {
            Press(Button("_attackButton"));
            Engine.Step();
            Release(Button("_attackButton"));
            Engine.RunFor(0.1f);
        }
        Assert.Same(soldier, died);
        Assert.True(soldier.Died);
        AssertNoExceptions();
    }

    private static GameObject StarCollectPopupPrefab()
    {
        GameObject prefab = Engine.CreatePrefab("StarCollectPopup");
        prefab.AddComponent<RectTransform>();
        prefab.AddComponent<Animator>();
        StarCollectPopup popup = prefab.AddComponent<StarCollectPopup>();
        // Three inactive star children with their own Animators fill starObjs and starAnimators at
        // indices 0 to 2.
        for (int i = 0; i < 3; i++)
        {
            GameObject star = UI("Star" + (i + 1), prefab.transform);
            star.SetActive(false);
            popup.starObjs[i] = star;
            popup.starAnimators[i] = star.AddComponent<Animator>();
        }
        return prefab;
    }

    /// <summary>
    /// Running right picks up a coin, an HP item (the player is hurt), a star and a secret
    /// item that spreads three coins; running back picks those up; coins are counted by MainGame
    /// and saved through GamePrefs.
    /// </summary>
    [Fact]
    public void RunningThroughCoinHpStarAndSecretItemCollectsAndCountsThem()
    {
        SecretItemTrigger secret = null;
        OpenStage(() =>
        {
            SetField(SingletonScriptableObject<PrefabFactory>.Instance, "_starCollectPopup", StarCollectPopupPrefab());
            AddSoldier(25f);
            AddItem(ItemType.Coin, 1.5f);
            AddItem(ItemType.Hp, 2.5f);
            GameObject star = UI("Star", AreaChildren);
            star.transform.position = new Vector3(3.5f, 0.5f, 0f);
            star.AddComponent<BoxCollider2D>().isTrigger = true;
            // Build sets the star's _flag to Star2, which Star.CollectedStarFlag must report after
            // the run.
            Build<Star>(star, ("_flag", StarFlag.Star2));
            GameObject trigger = new GameObject("SecretItem");
            trigger.transform.SetParent(AreaChildren, false);
            trigger.transform.position = new Vector3(4.5f, 0.5f, 0f);
            trigger.AddComponent<BoxCollider2D>().isTrigger = true;
            // The secret item spreads three level-1 coins.
            SpawnItemData drop = new SpawnItemData();
            SetField(drop, "_type", ItemType.Coin);
            SetField(drop, "_level", 1);
            SetField(drop, "_count", 3);
            secret = Build<SecretItemTrigger>(trigger, ("_item", drop));
        });
        int coins = GamePrefs.Coin;
        // The player is hurt by 10 so the HP item has HP to restore.
        Player.HPCmp.Count -= 10;
        int hp = Player.Hp;
        Press(Button("_rightButton"));
        Engine.RunUntil(() => Player.transform.position.x > 9f, 5f);
        Release(Button("_rightButton"));
        Engine.RunFor(1.5f);
        Press(Button("_leftButton"));
        Engine.RunUntil(() => Player.transform.position.x < 0f, 5f);
        Release(Button("_leftButton"));
        Engine.RunFor(1f);

        // The HP item restores 4.
        Assert.Equal(hp + 4, Player.Hp);
        Assert.Equal(StarFlag.Star2, Star.CollectedStarFlag);
        Assert.True(secret == null);
        // One coin plus the secret item's three makes 4, and the same 4 are added to the saved
        // coins.
        Assert.Equal(4, MainGame.CollectedCoin);
        Assert.Equal(coins + 4, GamePrefs.Coin);
        AssertNoExceptions();
    }

    /// <summary>
    /// With "remove ads" bought through an approved purchase, walking through the area's
    /// checkpoint saves the area, HP and stage, and shows "Saved" without pausing for an ad.
    /// </summary>
    [Fact]
    public void CheckpointSavesProgressAndSkipsTheInterstitialWhenRemoveAdsIsBought()
    {
        Checkpoint checkpoint = null;
        OpenStage(() =>
        {
            AddSoldier(25f);
            GameObject flag = new GameObject("Checkpoint");
            flag.transform.SetParent(AreaChildren, false);
            flag.transform.position = new Vector3(2f, GroundTop + 1f, 0f);
            flag.AddComponent<BoxCollider2D>().isTrigger = true;
            GameObject body = new GameObject("Body");
            body.transform.SetParent(flag.transform, false);
            body.AddComponent<Animator>();
            checkpoint = flag.AddComponent<Checkpoint>();
        });
        // The next purchase is approved, then remove ads is bought; three frames let it complete.
        StoreStandIn.ApproveNextPurchase();
        Manager.BuyProduct(ProductID.RemoveAds);
        Engine.Run(3);
        Assert.True(GamePrefs.NoEnforcedAds);
        // An interstitial is loaded and its cooldown (unscaled time) has passed, the game held still.
        AdsStandIn.SetNextAd(true, AdsStandIn.Result.Finished);
        // With time scale 0 and one-second frames, RunFor moves unscaled time past the ad cooldown
        // in few frames while the stage stays still; both are restored after.
        Time.timeScale = 0f;
        Engine.FrameTime = 1f;
        Engine.RunFor(AdsManager.MaxCoolDown + 60f);
        Engine.FrameTime = 1f / 60f;
        Time.timeScale = 1f;
        Assert.True(AdsManager.IsInterstitialReady);
        // The player is hurt by 5 before reaching the checkpoint.
        Player.HPCmp.Count -= 5;

        Press(Button("_rightButton"));
        Engine.RunUntil(() => Player.transform.position.x > 3f, 5f);
        Release(Button("_rightButton"));
        Engine.RunFor(1f);

        CheckpointData saved = StageDataManager.GetCurrentCheckpoint(1, 1);
        Assert.NotNull(saved);
        // Walking through the one checkpoint saves index 1.
        Assert.Equal(1, saved.CheckpointIndex);
        // GetHP with the total HP gives back the player's current HP, so the HP at the checkpoint
        // was saved.
        Assert.Equal(Player.Hp, saved.GetHP(Player.TotalHp));
        Assert.False(MainGame.Instance.Paused);
        Assert.NotNull(GameObject.Find("NotificationText(Clone)"));
        // No interstitial starts and one is still ready afterwards, so the checkpoint skipped it,
        // not failed to find one.
        Assert.DoesNotContain("interstitial_start", Log);
        Assert.True(AdsManager.IsInterstitialReady);
        AssertNoExceptions();
    }
}
