// Stands in for Unity's UnityEngine.RuntimeAnimatorController and AnimationClip: the clips an Animator can play, with their lengths.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        private AnimationClip[] _animationClips = new AnimationClip[0];

        public AnimationClip[] animationClips
        {
            get => _animationClips;
            set => _animationClips = value ?? new AnimationClip[0];
        }
    }

    public class AnimationClip : Object
    {
        /// <summary>
        /// Length in seconds.
        /// </summary>
        public float length { get; set; }
    }
}
