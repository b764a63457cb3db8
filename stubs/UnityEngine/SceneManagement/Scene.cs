// Stand-in for UnityEngine.SceneManagement.Scene and LoadSceneMode: a scene known by its name and build index.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene : IEquatable<Scene>
    {
        private readonly string _name;
        private readonly int _buildIndex;

        internal Scene(string name, int buildIndex)
        {
            _name = name;
            _buildIndex = buildIndex;
        }

        public string name => _name ?? "";

        /// <summary>The order in which the scene name was first loaded (0 for the first); -1 for none.</summary>
        public int buildIndex => _name == null ? -1 : _buildIndex;

        public bool IsValid() => _name != null;

        public static bool operator ==(Scene a, Scene b) => a.Equals(b);

        public static bool operator !=(Scene a, Scene b) => !a.Equals(b);

        public bool Equals(Scene other) => _name == other._name && _buildIndex == other._buildIndex;

        public override bool Equals(object other) => other is Scene scene && Equals(scene);

        public override int GetHashCode() => (_name ?? "").GetHashCode() ^ _buildIndex;
    }
}
