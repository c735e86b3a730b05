using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using UnityEngine;

/// <summary>
/// The box of seedlings a transport tool carries, made from its children named "seedlingsbox".
/// </summary>
public class SeedlingsBox : MonoBehaviour
{
    public static List<SeedlingsBox> CreateAll(TransportTool tool)
    {
        return tool.gameObject.FindChildrenWithNameContains(false, true, "seedlingsbox").Select(item => item.AddComponent<SeedlingsBox>()).ToList();
    }
}
