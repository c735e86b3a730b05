using UnityEngine;

[CreateAssetMenu(menuName = "Resources/Other Resource")]
public class OtherResource : Resource
{

	/// <summary>
	/// Sets the type on asset load so price logic treats this resource by its kind.
	/// </summary>
	public void OnEnable()
	{
		Type = ResourceModType.OtherResource;
	}
}
