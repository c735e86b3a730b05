/*
 * Runs farm days through the simulated engine loop and drives FeedingCall directly. It checks the
 * feed and milk moved, the workers freed, the top-up rule, an empty barn, the exit from the barn
 * and saving to a model. Private steps of FeedingCall are reached by reflection through their
 * method names, so renaming those methods breaks these tests. Parallel test runs are turned off
 * for the whole assembly because every test shares the same singletons, static lists and
 * Application.dataPath.
 */
using System.Linq;
using System.Reflection;
using Assets.Scripts.Machines;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class FeedingTests
{
    [Fact]
    public void ADayMovesFeedIntoTheBarnAndMilkIntoTheWarehouse()
    {
        var farm = Scenes.BuildFarm();
        // Stops one time unit short of WaitTimeDay, so the run ends before the next day begins.
        EngineLoop.Run(TimeManager.WaitTimeDay - 1);

        Assert.Empty(EngineLoop.Exceptions);
        // The second worker's check finds the first one's 45 outstanding and adds the least, 1.
        Assert.Equal(46, farm.Barn.StoredResources.Amount(farm.Feed));
        // 300 − 46 = 254: the feed the barn gained is exactly what left the warehouse.
        Assert.Equal(254, farm.Warehouse.StoredResources.Amount(farm.Feed));
        Assert.True(farm.Warehouse.StoredResources.Amount(farm.Milk) > 0);
        // All milk counted as produced must have reached the warehouse, compared to three
        // decimals.
        Assert.Equal(LogisticManager.Instance.ProducedResources[farm.Milk], farm.Warehouse.StoredResources.Amount(farm.Milk), 3);
        Assert.All(farm.Workers, worker => Assert.True(worker.IsHome && !worker.IsBusy));
        // Each of the two workers tends one cow, whose yield stands for the herd.
        Assert.Equal(2, farm.Barn.AssignedAnimals.Count(cow => !cow.CanProduce));
    }

    private static void ReserveFoodIfNeeded(FeedingCall call)
    {
        // An exception thrown inside the private method reaches the test wrapped in a
        // TargetInvocationException.
        typeof(FeedingCall).GetMethod("ReserveFoodIfNeeded", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(call, null);
    }

    [Fact]
    public void WorkersWhoFindTheReservedFeedGoneEndTheFeedRun()
    {
        var farm = Scenes.BuildFarm();
        // Emptying the warehouse 15 units in takes the reserved feed away from under the workers.
        // The two runs add up to WaitTimeDay − 1, as in the first test.
        EngineLoop.Run(15);
        farm.Warehouse.StoredResources.Clear(0);
        EngineLoop.Run(TimeManager.WaitTimeDay - 16);

        Assert.Empty(EngineLoop.Exceptions);
        Assert.All(farm.Workers, worker => Assert.True(worker.IsHome && !worker.IsBusy));
    }

    [Fact]
    public void AWorkerInsideTheBarnLeavesItThroughTheExit()
    {
        var farm = Scenes.BuildFarm();
        farm.Barn.AssignedStaff.Clear();
        EngineLoop.Step();
        var worker = farm.Workers[0];
        worker.CurrentBuilding = farm.Barn;
        worker.transform.position = farm.Barn.transform.position;
        // ExitAnimalsBuilding is private and returns an IEnumerator, so it is fetched by
        // reflection and started as a coroutine on the worker. After 10 time units the worker must
        // be beyond z = 28 and in no building.
        var exit = typeof(FeedingCall).GetMethod("ExitAnimalsBuilding", BindingFlags.NonPublic | BindingFlags.Instance);
        worker.StartCoroutine((System.Collections.IEnumerator)exit.Invoke(new FeedingCall(farm.Barn, farm.Workers), new object[] { worker }));
        EngineLoop.Run(10);

        Assert.True(worker.transform.position.z > 28 && worker.CurrentBuilding == null);
    }

    [Fact]
    public void FeedIsToppedUpOnlyBelowTheMinimumDays()
    {
        var farm = Scenes.BuildFarm();
        EngineLoop.Step();
        var call = new FeedingCall(farm.Barn, farm.Workers);

        // 21 feed in the barn is enough, so nothing is reserved.
        farm.Barn.StoredResources.Add(farm.Feed, 21);
        ReserveFoodIfNeeded(call);
        Assert.Empty(call.ReservedResources);

        // After Clear(20) the stock is below the minimum, and 45 is reserved.
        farm.Barn.StoredResources.Clear(20);
        ReserveFoodIfNeeded(call);
        Assert.Equal(45, call.ReservedResources.Sum(item => item.Rest));

        // A second check counts the 45 still outstanding and tops up by only 1.
        ReserveFoodIfNeeded(call);
        Assert.Equal(46, call.ReservedResources.Sum(item => item.Rest));
    }

    [Fact]
    public void AnEmptyBarnEndsTheCallAtOnce()
    {
        var farm = Scenes.BuildFarm();
        EngineLoop.Step();
        farm.Barn.AssignedAnimals.Clear();
        var call = new FeedingCall(farm.Barn, farm.Workers);
        LogisticManager.Instance.Register(call);

        // With no animals, the registered call finishes on the next frame: it is marked executed,
        // dropped from LogisticManager's calls, and its workers are set free.
        EngineLoop.Step();

        Assert.True(call.IsExecuted);
        Assert.DoesNotContain(call, LogisticManager.Instance.Calls);
        Assert.All(farm.Workers, worker => Assert.False(worker.IsBusy));
    }

    [Fact]
    public void ACallSavedToItsModelLoadsBackWithTheSameWorkersAndMachines()
    {
        var farm = Scenes.BuildFarm();
        EngineLoop.Step();
        var tractor = (Vehicle)PoolManager.Instance.GetMachine("Tractor");
        // The same pool lookup in lower case supplies the machine that is stored as the call's
        // MachineId.
        var trailer = PoolManager.Instance.GetMachine("tractor");
        var model = new FeedingCall.Model(new FeedingCall(farm.Barn, farm.Workers, tractor, trailer));

        var loaded = new FeedingCall(model);
        // This model is built from the loaded call, so the ids are checked after a full save, load
        // and save again.
        var again = new FeedingCall.Model(loaded);

        Assert.Same(farm.Barn, loaded.Building);
        Assert.Equal(farm.Workers.Select(item => item.Id), again.StaffIds);
        Assert.Equal(tractor.Id, again.VehicleId);
        Assert.Equal(trailer.Id, again.MachineId);
    }
}
