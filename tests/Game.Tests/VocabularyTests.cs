/*
 * Exercises shared game pieces as the game uses them. Messenger broadcasts drive area listeners
 * and button press and cancel events. Control buttons drive the PlayerController's held navigation
 * and action types and their directions. Saved values are checked across launches: the free-gem
 * clock and bought heroes. Each test works only through public game calls and the engine's frame
 * stepping, so the order of Step, Broadcast and Launch calls decides what each assertion sees.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The shared vocabulary as the game uses it: Messenger, button types and directions, saved values.</summary>
public class VocabularyTests : GameTest
{
    [Fact]
    public void AreaListenersHearOnlyTheirAreaUntilRemovedOrCleared()
    {
        Area area = Inactive("Area1").AddComponent<Area>();
        Area other = Inactive("Area2").AddComponent<Area>();
        GameObject barrier = new GameObject("Barrier");
        // _onlyDeactive is set on the barrier. The gate leaves it unset and is the listener
        // destroyed below.
        Build<AreaListener>(barrier, ("_area", area), ("_onlyDeactive", true));
        GameObject gate = new GameObject("Gate");
        AreaListener gateListener = Build<AreaListener>(gate, ("_area", area));
        // A broadcast for a different area leaves the barrier active.
        Messenger.Broadcast(EventID.AreaFinished, other);
        Assert.True(barrier.activeSelf);

        // A destroyed component takes its listener with it.
        UnityEngine.Object.Destroy(gateListener);
        // Destroy takes effect at the end of the frame, so the step is needed before the
        // broadcast.
        Engine.Step();
        Messenger.Broadcast(EventID.AreaFinished, area);
        Engine.Step();
        Assert.False(barrier.activeSelf);
        // The gate object survives, and because its listener was destroyed it is not switched off.
        Assert.True(gate != null && gate.activeSelf);

        // A scene unload's Clear drops the listeners added before it.
        barrier.SetActive(true);
        Messenger.Clear();
        GameObject door = new GameObject("Door");
        Build<AreaListener>(door, ("_area", area), ("_onlyDeactive", true));
        Messenger.Broadcast(EventID.AreaFinished, area);
        // The door's listener was added after Clear, so it still hears the broadcast and
        // deactivates the door.
        Assert.False(door.activeSelf);
        Assert.True(barrier.activeSelf);
    }

    [Fact]
    public void TheHeldNavigationButtonGivesThePlayerItsDirection()
    {
        // The sprite factory is loaded first. The buttons are built with icon images, and the
        // preload completes on the following step.
        SingletonScriptableObject<SpriteFactory>.Preload("Factories", () => { });
        Engine.Step();
        GameObject container = new GameObject("Buttons", typeof(RectTransform));
        ControlButton[] buttons = new ControlButton[5];
        for (int i = 0; i < buttons.Length; i++)
        {
            GameObject button = new GameObject("Button" + i, typeof(RectTransform));
            button.transform.SetParent(container.transform, false);
            buttons[i] = Build<ControlButton>(button, ("_icon", button.AddComponent<Image>()));
        }
        PlayerController controller = new PlayerController();
        controller.Construct(buttons[0], buttons[1], buttons[2], buttons[3], buttons[4]);
        controller.SetActive(true);
        List<ControlButtonType> pressed = new List<ControlButtonType>();
        List<ControlButtonType> canceled = new List<ControlButtonType>();
        Messenger.AddListener<ControlButtonType>(EventID.ControlButtonPressed, pressed.Add);
        Messenger.AddListener<ControlButtonType>(EventID.ControlButtonCanceled, canceled.Add);

        // D gives Right. A then replaces it with Left and cancels Right. J fills the action slot,
        // which has no direction. Releasing A leaves no direction.
        Press(controller, KeyCode.D, true);
        Assert.Equal(HDirection.Right, controller.HoldingNavigationButtonType.Direction());
        Press(controller, KeyCode.A, true);
        Assert.Equal(HDirection.Left, controller.HoldingNavigationButtonType.Direction());
        Assert.Equal(new[] { ControlButtonType.Right }, canceled);
        Press(controller, KeyCode.J, true);
        Assert.Equal(ControlButtonType.Attack, controller.HoldingActionButtonType);
        Assert.Equal(HDirection.None, controller.HoldingActionButtonType.Direction());
        Press(controller, KeyCode.A, false);
        Assert.Equal(HDirection.None, controller.HoldingNavigationButtonType.Direction());
        // Only the first press of each key reaches the pressed list. The release of A is not
        // recorded as a press.
        Assert.Equal(new[] { ControlButtonType.Right, ControlButtonType.Left, ControlButtonType.Attack }, pressed);
    }

    [Fact]
    public void TheFreeGemClockIsSavedAsADateAndCaughtUpOnTheNextRun()
    {
        Launch();
        DateTime started = GamePrefs.FreeGemSpawnTime.Value;
        // The first launch starts the clock at the current time.
        Assert.True((DateTime.Now - started).Duration() < TimeSpan.FromMinutes(1));
        // Two and a half refill intervals ago.
        GamePrefs.FreeGemSpawnTime = started.AddSeconds(-9000);

        Launch();
        Assert.Equal(2, GamePrefs.FreeGem);
        TimeSpan carried = DateTime.Now - GamePrefs.FreeGemSpawnTime.Value;
        // The carried time is about 1800 s, with margin for the time the launch takes.
        Assert.InRange(carried.TotalSeconds, 1790, 1830);

        // After a day the test expects the count to stop at five and the clock to be cleared.
        GamePrefs.FreeGemSpawnTime = DateTime.Now.AddDays(-1);
        Launch();
        Assert.Equal(5, GamePrefs.FreeGem);
        Assert.Null(GamePrefs.FreeGemSpawnTime);
    }

    [Fact]
    public void ABoughtHeroStaysPurchasedAcrossRuns()
    {
        Launch();
        Engine.Step();
        Assert.False(PlayerType.Dlex.IsPurchased());
        StoreStandIn.ApproveNextPurchase();
        // Buying the CharacterTony product is expected to mark Dlex as purchased.
        Manager.BuyProduct(ProductID.CharacterTony);
        Engine.Run(2);
        Assert.True(PlayerType.Dlex.IsPurchased());

        Launch();
        Assert.True(PlayerType.Dlex.IsPurchased());
        Assert.False(PlayerType.Clex.IsPurchased());
        Assert.True(PlayerType.Alex.IsPurchased());
        Assert.True(GamePrefs.AnyHeroUnlocked);
        // Apart from Alex, which is purchased from the start, Dlex is the only flag set in the
        // saved bits.
        Assert.Equal(PlayerTypeFlag.Dlex, GamePrefs.CharacterTypeFlags & ~PlayerTypeFlag.Alex);
    }

    private static GameObject Inactive(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    private static void Press(PlayerController controller, KeyCode key, bool down)
    {
        // The engine steps a frame before each key change, so every change is seen in a frame of
        // its own. The controller is then updated once.
        Engine.Step();
        Input.SetKey(key, down);
        controller.OnUpdate();
    }
}
