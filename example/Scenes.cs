/*
 * Builds the example scenes in code and registers their shared data with GameManager. Every Build
 * method starts with Clear, which resets EngineLoop, empties GameManager's lists and makes a fresh
 * Prefabs root. Objects whose Awake needs settings (buildings, QualityManager, StaffTests) are
 * created inactive, filled in and only then activated. BuildFarm makes its managers before any
 * building or worker wakes, because components such as Machine look up LogisticManager.Instance in
 * Awake.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Contracts;
using Assets.Scripts.Machines;
using Assets.Scripts.Models;
using RootMotion.FinalIK;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using UnityStandardAssets.Water;

/// <summary>
/// The scenes, built in code as a scene file would hold them. Prefabs sit under an inactive root,
/// so only their clones wake.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// BuildFarm returns this to Program: the three buildings, the two workers, the barn's
    /// resources and the configured QualityManager.
    /// </summary>
    public class Farm
    {
        public WarehouseBuilding Warehouse;
        public AnimalsBuilding Barn;
        public Building House;
        public List<Staff> Workers = new List<Staff>();
        public Resource Feed, Milk, Manure;
        public QualityManager Quality;
    }

    /// <summary>
    /// Null until the first Clear. Every Clear replaces it, so prefabs from one scene never carry
    /// into the next.
    /// </summary>
    public static Transform Prefabs;

    /// <summary>
    /// Unloads the last scene and empties what the game keeps between scenes.
    /// </summary>
    public static void Clear()
    {
        // Reset comes first, so the Prefabs root made below is part of the new scene.
        EngineLoop.Reset();
        GameManager.AllResources.Clear();
        GameManager.Machines.Clear();
        GameManager.Buildings.Clear();
        GameManager.Tools.Clear();
        GameManager.ConstructionMaterials.Clear();
        // Every scene starts with InitOnDemand false, and no Build method here sets it again.
        SeasonsManager.InitOnDemand = false;
        Prefabs = Make("Prefabs").transform;
        Prefabs.gameObject.SetActive(false);
    }

    public static GameObject Make(string name, Transform parent = null, Vector3 localPosition = default(Vector3), bool active = true)
    {
        var gameObject = new GameObject(name);
        // With active false the caller can add components and set their fields before any Awake
        // runs. The caller must then call SetActive(true) itself, as BuildFarm does for its
        // buildings.
        gameObject.SetActive(active);
        // worldPositionStays false keeps localPosition relative to the new parent. A null parent
        // leaves the object at the scene root.
        gameObject.transform.SetParent(parent, false);
        gameObject.transform.localPosition = localPosition;
        return gameObject;
    }

    public static Material NewMaterial(string name)
    {
        // The material is made without a shader and carries only its name.
        return new Material((Shader)null) { name = name };
    }

    public static T NewResource<T>(string name, ResourceType storage, float price) where T : Resource
    {
        var resource = ScriptableObject.CreateInstance<T>();
        resource.name = resource.DisplayName = name;
        resource.StorageType = storage;
        resource.InitialBasePrice = price;
        // Registration in GameManager.AllResources adds the resource to the scene's list. Clear
        // empties that list, so resources never survive into another scene.
        GameManager.AllResources.Add(resource);
        return resource;
    }

    /// <summary>
    /// The worker's animator: Idle, Walking and Sitting loop, every other state plays once.
    /// </summary>
    public static RuntimeAnimatorController StaffController()
    {
        var controller = new RuntimeAnimatorController();
        foreach (StaffMeshState state in System.Enum.GetValues(typeof(StaffMeshState)))
        {
            // Looping states get Length 0 and the rest get 3. Idle, Walking and Sitting give 0;
            // Feeding or Digging give 3.
            var loops = state == StaffMeshState.Idle || state == StaffMeshState.Walking || state == StaffMeshState.Sitting;
            // Value is the enum's int, so Feeding is stored as 3 and HarvestingMedium as 13.
            controller.States.Add(new AnimatorControllerState { Name = state.ToString(), Value = (int)state, Length = loops ? 0 : 3f });
        }
        // The behaviour lives on the controller, so every figure built with this same controller
        // shares it.
        controller.Behaviours.Add(ScriptableObject.CreateInstance<StateMachine>());
        return controller;
    }

    public static StaffMesh MakeStaffMesh(string name, Transform parent, RuntimeAnimatorController controller)
    {
        var root = Make(name, parent);
        root.AddComponent<Animator>().runtimeAnimatorController = controller;
        root.AddComponent<FullBodyBipedIK>();
        // The body renderer holds two materials, clothes first and head second.
        var body = Make("Body", root.transform).AddComponent<SkinnedMeshRenderer>();
        body.materials = new[] { NewMaterial("Clothes"), NewMaterial("Head") };
        var mesh = root.AddComponent<StaffMesh>();
        // Sockets sit at fixed local offsets. The hands are at x ±0.4 and height 1, the both-hands
        // socket is centred a little further forward (z 0.4), the spine socket is behind at 1.3
        // and the head camera is at 1.7.
        mesh.LeftHandToolSocket = Make("LeftHandToolSocket", root.transform, new Vector3(-0.4f, 1, 0.3f));
        mesh.RightHandToolSocket = Make("RightHandToolSocket", root.transform, new Vector3(0.4f, 1, 0.3f));
        mesh.BothHandsToolSocket = Make("BothHandsToolSocket", root.transform, new Vector3(0, 1, 0.4f));
        mesh.SpineToolSocket = Make("SpineToolSocket", root.transform, new Vector3(0, 1.3f, -0.2f));
        mesh.HeadCameraSocket = Make("HeadCameraSocket", root.transform, new Vector3(0, 1.7f, 0.1f));
        mesh.ParticlesSocket = Make("ParticlesSocket", root.transform, new Vector3(0, 1, 0.5f));
        return mesh;
    }

    /// <summary>
    /// The worker prefab with its figure, the sprayer figure, heads and abilities for GameManager.
    /// </summary>
    public static Staff MakeStaffPrefab()
    {
        var controller = StaffController();
        var root = Make("Staff", Prefabs);
        var staff = root.AddComponent<Staff>();
        root.AddComponent<StaffPathfinding>();
        var mesh = MakeStaffMesh("StaffMesh", root.transform, controller);
        // The grounder sits on the Staff root, not on the figure, and reaches the figure through
        // its Grounder field.
        mesh.Grounder = root.AddComponent<GrounderFBBIK>();
        // MeshPrefabs are two further figures under Prefabs, one plain and one sprayer, that stay
        // asleep. The figure under the worker root is a separate third copy sharing the same
        // controller.
        staff.MeshPrefabs = new[] { MakeStaffMesh("StaffMesh", Prefabs, controller), MakeStaffMesh("StaffMeshSprayer", Prefabs, controller) };
        staff.WalkingSpeed = 2f;

        // Builds one head asset whose material has the same name and whose skin tint is the given
        // colour.
        StaffHead Head(string name, Color skin)
        {
            var head = ScriptableObject.CreateInstance<StaffHead>();
            head.name = name;
            head.Materia = NewMaterial(name);
            head.SkinMultiplierColor = skin;
            return head;
        }
        // The male and female sets reuse the names HeadA and HeadB but differ in tint. Every call
        // to MakeStaffPrefab overwrites these GameManager arrays.
        GameManager.StaffHeadsMale = new[] { Head("HeadA", new Color(0.9f, 0.7f, 0.6f)), Head("HeadB", new Color(0.5f, 0.35f, 0.25f)) };
        GameManager.StaffHeadsFemale = new[] { Head("HeadA", new Color(0.95f, 0.75f, 0.65f)), Head("HeadB", new Color(0.55f, 0.4f, 0.3f)) };
        // Four abilities whose Name matches their asset name.
        GameManager.StaffAbilities = new[] { "Animals", "Fields", "Driving", "Seasons" }.Select(name =>
        {
            var ability = ScriptableObject.CreateInstance<Ability>();
            ability.Name = ability.name = name;
            return ability;
        }).ToArray();
        return staff;
    }

    /// <summary>
    /// A new worker from the prefab with a random header, standing at the position.
    /// </summary>
    public static Staff MakeWorker(Staff prefab, Vector3 position)
    {
        // The prefab's own root is active and only its parent is not, so the clone, placed at the
        // scene root, wakes at once.
        var staff = Object.Instantiate(prefab, position, Quaternion.identity);
        // Unity gives clones a "(Clone)" suffix, so the name is set back to Staff.
        staff.name = "Staff";
        staff.Header = StaffHeader.Randomize();
        return staff;
    }

    /// <summary>
    /// The main camera with its rig and image effects.
    /// </summary>
    public static CameraController MakeCamera(Vector3 position)
    {
        var camera = Make("Main Camera", null, position);
        // The MainCamera tag is what lets Camera.main in Program find this camera.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<Antialiasing>();
        camera.AddComponent<ScreenSpaceAmbientOcclusion>();
        // The controller is stored in GameManager.CameraController as well as returned.
        return GameManager.CameraController = camera.AddComponent<CameraController>();
    }

    /// <summary>
    /// A building woken after its fields are set, with a door whose forward points inside.
    /// </summary>
    public static T MakeBuilding<T>(string name, Vector3 position, float capacity, bool hideStaffMesh) where T : Building
    {
        // The root is created inactive, so T's Awake runs only when the caller activates it, after
        // Name, Capacity and HideStaffMesh are set.
        var root = Make(name, null, position, false);
        var building = root.AddComponent<T>();
        building.Name = name;
        building.Capacity = capacity;
        building.HideStaffMesh = hideStaffMesh;
        // The entrance sits 4 units behind the centre along −z with no rotation, so its forward
        // axis (+z) faces the building's middle.
        Make("Entrance", root.transform, new Vector3(0, 0, -4)).AddComponent<Entrance>();
        return building;
    }

    /// <summary>
    /// The feed's transport tool, held in both hands by its handles, with a harvest box.
    /// </summary>
    public static TransportTool MakeTransportTool()
    {
        var box = Make("kistenwithcover", Prefabs);
        var tool = box.AddComponent<TransportTool>();
        // The tool's Tag is the same text as its object's name.
        tool.Tag = "kistenwithcover";
        tool.Handling = Tool.HandlingType.BothHanded;
        tool.Capacity = 20;
        // InteractionObject makes the box a target that the worker's InteractionSystem can start
        // an interaction with.
        box.AddComponent<InteractionObject>();
        box.AddComponent<MeshRenderer>();
        // handleL and handleR sit 0.3 to either side of the centre, and HarvestBox is a renderer
        // 0.1 above it.
        Make("handleL", box.transform, new Vector3(-0.3f, 0, 0));
        Make("handleR", box.transform, new Vector3(0.3f, 0, 0));
        Make("HarvestBox", box.transform, new Vector3(0, 0.1f, 0)).AddComponent<MeshRenderer>();
        // The tool is registered in GameManager.Tools while it is still an asleep prefab under
        // Prefabs.
        GameManager.Tools.Add(tool);
        return tool;
    }

    /// <summary>
    /// A tractor with a seat and a place to stand.
    /// </summary>
    public static Vehicle MakeTractor()
    {
        var tractor = Make("Tractor", Prefabs);
        var vehicle = tractor.AddComponent<Vehicle>();
        vehicle.MachineTag = "tractor";
        // A 2×2×4 box collider, which Machine.Collider finds through GetComponentInChildren.
        tractor.AddComponent<BoxCollider>().size = new Vector3(2, 2, 4);
        tractor.AddComponent<MeshRenderer>().sharedMaterial = NewMaterial("Paint");
        // The sitting socket is 1.2 up at the centre; the standing socket is 1.2 to the side at
        // ground level.
        Make("StaffSocketSitting", tractor.transform, new Vector3(0, 1.2f, 0));
        Make("StaffSocketStanding", tractor.transform, new Vector3(1.2f, 0, 0));
        // The tractor joins GameManager.Machines while it stays asleep under Prefabs.
        GameManager.Machines.Add(vehicle);
        return vehicle;
    }

    public static Farm BuildFarm()
    {
        // Clear runs first, so the lists filled below start empty.
        Clear();
        var farm = new Farm();
        MakeCamera(new Vector3(0, 25, -25));
        Make("Water", null, new Vector3(-40, 0, 40)).AddComponent<Water>();

        // Base prices are feed 2, milk 5, manure 1, wheat 3, seed 6 and flour 8.
        farm.Feed = NewResource<OtherResource>("Feed", ResourceType.Haylages, 2f);
        farm.Milk = NewResource<AnimalResource>("Milk", ResourceType.Dairy, 5f);
        farm.Manure = NewResource<FertilizingResource>("Manure", ResourceType.General, 1f);
        var wheat = NewResource<FoliageResource>("Wheat", ResourceType.Creals, 3f);
        wheat.HarvestMaterial = NewMaterial("WheatHarvest");
        var seed = NewResource<SeedResource>("Wheat seed", ResourceType.Creals, 6f);
        // The seed's Plant is an asleep prefab that yields wheat, with GrowingTime 90.
        seed.Plant = Make("WheatPlant", Prefabs).AddComponent<Plant>();
        seed.Plant.Product = wheat;
        seed.Plant.GrowingTime = 90;
        // Flour is registered with wheat as its base resource but is kept in no field of Farm.
        NewResource<ProductionResource>("Flour", ResourceType.Creals, 8f).BaseResource = wheat;

        MakeTransportTool();
        MakeTractor();

        var brick = Make("Bricks", Prefabs);
        brick.AddComponent<ConstructionMaterial>();
        brick.AddComponent<MeshRenderer>();
        // The brick object is a construction material prefab, registered by its
        // ConstructionMaterial component.
        GameManager.ConstructionMaterials.Add(brick.GetComponent<ConstructionMaterial>());

        var staffPrefab = MakeStaffPrefab();
        GameManager.UserObjectsRoot = Make("UserObjects");
        // Each manager gets its own active object and wakes as it is added. LogisticManager comes
        // first, ahead of anything whose Awake registers with it.
        foreach (var manager in new[] { typeof(LogisticManager), typeof(TimeManager), typeof(ResourcesManager), typeof(MarketManager),
            typeof(SeasonsManager), typeof(AudioManager), typeof(Randomizer), typeof(UnityDispatcher), typeof(PoolManager), typeof(ActionsMenu), typeof(ModsManager) })
        {
            Make(manager.Name).AddComponent(manager);
        }
        var contracts = Make("ContractsManager").AddComponent<ContractsManager>();
        // The single contract asks for 100 milk; Program prints its progress every day.
        contracts.Contracts.Add(new Contract { Resource = farm.Milk, Amount = 100 });

        // QualityManager is created inactive so that it wakes only after the settings below are in
        // place.
        farm.Quality = Make("QualityManager", null, default(Vector3), false).AddComponent<QualityManager>();
        // The settings are FXAA3Console antialiasing, SSAO on, quality level 3 and reflective
        // water. Program later reports the camera's effects and WaterMode.
        farm.Quality.Antialiasing = AntialiasingMode.FXAA3Console;
        farm.Quality.SSAO = true;
        farm.Quality.QualityLevel = 3;
        farm.Quality.WaterMode = WaterMode.Reflective;
        farm.Quality.gameObject.SetActive(true);

        // The warehouse holds 2000 and the house 100, and both hide the worker's figure inside.
        // The barn (500) shows it.
        farm.Warehouse = MakeBuilding<WarehouseBuilding>("Warehouse", new Vector3(20, 0, 0), 2000, true);
        farm.House = MakeBuilding<Building>("StaffHouse", new Vector3(-15, 0, 0), 100, true);

        // The cow prefab eats at most 1 per feed and only Feed. Its daily production pairs are (8,
        // 12) for milk and (2, 4) for manure.
        var cow = Make("Cow", Prefabs).AddComponent<Animal>();
        cow.MaxFoodAmountPerFeed = 1;
        cow.GetAllowedFood = new[] { farm.Feed };
        cow.Production = new[]
        {
            new Animal.AnimalProduction { Resource = farm.Milk, AmountPerDay = new Vector2(8, 12) },
            new Animal.AnimalProduction { Resource = farm.Manure, AmountPerDay = new Vector2(2, 4) }
        };
        farm.Barn = MakeBuilding<AnimalsBuilding>("Barn", new Vector3(0, 0, 20), 500, false);
        farm.Barn.CurrentAnimalPrefab = cow;
        farm.Barn.FoodListItemsValue = new[] { 1f };
        // The exit stands 8 ahead on +z and is turned 180°, so its forward axis points back toward
        // the barn's centre.
        var exit = Make("EntranceExit", farm.Barn.transform, new Vector3(0, 0, 8));
        exit.transform.rotation = Quaternion.Euler(0, 180, 0);
        exit.AddComponent<Entrance>();
        // The inside volume is 10 wide, 3 high and 15 deep; raising its centre by 1.5 puts its
        // bottom at the barn's floor.
        var inside = Make("BuildingInside", farm.Barn.transform).AddComponent<BoxCollider>();
        inside.center = new Vector3(0, 1.5f, 0);
        inside.size = new Vector3(10, 3, 15);
        // PenPortal is an empty marker 12 units ahead.
        Make("PenPortal", farm.Barn.transform, new Vector3(0, 0, 12));
        foreach (var x in new[] { -4f, 0f, 4f })
        {
            // The cows land at (−4, 0, 26), (0, 0, 28) and (4, 0, 26). As clones of an asleep
            // prefab they wake at once, while the barn is still asleep.
            farm.Barn.AssignedAnimals.Add(Object.Instantiate(cow, new Vector3(x, 0, x == 0 ? 28 : 26), Quaternion.identity));
        }

        foreach (var building in new Building[] { farm.Warehouse, farm.House, farm.Barn })
        {
            // The three buildings wake together only now, after the barn's animals, exit and
            // inside volume are in place.
            building.gameObject.SetActive(true);
        }
        // The warehouse is stocked with 300 feed only after the buildings are awake.
        farm.Warehouse.StoredResources.Add(farm.Feed, 300);

        for (int i = 0; i < 2; i++)
        {
            // Worker i stands i units along x from the house: the first at the house itself, the
            // second 1 to the right.
            var worker = MakeWorker(staffPrefab, farm.House.transform.position + new Vector3(i, 0, 0));
            // Both Home and CurrentBuilding are the house, so each worker's first report line
            // reads "in StaffHouse".
            worker.Home = worker.CurrentBuilding = farm.House;
            // The barn link is set on both sides, from the worker to the barn and from the barn's
            // AssignedStaff back to the worker.
            worker.AssignedAnimalsBuilding = farm.Barn;
            farm.Barn.AssignedStaff.Add(worker);
            farm.Workers.Add(worker);
        }
        return farm;
    }

    public static PromoScene BuildPromo()
    {
        Clear();
        // Only PromoScene, TimeManager and SeasonsManager exist in this scene, with InitOnDemand
        // left false by Clear.
        var promo = Make("PromoScene").AddComponent<PromoScene>();
        Make("TimeManager").AddComponent<TimeManager>();
        Make("SeasonsManager").AddComponent<SeasonsManager>();
        return promo;
    }

    public static StaffTests BuildStaffTest()
    {
        Clear();
        MakeCamera(new Vector3(0, 2, -4));
        // This call builds a fresh staff prefab, which also refills GameManager's head and ability
        // arrays for this scene.
        var worker = MakeWorker(MakeStaffPrefab(), Vector3.zero);
        // The wheel stands 1.1 up and 0.5 in front of the worker at the origin.
        var wheel = Make("SteeringWheel", null, new Vector3(0, 1.1f, 0.5f)).AddComponent<InteractionObject>();
        // StaffTests wakes only after Staff, SteeringWheel and InteractionSystem are set.
        var tests = Make("StaffTests", null, default(Vector3), false).AddComponent<StaffTests>();
        tests.Staff = worker;
        tests.SteeringWheel = wheel;
        tests.InteractionSystem = worker.StaffMesh.InteractionSystem;
        tests.gameObject.SetActive(true);
        return tests;
    }
}
