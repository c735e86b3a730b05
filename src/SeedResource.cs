/*
 * Seed resource tying a Plant to its sowing settings; OnEnable marks its Type, and its growth time
 * feeds the seasonal price factor in Resource.
 */
using I2.Loc;
using UnityEngine;

[CreateAssetMenu(menuName = "Resources/Seed Resource")]
public class SeedResource : Resource
{
	[Header("Seeding")]
	public string SowingMachine;
	public bool IsSeedling;
	public Plant Plant;
	public bool CanPlantInGlassHouse;
	public float SeedAmountPerSqaureMeter = 1;
	public float EnergyDropPerSow = 0.05f;


	private float SeedAmountPerSow
	{
		get { return Plant.DensityInSquareMeters * SeedAmountPerSqaureMeter; }
	}

	/// <summary>
	/// Plant density times seeds per square meter times area, e.g. 4 × 1 × 10 gives 40.
	/// </summary>
	public override float GetAmountPerAction(float areaSize)
	{
		return SeedAmountPerSow * areaSize;
	}

	public override string ToString()
	{
		return DisplayName;
	}

	public void OnEnable()
	{
		Type = ResourceModType.SeedResources;
	}

	public float GetGrowthTime()
	{
		return Plant.GrowingTime;
	}
	public override bool Equals(object other)
	{
		return base.Equals(other);
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}
}
