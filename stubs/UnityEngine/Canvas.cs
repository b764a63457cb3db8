// Stands in for Unity's UnityEngine.Canvas: holds the sorting values and camera of a UI root (nothing is drawn).
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        private int _sortingLayerID;

        /// <summary>
        /// UI layout is read live from the RectTransforms here, so there is nothing pending to bring up to date.
        /// </summary>
        public static void ForceUpdateCanvases()
        {
        }

        public bool overrideSorting { get; set; }

        public int sortingLayerID
        {
            get => _sortingLayerID;
            set => _sortingLayerID = value;
        }

        public string sortingLayerName
        {
            get => SortingLayer.IDToName(_sortingLayerID);
            set => _sortingLayerID = SortingLayer.NameToID(value);
        }

        public int sortingOrder { get; set; }

        public Camera worldCamera { get; set; }
    }
}
