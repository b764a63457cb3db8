/*
 * Checks that the settings popup's music and sound toggles change the saved prefs and the live
 * SoundManager together, that a relaunch reads both back as off, and that switching them on again
 * lets music and loop sounds play.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The settings popup toggles music and sound, applied at once and kept for the next run.</summary>
public class SettingsTests : ProgressSceneTest
{
    private static void Toggle<T>() where T : Component
    {
        // Clicks the Button on the first object that carries T, as a tap on that toggle would.
        Object.FindObjectOfType<T>().GetComponent<Button>().onClick.Invoke();
    }

    [Fact]
    public void MusicAndSoundSwitchedOffInTheSettingsStayOffInTheNextRun()
    {
        Seed(2);
        Launch();
        // The settings button is a private field of StageSelection, read by name; one second lets
        // the popup open before its toggles are looked up.
        GetField<Button>(StageSelection.Instance, "_btnSettings").onClick.Invoke();
        Engine.RunFor(1f);

        Toggle<ToggleMusic>();
        Toggle<ToggleSound>();

        Assert.False(GamePrefs.MusicEnabled);
        Assert.False(GamePrefs.SoundEnabled);
        Assert.False(SoundManager.MusicEnabled);
        Assert.False(SoundManager.SoundEnabled);

        // The relaunch restores the settings from GamePrefs, so both stay off and a requested loop
        // sound does not start.
        Launch();
        Assert.False(SoundManager.MusicEnabled);
        Assert.False(SoundManager.SoundEnabled);
        SoundManager.PlaySound(SoundID.LevelCharge, SoundType.Loop);
        Assert.False(SoundManager.IsPlaying(SoundID.LevelCharge));
    }

    [Fact]
    public void SwitchingSoundOffStopsLoopsAndRefusesSoundsAndMusicOffSilencesItUntilOn()
    {
        Seed(2);
        Launch();
        SoundManager.PlayMusic();
        SoundManager.PlaySound(SoundID.LevelCharge, SoundType.Loop);
        Assert.True(SoundManager.IsPlaying(SoundID.LevelCharge));
        GetField<Button>(StageSelection.Instance, "_btnSettings").onClick.Invoke();
        Engine.RunFor(1f);

        Toggle<ToggleSound>();
        Toggle<ToggleMusic>();
        // Switching sound off stops the loop that was already playing, and switching music off
        // stops the music.
        Assert.False(SoundManager.IsPlaying(SoundID.LevelCharge));
        Assert.False(SoundManager.IsMusicPlaying);
        SoundManager.PlaySound(SoundID.LevelCharge, SoundType.Loop);
        Assert.False(SoundManager.IsPlaying(SoundID.LevelCharge));

        // With both toggles back on, the music resumes without another PlayMusic call and a new
        // loop sound plays.
        Toggle<ToggleSound>();
        Toggle<ToggleMusic>();
        Assert.True(SoundManager.IsMusicPlaying);
        SoundManager.PlaySound(SoundID.LevelCharge, SoundType.Loop);
        Assert.True(SoundManager.IsPlaying(SoundID.LevelCharge));
        Assert.True(GamePrefs.SoundEnabled && GamePrefs.MusicEnabled);
    }
}
