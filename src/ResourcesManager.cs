/*
 * Totals the resources held across all warehouse buildings and keeps a record of daily amounts for
 * each resource. On each day change, the current totals are appended to the matching histories,
 * and a resource not seen before starts a new history. The full list is then passed to the
 * contracts manager, which checks how long amounts have been held.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Contracts;

public class ResourcesManager : UnitySingleton<ResourcesManager>
{
	private List<ResourceAmountsHistory> _resourcesAmountsHistories;

	private void Start()
	{
		_resourcesAmountsHistories = new List<ResourceAmountsHistory>();
	}

	public float GetResourceAmount(Resource resource)
	{
		var resAmount = 0f;
		var warehouseContainers = LogisticManager.Instance.GetAllBuildings<WarehouseBuilding>();
		foreach (var container in warehouseContainers)
		{
			resAmount += container.StoredResources.Amount(resource);
		}

		return resAmount;
	}

	public Dictionary<Resource, float> GetResourcesAmounts()
	{
		var resourcesDictionary = new Dictionary<Resource, float>();
		var warehouseContainers = LogisticManager.Instance.GetAllBuildings<WarehouseBuilding>();
		// With no warehouses, an empty dictionary is returned, not null.
		if (warehouseContainers == null || warehouseContainers.Count == 0)
		{
			return resourcesDictionary;
		}

		for (int i = 0; i < warehouseContainers.Count; i++)
		{
			// Amounts of one resource held in several warehouses are summed, so 10 in one and 5 in
			// another give 15.
			var wContainerResources = warehouseContainers[i].StoredResources.AsResourceDictionary;

			foreach (var item in wContainerResources)
			{
				if (resourcesDictionary.ContainsKey(item.Key))
				{
					resourcesDictionary[item.Key] += item.Value;
				}
				else
				{
					resourcesDictionary.Add(item.Key, item.Value);
				}
			}
		}

		return resourcesDictionary;
	}

	public void OnDayChange(int oldDays, int newDays)
	{
		if (oldDays == newDays)
		{
			return;
		}

		var resAmounts = GetResourcesAmounts();
		// A resource missing from the warehouses on a day records zero for that day; before Start
		// there is no history yet.
		if (_resourcesAmountsHistories != null)
		{
			foreach (var history in _resourcesAmountsHistories.Where(item => !resAmounts.ContainsKey(item.Resource)))
			{
				history.AddAmount(0f);
			}
		}

		// A resource seen for the first time starts a history whose only entry is today's amount,
		// so that history is shorter than ones begun earlier.
		foreach (var resourceAmount in resAmounts)
		{
			var history = _resourcesAmountsHistories.FirstOrDefault(item => item.Resource == resourceAmount.Key);
			if (history != null)
			{
				history.AddAmount(resourceAmount.Value);
			}
			else
			{
				_resourcesAmountsHistories.Add(new ResourceAmountsHistory(resourceAmount.Key, resourceAmount.Value));
			}
		}

		if (ContractsManager.Instance != null)
		{
			ContractsManager.Instance.OnDailyCheckResourcesAmount(_resourcesAmountsHistories);
		}
	}

	public class ResourceAmountsHistory
	{
		public Resource Resource;
		public List<float> _dailyAmounts;

		public ResourceAmountsHistory(Resource resource, float amount)
		{
			Resource = resource;
			_dailyAmounts = new List<float>();
			_dailyAmounts.Add(amount);
		}

		public void AddAmount(float amount)
		{
			_dailyAmounts.Add(amount);
		}

		/// <summary>
		/// Counts the unbroken run of days, going back from the latest, whose amount is at least
		/// minAmount. For example, amounts 3, 8 and 9 with a minAmount of 5 give 2.
		/// </summary>
		public int GetResourceAmountDaysCount(float minAmount)
		{
			if (_dailyAmounts.Count == 0) return 0;
			var days = 0;

			for (int i = _dailyAmounts.Count - 1; i >= 0; i--)
			{
				if (_dailyAmounts[i] < minAmount) break;

				days++;
			}

			return days;
		}
	}
}
