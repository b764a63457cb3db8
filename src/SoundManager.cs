using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sound and music switchboard, made from the prefab Loading instantiates and kept across scenes.
/// There is no audio output here: it keeps which looped sounds and which music are playing. A
/// one-shot sound lasts as long as its clip, and the stand-in's clips hold no samples, so it ends
/// as soon as it starts. Sounds are not started while sound is disabled; disabling sound stops the
/// loops, and disabling music silences the music until it is enabled again. Pausing holds loops
/// and music until resumed; one-shots (UI clicks) still play while paused.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
    /// <summary>
    /// Clip of each sound, indexed by the SoundID value.
    /// </summary>
    [SerializeField]
    private AudioClip[] _sounds = new AudioClip[0];

    /// <summary>
    /// Stage music by zone, zone 1 first; a zone past the list uses the last entry.
    /// </summary>
    [SerializeField]
    private AudioClip[] _musics = new AudioClip[0];

    private bool _soundEnabled = true;
    private bool _musicEnabled = true;
    private bool _paused;
    private bool _musicRequested;
    private AudioClip _music;

    private readonly HashSet<SoundID> _loopSounds = new HashSet<SoundID>();
    private readonly HashSet<AudioClip> _loopClips = new HashSet<AudioClip>();

    /// <summary>
    /// Reads the saved switches; runs once the game data is loaded.
    /// </summary>
    public void Init()
    {
        _soundEnabled = GamePrefs.SoundEnabled;
        _musicEnabled = GamePrefs.MusicEnabled;
        if (!_soundEnabled)
        {
            StopLoops();
        }
    }

    /// <summary>
    /// Callers save the switch in GamePrefs themselves; this applies it to what is playing.
    /// </summary>
    public static bool SoundEnabled
    {
        get { return Instance._soundEnabled; }
        set
        {
            var manager = Instance;
            manager._soundEnabled = value;
            if (!value)
            {
                manager.StopLoops();
            }
        }
    }

    public static bool MusicEnabled
    {
        get { return Instance._musicEnabled; }
        set { Instance._musicEnabled = value; }
    }

    /// <summary>
    /// True while the music asked for by PlayMusic is audible: not stopped, music enabled and not
    /// paused.
    /// </summary>
    public static bool IsMusicPlaying
    {
        get
        {
            var manager = Instance;
            return manager._musicRequested && manager._musicEnabled && !manager._paused;
        }
    }

    /// <summary>
    /// True while the sound loops and is not paused.
    /// </summary>
    public static bool IsPlaying(SoundID id)
    {
        var manager = Instance;
        return !manager._paused && manager._loopSounds.Contains(id);
    }

    /// <summary>
    /// Plays the sound once.
    /// </summary>
    public static void PlaySound(SoundID id)
    {
        Instance.Play(id, false);
    }

    /// <summary>
    /// Only plays the sound once; Loop repeats it until StopSound.
    /// </summary>
    public static void PlaySound(SoundID id, SoundType type)
    {
        Instance.Play(id, type == SoundType.Loop);
    }

    public static void PlaySound(AudioClip clip, bool loop = false)
    {
        var manager = Instance;
        if (clip == null || !manager._soundEnabled)
        {
            return;
        }
        if (loop)
        {
            manager._loopClips.Add(clip);
        }
    }

    public static void StopSound(SoundID id)
    {
        Instance._loopSounds.Remove(id);
    }

    public static void StopSound(AudioClip clip)
    {
        if (clip != null)
        {
            Instance._loopClips.Remove(clip);
        }
    }

    /// <summary>
    /// Starts the music of the current zone, replacing what was playing.
    /// </summary>
    public static void PlayMusic()
    {
        var manager = Instance;
        manager._music = manager.GetZoneMusic(GamePrefs.CurrentZone);
        manager._musicRequested = true;
    }

    public static void StopMusic()
    {
        var manager = Instance;
        manager._musicRequested = false;
        manager._music = null;
    }

    public static void SetPaused(bool paused)
    {
        Instance._paused = paused;
    }

    private void Play(SoundID id, bool loop)
    {
        if (id == SoundID.None || !_soundEnabled)
        {
            return;
        }
        if (loop)
        {
            _loopSounds.Add(id);
        }
    }

    private void StopLoops()
    {
        _loopSounds.Clear();
        _loopClips.Clear();
    }

    private AudioClip GetZoneMusic(int zone)
    {
        if (_musics == null || _musics.Length == 0)
        {
            return null;
        }
        return _musics[Mathf.Clamp(zone, 1, _musics.Length) - 1];
    }
}
