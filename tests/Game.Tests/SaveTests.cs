/*
 * Checks how saved progress moves between PlayerPrefs, a cloud copy kept as a file under
 * DataFolder, and the game's live state. Load repeats start-up's order: configs preloaded, the
 * cloud helper initialised and signed in or out, GameDataManager.Init, then GamePrefs and
 * StageDataManager. NewDevice wipes PlayerPrefs and restarts while the cloud file remains, so the
 * next Load or Launch can recover data only from the cloud. Tests write values, push them with an
 * application pause or an explicit save, then reload and compare field by field, including the
 * merge rules for values changed on two sides.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using CloudSave;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The save kept in PlayerPrefs, merged with the cloud copy, and the rules of the saved data.</summary>
public class SaveTests : GameTest
{
    private string CloudFile => Path.Combine(DataFolder, "cloud", "gamedata.txt");

    private static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>Loads the saved data as start-up does (GameDataManager.Init, then GamePrefs.Init and StageDataManager.Init).</summary>
    private static SyncResult Load(bool signedIn)
    {
        // Both config preloads are queued with empty callbacks, and one engine step runs before
        // the cloud setup.
        SingletonScriptableObject<EconomicConfig>.Preload("Configs", () => { });
        SingletonScriptableObject<ShopConfig>.Preload("Configs/Shop", () => { });
        Engine.Step();
        CloudHelper.Init();
        if (signedIn)
        {
            // Authenticate and SignOut choose whether the following Init can reach the cloud copy
            // or sees only the local save.
            CloudHelper.Authenticate(null);
        }
        else
        {
            SavedGameHelper.SignOut();
        }

        // -1 marks a callback that has not yet run. The assert after Init requires the callback to
        // have run before Init returned.
        SyncResult result = (SyncResult)(-1);
        GameDataManager.Init(r => result = r);
        Assert.NotEqual((SyncResult)(-1), result);
        // GamePrefs and StageDataManager initialise after GameDataManager, so they read the data
        // it has just loaded or merged.
        GamePrefs.Init();
        StageDataManager.Init();
        return result;
    }

    /// <summary>Another device (or a reinstall): the local save is gone, the cloud copy stays.</summary>
    private static void NewDevice()
    {
        // Only PlayerPrefs is wiped. The cloud file under DataFolder stays for the next load to
        // find.
        PlayerPrefs.DeleteAll();
        Restart("Test");
    }

    [Fact]
    public void SaveReachesANewDeviceThroughTheCloudAndSurvivesARestart()
    {
        Assert.Equal(Constants.Story, Launch());
        GamePrefs.Coin = 250;
        GamePrefs.Gem = 7;
        StageDataManager.SetStar(1, 1, StarFlag.Star2);
        // The pause pushes the save to the cloud file before the local copy is wiped.
        Engine.SendApplicationPause(true);

        NewDevice();
        // After the wipe, start-up routes to Stage1_1 instead of Story, because the cloud copy
        // brought back FirstTime false.
        Assert.Equal("Stage1_1", Launch());
        Assert.False(GamePrefs.FirstTime);
        Assert.Equal(250, GamePrefs.Coin);
        Assert.Equal(7, GamePrefs.Gem);
        Assert.Equal(1, StageDataManager.GetStageData(1, 1).StarCount);

        // No pause follows, so the cloud copy still holds 250, yet the relaunch reads 300.
        GamePrefs.Coin = 300;
        Assert.Equal("Stage1_1", Launch());
        Assert.Equal(300, GamePrefs.Coin);
    }

    [Fact]
    public void ResumeMergesWhatAnotherDeviceUploadedWhilePaused()
    {
        Launch();
        GamePrefs.PlayerHatIndex = 1;
        GamePrefs.Gem = 5;
        Engine.SendApplicationPause(true);

        // Another device, one data version ahead, changed the hat on the server copy.
        string cloud = File.ReadAllText(CloudFile);
        // The number after ",a2:" is read and written back one higher; for example, a 12 becomes
        // 13. The number after ",c9:" is then replaced with 3.
        long version = long.Parse(Regex.Match(cloud, @",a2:(\d+)").Groups[1].Value);
        cloud = Regex.Replace(cloud, @",a2:\d+", ",a2:" + (version + 1));
        cloud = Regex.Replace(cloud, @",c9:\d+", ",c9:3");
        File.WriteAllText(CloudFile, cloud);

        // On resume the merge takes the hat index 3 from the cloud file and keeps the local gem
        // count of 5.
        Engine.SendApplicationPause(false);
        Assert.Equal(3, GamePrefs.PlayerHatIndex);
        Assert.Equal(5, GamePrefs.Gem);
    }

    [Fact]
    public void UnknownCloudVersionIsReportedBeforeRoutingAndLeavesBothCopiesAlone()
    {
        // Signing in and writing under "gamedata" puts newerSave into the cloud before any
        // start-up has run.
        CloudSaveService.Initialize();
        CloudSaveService.SignIn(success => Assert.True(success));
        const string newerSave = "[a1:9,a2:40,b1:0,c1:30]";
        CloudSaveService.Write("gamedata", newerSave, success => Assert.True(success));

        Restart("Loading");
        PrepareMessagePopup();
        Program.BuildLoadingScene();
        // Loading shows a MessagePopup within 60 seconds. A second later it is still in Loading,
        // with level 1 and FirstTime true, so the cloud data has not reached GamePrefs.
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<MessagePopup>() != null, 60f));
        Engine.RunFor(1f);
        Assert.Equal("Loading", Scene);
        Assert.Equal(1, GamePrefs.PlayerLevel);
        Assert.True(GamePrefs.FirstTime);

        // The first Button in the popup dismisses it, and routing continues to Story as on a first
        // launch.
        Object.FindObjectOfType<MessagePopup>().GetComponentInChildren<Button>().onClick.Invoke();
        Assert.True(Engine.RunUntil(() => Scene != "Loading", 5f));
        Assert.Equal(Constants.Story, Scene);

        GamePrefs.Coin = 90;
        Engine.SendApplicationPause(true);
        // Even after a pause that follows a coin change, the cloud file still holds newerSave
        // exactly, so it was not overwritten.
        Assert.Equal(newerSave, File.ReadAllText(CloudFile));
    }

    /// <summary>The message popup prefab and the pieces MessagePopup.CreateMessageWithTitle puts in it.</summary>
    private static void PrepareMessagePopup()
    {
        PrefabFactory factory = Resources.Load<PrefabFactory>("Factories/PrefabFactory");

        GameObject popup = Engine.CreatePrefab("MessagePopup");
        popup.AddComponent<RectTransform>();
        GameObject content = new GameObject("Content", typeof(RectTransform));
        content.transform.SetParent(popup.transform, false);
        // The object is inactive while MessagePopup is added, so Unity defers the component's
        // Awake until _contentTransform is set and the object is activated again.
        popup.SetActive(false);
        MessagePopup messagePopup = popup.AddComponent<MessagePopup>();
        SetField(messagePopup, "_contentTransform", content.transform);
        popup.SetActive(true);

        GameObject viewer = Engine.CreatePrefab("ViewerTitle");
        viewer.AddComponent<RectTransform>();
        ViewerTitle viewerTitle = viewer.AddComponent<ViewerTitle>();
        SetField(viewerTitle, "_txtTitle", Child(viewer, "Title").AddComponent<Text>());
        SetField(viewerTitle, "_txtMsg", Child(viewer, "Message").AddComponent<Text>());
        SetField(viewerTitle, "_buttonRoot", Child(viewer, "Buttons").transform);

        GameObject button = Engine.CreatePrefab("ButtonYesText");
        button.AddComponent<RectTransform>();
        button.AddComponent<Image>();
        button.AddComponent<Button>();
        Child(button, "Text").AddComponent<Text>();

        // These factory fields point MessagePopup.CreateMessageWithTitle at the three prefabs
        // built above.
        SetField(factory, "_messagePopup", popup);
        SetField(factory, "_viewerTitle", viewer);
        SetField(factory, "_buttonYesText", button);
    }

    private static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name, typeof(RectTransform));
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    [Fact]
    public void CoinsGemsLevelsCostumesAndCheckpointSurviveAFreshLoad()
    {
        Launch();
        GamePrefs.Coin = 1234;
        GamePrefs.Gem = 56;
        GamePrefs.PlayerLevel = 3;
        GamePrefs.GroundAttackLevel = 2;
        GamePrefs.PurchaseHat(2);
        GamePrefs.PurchaseShirt(1);
        GamePrefs.PlayerHatIndex = 2;
        GamePrefs.TotalBoosterShield = 4;
        StageDataManager.SetCheckpoint(1, 3, 2, (int)StarFlag.Star1, 30, 60, 5, 10, 0, 0, true, 2, -1, PlayerType.Clex);
        // DieTime is set on the stored checkpoint after SetCheckpoint, and SaveCheckpoint and
        // SaveLocal then write it, along with everything else, before the relaunch.
        StageDataManager.GetCheckpoint().DieTime = 2;
        StageDataManager.SaveCheckpoint();
        GameDataManager.SaveLocal();

        Launch();

        Assert.Equal(1234, GamePrefs.Coin);
        Assert.Equal(56, GamePrefs.Gem);
        Assert.Equal(3, GamePrefs.PlayerLevel);
        Assert.Equal(2, GamePrefs.GroundAttackLevel);
        Assert.True(GamePrefs.IsHatOwned(2));
        Assert.True(GamePrefs.IsShirtOwned(1));
        // Hat 1 was never bought, so ownership is recorded per index and not as a count.
        Assert.False(GamePrefs.IsHatOwned(1));
        Assert.Equal(2, GamePrefs.PlayerHatIndex);
        Assert.Equal(4, GamePrefs.TotalBoosterShield);

        CheckpointData checkpoint = StageDataManager.GetCurrentCheckpoint(1, 3);
        Assert.NotNull(checkpoint);
        Assert.Equal(2, checkpoint.CheckpointIndex);
        Assert.Equal(PlayerType.Clex, checkpoint.PlayerType);
        Assert.Equal(2, checkpoint.DieTime);
        Assert.Equal(2, checkpoint.ShieldCount);
        Assert.True(checkpoint.BoosterDamage);
        Assert.Equal(40, checkpoint.GetHP(80));
        // Checkpoints are kept per zone and stage, so stage 4 of zone 1 has none.
        Assert.Null(StageDataManager.GetCurrentCheckpoint(1, 4));
    }

    [Fact]
    public void CoinIsNotStoredAsPlainTextAndAnEditedEntryDoesNotRaiseIt()
    {
        Load(signedIn: true);
        GamePrefs.Coin = 98765;
        // The pause writes the coin into both the local prefs and the cloud file.
        GameDataManager.OnApplicationPause();

        // Every file under DataFolder, prefs and cloud copy alike, is joined into one string, and
        // 98765 must appear nowhere in it.
        string prefs = string.Join("\n", Directory.GetFiles(DataFolder, "*", SearchOption.AllDirectories)
            .Select(File.ReadAllText));
        Assert.DoesNotContain("98765", prefs);

        // The b2 entry captured at 98765 is written back after the coin drops to 100, and the coin
        // still reads 100. The plain text 12345 under the same key is not taken either.
        string rich = PlayerPrefs.GetString("b2");
        GamePrefs.Coin = 100;
        PlayerPrefs.SetString("b2", rich);
        Assert.Equal(100, GamePrefs.Coin);
        PlayerPrefs.SetString("b2", "12345");
        Assert.Equal(100, GamePrefs.Coin);
    }

    [Fact]
    public void CloudMergeFollowsEachFieldsRule()
    {
        // Device A plays and uploads.
        Load(signedIn: true);
        GamePrefs.Coin = 500;
        GamePrefs.Gem = 3;
        GamePrefs.PlayerHatIndex = 2;
        GamePrefs.FirstTime = false;
        GamePrefs.SoundEnabled = false;
        GamePrefs.PurchaseHat(3);
        PlayerType.Clex.SetPurchased(true);
        StageDataManager.SetStar(1, 2, StarFlag.Star1);
        StageDataManager.SetCheckpoint(1, 2, 1, 0, 10, 10, 0, 0, 0, 0, false, -1, -1, PlayerType.Clex);
        GameDataManager.OnApplicationPause();

        // Device B played offline with its own values, then signs in.
        NewDevice();
        // Device B starts signed out, so its values stay local until the signed-in Load below.
        Load(signedIn: false);
        GamePrefs.Coin = 800;
        GamePrefs.Gem = 1;
        GamePrefs.PlayerHatIndex = 1;
        GamePrefs.PurchaseHat(4);
        PlayerType.Dlex.SetPurchased(true);
        StageDataManager.SetStar(1, 3, StarFlag.Star3);
        Restart("Test");
        // None is the result this merge of two diverged copies is expected to report.
        Assert.Equal(SyncResult.None, Load(signedIn: true));

        Assert.Equal(800, GamePrefs.Coin);                  // larger wins
        // Gem follows the same larger-wins rule: device A's 3 beats device B's 1.
        Assert.Equal(3, GamePrefs.Gem);
        Assert.False(GamePrefs.FirstTime);                   // SyncBoolFalse
        Assert.Equal(2, GamePrefs.PlayerHatIndex);          // SyncLatest: the cloud copy is newer
        Assert.True(GamePrefs.SoundEnabled);                 // local only
        Assert.True(GamePrefs.IsHatOwned(3));                // each costume entry merges
        Assert.True(GamePrefs.IsHatOwned(4));
        Assert.True(PlayerType.Clex.IsPurchased());          // hero flags: union
        Assert.True(PlayerType.Dlex.IsPurchased());
        // Device A's checkpoint for stage 2 of zone 1 arrives. Stages starred on either device
        // both end up unlocked.
        Assert.NotNull(StageDataManager.GetCurrentCheckpoint(1, 2));
        Assert.True(StageDataManager.GetStageData(1, 2).IsUnlocked);
        Assert.True(StageDataManager.GetStageData(1, 3).IsUnlocked);

        // Same data version on both sides: the local copy counts as latest and is written up.
        GamePrefs.PlayerHatIndex = 4;
        Restart("Test");
        Load(signedIn: true);
        // The local 4 is kept on a signed-in reload. The NewDevice load that follows reads 4 and
        // 800 back from the cloud, which shows they were uploaded.
        Assert.Equal(4, GamePrefs.PlayerHatIndex);
        NewDevice();
        Load(signedIn: true);
        Assert.Equal(4, GamePrefs.PlayerHatIndex);
        Assert.Equal(800, GamePrefs.Coin);
    }

    [Fact]
    public void WinsUnlockStagesAndZonesAndStarsAddUpAsTheScreensReadThem()
    {
        // A fresh offline load has stage 1 of zone 1 unlocked and stage 2 locked.
        Load(signedIn: false);
        Assert.True(StageDataManager.GetStageData(1, 1).IsUnlocked);
        Assert.False(StageDataManager.GetStageData(1, 2).IsUnlocked);

        GamePrefs.SetCurrentStage(1, 1);
        // UnlockNextStage works from the current stage, 1-1, so it opens 1-2 and records zone 1,
        // stage 2 as the newest unlock.
        StageDataManager.UnlockNextStage();
        StageDataManager.SetStar(1, 1, StarFlag.Star1 | StarFlag.Star3);
        // Stars are added as flags rather than replaced: Star1|Star3 followed by Star2 gives 3
        // stars.
        StageDataManager.SetStar(1, 1, StarFlag.Star2);
        Assert.True(StageDataManager.GetStageData(1, 2).IsUnlocked);
        Assert.Equal(3, StageDataManager.GetStageData(1, 1).StarCount);
        Assert.Equal(1, GamePrefs.NewUnlockZone);
        Assert.Equal(2, GamePrefs.NewUnlockStage);

        GamePrefs.SetCurrentStage(1, 10);
        // From stage 10 of zone 1, the next unlock is the first stage of zone 2, and the maximum
        // reached moves to zone 2, stage 1.
        StageDataManager.UnlockNextStage();
        Assert.True(StageDataManager.IsZoneUnlocked(2));
        Assert.Equal(2, GamePrefs.NewUnlockZone);
        Assert.Equal(1, GamePrefs.NewUnlockStage);
        Assert.Equal(2, StageDataManager.NumZoneUnlocked());
        Assert.Equal(2, StageDataManager.MaxZone);
        Assert.Equal(1, StageDataManager.MaxStage);

        // UnlockZone opens zone 3 with no stars. Zone 1 keeps its 2 unlocked stages, and the total
        // across the three zones is 4.
        StageDataManager.UnlockZone(3);
        Assert.True(StageDataManager.IsZoneUnlocked(3));
        Assert.Equal(0, StageDataManager.GetStageData(3, 1).StarCount);
        Assert.Equal(3, StageDataManager.NumZoneUnlocked());
        Assert.Equal(2, StageDataManager.NumStageUnlocked(1));
        Assert.Equal(4, StageDataManager.TotalStageUnlocked());

        GamePrefs.SetCurrentStage(4, 10);
        GamePrefs.SetNewUnlockStage(-1, -1);
        // There is no zone 5, so unlocking from stage 10 of zone 4 records nothing new. After the
        // reset, NewUnlockZone stays -1, and a star set on stage 11 of zone 4 leaves the total at
        // 4.
        StageDataManager.UnlockNextStage();
        StageDataManager.SetStar(4, 11, StarFlag.Star1);
        Assert.Equal(-1, GamePrefs.NewUnlockZone);
        Assert.False(StageDataManager.IsZoneExist(5));
        Assert.Equal(4, StageDataManager.TotalStageUnlocked());
    }
}
