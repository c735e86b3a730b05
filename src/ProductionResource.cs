using UnityEngine;

[CreateAssetMenu(menuName = "Resources/Production Resource")]
public class ProductionResource : Resource
{
	public Resource BaseResource;

	/// <summary>
	/// Sets the type on asset load so price logic treats this resource by its kind.
	/// </summary>
	public void OnEnable()
	{
		Type = ResourceModType.ProductionResource;
	}
}
