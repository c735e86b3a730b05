using UnityEngine;

/// <summary>
/// A door of a building; its forward points inside, and going through it walks Depth units
/// past the door.
/// </summary>
public class Entrance : MonoBehaviour
{
    public float Depth = 2f;

    public Building Building => GetComponentInParent<Building>();

    /// <summary>
    /// True when the position is on the inner side of the door.
    /// </summary>
    public bool IsInside(Vector3 position)
    {
        return Vector3.Dot(position - transform.position, transform.forward) > 0;
    }
}
