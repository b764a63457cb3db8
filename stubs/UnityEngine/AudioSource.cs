// Stands in for Unity's UnityEngine.AudioSource: holds what it would play and whether it is playing (no sound is made).
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private float _volume = 1f;
        private bool _playing;
        private bool _paused;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public bool mute { get; set; }

        public float volume
        {
            get => _volume;
            set => _volume = Mathf.Clamp01(value);
        }

        /// <summary>
        /// Clips have no samples here, so a clip played once ends at once; a looping clip plays until stopped
        /// or paused.
        /// </summary>
        public bool isPlaying => _playing && !_paused && loop && clip != null;

        public void Play()
        {
            _playing = true;
            _paused = false;
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
        }

        public void Pause()
        {
            _paused = true;
        }

        public void UnPause()
        {
            _paused = false;
        }

        /// <summary>
        /// Plays a clip once over whatever is playing; with no samples it ends at once.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }
    }
}
