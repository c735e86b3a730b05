using UnityEngine;

[CreateAssetMenu(menuName = "Resources/Animal Resource")]
public class AnimalResource : Resource
{

	/// <summary>
	/// Sets the type on asset load so price logic treats this resource by its kind.
	/// </summary>
	public void OnEnable()
	{
		Type = ResourceModType.AnimalResources;
	}
}
