/*
 * Inspector-set parameters for a plant supplied by a mod: layout density and spacing, growth and
 * overripening times, which scale axes and material grow, harvest behaviour and machines,
 * temperature range and pest chances. GrowingState describes one stage of growth with its own
 * objects and fruit meshes.
 */
using UnityEngine;

public class PlantMod : MonoBehaviour
{
	public float DensityX = 1;
	public float Rotate = 90;
	public float DensityY = 1;
	public float Padding = 0.1f;
	public float PosVariation = 0.1f;
	public int MeshGroupSize = 10;
	public float GrowEfficiency = 0.1f;
	public float GrowingTime = 30;
	public float OverripingTime = 30;
	public bool GrowScaleX;
	public bool GrowScaleY;
	public bool GrowScaleZ;
	public bool GrowMaterial;
	public float GrowAtStart;
	public bool LeaveHayAfterCrop;
	public bool DoNotHarvestCrops;
	public bool MutiHarvest;
	public bool CombineMesh = true;
	public bool Perennial;
	public float BaseScaleX = 1;
	public float BaseScaleY = 1;
	public float BaseScaleZ = 1;
	public float GrowthAfterHarvest = 0.3f;
	public int MinGrowthTemeprature = 10;
	public int MaxGrowthTemperature = 30;
	public float StartOverriping = 0.7f;
	public float FungsChance = 0.8f;
	public float HerbsChance = 0.8f;
	public float InsectsChance = 0.8f;
	public float FertilizeDecrement = 0.016f;

	public PlantType Type;
	public GrowingState[] GrowStates;
	public Material Material;
	public string ProductResource;
	public StaffMeshState HarvestState = StaffMeshState.HarvestingMedium;
	public string HarvestingMachine;
	public string BalingMachine;
	public string CollectingMachine;
	public Color BaseColor = Color.white;
}

[System.Serializable]
public class GrowingState
{
	public float Start;
	public float End = 1;
	public float Offset;
	public float Multiplier = 1;
	public GameObject[] Objects;
	public Mesh FruitMesh;
	public Mesh FruitLODMesh;
	public Transform[] FruitsDumies;
}
