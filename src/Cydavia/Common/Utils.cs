/*
 * Small helpers shared by the rest of the code.
 */
namespace Cydavia.Common
{
    public static class Utils
    {
        /// <summary>
        /// The indices 0 .. count - 1 in order.
        /// </summary>
        public static int[] CreateIndices(int count)
        {
            // A count of zero gives an empty array, and a negative count throws OverflowException
            // here.
            var indices = new int[count];
            for (int i = 0; i < count; i++)
            {
                indices[i] = i;
            }
            return indices;
        }
    }
}
