using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.AI;
using UnityEngine;

/// <summary>
/// Knows the buildings, machines and workers, runs the registered calls and finds and reserves
/// resources in the warehouses.
/// </summary>
public class LogisticManager : UnitySingleton<LogisticManager>
{
    public List<Building> Buildings = new List<Building>();
    public List<Machine> Machines = new List<Machine>();
    public List<Staff> Staff = new List<Staff>();
    public List<AnimalsBuildingCall> Calls = new List<AnimalsBuildingCall>();
    public Dictionary<Resource, float> ProducedResources = new Dictionary<Resource, float>();

    public void Register(Building building) { Buildings.Add(building); }
    public void Register(Machine machine) { Machines.Add(machine); }
    public void Register(Staff staff) { Staff.Add(staff); }
    public void Register(AnimalsBuildingCall call) { Calls.Add(call); }
    public void Unregister(Building building) { Buildings.Remove(building); }
    public void Unregister(Machine machine) { Machines.Remove(machine); }
    public void Unregister(Staff staff) { Staff.Remove(staff); }
    public void Unregister(AnimalsBuildingCall call) { Calls.Remove(call); }

    /// <summary>
    /// Each registered call is executed once, on the frame after it was registered.
    /// </summary>
    private void Update()
    {
        foreach (var call in Calls.Where(item => !item.IsExecuted).ToList())
        {
            call.Execute();
        }
    }

    public void Produced(Resource resource, float amount)
    {
        ProducedResources.TryGetValue(resource, out var total);
        ProducedResources[resource] = total + amount;
    }

    public List<T> GetAllBuildings<T>() where T : Building
    {
        return Buildings.OfType<T>().ToList();
    }

    /// <summary>
    /// Warehouses with some of the resource not reserved, nearest to the position first.
    /// </summary>
    public List<Building> GetBuildingsWithResources(Resource resource, Vector3? position)
    {
        return GetAllBuildings<WarehouseBuilding>()
            .Where(item => item.StoredResources.Check(resource) > 0)
            .OrderBy(item => position.HasValue ? item.transform.position.XZDistance(position.Value) : 0)
            .Cast<Building>().ToList();
    }

    /// <summary>
    /// Reserves from the buildings in their order until the amount is reserved; nothing when the
    /// full amount is required and they do not hold it.
    /// </summary>
    public List<ReservedResource> TryToReserveResource(List<Building> buildings, Resource resource, float amount, bool fullAmountRequired)
    {
        var reserved = new List<ReservedResource>();
        if (fullAmountRequired && buildings.Sum(item => item.StoredResources.Check(resource)) < amount)
            return reserved;

        foreach (var building in buildings)
        {
            if (amount <= 0)
                break;
            var reservedAmount = building.StoredResources.Reserve(resource, amount);
            if (reservedAmount > 0)
            {
                reserved.Add(new ReservedResource(building, building.StoredResources, resource, reservedAmount));
                amount -= reservedAmount;
            }
        }
        return reserved;
    }

    /// <summary>
    /// Each warehouse with one of the resources: one it holds, else the first when it has room.
    /// </summary>
    public Dictionary<WarehouseBuilding, Resource> GetWarehouseBuildingsByResources(List<Resource> resources)
    {
        var result = new Dictionary<WarehouseBuilding, Resource>();
        foreach (var warehouse in GetAllBuildings<WarehouseBuilding>())
        {
            var held = resources.FirstOrDefault(item => warehouse.StoredResources.Amount(item) > 0);
            if (held != null)
                result.Add(warehouse, held);
            else if (resources.Count > 0 && warehouse.StoredResources.HasCapacity)
                result.Add(warehouse, resources[0]);
        }
        return result;
    }
}
