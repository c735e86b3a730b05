/*
 * A Unity component for a machine with its own resource store, staff sockets and tooltip. All
 * three are created in Awake from Capacity, and the machine stays registered with LogisticManager
 * from Awake until OnDestroy. MakeFromMod turns a mod description into such a component, a Vehicle
 * when the mod says so, and adds it to GameManager.Machines.
 */
using System;
using UnityEngine;

public class Machine : MonoBehaviour
{
    public string MachineTag;
    public bool ExternalMachine;
    public float Capacity = 100;

    public Guid Id { get; private set; } = Guid.NewGuid();
    public StoredResources StoredResources { get; private set; }
    public StaffSocket[] StaffSockets { get; private set; }
    public TooltipAbove TooltipAbove { get; private set; }
    /// <summary>
    /// The collider is looked up on every access, so it also finds colliders on children.
    /// </summary>
    public Collider Collider => GetComponentInChildren<Collider>();

    private void Awake()
    {
        StoredResources = new StoredResources(Capacity);
        TooltipAbove = gameObject.AddComponent<TooltipAbove>();
        StaffSockets = StaffSocket.CreateAllTypes(this);
        // LogisticManager.Instance must already exist when any machine wakes.
        LogisticManager.Instance.Register(this);
    }

    private void OnDestroy()
    {
        LogisticManager.Instance.Unregister(this);
    }

    /// <summary>
    /// Turns the mod object into a machine prefab (a vehicle with its wheels when the mod says so)
    /// that PoolManager hands out by tag; the mod component is removed.
    /// </summary>
    public static Machine MakeFromMod(MachineMod mod, GameObject baseObject)
    {
        Machine machine;
        if (mod.IsVehicle)
        {
            var vehicle = baseObject.AddComponent<Assets.Scripts.Machines.Vehicle>();
            vehicle.Wheels = mod.Wheels;
            vehicle.EngineType = mod.EngineType;
            machine = vehicle;
        }
        else
        {
            machine = baseObject.AddComponent<Machine>();
        }
        machine.name = mod.Name;
        machine.MachineTag = mod.MachineTag;
        machine.ExternalMachine = mod.ExternalMachine;
        machine.Capacity = mod.Capacity;
        GameManager.Machines.Add(machine);
        // With allowDestroyingAssets set to true, the mod component is removed even when
        // baseObject is an asset.
        UnityEngine.Object.DestroyImmediate(mod, true);
        return machine;
    }
}
