using System.Collections.Generic;
using UnityEngine;

public static class Extensions
{
    /// <summary>
    /// All descendants (not the object itself) whose name contains one of the names.
    /// </summary>
    public static List<GameObject> FindChildrenWithNameContains(this GameObject gameObject, bool includeInactive, bool ignoreCase, params string[] names)
    {
        var result = new List<GameObject>();
        foreach (var child in gameObject.GetComponentsInChildren<Transform>(includeInactive))
        {
            if (child == gameObject.transform)
                continue;
            var childName = ignoreCase ? child.name.ToLower() : child.name;
            foreach (var name in names)
            {
                if (childName.Contains(ignoreCase ? name.ToLower() : name))
                {
                    result.Add(child.gameObject);
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Distance on the ground plane; height is ignored.
    /// </summary>
    public static float XZDistance(this Vector3 a, Vector3 b)
    {
        return new Vector2(a.x - b.x, a.z - b.z).magnitude;
    }

    public static void RemoveAllChilds(this Transform transform)
    {
        foreach (Transform child in transform)
        {
            Object.Destroy(child.gameObject);
        }
    }
}
