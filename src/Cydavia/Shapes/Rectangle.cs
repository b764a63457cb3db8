using System;
using UnityEngine;

namespace Cydavia.Shapes
{
    /// <summary>
    /// A grid of Columns by Rows points with the origin at the bottom left, Spacing apart; points
    /// are numbered row by row from the bottom, left to right.
    /// </summary>
    [Serializable]
    public class Rectangle : Shape
    {
        [SerializeField]
        private int _columns = 1;
        [SerializeField]
        private int _rows = 1;
        [SerializeField]
        private Vector2 _spacing = new Vector2(1, 1);

        public override void TraversePositions(Vector3 origin, Action<Vector3, int> callback)
        {
            int index = 0;
            for (int row = 0; row < _rows; row++)
            {
                for (int column = 0; column < _columns; column++)
                {
                    callback(new Vector3(origin.x + _spacing.x * column, origin.y + _spacing.y * row, origin.z), index);
                    index++;
                }
            }
        }
    }
}
