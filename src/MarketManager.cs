using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Today's price of each resource on the market.
/// </summary>
public class MarketManager : MonoBehaviour
{
    public static MarketManager Instance;
    public Dictionary<Resource, float> Prices = new Dictionary<Resource, float>();

    private void Awake()
    {
        Instance = this;
        foreach (var resource in GameManager.AllResources)
        {
            AddResource(resource);
        }
    }

    /// <summary>
    /// A new resource starts at its base price.
    /// </summary>
    public void AddResource(Resource resource)
    {
        if (!Prices.ContainsKey(resource))
            Prices.Add(resource, resource.InitialBasePrice);
    }

    public void OnDayChange()
    {
        foreach (var resource in Prices.Keys.ToList())
        {
            Prices[resource] = resource.GetNewDailyPrice(Prices[resource]);
        }
    }
}
