/*
 * Drives the game from the Loading scene into the Story scene and checks three flows against the
 * engine's simulated clock. The first is the story playing out into Stage1_1. The second is a
 * scene change through TransitionManager, with its input blockers, overlay and OnFinished
 * callback. The third is the Escape key closing a popup before it skips the story. The two story
 * tests call LaunchToStory and then BuildStoryScene, so StoryScript finds its actors and skip
 * button once the Story scene is active. PressBack gives the key press and the release one engine
 * step each.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The intro story, the scene change with its fade, and the Back key's routing.</summary>
public class NavigationTests : GameTest
{
    /// <summary>A first launch: start-up runs in the Loading scene until it opens the story.</summary>
    private static void LaunchToStory()
    {
        // Launch returns the scene that start-up lands in, and a first launch has to land in
        // Story; otherwise every later assert would run against the wrong scene.
        Assert.Equal(Constants.Story, Launch());
    }

    /// <summary>What the Story scene holds: the professor, the machine and the wolf with their animators, and the skip button.</summary>
    private static Button BuildStoryScene()
    {
        // The skip button is a UI object, so it sits under a Canvas with a RectTransform.
        // SetParent with false keeps its local layout instead of keeping its world position.
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
        GameObject skip = new GameObject("Skip", typeof(RectTransform), typeof(Image), typeof(Button));
        skip.transform.SetParent(canvas.transform, false);
        Button button = skip.GetComponent<Button>();

        // Each tuple names a StoryScript field and the object that goes into it, so renaming one
        // of these fields in StoryScript breaks this setup.
        Build<StoryScript>(new GameObject("Story"),
            ("_professorTransform", Actor("Professor")),
            ("_machineTransform", Actor("Machine")),
            ("_wolfTransform", Actor("Wolf")),
            ("_btnSkip", button));
        return button;
    }

    /// <summary>
    /// The SpriteRenderer and Animator go on a child named Body rather than on the actor itself,
    /// and it is the actor's root transform that StoryScript receives.
    /// </summary>
    private static Transform Actor(string name)
    {
        GameObject actor = new GameObject(name);
        GameObject body = new GameObject("Body");
        body.transform.SetParent(actor.transform, false);
        body.AddComponent<SpriteRenderer>();
        body.AddComponent<Animator>();
        return actor.transform;
    }

    /// <summary>
    /// This reads the active scene on every access, so the lambdas passed to RunUntil see each
    /// change as it happens.
    /// </summary>
    private static string Scene => SceneManager.GetActiveScene().name;

    [Fact]
    public void FirstLaunchStoryPlaysToTheEndThenOpensStageOneOne()
    {
        LaunchToStory();
        BuildStoryScene();

        // After five simulated seconds the story is still running. The wait that follows allows up
        // to thirty more seconds for it to reach Stage1_1.
        Engine.RunFor(5f);
        Assert.Equal(Constants.Story, Scene);

        Assert.True(Engine.RunUntil(() => Scene == "Stage1_1", 30f));
        // Finishing the story also sets the current zone and stage to 1 and 1, matching the
        // Stage1_1 scene it opened.
        Assert.Equal(1, GamePrefs.CurrentZone);
        Assert.Equal(1, GamePrefs.CurrentStage);
    }

    [Fact]
    public void TransitionBlocksInputLoadsTheSceneFadesBackThenCallsOnFinished()
    {
        LaunchToStory();
        // The old blocker is built in the Story scene before the change. The sceneLoaded handler
        // builds a new blocker in whichever scene loads next.
        Engine.RunFor(2f);
        IgnoreRaycast oldBlocker = Blocker();
        IgnoreRaycast newBlocker = null;
        SceneManager.sceneLoaded += (scene, mode) => newBlocker = Blocker();
        int finished = 0;
        TransitionManager.OnFinished = () => finished++;
        MeshRenderer overlay = TransitionManager.Instance.GetComponent<MeshRenderer>();

        TransitionManager.LoadScene(Constants.StageSelection);
        // At 0.3 seconds the old scene's blocker is off and the overlay is shown, but the scene
        // has not changed yet, so the fade out runs before the load.
        Engine.RunFor(0.3f);
        Assert.False(oldBlocker.interactable);
        Assert.True(overlay.enabled);
        Assert.Equal(Constants.Story, Scene);

        Assert.True(Engine.RunUntil(() => Scene == Constants.StageSelection, 2f));
        // One more step after the load lets the new blocker, built by the sceneLoaded handler, be
        // checked. It is still blocked, and OnFinished has not run, while the fade back plays.
        Engine.Step();
        Assert.False(newBlocker.interactable);
        Assert.Equal(0, finished);

        // OnFinished runs only when the fade back ends, and by then input is allowed again and the
        // overlay is hidden. The extra second shows that the callback fires only once.
        Assert.True(Engine.RunUntil(() => finished > 0, 2f));
        Assert.True(newBlocker.interactable);
        Assert.False(overlay.enabled);
        Engine.RunFor(1f);
        Assert.Equal(1, finished);
    }

    private static IgnoreRaycast Blocker()
    {
        return Build<IgnoreRaycast>(new GameObject("IgnoreRaycast", typeof(RectTransform), typeof(Image)));
    }

    [Fact]
    public void BackClosesTheTopPopupFirstThenSkipsTheStory()
    {
        LaunchToStory();
        BuildStoryScene();
        // One step lets StoryScript start before the popup is built above it.
        Engine.Step();

        GameObject canvas = new GameObject("PopupCanvas", typeof(RectTransform), typeof(Canvas));
        GameObject popupObject = new GameObject("Popup", typeof(RectTransform));
        popupObject.transform.SetParent(canvas.transform, false);
        PopupBehaviour popup = Build<PopupBehaviour>(popupObject);
        Engine.RunFor(1f);

        // The first Back closes only the top popup, and the scene stays Story.
        PressBack();
        Assert.True(Engine.RunUntil(() => popup == null, 2f));
        Assert.Equal(Constants.Story, Scene);

        // With no popup left, the second Back skips the story and reaches Stage1_1 within two
        // seconds, whereas playing through took more than five.
        PressBack();
        Assert.True(Engine.RunUntil(() => Scene == "Stage1_1", 2f));
    }

    private static void PressBack()
    {
        Input.SetKey(KeyCode.Escape, true);
        Engine.Step();
        Input.SetKey(KeyCode.Escape, false);
        Engine.Step();
    }
}
