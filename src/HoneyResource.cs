using UnityEngine;

[CreateAssetMenu(menuName = "Resources/Honey Resource")]
public class HoneyResource : Resource
{
	public Plant NeededPlant;

	/// <summary>
	/// Sets the type on asset load so price logic treats this resource by its kind.
	/// </summary>
	public void OnEnable()
	{
		Type = ResourceModType.HoneyResource;
	}
}
