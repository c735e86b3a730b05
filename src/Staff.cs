using System;
using System.Collections;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Machines;
using UnityEngine;

/// <summary>
/// A worker: its header, energy and load, its tool, where it is and where it lives, and the
/// coroutines that walk it between buildings. Its child carries the StaffMesh.
/// </summary>
public class Staff : MonoBehaviour
{
    public enum Mesh
    {
        Default,
        Sprayer
    }

    /// <summary>
    /// The figure for each Mesh value, in the enum's order.
    /// </summary>
    public StaffMesh[] MeshPrefabs;
    public float WalkingSpeed = 1.5f;
    public float CarryCapacity = 20f;
    public Building Home;

    public StaffHeader Header { get; set; }
    public Guid Id { get; private set; } = Guid.NewGuid();
    public StaffMesh StaffMesh { get; private set; }
    public Mesh CurrentMesh { get; private set; }
    public StoredResources StoredResources { get; private set; }
    public TooltipAbove TooltipAbove { get; private set; }
    public Tool CurrentTool { get; private set; }
    public bool IsBusy { get; set; }
    public Building CurrentBuilding { get; set; }
    public AnimalsBuilding AssignedAnimalsBuilding { get; set; }
    public Machine CurrentMachine { get; set; }
    public Vehicle CurrentVehicle { get; set; }

    public float Energy { get { return Header.Energy; } set { Header.Energy = value; } }
    public bool HasEnergy => Energy > 0;
    public bool HasTool => CurrentTool != null;
    public bool IsHome => CurrentBuilding != null && CurrentBuilding == Home;
    public bool HasHeadCamera => StaffMesh.HeadCameraSocket != null && StaffMesh.HeadCameraSocket.GetComponentInChildren<Camera>() != null;

    private void Awake()
    {
        StoredResources = new StoredResources(CarryCapacity);
        TooltipAbove = gameObject.AddComponent<TooltipAbove>();
        StaffMesh = GetComponentInChildren<StaffMesh>();
        StaffMesh.SetStaff(this);
        LogisticManager.Instance.Register(this);
    }

    /// <summary>
    /// The header's id, colours and head reach the worker and its figure.
    /// </summary>
    private void Start()
    {
        if (Header.Id.HasValue)
            Id = Header.Id.Value;
        else
            Header.Id = Id;
        StaffMesh.SetColors(Header.Colors);
        StaffMesh.SetHead(Header.Head, Header.Female);
    }

    private void Update()
    {
        StaffMesh.NoMBUpdate();
    }

    private void LateUpdate()
    {
        StaffMesh.NoMBLateUpdate();
    }

    private void OnDestroy()
    {
        LogisticManager.Instance.Unregister(this);
    }

    public void DrainEnergy(float amount)
    {
        Energy = Mathf.Max(0, Energy - amount);
    }

    /// <summary>
    /// 0 for an ability the worker does not have.
    /// </summary>
    public float GetAbilityLevel(string abilityName)
    {
        return Header.Abilities.Where(item => item.Key.Name == abilityName).Select(item => item.Value).FirstOrDefault();
    }

    /// <summary>
    /// Takes a new tool made from the prefab in hand, unless one with the same tag is held.
    /// </summary>
    public void SetTool(Tool toolPrefab)
    {
        if (CurrentTool != null && toolPrefab != null && CurrentTool.Tag == toolPrefab.Tag)
            return;
        RemoveTool();
        CurrentTool = Tool.Create(this, toolPrefab);
    }

    /// <summary>
    /// Destroys the tool in hand and puts the default figure back.
    /// </summary>
    public void RemoveTool()
    {
        if (CurrentTool != null)
            Destroy(CurrentTool.gameObject);
        CurrentTool = null;
        if (CurrentMesh != Mesh.Default)
            SetMesh(Mesh.Default);
    }

    public IEnumerator ClearTool()
    {
        RemoveTool();
        yield return null;
    }

    /// <summary>
    /// Swaps the figure for the given mesh, keeping colours, head and grounder; the new figure
    /// takes the given state, or the current one for -1.
    /// </summary>
    public void SetMesh(Mesh mesh, int state = -1)
    {
        if (mesh == CurrentMesh)
            return;
        var oldMesh = StaffMesh;
        var newMesh = Instantiate(MeshPrefabs[(int)mesh], transform);
        newMesh.name = MeshPrefabs[(int)mesh].name;
        newMesh.Colors = oldMesh.Colors;
        newMesh.Head = oldMesh.Head;
        newMesh.Grounder = oldMesh.Grounder;
        newMesh.SetStaff(this);
        newMesh.SetState(state < 0 ? oldMesh.CurrentState : (StaffMeshState)state, null);
        Destroy(oldMesh.gameObject);
        StaffMesh = newMesh;
        CurrentMesh = mesh;
    }

    public void SetState(StaffMeshState state)
    {
        StaffMesh.SetState(state, null);
    }

    /// <summary>
    /// Plays the state with its sound, particle and tool animation until the figure reports the
    /// state's end.
    /// </summary>
    public IEnumerator SetStateCoroutine(StaffMeshState state)
    {
        var finished = false;
        StaffMesh.SetState(state, stateName => finished = true);
        StaffMesh.StartSound();
        StaffMesh.StartParticle();
        StaffMesh.StartAnimator();
        yield return new WaitUntil(() => finished);
        StaffMesh.StopSound();
        StaffMesh.StopParticle();
    }

    /// <summary>
    /// Stops whatever the worker was doing and leaves it standing.
    /// </summary>
    public void BreakCoroutines()
    {
        StopAllCoroutines();
        SetState(StaffMeshState.Idle);
    }

    /// <summary>
    /// Walks in a straight line at WalkingSpeed until within stopDistance on the ground plane
    /// (-1 for a default of 0.05).
    /// </summary>
    public IEnumerator SimpleMovementCoroutine(Vector3 target, float stopDistance = -1)
    {
        if (stopDistance < 0)
            stopDistance = 0.05f;
        var pathfinding = GetComponent<StaffPathfinding>();
        if (pathfinding != null)
            pathfinding.AddDestination(target);

        SetState(StaffMeshState.Walking);
        while (transform.position.XZDistance(target) > stopDistance)
        {
            var direction = target - transform.position;
            direction.y = 0;
            transform.forward = direction;
            transform.position = Vector3.MoveTowards(transform.position, target, WalkingSpeed * Time.deltaTime);
            yield return null;
        }
        SetState(StaffMeshState.Idle);
    }

    /// <summary>
    /// The building's nearest door that is not an exit to its animals.
    /// </summary>
    private Entrance GetDoor(Building building)
    {
        return building.GetNearestEntrance(building.Entrances.Where(item => !item.name.ToLower().Contains("exit")), transform.position);
    }

    /// <summary>
    /// Walks to the outer side of the building's nearest door.
    /// </summary>
    public IEnumerator GoToBuildingCoroutine(Building building)
    {
        var door = GetDoor(building);
        yield return SimpleMovementCoroutine(door.transform.position - door.transform.forward * door.Depth);
    }

    /// <summary>
    /// Leaves the current building and goes in through the nearest door; the figure is hidden
    /// inside when hideMesh is set and the building hides workers.
    /// </summary>
    public IEnumerator EnterBuildingCoroutine(Building building, bool hideMesh = true)
    {
        if (CurrentBuilding == building)
            yield break;
        yield return ExitCurrentBuildingCoroutine();
        yield return GoThroughEntranceCoroutine(GetDoor(building));
        if (hideMesh && building.HideStaffMesh)
            StaffMesh.SetVisible(false);
    }

    /// <summary>
    /// Walks through the door to its other side: out when the worker is in the door's building and
    /// on its inner side, else in. With updateBuilding, going in makes the door's building the
    /// current one and going out leaves it.
    /// </summary>
    public IEnumerator GoThroughEntranceCoroutine(Entrance entrance, bool updateBuilding = true)
    {
        var leaving = CurrentBuilding == entrance.Building && entrance.IsInside(transform.position);
        yield return SimpleMovementCoroutine(entrance.transform.position);
        yield return SimpleMovementCoroutine(entrance.transform.position + entrance.transform.forward * (leaving ? -entrance.Depth : entrance.Depth));
        if (updateBuilding)
            CurrentBuilding = leaving ? null : entrance.Building;
    }

    /// <summary>
    /// Leaves the current building, shown again, through the given door or the nearest one.
    /// </summary>
    public IEnumerator ExitCurrentBuildingCoroutine(Entrance entrance = null, bool clearTooltip = false)
    {
        if (CurrentBuilding == null)
            yield break;
        StaffMesh.SetVisible(true);
        yield return GoThroughEntranceCoroutine(entrance ?? GetDoor(CurrentBuilding));
        if (clearTooltip)
            TooltipAbove.RemoveAll();
    }

    /// <summary>
    /// Goes home (into it with enterHome, else to its door), the tool put away with removeTool,
    /// and free for new tasks with setFree.
    /// </summary>
    public IEnumerator BackToHomeCo(bool removeTool = true, bool setFree = true, bool enterHome = true)
    {
        if (removeTool)
            RemoveTool();
        if (enterHome)
        {
            yield return EnterBuildingCoroutine(Home);
        }
        else
        {
            yield return ExitCurrentBuildingCoroutine();
            yield return GoToBuildingCoroutine(Home);
        }
        if (setFree)
            IsBusy = false;
    }

    public Coroutine BackToHome(bool setFree = true)
    {
        return StartCoroutine(BackToHomeCo(true, setFree, true));
    }
}
