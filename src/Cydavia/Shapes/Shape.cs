using System;
using UnityEngine;

namespace Cydavia.Shapes
{
    /// <summary>
    /// A set of points laid out from an origin, used to place items.
    /// </summary>
    [Serializable]
    public abstract class Shape
    {
        /// <summary>
        /// Calls callback with each point and its index 0, 1, 2...
        /// </summary>
        public abstract void TraversePositions(Vector3 origin, Action<Vector3, int> callback);

        /// <summary>
        /// The middle of the points' bounding box.
        /// </summary>
        public Vector3 GetCenterPosition(Vector3 origin)
        {
            bool any = false;
            float minX = 0, minY = 0, maxX = 0, maxY = 0;
            TraversePositions(origin, (position, index) =>
            {
                if (!any)
                {
                    minX = maxX = position.x;
                    minY = maxY = position.y;
                    any = true;
                    return;
                }
                minX = Mathf.Min(minX, position.x);
                maxX = Mathf.Max(maxX, position.x);
                minY = Mathf.Min(minY, position.y);
                maxY = Mathf.Max(maxY, position.y);
            });

            if (!any)
            {
                return origin;
            }
            return new Vector3((minX + maxX) * 0.5f, (minY + maxY) * 0.5f, origin.z);
        }
    }
}
