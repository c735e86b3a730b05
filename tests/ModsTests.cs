/*
 * Writes mod bundles as JSON text into a temporary StreamingAssets/mods folder, builds the farm
 * against it and checks what the mods add. The mods add plants, resources of several kinds, a
 * vehicle with wheels and a warehouse building, which must show up in the market, the pools or the
 * actions menu. Objects refer to one another by name, as the seed's Plant and the honey's
 * NeededPlant both point at the Carrot plant object. Files with other extensions, or text that is
 * not a bundle, must be passed over without an exception.
 */
using System.IO;
using System.Linq;
using Assets.Scripts.Machines;
using UnityEngine;
using Xunit;

public class ModsTests
{
    /// <summary>
    /// ProductResource names the resource in lower case, yet the seed's plant must yield the
    /// resource named Carrot, so the lookup ignores letter case.
    /// </summary>
    private const string Crops = @"{ ""materials"": [ { ""name"": ""CarrotHarvest"", ""color"": [1, 0.5, 0, 1] } ],
  ""objects"": [
    { ""name"": ""Carrot"", ""components"": [ { ""type"": ""PlantMod"", ""fields"": { ""GrowingTime"": 40, ""DensityX"": 2, ""DensityY"": 3, ""ProductResource"": ""carrot"" } } ] },
    { ""name"": ""CarrotCrop"", ""components"": [ { ""type"": ""ResourceMod"", ""fields"": { ""Name"": ""Carrot"", ""ResourceModType"": ""FoliageResources"", ""HarvestMaterial"": ""CarrotHarvest"", ""InitialBasePrice"": 4 } } ] },
    { ""name"": ""CarrotHoney"", ""components"": [ { ""type"": ""ResourceMod"", ""fields"": { ""Name"": ""Carrot honey"", ""ResourceModType"": ""HoneyResource"", ""NeededPlant"": ""Carrot"" } } ] },
    { ""name"": ""CarrotSeed"", ""components"": [ { ""type"": ""ResourceMod"", ""fields"": { ""Name"": ""Carrot seed"", ""ResourceModType"": ""SeedResources"", ""Plant"": ""Carrot"", ""SeedAmountPerSqaureMeter"": 0.5 } } ] } ] }";

    /// <summary>
    /// The harvester's Wheels list names its two child objects, each of which carries a WheelMod.
    /// </summary>
    private const string Machines = @"{ ""objects"": [
    { ""name"": ""Harvester"", ""components"": [ { ""type"": ""MachineMod"", ""fields"": { ""Name"": ""Harvester"", ""MachineTag"": ""harvester"", ""IsVehicle"": true, ""Capacity"": 50, ""Wheels"": [""WheelL"", ""WheelR""] } } ],
      ""children"": [ { ""name"": ""WheelL"", ""components"": [ { ""type"": ""WheelMod"", ""fields"": { ""IsFront"": true } } ] },
                      { ""name"": ""WheelR"", ""components"": [ { ""type"": ""WheelMod"", ""fields"": { ""IsRight"": true } } ] } ] },
    { ""name"": ""Silo"", ""components"": [ { ""type"": ""BuildingMod"", ""fields"": { ""Name"": ""Silo"", ""Size"": ""L"", ""IsWarehouse"": true } } ] },
    { ""name"": ""Herbicide"", ""components"": [ { ""type"": ""ResourceMod"", ""fields"": { ""Name"": ""Herbicide"", ""ResourceModType"": ""ChemicalResources"", ""SpryingMachine"": ""Sprayer"", ""BaseColor"": [0, 1, 0, 1] } } ] },
    { ""name"": ""Compost"", ""components"": [ { ""type"": ""ResourceMod"", ""fields"": { ""Name"": ""Compost"", ""ResourceModType"": ""FertilizingResources"", ""FertilizingMachine"": ""Spreader"", ""AmountPerSquareMeter"": 0.2 } } ] } ] }";

    /// <summary>
    /// Builds the farm with only the given files in its mods folder and runs its first frames.
    /// </summary>
    private static Scenes.Farm FarmWithMods(params (string name, string text)[] files)
    {
        // A new GUID per call gives each test its own folder. The paths are joined with forward
        // slashes, which .NET accepts on every platform.
        var dataPath = Path.Combine(Path.GetTempPath(), "farm-mods-" + System.Guid.NewGuid());
        Directory.CreateDirectory(dataPath + "/StreamingAssets/mods");
        foreach (var (name, text) in files)
        {
            File.WriteAllText(dataPath + "/StreamingAssets/mods/" + name, text);
        }
        // dataPath points at the folder only while the farm is built and its first time unit runs.
        // The finally block sets it back to null even if building throws, so later tests do not
        // read these mods.
        Application.dataPath = dataPath;
        try
        {
            var farm = Scenes.BuildFarm();
            EngineLoop.Run(1);
            return farm;
        }
        finally
        {
            Application.dataPath = null;
        }
    }

    [Fact]
    public void ModsAddPlantsResourcesMachinesAndBuildings()
    {
        FarmWithMods(("crops.bundle", Crops), ("machines.bundle", Machines));
        var resources = GameManager.AllResourcesDictionary;

        Assert.Empty(EngineLoop.Exceptions);
        var seed = (SeedResource)resources["Carrot seed"];
        // The seed's growth time is the plant's GrowingTime of 40.
        Assert.Equal(40, seed.GetGrowthTime());
        Assert.Same(resources["Carrot"], seed.Plant.Product);
        // DensityX × DensityY = 6 plants per square metre, times 0.5 seed each, gives 3 for one
        // square metre.
        Assert.Equal(3, seed.GetAmountPerAction(1));
        Assert.Equal("CarrotHarvest", ((FoliageResource)resources["Carrot"]).HarvestMaterial.name);
        Assert.Same(seed.Plant, ((HoneyResource)resources["Carrot honey"]).NeededPlant);
        Assert.Equal("Sprayer", ((ChemicalResource)resources["Herbicide"]).SpryingMachine);
        // 0.2 per square metre over 10 gives 2.
        Assert.Equal(2, ((FertilizingResource)resources["Compost"]).GetAmountPerAction(10));
        Assert.All(new[] { "Carrot", "Carrot seed", "Carrot honey", "Herbicide", "Compost" }, name => Assert.Contains(resources[name], MarketManager.Instance.Prices.Keys));
        // Plants that come from no mod, such as wheat, are also found by name through ModsManager.
        Assert.Same(GameManager.SeedResources.First(item => item.DisplayName == "Wheat seed").Plant, ModsManager.Instance.GetPlant("Wheat"));

        var harvester = (Vehicle)PoolManager.Instance.GetMachine("Harvester");
        Assert.Equal(50, harvester.StoredResources.Capacity);
        Assert.Contains("Silo", ActionsMenu.Instance.Entries);
        Assert.Contains("Harvester", ActionsMenu.Instance.Entries);

        // Running Init a second time must not add the mods' resources again.
        var count = GameManager.AllResources.Count;
        ModsManager.Instance.Init();
        EngineLoop.Step();
        Assert.Equal(count, GameManager.AllResources.Count);
    }

    [Fact]
    public void SidecarArchiveAndBrokenFilesArePassedOver()
    {
        FarmWithMods(("crops.meta", Crops), ("crops.zip", Crops), ("crops.manifest", Crops), ("crops.unitypackage", Crops), ("notes.txt", "not a bundle"));

        Assert.Empty(EngineLoop.Exceptions);
        // Only the farm's own six resources remain, since none of the five files is loaded.
        Assert.Equal(6, GameManager.AllResources.Count);
    }
}
