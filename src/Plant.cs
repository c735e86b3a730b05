using UnityEngine;

/// <summary>
/// What a seed grows into: its product, growing time in days and plants per square meter.
/// </summary>
public class Plant : MonoBehaviour
{
    public FoliageResource Product;
    public float GrowingTime;
    public float DensityInSquareMeters = 1;

    /// <summary>
    /// The density per square meter is the product of the mod's densities along both axes.
    /// </summary>
    public static Plant MakeFromMod(PlantMod mod, GameObject baseObject)
    {
        var plant = baseObject.AddComponent<Plant>();
        plant.GrowingTime = mod.GrowingTime;
        plant.DensityInSquareMeters = mod.DensityX * mod.DensityY;
        return plant;
    }
}
