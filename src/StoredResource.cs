/*
 * A quantity of a resource with an expiry time in game time. By default expiry is now plus the
 * resource's shelf life converted from days by TimeManager.GameTimeDaysMultiplier; storage in a
 * warehouse named "WarehouseWithCooler" extends it through OffSet, which the expiry checks and the
 * displayed date include. Model saves only the resource name, amount and raw expiry, so the cooler
 * bonus is recomputed from wherever the object sits after loading.
 */
using System;
using System.Linq;
using I2.Loc;
using UnityEngine;

[Serializable]
public class StoredResource
{
	public Resource Resource;
	public float Amount;
	public float ExpireDate;
	public bool IsProduced;


	public StoredResource() {}
	public StoredResource(Resource r, float amount, float? expireDate = null)
	{
		Resource = r;
		Amount = amount;
		if (expireDate != null)
		{
			ExpireDate = (float)expireDate;
		}
		else ExpireDate = TimeManager.Instance.GameTime + (r.ExpirationDateOffset / TimeManager.GameTimeDaysMultiplier);
	}

	public float GetExpireDate => ExpireDate + OffSet;

	/// <summary>
	/// Remaining game time is converted back to days; 14 days or fewer counts as almost expired.
	/// </summary>
	public bool IsAlmostExpired => (GetExpireDate - TimeManager.Instance.GameTime) * TimeManager.GameTimeDaysMultiplier <= 14f;

	public bool IsExpired => GetExpireDate < TimeManager.Instance.GameTime;

	/// <summary>
	/// A cooler adds 30 percent of the resource's shelf life, not of the remaining time.
	/// </summary>
	public float OffSet => IsStoredInCooler ? 0.3f * Resource.ExpirationDateOffset / TimeManager.GameTimeDaysMultiplier : 0f;

	public bool IsStoredInCooler
	{
		get
		{
			// Searches the warehouse lists for this exact instance on each call, and every expiry
			// query goes through it.
			return LogisticManager.Instance.GetAllBuildings<WarehouseBuilding>().Where(item =>
				item.StoredResources.StoredResourcesList.Where(sResource => sResource == this).Any() &&
				item.Name == "WarehouseWithCooler").Any();
		}
	}

	public static StoredResource Harvest(Resource r, float amount, bool produced = true)
	{
		// The scaled amount is both stored and reported to LogisticManager.
		amount *= Balancer.ProduceMultiplier;
		var storedResource = new StoredResource(r, amount)
		{
			ExpireDate = TimeManager.Instance.GameTime + (r.ExpirationDateOffset / TimeManager.GameTimeDaysMultiplier)
		};
		if (produced)
		{
			LogisticManager.Instance.Produced(r, amount);
		}
		return storedResource;
	}

	public string LocalizedExpireDate
	{
		get
		{
			return TimeManager.GameToRealTime(GetExpireDate).ToString(LocalizationManager.GetTermTranslation("DateFormat"));
		}
	}
	[Serializable]
	public class Model
	{
		public Resource.Model ResourceModel;

		public float Amount;
		public float ExpireDate;

		public Model() { }
		public Model(StoredResource storedResource)
		{
			if (storedResource == null)
			{
				Debug.Log("storedResource is null");
			}
			ResourceModel = new Resource.Model(storedResource.Resource);

			Amount = storedResource.Amount;
			ExpireDate = storedResource.ExpireDate;
		}

		public StoredResource GetObject()
		{
			var res = ResourceModel.GetObject();
			if (res == null) return null;

			return new StoredResource(res, Amount, ExpireDate);
		}
	}
}
