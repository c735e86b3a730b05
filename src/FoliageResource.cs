using UnityEngine;

[CreateAssetMenu(menuName = "Resources/Foliage Resource")]
public class FoliageResource : Resource
{
	public Material HarvestMaterial;
	public GameObject HarvestChestTrailerPlane;

	/// <summary>
	/// Sets the type on asset load so price logic treats this resource by its kind.
	/// </summary>
	public void OnEnable()
	{
		Type = ResourceModType.FoliageResources;
	}
}
