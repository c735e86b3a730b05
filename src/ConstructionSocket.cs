using UnityEngine;

/// <summary>
/// A place on a ruined building part where one construction material is put during renovation.
/// </summary>
public class ConstructionSocket : MonoBehaviour
{
    public ConstructionMaterialType Material;
    public ConstructionMaterial FilledWith;
}
