// Stands in for Unity's UnityEngine.Rendering.SortingGroup: sorting values shared by the renderers below an object.
namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        private int _sortingLayerID;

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
    }
}
