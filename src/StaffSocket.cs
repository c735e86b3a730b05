/*
 * StaffSocket marks a point on a machine where a staff member rides, either standing or sitting.
 * CreateAllTypes finds the machine's child objects whose names contain a socket marker and gives
 * each one a socket through Create, which reads the type from the name. Attach records the staff
 * and starts a coroutine that snaps the staff to the socket, turns off its grounder, links it to
 * the machine, and after two frames may switch it to sitting. Update then pins the staff and its
 * mesh to the socket every frame. Detach sets the staff to idle, re-enables grounding, clears the
 * machine links and places the staff beside the machine.
 */
using UnityEngine;

public class StaffSocket : MonoBehaviour
{
    public enum StaffSocketType
    {
        Standing,
        Sitting
    }

    /// <summary>
    /// Create overwrites this value from the object's name, so the default matters only for sockets
    /// added in other ways.
    /// </summary>
    public StaffSocketType Type = StaffSocketType.Standing;

    public Staff AttachedStaff { get; private set; }
    public bool HasStaffAttached => AttachedStaff != null;

    private Machine _parent;

    public StaffSocket()
    {
    }

    public static StaffSocket[] CreateAllTypes(Machine parentMachine)
    {
        var sockets = parentMachine.gameObject.FindChildrenWithNameContains(false, true, "staffsocketstanding",
            "staffsocketsitting");

        // The array has one slot per matching child, and CreateAllTypes fills the slots in the
        // order the search returns them.
        StaffSocket[] fullArray = new StaffSocket[sockets.Count];

        if(sockets.Count > 0)
        {
            for(int i=0; i<sockets.Count; i++)
            {
                fullArray[i] = StaffSocket.Create(parentMachine, sockets[i]);
            }
        }

        return fullArray;
    }

    public static StaffSocket Create(Machine parent, GameObject gameObject)
    {
        // A null object yields null, and CreateAllTypes stores that null in its slot.
        if (gameObject == null)
            return null;

        var instance = gameObject.AddComponent<StaffSocket>();
        instance._parent = parent;
        instance.Type = StaffSocketType.Standing;

        // The name is lowercased first, so "StaffSocketSitting_01" becomes Sitting, while any
        // other matching name stays Standing.
        if (gameObject.name.ToLower().Contains("socketsitting"))
        {
            instance.Type = StaffSocketType.Sitting;
        }

        return instance;
    }

    /// <summary>
    /// This runs every frame, so the staff follows the socket while the machine moves.
    /// </summary>
    private void Update()
    {
        if (AttachedStaff == null)
        {
            return;
        }

        AttachedStaff.transform.position = transform.position;
        AttachedStaff.transform.forward = transform.forward;

        AttachedStaff.StaffMesh.transform.position = transform.position;
        AttachedStaff.StaffMesh.transform.forward = transform.forward;
    }


    public bool Attach(Staff staff, bool setSitting=true)
    {
        if(staff == null)
        {
            return false;
        }

        // The staff is set before the coroutine starts, so HasStaffAttached is true at once and
        // true is returned while setup is still running.
        AttachedStaff = staff;

        StartCoroutine(AttachCoroutine(staff, setSitting));

        return true;
    }

    System.Collections.IEnumerator AttachCoroutine(Staff staff, bool setSitting = true)
    {
        AttachedStaff.transform.forward = transform.forward;
        AttachedStaff.transform.position = transform.position;
        AttachedStaff.StaffMesh.transform.position = transform.position;

        var grounder = AttachedStaff.StaffMesh.Grounder;
        if (grounder != null)
        {
            grounder.enabled = false;
        }

        staff.CurrentMachine = _parent;

        if (staff.CurrentMachine is Assets.Scripts.Machines.Vehicle)
        {
            staff.CurrentVehicle = _parent as Assets.Scripts.Machines.Vehicle;
        }

        // After each two-frame wait, the coroutine checks whether Detach has run and stops if it
        // has, so a released staff is not set to sitting.
        yield return null;
        yield return null;
        if (!HasStaffAttached)
        {
            yield break;
        }

        // The staff sits only when the socket is Sitting and the caller allows it.
        if(Type == StaffSocketType.Sitting && setSitting)
        { 
            AttachedStaff.SetState(StaffMeshState.Sitting);
        }

        yield return null;
        yield return null;
        if (!HasStaffAttached)
        {
            yield break;
        }

        // After the state change, the staff and its mesh are snapped to the socket again.
        AttachedStaff.transform.forward = transform.forward;
        AttachedStaff.transform.position = transform.position;
        AttachedStaff.StaffMesh.transform.position = transform.position;
    }

    public bool Detach()
    {
        if (!HasStaffAttached)
        {
            return false;
        }

        AttachedStaff.SetState(StaffMeshState.Idle);
        GameManager.Place<Staff>(AttachedStaff, AttachedStaff.transform.position, null, 0.3f);

        // This turns grounding back on, reversing the step in AttachCoroutine.
        RootMotion.FinalIK.GrounderFBBIK grounder = AttachedStaff.GetComponent<RootMotion.FinalIK.GrounderFBBIK>();
        if (grounder != null)
        {
            grounder.enabled = true;
        }

        AttachedStaff.CurrentVehicle = null;
        AttachedStaff.CurrentMachine = null;

        // Places the worker on the ground past the machine's lower bounds corner, away from its
        // collider. Example: pivot at (0,0,0) and bounds.min at (-2,-1,-1) gives (-3,0,-1.5).
        GameManager.Place<Staff>(AttachedStaff, _parent.transform.position + (_parent.Collider.bounds.min - _parent.transform.position) * 1.5f, null, 0.3f);

        // The staff is cleared last because the steps above still use it, and clearing it stops
        // Update and any pending coroutine step.
        AttachedStaff = null;

        return true;
    }
}
