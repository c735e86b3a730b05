/*
 * Mod-supplied settings read by Resource.MakeFromMod, which destroys the component afterwards.
 * Only some fields apply to each ResourceModType: SpryingMachine and BaseColor to chemicals,
 * FertilizingMachine and AmountPerSquareMeter to fertilizers, NeededPlant and Plant to honey and
 * seeds as plant names.
 */
using UnityEngine;

public class ResourceMod : MonoBehaviour
{
	public string SpryingMachine;
	public string FertilizingMachine;
	public Material HarvestMaterial;
	public GameObject HarvestChestTrailerPlane;
	public string NeededPlant;
	public string SowingMachine;
	public bool IsSeedling;
	public string Plant;
	public bool CanPlantInGlassHouse;
	public Sprite Sprite;
	public string Name;
	public UnityOfMeasure Unit;
	public float InitialBasePrice;
	public float AmountPerSquareMeter = 0.1f;
	public float SeedAmountPerSqaureMeter = 1;
	public float EnergyDropPerSow = 0.05f;
	public string TransportToolTag;
	public ResourceType StorageType;
	public int BaseMarketAmount = 100;
	public bool VisibleInMarket = true;
	public float ExpirationDate = 30;
	public float MaxPercentageDailyPriceGrowth = 0.005f;
	public float MaxPercentageDailyPriceDrop = -0.005f;
	public Color BaseColor;
	public ResourceModType ResourceModType = ResourceModType.OtherResource;
	private string ModName;
}
