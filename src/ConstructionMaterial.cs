using UnityEngine;

/// <summary>
/// A piece of building material, handed out and taken back by the PoolManager.
/// </summary>
public class ConstructionMaterial : MonoBehaviour
{
    public ConstructionMaterialType Material;
}
