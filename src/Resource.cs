/*
 * Base ScriptableObject for resources, holding display, market, transport and storage settings and
 * the daily price model. Subclasses set Type in OnEnable, and GetNewDailyPrice uses it to choose
 * between InitialBasePrice times a seasonal supply factor (foliage and production resources) and a
 * small random walk from the current price. MakeFromMod turns a ResourceMod component into the
 * matching subclass and registers it. Identity is the case-insensitive DisplayName, which Model
 * also stores to save and restore references.
 */
using System;
using System.Linq;
using UnityEngine;
using Assets.Scripts;

public class Resource : ScriptableObject
{
	public string ResourcesPath;

	public Sprite Sprite;
	public string DisplayName;
	public UnityOfMeasure Unit;

	[Header("Market")]
	public float InitialBasePrice;

	[Header("Transporting")]
	public string TransportToolTag;
	public string TransportMachineTag;

	[Header("Storaging")]
	public ResourceType StorageType;

	public int MarketOrderType;
	public float ProduceDate;
	public int BaseMarketAmount = 100;
	public bool VisibleInMarket = true;
	[Tooltip("Measured in days")]
	public float ExpirationDate = 30;
	[Tooltip("Multiused")]
	public float Multiplier = 1f;
	/// <summary>
	/// Growth is the upper and drop the lower bound of the daily random price fraction;
	/// GetNewDailyPrice forces their signs and writes the corrected values back into these fields.
	/// </summary>
	public float MaxPercentageDailyPriceGrowth = 0.005f;
	public float MaxPercentageDailyPriceDrop = -0.005f;

	public ResourceModType Type { get; protected set; }

	public TransportTool TransportTool
	{
		get
		{
			// An empty tag is replaced by a default and stored back into the field before the
			// lookup.
			if (string.IsNullOrEmpty(TransportToolTag)) TransportToolTag = "kistenwithcover";
			return GameManager.GetToolByTag(TransportToolTag) as TransportTool;
		}
	}

	public string LocalizedName
	{
		get
		{
			string localized = I2.Loc.LocalizationManager.GetTermTranslation(DisplayName);
			// Falls back to the untranslated DisplayName when no translation is returned.
			return localized ?? DisplayName;
		}
	}

	public float GetNewDailyPrice(float currentPrice)
	{
		if (MaxPercentageDailyPriceGrowth < 0f)
		{
			MaxPercentageDailyPriceGrowth = -MaxPercentageDailyPriceGrowth;
	    }
	    if (MaxPercentageDailyPriceDrop > 0f)
	    {
		    MaxPercentageDailyPriceDrop = -MaxPercentageDailyPriceDrop;
	    }
	    // Example: base 10 and supply factor 0.9 give 9, then the random fraction times 8 moves it
	    // by at most 4 percent, so between 8.64 and 9.36.
	    if (Type == ResourceModType.FoliageResources)
		{
			var newPrice = InitialBasePrice * SupplyFactorFoliage();
			newPrice += newPrice * UnityEngine.Random.Range(MaxPercentageDailyPriceGrowth, MaxPercentageDailyPriceDrop) * 8;
			return newPrice;
		}
		if (Type == ResourceModType.ProductionResource)
		{
			var supplyFactor = SupplyFactorProduction();
			// SupplyFactorProduction returns -1 without a foliage base resource, so such resources
			// fall through to the random walk below.
			if (supplyFactor > 0f)
			{
				var newPrice = InitialBasePrice * supplyFactor;
				newPrice += newPrice * UnityEngine.Random.Range(MaxPercentageDailyPriceGrowth, MaxPercentageDailyPriceDrop) * 4;
				return newPrice;
			}
		}
		// Current price moves by a random fraction within the two bounds, e.g. 100 becomes 99.5 to
		// 100.5 with the default 0.5 percent.
		return currentPrice += currentPrice * UnityEngine.Random.Range(MaxPercentageDailyPriceGrowth, MaxPercentageDailyPriceDrop);
	}

	/// <summary>
	/// Seasonal factor in 0.5 to 1.4, lowest near the harvest day (day 100 plus the matching seed's
	/// growth time) and higher further away, measured the shorter way around the year.
	/// </summary>
	public float SupplyFactorFoliage(FoliageResource res = null)
	{
		FoliageResource foliageRes;
		if (res != null) foliageRes = res;
		else foliageRes = this as FoliageResource;
		SeedResource seedResource = GameManager.SeedResources.Where(s => s.Plant.Product.DisplayName == foliageRes.DisplayName).FirstOrDefault();
		if (seedResource == null) return 0.9f;
		
		
		int today = TimeManager.Instance.Date.DayOfYear;

		float harvestAt = 100f + seedResource.GetGrowthTime();

		float delta = Mathf.Abs(today - harvestAt);

		float wrappedDelta;
		
		if (today > 183)
		{
			wrappedDelta = Mathf.Abs(365 - today + harvestAt);
		}
		else
		{
			wrappedDelta = Mathf.Abs(today + 365 - harvestAt);
		}
		
		if (delta > wrappedDelta)
		{
			delta = wrappedDelta;
		}

		// Example: day 50 with growth time 30 gives harvest day 130, direct distance 80, wrapped
		// 285; 80/200 = 0.4, plus 0.45 gives 0.85.
		return Mathf.Clamp(delta / 200f, 0.05f, 0.95f) + 0.45f;
	}

	/// <summary>
	/// Maps the foliage factor into 0.75 to 1.2 for a production resource made from foliage.
	/// </summary>
	public float SupplyFactorProduction()
	{
		var res = this as ProductionResource;
		var foliageRes = res.BaseResource;
		float availabilityMultiplier = -1f;
		if (foliageRes != null && foliageRes is FoliageResource)
		{
			availabilityMultiplier = 0.5f + (SupplyFactorFoliage(foliageRes as FoliageResource) * 0.5f);
		}
		return availabilityMultiplier;
	}

	
	public string AmountWithMeasure(float amount, bool round = false)
	{
		return round
			? $"{Mathf.RoundToInt(amount):0} {LocalizedUnit}"
			: (Unit == UnityOfMeasure.Amount || Unit == UnityOfMeasure.Undefined ? $"{Mathf.FloorToInt(amount):0} {LocalizedUnit}" : $"{amount:0.00} {LocalizedUnit}");
	  }
	public float CeilAmount(float amount)
	{
		if (Unit == UnityOfMeasure.Amount || Unit == UnityOfMeasure.Undefined)
			return Mathf.FloorToInt(amount);
		else
		{
			// Non-counted units round up to hundredths, e.g. 1.234 becomes 1.24; counted units are
			// floored instead.
			amount = Mathf.CeilToInt(amount * 100);
			return amount / 100;
		}

	}
	public float GetAmountNeeded(float amount)
	{
		if (Unit == UnityOfMeasure.Amount || Unit == UnityOfMeasure.Undefined)
			return Mathf.RoundToInt(amount);
		else
		{
			// Rounds to nearest, e.g. 1.234 becomes 1.23 and 2.6 counted items become 3.
			amount = Mathf.RoundToInt(amount * 100);
			return amount / 100;
		}

	}

	/// <summary>
	/// Dairy, ButtlesAndJars, Agrochemicals and Haylages are counted, Creals use volume, any other
	/// storage type weight.
	/// </summary>
	public static UnityOfMeasure MapStorageToUnity(ResourceType storage)
	{
		switch (storage)
		{
			case ResourceType.Dairy:
			case ResourceType.ButtlesAndJars:
			case ResourceType.Agrochemicals:
			case ResourceType.Haylages:
				return UnityOfMeasure.Amount;
			case ResourceType.Creals:
				return UnityOfMeasure.Volume;
			default:
				return UnityOfMeasure.Weight;
		}
	}
	public string LocalizedUnit
	{
		get
		{
			// An Undefined unit is replaced from the storage type and kept, then translated
			// through the "<Unit>Unit" term.
			if (Unit == UnityOfMeasure.Undefined) Unit = MapStorageToUnity(StorageType);
			string unit = Unit + "Unit";
			return I2.Loc.LocalizationManager.GetTermTranslation(unit);
		}
	}

	/// <summary>
	/// Creates the subclass chosen by mod.ResourceModType, copies the shared fields and registers
	/// it in GameManager.AllResources and, when a MarketManager exists, the market. The mod
	/// component is destroyed even for an unmatched type that creates nothing.
	/// </summary>
	internal static void MakeFromMod(ResourceMod mod, GameObject baseObject)
	{
		Resource res = null;
		switch (mod.ResourceModType)
		{
			case ResourceModType.AnimalResources: res = new AnimalResource(); break;
			case ResourceModType.ChemicalResources:
				res = new ChemicalResource() { SpryingMachine = mod.SpryingMachine, BaseColor = mod.BaseColor }; break;
			case ResourceModType.FertilizingResources:
				res = new FertilizingResource() { FertilizingMachine = mod.FertilizingMachine, AmountPerSquareMeter = mod.AmountPerSquareMeter }; break;
			case ResourceModType.FoliageResources: res = new FoliageResource() { HarvestMaterial = mod.HarvestMaterial, HarvestChestTrailerPlane = mod.HarvestChestTrailerPlane, InitialBasePrice = mod.InitialBasePrice }; break;
			case ResourceModType.HoneyResource: res = new HoneyResource() { NeededPlant = ModsManager.Instance.GetPlant(mod.NeededPlant) }; break;
			case ResourceModType.OtherResource: res = new OtherResource(); break;
			case ResourceModType.ProductionResource: res = new ProductionResource(); break;
			case ResourceModType.SeedResources: res = new SeedResource() { SowingMachine = mod.SowingMachine, IsSeedling = mod.IsSeedling, Plant = ModsManager.Instance.GetPlant(mod.Plant), SeedAmountPerSqaureMeter = mod.SeedAmountPerSqaureMeter, EnergyDropPerSow = mod.EnergyDropPerSow, CanPlantInGlassHouse = mod.CanPlantInGlassHouse }; break;
		}
		if (res != null)
		{
			GameManager.AllResources.Add(res);
			res.Sprite = mod.Sprite;
			res.DisplayName = mod.Name;
			res.name = mod.Name;
			res.Unit = mod.Unit;
			res.BaseMarketAmount = mod.BaseMarketAmount;
			res.VisibleInMarket = mod.VisibleInMarket;
			res.ExpirationDate = mod.ExpirationDate;
			res.InitialBasePrice = mod.InitialBasePrice;
			res.MaxPercentageDailyPriceGrowth = mod.MaxPercentageDailyPriceGrowth;
			res.MaxPercentageDailyPriceDrop = mod.MaxPercentageDailyPriceDrop;
			res.TransportToolTag = mod.TransportToolTag;
			res.StorageType = mod.StorageType;
		
		}
		if (MarketManager.Instance != null && res != null) MarketManager.Instance.AddResource(res);
		UnityEngine.Object.DestroyImmediate(mod, true);
	}

	public virtual float GetAmountPerAction(float areaSize)
	{
		return 0f;
	}

	/// <summary>
	/// Equality and hash both use the lower-cased DisplayName, so resources with the same name
	/// match regardless of case or subclass.
	/// </summary>
	public override bool Equals(object other)
	{
		if (other == null || !(other is Resource)) return false;
		return (DisplayName.ToLower() == (other as Resource).DisplayName.ToLower());
	}

	public override int GetHashCode()
	{
		return DisplayName.ToLower().GetHashCode();
	}

	
	public float ExpirationDateOffset
	{
		get
		{
			return ExpirationDate + Balancer.ExpirationDateOffset;
		}
	}
	
	/// <summary>
	/// Saves a resource by DisplayName; GetObject returns null if that name is no longer in
	/// GameManager.AllResourcesDictionary.
	/// </summary>
	[Serializable]
	public class Model
	{
		public string ResourceName;

		public Model() { }
		public Model(Resource resource)
		{
			ResourceName = resource.DisplayName;
		}

		public Resource GetObject()
		{
			return GameManager.AllResourcesDictionary.ContainsKey(ResourceName) ? GameManager.AllResourcesDictionary[ResourceName] : null;
		}
	}
}
