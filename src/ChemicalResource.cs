/*
 * Chemical resource with a spraying machine name and colour; OnEnable marks its Type, and usage
 * scales with area, e.g. 0.01 per square meter over 500 gives 5.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Resources/Chemical Resource")]
public class ChemicalResource : Resource
{
	public string SpryingMachine;
	public ChemicalType ChemicalType;
	public Color BaseColor;
	public float AmountPerSquareMeter = 0.01f;

	public void OnEnable()
	{
		Type = ResourceModType.ChemicalResources;
	}
	public override float GetAmountPerAction(float areaSize)
	{
		return AmountPerSquareMeter * areaSize;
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
