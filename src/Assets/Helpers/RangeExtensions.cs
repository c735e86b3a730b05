using UnityEngine;

namespace Assets.Helpers
{
    public static class RangeExtensions
    {
        /// <summary>
        /// A random value between x and y of the range.
        /// </summary>
        public static float RandomFromRange(this Vector2 range)
        {
            return Random.Range(range.x, range.y);
        }
    }
}
