// Stands in for Unity's UnityEngine.UI.Selectable: the base of UI controls that can be interacted with.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        private Graphic _targetGraphic;
        private bool _targetGraphicSet;

        public bool interactable { get; set; } = true;

        /// <summary>
        /// The graphic that shows the control's state; until one is set, the Graphic on the same object
        /// (the engine's editor sets it so when the control is added).
        /// </summary>
        public Graphic targetGraphic
        {
            get => _targetGraphicSet ? _targetGraphic : GetComponent<Graphic>();
            set
            {
                _targetGraphic = value;
                _targetGraphicSet = true;
            }
        }

        public Image image
        {
            get => targetGraphic as Image;
            set => targetGraphic = value;
        }

        /// <summary>
        /// Interactable, and no CanvasGroup on this object or above it (up to one that ignores its
        /// parents' groups) turns interaction off.
        /// </summary>
        public virtual bool IsInteractable()
        {
            if (!interactable)
            {
                return false;
            }

            for (Transform t = transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled)
                {
                    if (!group.interactable)
                    {
                        return false;
                    }

                    if (group.ignoreParentGroups)
                    {
                        break;
                    }
                }
            }

            return true;
        }
    }
}
