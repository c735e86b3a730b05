/*
 * Loads mod content once from the asset bundles in the streaming-assets mods folder, deferred
 * through the dispatcher at Init. It scans each bundle's prefabs twice: the first pass builds
 * plants and keeps each one against its PlantMod, and the second builds buildings, machines and
 * resources. Afterwards each plant's product is matched to a foliage resource by case-insensitive
 * display name. The plant map is then cleared and the actions menu, if present, is refreshed.
 * GetPlant looks up a plant by its product or name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ModsManager : UnitySingleton<ModsManager>
{
	private bool ModsLoaded;
	public Dictionary<PlantMod, Plant> Plants;

	public override void Init()
	{
		UnityDispatcher.Invoke(() => LoadMods());
		base.Init();
	}

	private void LoadMods()
	{
		if (ModsLoaded)
		{
			return;
		}
		// Plants pairs each PlantMod with its plant only until the products are linked further
		// down.
		Plants = new Dictionary<PlantMod, Plant>();
		var modsPath = Application.streamingAssetsPath + "/mods/";
		var files = System.IO.Directory.GetFiles(modsPath);
		foreach (var filename in files)
		{
			var extension = System.IO.Path.GetExtension(filename);
			// Files with these extensions are skipped, and any other file that does not load as a
			// bundle is skipped because LoadFromFile returns null.
			if (extension == ".meta" || extension == ".zip" || extension == ".manifest" || extension == ".unitypackage")
			{
				continue;
			}

			var mod = AssetBundle.LoadFromFile(filename);
			if (mod != null)
			{
				var prefabs = mod.LoadAllAssets();

				foreach (var item in prefabs)
				{
					var gameObject = item as GameObject;
					if (gameObject != null)
					{
						var plantMod = gameObject.GetComponent<PlantMod>();
						if (plantMod != null)
						{
							var plant = Plant.MakeFromMod(plantMod, gameObject);
							Plants.Add(plantMod, plant);
						}
					}
				}
				// Plants are created in a pass of their own, before the buildings, machines and
				// resources of the same bundle.
				foreach (var item in prefabs)
				{
					var gameObject = item as GameObject;
					if (gameObject != null)
					{
						var buildingMod = gameObject.GetComponent<BuildingMod>();
						if (buildingMod != null)
						{
							Building.MakeFromMod(buildingMod, gameObject);
						}
						var machineMod = gameObject.GetComponent<MachineMod>();
						if (machineMod != null)
						{
							Machine.MakeFromMod(machineMod, gameObject);
						}
						var resourceMod = gameObject.GetComponent<ResourceMod>();
						if (resourceMod != null)
						{
							Resource.MakeFromMod(resourceMod, gameObject);
						}
					}
				}
			}
		}

		foreach (var item in Plants)
		{
			var plantMod = item.Key;
			var plant = item.Value;
			plant.Product = GameManager.FoliageResources.FirstOrDefault(resource => resource.DisplayName.ToLower() == plantMod.ProductResource.ToLower());
		}
		Plants.Clear();
		
		ModsLoaded = true;
		var actionMenu = ActionsMenu.Instance;
		if (actionMenu != null)
		{
			actionMenu.Refresh();
		}
	}

	public Plant GetPlant(string name)
	{
		var plant = GameManager.SeedResources.Select(item => item.Plant).FirstOrDefault(item => item.Product.DisplayName == name);
		if (plant == null)
		{
			foreach (var item in Plants)
			{
				var plantMod = item.Key;
				var plantNative = item.Value;
				if (plantNative.name == name)
				{
					plant = Plants[plantMod];
					break;
				}
			}
		}

		if (plant == null)
		{
			var plantKey = Plants.Keys.FirstOrDefault(item => item.ProductResource == name);
			if (plantKey != null)
			{
				plant = Plants[plantKey];
			}
		}
		return plant;
	}
}
