using UnityEngine;

[CreateAssetMenu(menuName = "Resources/Fertilizing Resource")]
public class FertilizingResource : Resource
{
	public string FertilizingMachine;
	public float AmountPerSquareMeter = 0.1f;

	public override float GetAmountPerAction(float areaSize)
	{
		return AmountPerSquareMeter * areaSize;
	}

	/// <summary>
	/// Sets the type on asset load so price logic treats this resource by its kind.
	/// </summary>
	public void OnEnable()
	{
		Type = ResourceModType.FertilizingResources;
	}
}
