/*
 * Exercises the resource economy on a farm built by Scenes.BuildFarm: seasonal daily prices,
 * display and rounding by unit, expiry of stored goods with and without a cooler, reservations
 * drawn from a warehouse, daily stock totals checked against a contract, the machine and material
 * pools, and random staff headers. Every test starts by building a fresh scene, because the
 * assertions read shared singletons such as TimeManager.Instance and LogisticManager.Instance and
 * the static GameManager lists. Game time is set directly through TimeManager.Instance.GameTime,
 * counted in WaitTimeDay units per day, and static tuning values such as
 * Balancer.ProduceMultiplier are put back straight after use.
 */
using System.Linq;
using Assets.Scripts.Contracts;
using Assets.Scripts.Machines;
using cakeslice;
using UnityEngine;
using Xunit;

public class EconomyTests
{
    /// <summary>
    /// Turns a day of the year into game time measured from the start date: the day's offset from
    /// StartDate.DayOfYear times WaitTimeDay. If the start date were day 60, day 190 would give 130
    /// × WaitTimeDay. A day before the start date gives a negative time.
    /// </summary>
    private static void SetDayOfYear(int day)
    {
        TimeManager.Instance.GameTime = (day - TimeManager.StartDate.DayOfYear) * TimeManager.WaitTimeDay;
    }

    [Fact]
    public void DailyPricesFollowTheSeasonTheBaseResourceOrTodaysPrice()
    {
        Scenes.BuildFarm();
        var resources = GameManager.AllResourcesDictionary;
        var wheat = resources["Wheat"];
        SetDayOfYear(190);

        // The bounds read as base price × a factor × a random spread. On day 190 wheat (3 × 0.5,
        // ±4%) must land in 1.44–1.56, and flour (8 × 0.75, ±2%) must land in 5.88–6.12.
        Assert.InRange(wheat.GetNewDailyPrice(0), 3 * 0.5f * 0.96f, 3 * 0.5f * 1.04f);
        Assert.InRange(resources["Flour"].GetNewDailyPrice(0), 8 * 0.75f * 0.98f, 8 * 0.75f * 1.02f);
        var feed = resources["Feed"];
        // A positive drop limit is stored negated, as the next assertion shows. With today's price
        // at 100, the new price must stay within 99–100.5, so it falls by at most 1%.
        feed.MaxPercentageDailyPriceDrop = 0.01f;
        Assert.InRange(feed.GetNewDailyPrice(100), 99f, 100.5f);
        Assert.Equal(-0.01f, feed.MaxPercentageDailyPriceDrop);
        // Stepping a week at a time through the year, wheat never leaves 3 × 0.5 × 0.96 = 1.44 to
        // 3 × 1.4 × 1.04 ≈ 4.37, so its factor stays between 0.5 and 1.4. The loop's last day,
        // 358, is still set when the carrot is priced below.
        for (int day = 1; day <= 365; day += 7)
        {
            SetDayOfYear(day);
            Assert.InRange(wheat.GetNewDailyPrice(0), 3 * 0.5f * 0.96f, 3 * 1.4f * 1.04f);
        }

        // A new foliage resource with base price 10 must land in 8.64–9.36 (10 × 0.9, ±4%).
        var carrot = Scenes.NewResource<FoliageResource>("Carrot", ResourceType.General, 10);
        Assert.InRange(carrot.GetNewDailyPrice(0), 10 * 0.9f * 0.96f, 10 * 0.9f * 1.04f);
    }

    [Fact]
    public void AmountsAreShownAndRoundedByTheirUnit()
    {
        Scenes.BuildFarm();
        var resources = GameManager.AllResourcesDictionary;
        var feed = resources["Feed"];
        var wheat = resources["Wheat"];

        // Feed is counted in pieces and wheat in litres with two decimals. 1.9 pieces shows as 1
        // unless rounding up is asked for, and 1.567 litres shows as 1.57.
        Assert.Equal("1 pcs", feed.AmountWithMeasure(1.9f));
        Assert.Equal("2 pcs", feed.AmountWithMeasure(1.9f, true));
        Assert.Equal("l", wheat.LocalizedUnit);
        Assert.Equal(UnityOfMeasure.Volume, wheat.Unit);
        Assert.Equal("1.57 l", wheat.AmountWithMeasure(1.567f));
        Assert.Equal(1, feed.CeilAmount(1.9f));
        // CeilAmount raises 1.231 litres to the next hundredth, 1.24, while GetAmountNeeded below
        // turns 1.6 pieces into 2 but cuts 1.234 litres to 1.23.
        Assert.Equal(1.24f, wheat.CeilAmount(1.231f));
        Assert.Equal(2, feed.GetAmountNeeded(1.6f));
        Assert.Equal(1.23f, wheat.GetAmountNeeded(1.234f));
        Assert.Equal(UnityOfMeasure.Weight, Resource.MapStorageToUnity(ResourceType.General));
        Assert.Equal("Wheat seeds", resources["Wheat seed"].LocalizedName);
        Assert.Equal("Carrot", Scenes.NewResource<OtherResource>("Carrot", ResourceType.General, 1).LocalizedName);

        var herbicide = ScriptableObject.CreateInstance<ChemicalResource>();
        // A fresh chemical resource gives 5 for 500, that is 0.01 per unit of the argument,
        // compared to three decimals to allow for float rounding.
        Assert.Equal(5, herbicide.GetAmountPerAction(500), 3);
        var seed = (SeedResource)resources["Wheat seed"];
        // Seed per action is area × plant density × seed per square metre: 2 × 6 × 0.5 = 6. Manure
        // below gives 1 for 10.
        seed.Plant.DensityInSquareMeters = 6;
        seed.SeedAmountPerSqaureMeter = 0.5f;
        Assert.Equal(6, seed.GetAmountPerAction(2));
        Assert.Equal(1, resources["Manure"].GetAmountPerAction(10), 3);

        // Resources compare equal by display name regardless of letter case, so a fresh
        // OtherResource named FEED equals the feed resource.
        var copy = ScriptableObject.CreateInstance<OtherResource>();
        copy.DisplayName = "FEED";
        Assert.Equal(feed, copy);
        // A model stores the resource by its name, and GetObject looks it up again, giving back
        // the very same registered instance. A name that no resource has gives null.
        Assert.Same(feed, new Resource.Model(feed).GetObject());
        Assert.Null(new Resource.Model(herbicide) { ResourceName = "Unknown" }.GetObject());
    }

    [Fact]
    public void StoredResourcesExpireAfterTheirDaysAndLaterInACooler()
    {
        var farm = Scenes.BuildFarm();
        // ProduceMultiplier is static, so it is set back to 1 right after the harvest. With 2,
        // harvesting 10 both stores and counts 20 as produced.
        Balancer.ProduceMultiplier = 2;
        var harvested = StoredResource.Harvest(farm.Milk, 10);
        Balancer.ProduceMultiplier = 1;

        Assert.Equal(20, harvested.Amount);
        Assert.Equal(20, LogisticManager.Instance.ProducedResources[farm.Milk]);
        // The harvest happens at game time 0, so the expiry is exactly 30 days' worth. Milk counts
        // as almost expired from day 16 (15.9 is still fine) and as expired by day 31.
        Assert.Equal(30 * TimeManager.WaitTimeDay, harvested.ExpireDate);
        Assert.Equal("31.03.2021", harvested.LocalizedExpireDate);
        TimeManager.Instance.GameTime = 15.9f * TimeManager.WaitTimeDay;
        Assert.False(harvested.IsAlmostExpired);
        TimeManager.Instance.GameTime = 16 * TimeManager.WaitTimeDay;
        Assert.True(harvested.IsAlmostExpired && !harvested.IsExpired);
        TimeManager.Instance.GameTime = 31 * TimeManager.WaitTimeDay;
        Assert.True(harvested.IsExpired);

        // Renaming the warehouse to WarehouseWithCooler makes its stock count as cooled, which
        // adds 30% of the 30-day life. Milk harvested at day 31 has an ExpireDate of day 61 but a
        // GetExpireDate of day 70, so it is not yet expired.
        farm.Warehouse.Name = "WarehouseWithCooler";
        farm.Warehouse.StoredResources.Add(StoredResource.Harvest(farm.Milk, 10));
        var cooled = farm.Warehouse.StoredResources.StoredResourcesList.Last();
        Assert.Equal(cooled.ExpireDate + 0.3f * 30 * TimeManager.WaitTimeDay, cooled.GetExpireDate, 1);
        Assert.False(cooled.IsExpired);

        // The model round trip keeps the resource, the amount and the expiry time.
        var loaded = new StoredResource.Model(harvested).GetObject();
        Assert.True(loaded.Resource == farm.Milk && loaded.Amount == 20 && loaded.ExpireDate == harvested.ExpireDate);
    }

    [Fact]
    public void AReservationGivesAtMostItsRestAndReleasesOnlyWhatIsLeft()
    {
        var farm = Scenes.BuildFarm();
        var stock = farm.Warehouse.StoredResources;
        var warehouses = new System.Collections.Generic.List<Building> { farm.Warehouse };
        // The farm's warehouse starts with 300 feed. Reserving 10, taking 4 and releasing the
        // other 6 leaves 296, and a request for 297 then gives an empty list rather than a partial
        // reservation.
        var reserved = LogisticManager.Instance.TryToReserveResource(warehouses, farm.Feed, 10, true)[0];

        Assert.Equal(4, reserved.TakeReserved(4).Amount);
        Assert.Equal(6, reserved.Rest);
        reserved.ReleaseReserved();
        Assert.Equal(296, stock.Check(farm.Feed));
        Assert.Empty(LogisticManager.Instance.TryToReserveResource(warehouses, farm.Feed, 297, true));

        reserved = LogisticManager.Instance.TryToReserveResource(warehouses, farm.Feed, 10, true)[0];
        // The stock is shrunk to 5 under a reservation of 10. TakeReserved hands out only what is
        // really stored, then gives null once the stock is empty, while Rest still counts the 5
        // never taken.
        stock.StoredResourcesList.Single(item => item.Resource == farm.Feed).Amount = 5;
        Assert.Equal(5, reserved.TakeReserved(50).Amount);
        Assert.Equal(5, reserved.AmountTaken);
        Assert.Null(reserved.TakeReserved(50));
        Assert.Equal(5, reserved.Rest);

        var loaded = new ReservedResource.Model(reserved).GetObject();
        Assert.True(loaded.Building == farm.Warehouse && loaded.AmountTaken == 5 && loaded.ResourceReserved == farm.Feed);
        // A model whose building id matches no building loads as null.
        Assert.Null(new ReservedResource.Model(reserved) { BuildingId = System.Guid.NewGuid() }.GetObject());
    }

    [Fact]
    public void DailyTotalsAreRecordedOnceAndMeetAStockContract()
    {
        var farm = Scenes.BuildFarm();
        EngineLoop.Step();
        var second = Scenes.MakeBuilding<WarehouseBuilding>("Warehouse 2", new Vector3(40, 0, 0), 100, true);
        second.gameObject.SetActive(true);
        second.StoredResources.Add(farm.Feed, 50);
        var contract = new Contract { Resource = farm.Feed, Amount = 340, Days = 2 };
        ContractsManager.Instance.Contracts.Add(contract);

        // The first warehouse's 300 feed plus the second's 50 give 350 through both the single
        // lookup and the dictionary, above the contract's 340.
        Assert.Equal(350, ResourcesManager.Instance.GetResourceAmount(farm.Feed));
        Assert.Equal(350, ResourcesManager.Instance.GetResourcesAmounts()[farm.Feed]);
        // A call whose old and new day are the same leaves the progress at 0.
        ResourcesManager.Instance.OnDayChange(5, 5);
        Assert.Equal(0, contract.Progress);
        ResourcesManager.Instance.OnDayChange(5, 6);
        Assert.False(contract.IsDone);
        // Emptying both warehouses makes day 7 record 0. So although day 6 already held 350, the
        // contract is only done after days 8 and 9 both hold 350 again; the test expects the two
        // days to follow each other.
        farm.Warehouse.StoredResources.Clear(0);
        second.StoredResources.Clear(0);
        ResourcesManager.Instance.OnDayChange(6, 7);
        farm.Warehouse.StoredResources.Add(farm.Feed, 350);
        ResourcesManager.Instance.OnDayChange(7, 8);
        Assert.False(contract.IsDone);
        ResourcesManager.Instance.OnDayChange(8, 9);
        Assert.True(contract.IsDone);

        // A day counts when its recorded amount is at least the asked one: 10 and 12 both reach
        // 10, giving 2.
        var history = new ResourcesManager.ResourceAmountsHistory(farm.Feed, 5);
        history.AddAmount(10);
        history.AddAmount(12);
        Assert.Equal(2, history.GetResourceAmountDaysCount(10));
    }

    [Fact]
    public void PoolsReuseReturnedMachinesAndMaterials()
    {
        Scenes.BuildFarm();
        // Machine names are looked up regardless of letter case. A returned machine is reset
        // before reuse: it is deactivated, its tooltips and stored resources are cleared, and it
        // is handed out again active with IgnoreRays back to false.
        var tractor = (Vehicle)PoolManager.Instance.GetMachine("TRACTOR");
        Assert.Same(GameManager.UserObjectsRoot.transform, tractor.transform.parent);

        tractor.IgnoreRays = true;
        tractor.TooltipAbove.Add("fuel");
        tractor.StoredResources.Add(GameManager.AllResources[0], 5);
        PoolManager.Instance.ReturnMachine(tractor);
        Assert.False(tractor.gameObject.activeSelf);
        Assert.Empty(tractor.TooltipAbove.Keys);
        Assert.False(tractor.StoredResources.HasAny);
        Assert.Same(tractor, PoolManager.Instance.GetMachine("tractor"));
        Assert.True(tractor.gameObject.activeSelf && !tractor.IgnoreRays);
        // The shared material's colour must not be the all-zero default.
        Assert.NotEqual(new Color(0, 0, 0, 0), tractor.GetComponent<MeshRenderer>().sharedMaterial.color);

        var brick = PoolManager.Instance.GetConstructionMaterial(ConstructionMaterialType.Default);
        brick.gameObject.AddComponent<Outline>();
        brick.transform.localScale = new Vector3(2, 2, 2);
        PoolManager.Instance.ReturnConstructionMaterial(brick);
        Assert.False(brick.gameObject.activeSelf);
        Assert.Equal(Vector3.one, brick.transform.localScale);
        Assert.Same(brick, PoolManager.Instance.GetConstructionMaterial(ConstructionMaterialType.Default));
        // The Outline added to the returned brick is gone only after a further frame, and the ==
        // null check lets a destroyed component count as null.
        EngineLoop.Step();
        Assert.True(brick.GetComponent<Outline>() == null);
    }

    /// <summary>
    /// Builds only the staff prefab on a cleared scene and draws 30 random headers. Each name and
    /// head comes from the list for its gender, and each header has one or two abilities, never the
    /// last entry of StaffAbilities. A seasonal header has exactly one ability.
    /// </summary>
    [Fact]
    public void NewWorkersGetNamesHeadsAbilitiesAndWagesOfTheirKind()
    {
        Scenes.Clear();
        Scenes.MakeStaffPrefab();
        var names = UnitySingleton<Randomizer>.Instance;
        for (int i = 0; i < 30; i++)
        {
            var header = StaffHeader.Randomize();
            Assert.Contains(header.Name, header.Female ? names.FemaleNames : names.MaleNames);
            Assert.Contains(header.Head, header.Female ? GameManager.StaffHeadsFemale : GameManager.StaffHeadsMale);
            Assert.InRange(header.Abilities.Count, 1, 2);
            Assert.DoesNotContain(GameManager.StaffAbilities.Last(), header.Abilities.Keys);
            // The wage must be 400–500 plus 100 × ability sum × ability count. One ability of 0.5
            // gives 450–550, and two abilities of 0.3 and 0.4 give 540–640.
            var share = header.Abilities.Values.Sum() * header.Abilities.Count * 100;
            Assert.InRange(header.Wage, 400 + share, 500 + share);
            Assert.False(header.IsSeasons);
        }
        var seasonal = StaffHeader.Randomize(true);
        Assert.True(seasonal.IsSeasons && seasonal.Abilities.Count == 1);
    }
}
