using UnityEngine;

/// <summary>
/// A tile of an animals list in the UI, kept in PoolManager's pool.
/// </summary>
public class AnimalRectangleItem : MonoBehaviour
{
}
