// Stands in for Unity's UnityEngine.CanvasGroup: alpha and input switches shared by a UI subtree.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        private float _alpha = 1f;

        public float alpha
        {
            get => _alpha;
            set => _alpha = Mathf.Clamp01(value);
        }

        public bool interactable { get; set; } = true;

        /// <summary>
        /// When set, groups above this one do not affect the subtree.
        /// </summary>
        public bool ignoreParentGroups { get; set; }
    }
}
