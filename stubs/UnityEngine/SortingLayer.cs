// Stands in for Unity's UnityEngine.SortingLayer: the project's sorting layers, in drawing order.
namespace UnityEngine
{
    /// <summary>
    /// The layers are, by index: 0 "Default", 1 "Character", 2 "UI" (the names the game sets); each id
    /// equals its index, and an unknown name or id means Default.
    /// </summary>
    public struct SortingLayer
    {
        private static readonly string[] Names = { "Default", "Character", "UI" };

        private readonly int _id;

        private SortingLayer(int id)
        {
            _id = id;
        }

        public int id => _id;

        public string name => IDToName(_id);

        public static SortingLayer[] layers
        {
            get
            {
                var result = new SortingLayer[Names.Length];
                for (int i = 0; i < Names.Length; i++)
                {
                    result[i] = new SortingLayer(i);
                }

                return result;
            }
        }

        public static int NameToID(string name)
        {
            int index = System.Array.IndexOf(Names, name);
            return index >= 0 ? index : 0;
        }

        public static string IDToName(int id)
        {
            return id >= 0 && id < Names.Length ? Names[id] : Names[0];
        }
    }
}
