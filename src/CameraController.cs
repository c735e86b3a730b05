using UnityEngine;

/// <summary>
/// The player's camera rig.
/// </summary>
public class CameraController : MonoBehaviour
{
    /// <summary>
    /// Distance from the camera to the point; on the ground plane only when flat.
    /// </summary>
    public float DistanceToPoint(Vector3 point, bool flat)
    {
        return flat ? transform.position.XZDistance(point) : Vector3.Distance(transform.position, point);
    }
}
