/// <summary>
/// Animator states of a worker's figure; the int value is the animator's "State" parameter.
/// </summary>
public enum StaffMeshState
{
    /// <summary>
    /// Scenes.StaffController makes Idle, Walking and Sitting loop and gives every other state a
    /// fixed length.
    /// </summary>
    Idle = 0,
    Walking,
    Sitting,
    Feeding,
    Digging,
    Hoeing,
    Raking,
    Scything,
    Sowing,
    Spraying,
    SprayingTree,
    Watering,
    Apiary,
    HarvestingMedium
}

public enum ResourceModType
{
    AnimalResources,
    ChemicalResources,
    FertilizingResources,
    FoliageResources,
    HoneyResource,
    OtherResource,
    ProductionResource,
    SeedResources
}

public enum ResourceType
{
    General,
    Agrochemicals,
    ButtlesAndJars,
    Creals,
    Dairy,
    Haylages
}

public enum UnityOfMeasure
{
    /// <summary>
    /// Undefined is 0, so an unset UnityOfMeasure field reads as Undefined.
    /// </summary>
    Undefined = 0,
    Amount,
    Weight,
    Volume
}

public enum BuildingSize
{
    /// <summary>
    /// The sizes take the values 0 to 3 in order, S to XL.
    /// </summary>
    S,
    M,
    L,
    XL
}

public enum ChemicalType
{
    None
}

public enum EngineType
{
    None
}

public enum PlantType
{
    None
}

public enum MessageButton
{
    Ok
}

public enum ConstructionMaterialType
{
    Default
}
