/*
 * Runs one feeding round for an animal building. Each assigned staff member runs its own Unity
 * coroutine that fetches reserved food, feeds the nearest animals that can still produce, and
 * records the animals' output. Afterwards the staff member hauls that output to warehouses and
 * goes home. The per-staff coroutines share _servedAnimals, so two staff never pick the same
 * animal in one round. Execute must run before any coroutine, because it creates that list and the
 * coroutine dictionary. The nested Model saves the call as ids, and the Model constructor resolves
 * those ids back through LogisticManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Helpers;
using Assets.Scripts.AI;
using Assets.Scripts.Contracts;
using Assets.Scripts.Machines;
using UnityEngine;

public class FeedingCall : AnimalsBuildingCall {
    /// <summary>
    /// Day multipliers applied to one feed's food need. Stock below RequestMinDayNumber feeds
    /// triggers a reservation, which is sized toward RequestBaseDayNumber feeds.
    /// </summary>
    public static int RequestBaseDayNumber = 15;
    public static int RequestMinDayNumber = 7;
    public static int RequestMaxDayNumber = 16;

    /// <summary>
    /// Staff who each get one coroutine in Execute; also saved by id in Model.
    /// </summary>
    private List<Staff> _staff;
    /// <summary>
    /// Animals already picked during the current round, shared by all staff coroutines; created in
    /// Execute and cleared when a staff member finishes.
    /// </summary>
    private List<Animal> _servedAnimals;

    private Vehicle _tractor;
    private Machine _chestTrailer;

    private bool _deliveringFood;
    
    [NonSerialized]
    public Dictionary<Guid, Coroutine> coroutines;
    
    /// <summary>
    /// A call area size of 1 is set here only; the Model constructor leaves it to the base model.
    /// </summary>
    public FeedingCall(AnimalsBuilding building, List<Staff> staff, Vehicle tractor = null, Machine chestTrailer = null) : base(building) {
        _staff = staff;
        _tractor = tractor;
        _chestTrailer = chestTrailer;
        callAreaSize = 1f;
    }
    
    /// <summary>
    /// Restores references by matching saved ids against LogisticManager's live lists. An id with
    /// no match leaves the tractor or trailer null, and a null StaffIds gives an empty staff list.
    /// </summary>
    public FeedingCall(Model model) : base(model) {
        _tractor = LogisticManager.Instance.Machines.FirstOrDefault(m => m.Id == model.VehicleId) as Vehicle;
        _chestTrailer = LogisticManager.Instance.Machines.FirstOrDefault(m => m.Id == model.MachineId);

        _staff = LogisticManager.Instance.Staff.Where(s => s != null && model.StaffIds != null && model.StaffIds.Contains(s.Id)).ToList();
    }

    public override void Execute() {
        base.Execute();
        
        // A call whose building no longer exists removes itself before marking anything executed.
        if (Building == null) {
            LogisticManager.Instance.Unregister(this);
            return;
        }
        
        IsExecuted = true;
        
        // With no assigned animals and nothing produced waiting to be hauled, there is no work, so
        // the call unregisters at once.
        if (AnimalsBuilding == null || AnimalsBuilding.AssignedAnimals.Count == 0 && !AnimalsBuilding.StoredProductionResources.HasAny) {
            OnFinishAllAnimals();
            return;
        }
        
        AddAnimals(AnimalsBuilding.AssignedAnimals);

        _servedAnimals = new List<Animal>();
        coroutines = new Dictionary<Guid, Coroutine>();
        _deliveringFood = false;
        
        // The stagger delay grows with the staff index: Random.value*2*(i+1) gives 0–2 s for the
        // first staff member and 0–6 s for the third. This spreads out their departures. A
        // repeated staff Id is skipped, so each person runs a single coroutine.
        for (int i = 0; i < _staff.Count; i++) {
            if (coroutines.ContainsKey(_staff[i].Id))
                continue;
            
            coroutines.Add(_staff[i].Id, Building.StartCoroutine(StaffCoroutine(_staff[i], UnityEngine.Random.value*2 * (i + 1))));
        }
    }

    protected override void OnFinishAllAnimals() {
        LogisticManager.Instance.Unregister(this);
    }

    /// <summary>
    /// Drives one staff member through a full round. The steps are: break off current work, drop
    /// leftover cargo, fetch food, feed up to the per-staff quota, leave the building, haul
    /// produce, and return home. Every wait is a nested coroutine, so the order of the yields is
    /// the order of actions.
    /// </summary>
    private IEnumerator StaffCoroutine(Staff staff, float delay) {
        staff.IsBusy = true;
        yield return new WaitForSeconds(GameManager.WaitingBeforeStaffBreak);
        staff.BreakCoroutines();
        
        // Cargo still carried from an earlier task is returned and the staff member goes home
        // first, so the food trip starts with empty hands.
        if (staff.StoredResources.HasAny) {
            yield return ReturnResource(staff);
            yield return staff.BackToHomeCo(false, false, true);
        }

        yield return new WaitForSeconds(delay);
        yield return staff.ClearTool();

        // A staff member at home with animals assigned waits until at least one animal can produce
        // again. Otherwise the round would find nothing to feed.
        if (AnimalsBuilding.AssignedAnimals.Count > 0 && staff.IsHome)
            yield return new WaitUntil(() => AnimalsBuilding.AssignedAnimals.Where(a => a.CanProduce).Count() > 0);
        
        yield return staff.ExitCurrentBuildingCoroutine();
        staff.TooltipAbove.AddProgress("animals", staff.Energy);

        // Reservation happens before transport, because the transport loop only runs while
        // warehouses are waiting on this call's reservations.
        ReserveFoodIfNeeded();
        yield return TransportingFoodToBuildingCoroutine(staff);

        int caredAnimals = 0;
        // Quota per staff member. Animals/staff is integer division, then CeilToInt, times 0.25,
        // floored at 1. For 12 animals and 2 staff: 12/2=6, 6*0.25=1.5, so the loop feeds two
        // animals before caredAnimals (2) ≥ 1.5 stops it. For 7 animals and 2 staff: 7/2=3, 0.75,
        // raised to 1.
        float maxNumberOfAnimalsToCare =
            Mathf.Max(1, Mathf.CeilToInt(AnimalsBuilding.AssignedAnimals.Count /
                                              Mathf.Max(1, AnimalsBuilding.AssignedStaff.Count)) * .25f);
        
        staff.DrainEnergy(AnimalsBuilding.CurrentAnimalPrefab.FeedingStaffEnergyConsumption);

        // Feeding stops when energy runs out, the call is interrupted, the building falls sick, or
        // the staff member is reassigned elsewhere.
        while (staff.HasEnergy && !IsInterrupted && !AnimalsBuilding.IsSick && staff.AssignedAnimalsBuilding == AnimalsBuilding) {
            if (staff.CurrentBuilding != AnimalsBuilding) {
                yield return staff.GoToBuildingCoroutine(AnimalsBuilding);
            }

            Animal animal = GetNextAnimalForProducing(staff.transform.position);

            // The animal picked but not fed is released to walk again, because
            // GetNextAnimalForProducing froze it.
            if (animal == null || caredAnimals >= maxNumberOfAnimalsToCare || staff.AssignedAnimalsBuilding != AnimalsBuilding) {
                if(animal != null) animal.AllowWalking = true;
                break;
            }

            // Ability level 1 gives 1.25 and level 0 gives 0.75; the factor scales every produced
            // amount for this staff member.
            float staffFactor = staff.GetAbilityLevel("Animals") * 0.5f + 0.75f;

            // Marking the animal unable to produce keeps it from being chosen again until
            // something else resets the flag.
            animal.CanProduce = false;

            #region Inside

            // Without a feeding point, the staff member walks through the building to the animal
            // itself. With one, they only walk to that point.
            if (AnimalsBuilding.FeedingPoint == null) {
                if (staff.CurrentBuilding != AnimalsBuilding) {
                    yield return staff.EnterBuildingCoroutine(AnimalsBuilding);
                }

                if (animal != null && Building != null) {
                    Entrance animalEntrance = Building.GetNearestEntrance(animal.transform.position);
                    Entrance staffEntrance = Building.GetNearestEntrance(staff.transform.position);

                    List<BoxCollider> buildingInsideCollider = AnimalsBuilding.GetComponentsInChildren<BoxCollider>()
                        .Where(item => item.gameObject.name.ToLower().Contains("buildinginside")).ToList();
                    bool staffInsideBuilding = false;
                    Bounds buildingBounds = new Bounds();

                    foreach (var b in buildingInsideCollider) {
                        if (b.bounds.Contains(staff.transform.position)) {
                            staffInsideBuilding = true;
                            buildingBounds = b.bounds;
                            break;
                        }
                    }

                    // Staff standing inside a "buildinginside" collider leave through the
                    // exit-named entrance nearest the animal. If there is none, they use the
                    // entrance nearest the animal.
                    if (staffInsideBuilding) {
                        Entrance[] exitEntrances = AnimalsBuilding.Entrances
                            .Where(item => item.name.ToLower().Contains("exit")).ToArray();
                        Entrance animalExitEntrance = null;
                        if (exitEntrances != null) {
                            animalExitEntrance = AnimalsBuilding.GetNearestEntrance(exitEntrances, animal.transform.position);
                        }

                        if (animalExitEntrance != null) {
                            animalEntrance = animalExitEntrance;
                        }

                        yield return staff.GoThroughEntranceCoroutine(animalEntrance, false);
                    }

                    Vector3? portal = null;
                    // Each step moves to the nearest portal returned for the animal's position,
                    // and the loop repeats until GetNearestPortal returns null.
                    while (animal != null && (portal = AnimalsBuilding.GetNearestPortal(staff, animal.transform.position)) != null) {
                        yield return staff.SimpleMovementCoroutine((Vector3)portal, -1);
                    }
                    
                    if(animal != null) yield return staff.SimpleMovementCoroutine(animal.transform.position, -1);
                }
            }
            else {
                yield return staff.SimpleMovementCoroutine(AnimalsBuilding.FeedingPoint.transform.position, -1);
            }

            #endregion

            yield return staff.SetStateCoroutine(animal.FeedingState);

            #region Outside

            if (animal != null) animal.AllowWalking = true;

            // Scales one fed animal up to stand in for the whole herd. With 12 animals and a quota
            // of 1.5, CeilToInt(12/1.5)=8, so each feeding yields eight animals' worth.
            int multiplyFactor = Mathf.CeilToInt(AnimalsBuilding.AssignedAnimals.Count / maxNumberOfAnimalsToCare);

            AnimalsProduction(animal, staffFactor, multiplyFactor);
            
            caredAnimals++;
            #endregion
        }

        #region Exit inside
        // The staff member leaves the building interior through the nearest exit-named entrance
        // before unregistering and hauling.
        bool staffInsideBuilding2 = false;
        Bounds buildingBounds2 = new Bounds();

        List<BoxCollider> buildingInsideCollider2 = AnimalsBuilding.GetComponentsInChildren<BoxCollider>()
        .Where(item => item.gameObject.name.ToLower().Contains("buildinginside")).ToList();
        foreach (var b in buildingInsideCollider2) {
            if (b.bounds.Contains(staff.transform.position)) {
                staffInsideBuilding2 = true;
                buildingBounds2 = b.bounds;
                break;
            }
        }

        if (staffInsideBuilding2) {
            Entrance[] exitEntrances = AnimalsBuilding.Entrances
                .Where(item => item.name.ToLower().Contains("exit")).ToArray();
            Entrance animalExitEntrance = null;
            if (exitEntrances != null) {
                animalExitEntrance = AnimalsBuilding.GetNearestEntrance(exitEntrances, staff.transform.position);
            }

            if (animalExitEntrance != null) {
                yield return staff.GoThroughEntranceCoroutine(animalExitEntrance);
            }
        }
        #endregion

        // Energy is drained once before the feeding loop and again here, so a round costs twice
        // the prefab's feeding consumption.
        staff.DrainEnergy(AnimalsBuilding.CurrentAnimalPrefab.FeedingStaffEnergyConsumption);

        // Every staff coroutine that reaches this point unregisters the call, and clearing
        // _servedAnimals frees animals for later rounds.
        OnFinishAllAnimals();
        _servedAnimals.Clear();

        // Produce that is waiting is hauled by the same staff member, with the tooltip switched
        // from progress to a warehouse icon.
        if (AnimalsBuilding.StoredProductionResources.HasAny) {
            staff.TooltipAbove.RemoveProgress();
            staff.TooltipAbove.Add("warehouse");

            if (staff.CurrentBuilding == null || staff.CurrentBuilding != AnimalsBuilding) {
                yield return staff.GoToBuildingCoroutine(AnimalsBuilding);
                yield return staff.EnterBuildingCoroutine(AnimalsBuilding);
            }

            yield return TransportProducedResourcesCoroutine(staff);
            staff.DrainEnergy(0.1f);
        }

        yield return ExitAnimalsBuilding(staff);
        yield return staff.BackToHome(true);
    }

    /// <summary>
    /// Produce resources by animals owned by the building.
    /// </summary>
    public void AnimalsProduction(Animal animal, float staffFactor, float multiplyFactor) {
        for (int i = 0; i < AnimalsBuilding.CurrentAnimalPrefab.Production.Length; i++) {
            var prod = AnimalsBuilding.CurrentAnimalPrefab.Production[i];
            var resource = GameManager.AllResourcesDictionary[prod.Resource.DisplayName];
            var r = resource is FertilizingResource ? 1 : animal.ReproductionFactor;

            var amount = prod.AmountPerDay.RandomFromRange() * r * staffFactor * multiplyFactor * TrainingFactor.FarmersBreedingFactor * Balancer.ProduceMultiplier;

            if (amount > 0) {
                AnimalsBuilding.StoredProductionResources.Add(resource, amount);

                if (ContractsManager.Instance != null) {
                    ContractsManager.Instance.OnHarvestAnimalResource(resource, amount);
                }

                LogisticManager.Instance.Produced(resource, amount);
            }
        }
    }

    /// <summary>
    /// Returns the nearest assigned animal by XZ distance that can produce and is not yet served
    /// this round, or null if none. closestToPosition must have a value. The chosen animal is
    /// recorded as served and stops walking until released.
    /// </summary>
    public Animal GetNextAnimalForProducing(Vector3? closestToPosition) {
        float closestDistance = float.MaxValue;
        Animal closestAnimal = null;

        for (int i = 0; i < AnimalsBuilding.AssignedAnimals.Count; i++) {
            var animal = AnimalsBuilding.AssignedAnimals[i];
            bool alreadyChecked = _servedAnimals.Where(item => item == animal).Any();

            if (animal.CanProduce && !alreadyChecked) {
                float distance = animal.transform.position.XZDistance(closestToPosition.Value);
                if (distance < closestDistance) {
                    closestDistance = distance;
                    closestAnimal = animal;
                }
            }
        }

        if (closestAnimal != null) {
            _servedAnimals.Add(closestAnimal);
            closestAnimal.AllowWalking = false;
        }

        return closestAnimal;
    }

    /// <summary>
    /// Checks each allowed food for the building's animals. Need per feed = max food per feed ×
    /// animal count × that food's list value × size factor (1, or 1.05/1.1/1.15 for M/L/XL).
    /// Example: 2 × 10 × 1 × 1.1 = 22. If stock is under 7×22=154, it requests ceil(15×22)=330
    /// minus the Rest of all existing reservations, with a minimum of 1.
    /// </summary>
    private void ReserveFoodIfNeeded() {
        float buildingSizeFactor = 1;
        if (Building.BuildingSize == BuildingSize.M)
            buildingSizeFactor = 1.05f;
        else if (Building.BuildingSize == BuildingSize.L)
            buildingSizeFactor = 1.1f;
        else if (Building.BuildingSize == BuildingSize.XL)
            buildingSizeFactor = 1.15f;

        for (int i = 0; i < AnimalsBuilding.CurrentAnimalPrefab.GetAllowedFood.Length; i++) {
            float foodNeeds = AnimalsBuilding.CurrentAnimalPrefab.MaxFoodAmountPerFeed * AnimalsBuilding.AssignedAnimals.Count *
                              AnimalsBuilding.FoodListItemsValue[i] * buildingSizeFactor;

            if (foodNeeds > 0) {
                float storedFood = AnimalsBuilding.StoredResources.Amount(AnimalsBuilding.CurrentAnimalPrefab.GetAllowedFood[i]);

                if (storedFood < RequestMinDayNumber * foodNeeds) {
                    float foodToReserve = Mathf.Ceil(RequestBaseDayNumber * foodNeeds) - ReservedResources.Sum(item => item.Rest);

                    if (foodToReserve < 1) {
                        foodToReserve = 1;
                    }

                    // Partial reservations are allowed here, so any available amount gets reserved
                    // even if short of the request.
                    ReserveResourceFeeding(AnimalsBuilding.CurrentAnimalPrefab.GetAllowedFood[i], foodToReserve, Building.transform.position, false);
                }
            }
        }
    }

    /// <summary>
    /// Applies the same per-food need and 7-feed threshold as ReserveFoodIfNeeded. Returns true at
    /// the first allowed food that is below it, without reserving anything.
    /// </summary>
    private bool IsFoodNeeded {
        get {
            float buildingSizeFactor = 1;
            if (Building.BuildingSize == BuildingSize.M)
                buildingSizeFactor = 1.05f;
            else if (Building.BuildingSize == BuildingSize.L)
                buildingSizeFactor = 1.1f;
            else if (Building.BuildingSize == BuildingSize.XL)
                buildingSizeFactor = 1.15f;
    
            for (int i = 0; i < AnimalsBuilding.CurrentAnimalPrefab.GetAllowedFood.Length; i++) {
                float foodNeeds = AnimalsBuilding.CurrentAnimalPrefab.MaxFoodAmountPerFeed * AnimalsBuilding.AssignedAnimals.Count *
                                  AnimalsBuilding.FoodListItemsValue[i] * buildingSizeFactor;
    
                if (foodNeeds > 0) {
                    float storedFood = AnimalsBuilding.StoredResources.Amount(AnimalsBuilding.CurrentAnimalPrefab.GetAllowedFood[i]);
    
                    if (storedFood < RequestMinDayNumber * foodNeeds) {
                        float foodToReserve = Mathf.Ceil(RequestBaseDayNumber * foodNeeds);
    
                        if (foodToReserve < 1) {
                            foodToReserve = 1;
                        }
    
                        return true;
                    }
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Leaves the animal building. From inside a "buildinginside" collider the staff member goes
    /// through the nearest exit-named entrance. They then follow portals toward the nearest
    /// entrance and exit, after which CurrentBuilding is cleared. Nothing happens if the call was
    /// interrupted or the building is gone.
    /// </summary>
    private IEnumerator ExitAnimalsBuilding(Staff staff) {
        if (IsInterrupted || AnimalsBuilding == null) {
            yield break;
        }
        
        if (staff.CurrentBuilding == AnimalsBuilding) {
            List<BoxCollider> buildingInsideCollider = AnimalsBuilding.GetComponentsInChildren<BoxCollider>()
                .Where(item => item != null && item.gameObject != null && item.gameObject.name.ToLower().Contains("buildinginside")).ToList();
            bool staffInsideBuilding = false;
            Bounds buildingBounds = new Bounds();

            foreach (var b in buildingInsideCollider) {
                if (b.bounds.Contains(staff.transform.position)) {
                    staffInsideBuilding = true;
                    buildingBounds = b.bounds;
                    break;
                }
            }

            // A staff member inside a "buildinginside" collider first passes through the nearest
            // exit entrance.
            if (staffInsideBuilding) {
                Entrance[] exitEntrances = AnimalsBuilding.Entrances
                    .Where(item => item.name.ToLower().Contains("exit")).ToArray();
                Entrance staffExitEntrance = null;
                if (exitEntrances != null) {
                    staffExitEntrance = AnimalsBuilding.GetNearestEntrance(exitEntrances, staff.transform.position);
                }

                if (staffExitEntrance != null) {
                    yield return staff.GoThroughEntranceCoroutine(staffExitEntrance);
                }
            }
        }

        Entrance nearestEntrance = AnimalsBuilding.GetNearestEntrance(AnimalsBuilding.Entrances, staff.transform.position);

        Vector3? portal = null;
        // Repeats portal moves until GetNearestPortal returns null for the target entrance.
        while ((portal = AnimalsBuilding.GetNearestPortal(staff, nearestEntrance.transform.position)) != null) {
            yield return staff.SimpleMovementCoroutine((Vector3)portal, -1);
        }

        #region Outside

        yield return staff.ExitCurrentBuildingCoroutine(null, true);
        staff.CurrentBuilding = null;

        #endregion
    }

    /// <summary>
    /// Makes food trips while warehouses are still waiting and the staff member stays assigned
    /// here. An empty-handed return from GetResource ends the loop, and any tool left is removed at
    /// the end.
    /// </summary>
    private IEnumerator TransportingFoodToBuildingCoroutine(Staff staff) {
        while (AreWarehousesWaiting && AnimalsBuilding != null && staff.AssignedAnimalsBuilding == AnimalsBuilding) {
            yield return GetResource(staff, false);
 
            if (!staff.StoredResources.HasAny)
                yield break;
            
            Resource res = staff.StoredResources.Resource;

            if (res != null) {
                // The carried resource decides which transport tool is shown for the trip.
                staff.SetTool(res.TransportTool);
            }

            yield return staff.GoToBuildingCoroutine(AnimalsBuilding);
            yield return staff.EnterBuildingCoroutine(AnimalsBuilding);

            // Transfer all rest resources
            if (AnimalsBuilding != null) {
                staff.StoredResources.MoveAll(AnimalsBuilding.StoredResources);
            }

            if (staff.CurrentBuilding != AnimalsBuilding) {
                yield return staff.ExitCurrentBuildingCoroutine();
            }
        }

        if (staff.HasTool) {
            staff.RemoveTool();
        }
    }

    /// <summary>
    /// Reserves from buildings that LogisticManager reports as holding the resource near the
    /// position. Returns the total AmountReserved over all of the call's reservations, not only
    /// this request. Returns 0 when the resource is null or no building has it.
    /// </summary>
    private float ReserveResourceFeeding(Resource resource, float amount, Vector3? position, bool fullAmountRequired = true) {
        List<Building> buildings = LogisticManager.Instance.GetBuildingsWithResources(resource, position);
        if (resource == null || buildings == null || buildings.Count == 0)
            return 0;
        if (ReservedResources == null) {
            ReservedResources = new List<ReservedResource>();
        }

        // New reservations are appended, so earlier ones stay counted in the Rest sum used by
        // ReserveFoodIfNeeded.
        var reservedResources = LogisticManager.Instance.TryToReserveResource(buildings, resource, amount, fullAmountRequired);
        ReservedResources.AddRange(reservedResources);
        return ReservedResources.Sum(item => item.AmountReserved);
    }

    /// <summary>
    /// Hauls produce one resource per trip while the staff member has energy. It stops when produce
    /// runs out, no warehouse with capacity accepts it, a trip moves nothing, or food is needed and
    /// the building has no transporter.
    /// </summary>
    private IEnumerator TransportProducedResourcesCoroutine(Staff staff) {
        while (staff.HasEnergy) {
            if (AnimalsBuilding == null || AnimalsBuilding.StoredProductionResources.Resources == null ||
                AnimalsBuilding.StoredProductionResources.Resources.Count == 0) {
                yield break;
            }
            
            // The random pick only biases which warehouse is chosen. If no warehouse with capacity
            // takes that resource, the nearest warehouse for any stored resource is used instead.
            int storedResourcesIndex = UnityEngine.Random.Range(0, AnimalsBuilding.StoredProductionResources.Resources.Count);

            Resource luckyStoredResource = AnimalsBuilding.StoredProductionResources.Resources[storedResourcesIndex];

            // Get buildings order by distance
            var storedResources = AnimalsBuilding.StoredProductionResources.Resources;
            var warehouseBuildings = LogisticManager.Instance.GetWarehouseBuildingsByResources(storedResources);
            var warehouseBuildingsList = warehouseBuildings
                .Where(wb => wb.Key.StoredResources.HasCapacity)
                .OrderBy(wb => wb.Key.transform.position.XZDistance(AnimalsBuilding.transform.position)).ToList();

            // Get buildings with same resource as random resource
            if (warehouseBuildingsList.Any(item => item.Value == luckyStoredResource)) {
                warehouseBuildingsList = warehouseBuildingsList.Where(wb => wb.Value == luckyStoredResource).ToList();
            }

            if (warehouseBuildingsList == null || warehouseBuildingsList.Count == 0) {
                yield break;
            }

            // The list is sorted by XZ distance from the animal building, so index 0 is the
            // closest eligible warehouse and its paired resource.
            WarehouseBuilding warehouseBuilding = warehouseBuildingsList[0].Key;
            Resource resource = warehouseBuildingsList[0].Value;

            if (warehouseBuilding == null) {
                yield break;
            }
            
            staff.TooltipAbove.RemoveProgress();
            staff.TooltipAbove.Add("warehouse");

            if (staff.CurrentBuilding != AnimalsBuilding) {
                yield return staff.EnterBuildingCoroutine(AnimalsBuilding, false);
            }

            float resAmount = 0;
            float resCheckAmount = AnimalsBuilding.StoredProductionResources.Check(resource);

            // Only an amount above Epsilon is loaded. The staff member exits, enters the
            // warehouse, unloads that resource and exits again.
            if (resCheckAmount > Mathf.Epsilon) {
                staff.SetTool(resource.TransportTool);
                resAmount = AnimalsBuilding.StoredProductionResources.Move(staff.StoredResources, resource);
                    
                yield return ExitAnimalsBuilding(staff);
                yield return staff.EnterBuildingCoroutine(warehouseBuilding);
                    
                staff.StoredResources.Move(warehouseBuilding.StoredResources, resource);
                    
                yield return staff.ExitCurrentBuildingCoroutine();
            }

            staff.RemoveTool();

            // A trip that moved nothing would repeat forever with unchanged state, so it ends the
            // hauling.
            if (resAmount <= Mathf.Epsilon) {
                yield break;
            }

            staff.TooltipAbove.AddProgress("animals", staff.Energy);

            if (staff.CurrentBuilding != AnimalsBuilding) {
                yield return staff.EnterBuildingCoroutine(AnimalsBuilding, false);
            }

            // Food shortage without a transporter takes priority, so hauling stops and the normal
            // exit and return home follow.
            if (IsFoodNeeded && AnimalsBuilding.Transporter == null) {
                break;
            }
            
            // Each completed trip costs 0.05 energy, which bounds the number of trips through the
            // loop condition.
            staff.DrainEnergy(0.05f);
        }

        yield return ExitAnimalsBuilding(staff);
    }

    [Serializable]
    public class Model : AnimalsBuildingCall.Model {
        public Guid[] StaffIds;
        public Guid? VehicleId;
        public Guid? MachineId;

        public Model() { }
        public Model(FeedingCall call) : base(call) {
            StaffIds = call._staff.Select(s => s.Id).ToArray();
            if (call._tractor != null) {
                VehicleId = call._tractor.Id;
            }
            if (call._chestTrailer != null) {
                MachineId = call._chestTrailer.Id;
            }
        }
    }
}
