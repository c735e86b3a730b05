/*
 * These xUnit tests build small Unity scenes through the Scenes helpers and drive them frame by
 * frame with EngineLoop, checking how a Staff worker and its StaffMesh react. The tests cover
 * animation-state callbacks, the distance-based switch to the baked mesh, tool sockets and hand
 * IK, the transport box load, vehicle seats and simple walking. Each test starts from Worker(),
 * which clears the scene, so no objects carry over between tests. Several tests end by checking
 * that EngineLoop recorded no exceptions during the frames it ran.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using RootMotion.FinalIK;
using UnityEngine;
using Xunit;

public class WorkerTests
{
    /// <summary>
    /// A new scene with a camera and one worker who has had its first frame.
    /// </summary>
    private static Staff Worker()
    {
        // Clearing first keeps objects and cameras from an earlier test out of this scene.
        Scenes.Clear();
        // The camera sits a few units from the origin, so the worker at Vector3.zero counts as
        // near it in the distance tests.
        Scenes.MakeCamera(new Vector3(0, 2, -4));
        var worker = Scenes.MakeWorker(Scenes.MakeStaffPrefab(), Vector3.zero);
        // One step lets the worker run its first frame before any test reads its mesh, IK or
        // animator state.
        EngineLoop.Step();
        return worker;
    }

    /// <summary>
    /// Each entry in handles becomes an empty child of the tool with that name. The tests check
    /// which hands go into interaction, such as "HandleR" leading to a right-hand interaction. Tag
    /// is set to the tool's own name.
    /// </summary>
    private static Tool ToolPrefab(string name, Tool.HandlingType handling, params string[] handles)
    {
        var tool = Scenes.Make(name, Scenes.Prefabs).AddComponent<Tool>();
        tool.gameObject.AddComponent<InteractionObject>();
        tool.Handling = handling;
        tool.Tag = name;
        foreach (var handle in handles)
        {
            Scenes.Make(handle, tool.transform);
        }
        return tool;
    }

    [Fact]
    public void TheFigurePlaysAStateWearsTheHeaderAndSoundsNearTheCamera()
    {
        var worker = Worker();
        var mesh = worker.StaffMesh;
        var finished = new List<string>();

        // No state name is passed here, so the callback receives the name of the state that
        // finished.
        mesh.SetState(StaffMeshState.Digging, finished.Add);
        mesh.StartSound();
        mesh.StartParticle();
        EngineLoop.Run(2);
        Assert.Empty(finished);
        // The callback fires only after the further Run(4), never within the first Run(2).
        // Afterwards the animator's State integer is back to 0.
        EngineLoop.Run(4);
        Assert.Equal(new[] { "Digging" }, finished);
        Assert.Equal(0, mesh._animator.GetInteger("State"));
        Assert.StartsWith("Digging_0", mesh.GetComponent<AudioSource>().clip.name);
        Assert.Single(mesh.ParticlesSocket.transform.Cast<Transform>());

        var materials = mesh.GetComponentInChildren<SkinnedMeshRenderer>().materials;
        // The fourth header colour feeds the _Color4 slot of the first material. The head's
        // material is always placed last in the materials array.
        Assert.Equal(worker.Header.Colors[3], materials[0].GetColor("_Color4"));
        Assert.Equal(worker.Header.Head.SkinMultiplierColor, materials[0].GetColor("_Color5"));
        Assert.Same(worker.Header.Head.Materia, materials.Last());
        // Passing true with a male head at index 1 yields the female head at the same index, as
        // the assertion below shows.
        mesh.SetHead(GameManager.StaffHeadsMale[1], true);
        Assert.Same(GameManager.StaffHeadsFemale[1], mesh.Head);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void OnlyTheNamedStateCallsBackAndSprayingStillDoesAfterRebinding()
    {
        var mesh = Worker().StaffMesh;
        var finished = new List<string>();

        // The third argument names the state whose end is reported. Because Digging is not
        // "Sowing", nothing is added.
        mesh.SetState(StaffMeshState.Digging, finished.Add, "Sowing");
        EngineLoop.Run(4);
        Assert.Empty(finished);

        // The new call replaces the earlier binding, so the Spraying state reports itself.
        mesh.SetState(StaffMeshState.Spraying, finished.Add);
        EngineLoop.Run(4);
        Assert.Equal(new[] { "Spraying" }, finished);
    }

    [Fact]
    public void FarFromTheCameraTheBakedMeshShowsAndIKIsOff()
    {
        var worker = Worker();
        var skinned = worker.StaffMesh.GetComponentInChildren<SkinnedMeshRenderer>();
        var baked = skinned.GetComponent<MeshRenderer>();
        var ik = worker.StaffMesh.GetComponent<FullBodyBipedIK>();

        Assert.True(skinned.enabled && !baked.enabled && ik.solver.IKPositionWeight == 1 && worker.StaffMesh.Grounder.weight == 1);
        // At a distance of 200 the skinned renderer is off and the baked MeshRenderer is on. The
        // IK weight and the grounder weight both fall to 0.
        worker.transform.position = new Vector3(0, 0, 200);
        EngineLoop.Step();
        Assert.True(!skinned.enabled && baked.enabled && ik.solver.IKPositionWeight == 0 && worker.StaffMesh.Grounder.weight == 0);
        // With TrailerScene set, even this far worker shows the skinned mesh with full IK. The
        // flag is reset right after one step so later code sees the normal behaviour.
        GameManager.TrailerScene = true;
        EngineLoop.Step();
        GameManager.TrailerScene = false;
        Assert.True(skinned.enabled && !baked.enabled && ik.solver.IKPositionWeight == 1);
        worker.transform.position = Vector3.zero;
        // Hiding the mesh turns IK off even though the worker is back near the camera.
        worker.StaffMesh.SetVisible(false);
        EngineLoop.Step();
        Assert.Equal(0, ik.solver.IKPositionWeight);
    }

    [Fact]
    public void ToolsSitOnTheirSocketsAndHoldTheHandsTheirHandlesName()
    {
        var worker = Worker();
        var animator = worker.StaffMesh._animator;

        worker.SetTool(ToolPrefab("Fork", Tool.HandlingType.RightHanded, "HandleR"));
        EngineLoop.Step();
        Assert.Same(worker.StaffMesh.RightHandToolSocket.transform, worker.CurrentTool.transform.parent);
        Assert.True(worker.StaffMesh.InteractionSystem.IsInInteraction(FullBodyBipedEffector.RightHand));
        Assert.False(worker.StaffMesh.InteractionSystem.IsInInteraction(FullBodyBipedEffector.LeftHand));
        // Layer 1 carries the tool's AnimationMaskFactor only while Walking. In the starting state
        // and in Digging its weight is 0.
        Assert.Equal(0, animator.GetLayerWeight(1));
        worker.SetState(StaffMeshState.Walking);
        Assert.Equal(worker.CurrentTool.AnimationMaskFactor, animator.GetLayerWeight(1));
        worker.SetState(StaffMeshState.Digging);
        Assert.Equal(0, animator.GetLayerWeight(1));

        // A tool with HandlingType.None engages no hand. It switches the worker to the Sprayer
        // mesh and hangs on the spine socket.
        worker.SetTool(ToolPrefab("Sprayer", Tool.HandlingType.None));
        EngineLoop.Step();
        Assert.False(worker.StaffMesh.InteractionSystem.IsInInteraction(FullBodyBipedEffector.RightHand));
        Assert.Equal(Staff.Mesh.Sprayer, worker.CurrentMesh);
        Assert.Same(worker.StaffMesh.SpineToolSocket.transform, worker.CurrentTool.transform.parent);

        var dropped = worker.CurrentTool;
        worker.Header.Energy = 1;
        // CurrentTool is set to null through reflection, without going through SetTool or
        // RemoveTool. The run that follows must then destroy the tool it held.
        typeof(Staff).GetProperty("CurrentTool").SetValue(worker, null);
        EngineLoop.Run(TimeManager.WaitTimeDay + 1);
        Assert.True(dropped == null);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheTransportBoxShowsAFoliageLoadAtItsHeight()
    {
        var worker = Worker();
        var wheat = Scenes.NewResource<FoliageResource>("Wheat", ResourceType.Creals, 3);
        wheat.HarvestMaterial = Scenes.NewMaterial("WheatHarvest");
        var seed = Scenes.NewResource<SeedResource>("Wheat seed", ResourceType.Creals, 6);
        worker.SetTool(Scenes.MakeTransportTool());
        var box = worker.CurrentTool.transform.Find("HarvestBox");

        // Seeds do not show the box, while the foliage resource does, using its HarvestMaterial.
        worker.StoredResources.Add(seed, 10);
        EngineLoop.Run(2.1f);
        Assert.False(box.gameObject.activeSelf);
        worker.StoredResources.Clear(0);
        worker.StoredResources.Add(wheat, 5);
        EngineLoop.Run(2);
        Assert.True(box.gameObject.activeSelf);
        Assert.Equal("WheatHarvest", box.GetComponent<MeshRenderer>().sharedMaterial.name);
        // With 5 wheat the box height is 0.25, compared to three decimal places. Emptying the
        // store hides the box and sets its height to 0.
        Assert.Equal(0.25f, box.localScale.y, 3);
        Assert.True(worker.StaffMesh.InteractionSystem.IsInInteraction(FullBodyBipedEffector.LeftHand));
        worker.StoredResources.Clear(0);
        EngineLoop.Run(2);
        Assert.False(box.gameObject.activeSelf);
        Assert.Equal(0, box.localScale.y);

        worker.RemoveTool();
        EngineLoop.Step();
        Assert.False(worker.StaffMesh.InteractionSystem.IsInInteraction(FullBodyBipedEffector.LeftHand));
    }

    [Fact]
    public void AWorkerRidesOnASeatAndStepsOffBesideTheMachine()
    {
        var worker = Worker();
        var tractor = Object.Instantiate(Scenes.MakeTractor());
        var seat = tractor.StaffSockets.Single(item => item.Type == StaffSocket.StaffSocketType.Sitting);

        // Attaching null fails. A second Detach fails because the seat is already empty.
        Assert.False(seat.Attach(null));
        Assert.True(seat.Attach(worker));
        Assert.Same(tractor, worker.CurrentVehicle);
        Assert.False(worker.StaffMesh.Grounder.enabled);
        EngineLoop.Run(0.5f);
        Assert.Equal(StaffMeshState.Sitting, worker.StaffMesh.CurrentState);
        // Moving the tractor carries the seated worker with it, so after one step the worker
        // stands exactly on the seat position.
        tractor.transform.position = new Vector3(10, 0, 0);
        EngineLoop.Step();
        Assert.Equal(seat.transform.position, worker.transform.position);

        Assert.True(seat.Detach());
        Assert.False(seat.Detach());
        Assert.True(worker.StaffMesh.Grounder.enabled);
        Assert.Equal(StaffMeshState.Idle, worker.StaffMesh.CurrentState);
        Assert.Null(worker.CurrentMachine);
        // On detaching, the worker is placed outside the tractor's collider bounds and back at
        // ground height 0.
        Assert.False(tractor.Collider.bounds.Contains(worker.transform.position));
        Assert.Equal(0, worker.transform.position.y);
    }

    [Fact]
    public void AStandingSocketDoesNotSitTheWorkerDown()
    {
        var worker = Worker();
        var tractor = Object.Instantiate(Scenes.MakeTractor());

        // A Standing socket still sets CurrentMachine but leaves the worker in Idle.
        tractor.StaffSockets.Single(item => item.Type == StaffSocket.StaffSocketType.Standing).Attach(worker);
        EngineLoop.Run(0.5f);

        Assert.Equal(StaffMeshState.Idle, worker.StaffMesh.CurrentState);
        Assert.Same(tractor, worker.CurrentMachine);
    }

    [Fact]
    public void WalkTargetsAreTakenOffWhenReached()
    {
        var worker = Worker();
        var pathfinding = worker.GetComponent<StaffPathfinding>();

        // After one step the pathfinding has a destination. Once the target is reached it is
        // removed and the worker returns to Idle.
        worker.StartCoroutine(worker.SimpleMovementCoroutine(new Vector3(4, 0, 0)));
        EngineLoop.Step();
        Assert.True(pathfinding.HasDestination);
        EngineLoop.Run(3);

        Assert.False(pathfinding.HasDestination);
        Assert.Equal(StaffMeshState.Idle, worker.StaffMesh.CurrentState);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void InTheStaffTestSceneBothHandsHoldTheSteeringWheel()
    {
        var scene = Scenes.BuildStaffTest();
        EngineLoop.Step();

        foreach (var hand in new[] { FullBodyBipedEffector.LeftHand, FullBodyBipedEffector.RightHand })
        {
            // Both hand effectors must be interacting with the same steering-wheel object.
            Assert.Same(scene.SteeringWheel, scene.Staff.StaffMesh.InteractionSystem.GetInteractionObject(hand));
        }
    }
}
