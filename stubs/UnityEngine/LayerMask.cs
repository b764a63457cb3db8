// Stands in for Unity's UnityEngine.LayerMask: a bit per layer, and the project's layer names.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Layers: 0 Default, 1 TransparentFX, 2 Ignore Raycast, 4 Water, 5 UI (built in), 8 Platform,
    /// 9 Enemy, 10 EnemyBullet, 11 IgnoreItemAndBullet (the names the game asks for).
    /// </summary>
    public struct LayerMask
    {
        private static readonly Dictionary<string, int> Layers = new Dictionary<string, int>
        {
            { "Default", 0 },
            { "TransparentFX", 1 },
            { "Ignore Raycast", 2 },
            { "Water", 4 },
            { "UI", 5 },
            { "Platform", 8 },
            { "Enemy", 9 },
            { "EnemyBullet", 10 },
            { "IgnoreItemAndBullet", 11 }
        };

        private int _mask;

        public int value
        {
            get => _mask;
            set => _mask = value;
        }

        /// <summary>
        /// The mask with a bit for each named layer; unknown names add nothing.
        /// </summary>
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }

            return mask;
        }

        /// <summary>
        /// The layer's index, or -1 for an unknown name.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            return layerName != null && Layers.TryGetValue(layerName, out var layer) ? layer : -1;
        }

        /// <summary>
        /// The layer's name, or "" for an unnamed layer.
        /// </summary>
        public static string LayerToName(int layer)
        {
            foreach (var pair in Layers)
            {
                if (pair.Value == layer)
                {
                    return pair.Key;
                }
            }

            return "";
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask._mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            return new LayerMask { _mask = intVal };
        }
    }
}
