using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Building : MonoBehaviour
{
    public string Name;
    public BuildingSize BuildingSize;
    public float Capacity = 1000;
    public bool HideStaffMesh = true;
    public bool StartRenovation;

    public Guid Id { get; private set; } = Guid.NewGuid();
    public StoredResources StoredResources { get; private set; }

    public Entrance[] Entrances => GetComponentsInChildren<Entrance>(true);

    protected virtual void Awake()
    {
        StoredResources = new StoredResources(Capacity);
        LogisticManager.Instance.Register(this);
    }

    protected virtual void OnDestroy()
    {
        LogisticManager.Instance.Unregister(this);
    }

    public Entrance GetNearestEntrance(Vector3 position)
    {
        return GetNearestEntrance(Entrances, position);
    }

    /// <summary>
    /// Null when the list is empty.
    /// </summary>
    public Entrance GetNearestEntrance(IEnumerable<Entrance> entrances, Vector3 position)
    {
        return entrances.OrderBy(item => item.transform.position.XZDistance(position)).FirstOrDefault();
    }

    /// <summary>
    /// Puts a construction material of the socket's type from the pool onto the socket.
    /// </summary>
    public void FillConstructionSocket(ConstructionSocket socket)
    {
        var material = PoolManager.Instance.GetConstructionMaterial(socket.Material);
        material.transform.SetParent(socket.transform, false);
        material.transform.localPosition = Vector3.zero;
        socket.FilledWith = material;
    }

    /// <summary>
    /// Turns the mod object into a building prefab (a warehouse when the mod says so) that the
    /// game can place; the mod component is removed.
    /// </summary>
    public static Building MakeFromMod(BuildingMod mod, GameObject baseObject)
    {
        var building = mod.IsWarehouse ? baseObject.AddComponent<WarehouseBuilding>() : baseObject.AddComponent<Building>();
        building.Name = mod.Name;
        building.BuildingSize = mod.Size;
        building.Capacity = mod.Capacity;
        GameManager.Buildings.Add(building);
        UnityEngine.Object.DestroyImmediate(mod, true);
        return building;
    }
}
