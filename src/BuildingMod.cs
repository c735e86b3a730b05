using UnityEngine;

/// <summary>
/// Plain data holder for a building defined by a mod; Building.MakeFromMod reads it.
/// </summary>
public class BuildingMod : MonoBehaviour
{
    public string Name;
    public BuildingSize Size;
    public float Capacity = 1000;
    public bool IsWarehouse;
}
