using System;
using UnityEngine;

namespace Cydavia.Shapes
{
    /// <summary>
    /// Count points starting at the origin, each Spacing further on.
    /// </summary>
    [Serializable]
    public class Line : Shape
    {
        [SerializeField]
        private int _count = 1;
        [SerializeField]
        private Vector2 _spacing = new Vector2(1, 0);

        public override void TraversePositions(Vector3 origin, Action<Vector3, int> callback)
        {
            for (int i = 0; i < _count; i++)
            {
                callback(new Vector3(origin.x + _spacing.x * i, origin.y + _spacing.y * i, origin.z), i);
            }
        }
    }
}
