using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A store with one entry per resource, a total capacity and amounts reserved for later taking.
/// </summary>
public class StoredResources
{
    public float Capacity;
    public List<StoredResource> StoredResourcesList = new List<StoredResource>();
    private readonly Dictionary<Resource, float> _reserved = new Dictionary<Resource, float>();

    public StoredResources(float capacity)
    {
        Capacity = capacity;
    }

    public float TotalAmount => StoredResourcesList.Sum(item => item.Amount);
    public float FreeCapacity => Mathf.Max(0, Capacity - TotalAmount);
    public bool HasCapacity => FreeCapacity > 0;
    public bool HasAny => StoredResourcesList.Any(item => item.Amount > 0);

    /// <summary>
    /// The resources held, each once.
    /// </summary>
    public List<Resource> Resources => StoredResourcesList.Where(item => item.Amount > 0).Select(item => item.Resource).ToList();
    public Resource Resource => Resources.FirstOrDefault();

    public Dictionary<Resource, float> AsResourceDictionary => StoredResourcesList.Where(item => item.Amount > 0).ToDictionary(item => item.Resource, item => item.Amount);

    public StoredResource MaxStoredResource()
    {
        return StoredResourcesList.OrderByDescending(item => item.Amount).FirstOrDefault();
    }

    private StoredResource Find(Resource resource)
    {
        return StoredResourcesList.FirstOrDefault(item => item.Resource.Equals(resource));
    }

    public float Amount(Resource resource)
    {
        var stored = Find(resource);
        return stored == null ? 0 : stored.Amount;
    }

    /// <summary>
    /// What is there and not reserved.
    /// </summary>
    public float Check(Resource resource)
    {
        return Mathf.Max(0, Amount(resource) - Reserved(resource));
    }

    public float Reserved(Resource resource)
    {
        return resource != null && _reserved.TryGetValue(resource, out var amount) ? amount : 0;
    }

    /// <summary>
    /// Adds up to the free room and returns what was added.
    /// </summary>
    public float Add(Resource resource, float amount)
    {
        return Add(new StoredResource(resource, amount));
    }

    /// <summary>
    /// Adds up to the free room and returns what was added; the earlier expiry of both is kept.
    /// </summary>
    public float Add(StoredResource storedResource)
    {
        var amount = Mathf.Min(storedResource.Amount, FreeCapacity);
        if (amount <= 0)
            return 0;
        var stored = Find(storedResource.Resource);
        if (stored == null)
        {
            StoredResourcesList.Add(new StoredResource(storedResource.Resource, amount, storedResource.ExpireDate));
        }
        else
        {
            stored.Amount += amount;
            stored.ExpireDate = Mathf.Min(stored.ExpireDate, storedResource.ExpireDate);
        }
        return amount;
    }

    private StoredResource Take(Resource resource, float amount)
    {
        var stored = Find(resource);
        amount = stored == null ? 0 : Mathf.Min(amount, stored.Amount);
        if (amount <= 0)
            return null;
        stored.Amount -= amount;
        if (stored.Amount <= 0)
            StoredResourcesList.Remove(stored);
        return new StoredResource(resource, amount, stored.ExpireDate);
    }

    /// <summary>
    /// Moves what is not reserved, up to the target's free room, and returns the amount moved.
    /// </summary>
    public float Move(StoredResources target, Resource resource)
    {
        var taken = Take(resource, Mathf.Min(Check(resource), target.FreeCapacity));
        return taken == null ? 0 : target.Add(taken);
    }

    public void MoveAll(StoredResources target)
    {
        foreach (var resource in Resources)
        {
            Move(target, resource);
        }
    }

    /// <summary>
    /// Keeps at most the given amount of each resource and drops all reservations.
    /// </summary>
    public void Clear(float amountLeft)
    {
        foreach (var stored in StoredResourcesList)
        {
            stored.Amount = Mathf.Min(stored.Amount, amountLeft);
        }
        StoredResourcesList.RemoveAll(item => item.Amount <= 0);
        _reserved.Clear();
    }

    /// <summary>
    /// Reserves up to what is not reserved yet and returns the amount reserved.
    /// </summary>
    public float Reserve(Resource resource, float amount)
    {
        amount = Mathf.Min(amount, Check(resource));
        if (amount > 0)
            _reserved[resource] = Reserved(resource) + amount;
        return amount;
    }

    /// <summary>
    /// Takes up to the given amount out of what is reserved; null when nothing was taken.
    /// </summary>
    public StoredResource TakeReserved(Resource resource, float amount)
    {
        var taken = Take(resource, Mathf.Min(amount, Reserved(resource)));
        if (taken != null)
            ReleaseReserved(resource, taken.Amount);
        return taken;
    }

    public void ReleaseReserved(Resource resource, float amount)
    {
        if (Reserved(resource) > 0)
            _reserved[resource] = Mathf.Max(0, Reserved(resource) - amount);
    }
}
