using UnityEngine;

namespace Assets.Scripts
{
    public static class ExtendedDebug
    {
        /// <summary>
        /// Draws a vertical line of the given height up from the point on the ground plane.
        /// </summary>
        public static void VerticalLine(Color color, Vector3 point, float height, float duration)
        {
            var ground = new Vector3(point.x, 0, point.z);
            Debug.DrawLine(ground, ground + Vector3.up * height, color, duration);
        }
    }
}
