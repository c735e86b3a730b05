/*
 * Tracks an amount of one resource set aside in a building's StoredResources and how much of it
 * has already been withdrawn. TakeReserved draws from the reservation until AmountTaken reaches
 * AmountReserved, and ReleaseReserved hands any remainder back to the store. Model saves the
 * building Id and both amounts and rebinds to the live building and its store on load.
 */
using System;
using System.Linq;
using UnityEngine;

public class ReservedResource
{
	public ReservedResource(Building building, StoredResources storedResources, Resource resourceReserved, float amountReserved)
	{
		Building = building;
		StoredResources = storedResources;
		ResourceReserved = resourceReserved;
		AmountReserved = amountReserved;
	}

	public Building Building;
	public StoredResources StoredResources;
	public Resource ResourceReserved;
	public float AmountReserved;
	public float AmountTaken { get; set; }
	public bool IsAllTaken => AmountTaken >= AmountReserved;
	public float Rest => AmountReserved - AmountTaken;
	public StoredResource TakeReserved(float maxAmount)
	{
		// Asks for no more than what is left, e.g. 10 reserved, 4 taken and a request of 8 asks
		// for 6; a null result leaves AmountTaken unchanged.
		var taken = StoredResources.TakeReserved(ResourceReserved, Mathf.Min(maxAmount, AmountReserved - AmountTaken));
		if (taken == null) return null;
		if (taken == null) return null;
		AmountTaken += taken.Amount;
		return taken;
	}
	public void ReleaseReserved()
	{
		if (IsAllTaken) return;
		StoredResources.ReleaseReserved(ResourceReserved, AmountReserved - AmountTaken);
	}

	[Serializable]
	public class Model
	{
		public Guid BuildingId;
		public Resource.Model ResourceReservedModel;
		public float AmountReserved;
		public float AmountTaken;

		public Model() { }
		public Model(ReservedResource reservedResource)
		{
			if (reservedResource != null)
			{
				if (reservedResource.Building != null)
				{
					BuildingId = reservedResource.Building.Id;
				}

				ResourceReservedModel = new Resource.Model(reservedResource.ResourceReserved);
				AmountReserved = reservedResource.AmountReserved;
				AmountTaken = reservedResource.AmountTaken;
			}
		}

		public ReservedResource GetObject()
		{
			// Returns null if no building in LogisticManager has the saved Id.
			var building = LogisticManager.Instance.Buildings.FirstOrDefault(w => w.Id == BuildingId);

			if (building == null) return null;
			if (ResourceReservedModel == null) return null;
			return new ReservedResource(building, building.StoredResources, ResourceReservedModel.GetObject(), AmountReserved)
			{
				AmountTaken = AmountTaken
			};
		}
	}
}
