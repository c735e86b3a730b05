using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using UnityEngine;

/// <summary>
/// What the scene gives the game: the resource assets, prefabs, heads and abilities, and the
/// roots and settings the scripts share.
/// </summary>
public static class GameManager
{
    public static List<Resource> AllResources = new List<Resource>();
    public static List<Machine> Machines = new List<Machine>();
    public static List<Building> Buildings = new List<Building>();
    public static List<Tool> Tools = new List<Tool>();
    public static List<ConstructionMaterial> ConstructionMaterials = new List<ConstructionMaterial>();
    public static StaffHead[] StaffHeadsMale = new StaffHead[0];
    public static StaffHead[] StaffHeadsFemale = new StaffHead[0];
    public static Ability[] StaffAbilities = new Ability[0];

    public static GameObject UserObjectsRoot;
    public static CameraController CameraController;
    public static bool TrailerScene;
    /// <summary>
    /// Seconds a worker gets to finish what it does before a new task breaks it off.
    /// </summary>
    public static float WaitingBeforeStaffBreak = 1f;

    /// <summary>
    /// By display name; the first of equal names wins.
    /// </summary>
    public static Dictionary<string, Resource> AllResourcesDictionary =>
        AllResources.GroupBy(item => item.DisplayName).ToDictionary(item => item.Key, item => item.First());

    public static List<FoliageResource> FoliageResources => AllResources.OfType<FoliageResource>().ToList();
    public static List<SeedResource> SeedResources => AllResources.OfType<SeedResource>().ToList();

    public static Tool GetToolByTag(string tag)
    {
        return Tools.FirstOrDefault(item => item.Tag.ToLower() == tag.ToLower());
    }

    public static ConstructionMaterial GetConstructionMaterial(ConstructionMaterialType type)
    {
        return ConstructionMaterials.FirstOrDefault(item => item.Material == type);
    }

    /// <summary>
    /// Puts the object on the ground at the position, turned as given, moved aside along x until
    /// no other active object of its type stands within minDistance.
    /// </summary>
    public static void Place<T>(T obj, Vector3 position, Quaternion? rotation, float minDistance) where T : Component
    {
        position.y = 0;
        var others = Object.FindObjectsOfType<T>().Where(item => item != obj).ToList();
        while (others.Any(item => item.transform.position.XZDistance(position) < minDistance))
        {
            position.x += minDistance;
        }
        obj.transform.position = position;
        if (rotation.HasValue)
            obj.transform.rotation = rotation.Value;
    }
}
