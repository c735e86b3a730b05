using UnityEngine;

/// <summary>
/// A row of a resources list in the UI, kept in PoolManager's pool.
/// </summary>
public class ResourceListItem : MonoBehaviour
{
}
