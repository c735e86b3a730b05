using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A building for animals: its animals and workers, their feed shares and a store for produce.
/// </summary>
public class AnimalsBuilding : Building
{
    public List<Animal> AssignedAnimals = new List<Animal>();
    public List<Staff> AssignedStaff = new List<Staff>();
    public Animal CurrentAnimalPrefab;
    /// <summary>
    /// The share of each of the animal's allowed foods in a feed, in the same order.
    /// </summary>
    public float[] FoodListItemsValue;
    public GameObject FeedingPoint;
    public bool IsSick;
    public Staff Transporter;

    public StoredResources StoredProductionResources { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        StoredProductionResources = new StoredResources(Capacity);
    }

    /// <summary>
    /// The nearest child portal that is nearer the target than the worker; null when none is left.
    /// </summary>
    public Vector3? GetNearestPortal(Staff staff, Vector3 target)
    {
        var staffDistance = staff.transform.position.XZDistance(target);
        var portals = gameObject.FindChildrenWithNameContains(false, true, "portal")
            .Select(item => item.transform.position)
            .Where(item => item.XZDistance(target) < staffDistance)
            .OrderBy(item => item.XZDistance(staff.transform.position))
            .ToList();
        return portals.Count > 0 ? portals[0] : null;
    }

    /// <summary>
    /// A new day: a building with workers registers a feeding call unless its own is running.
    /// </summary>
    public void OnDayChange()
    {
        if (AssignedStaff.Count == 0 || LogisticManager.Instance.Calls.Any(item => item.Building == this))
            return;
        LogisticManager.Instance.Register(new FeedingCall(this, AssignedStaff));
    }
}
