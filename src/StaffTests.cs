/*
 * Test scene setup that, on Start, applies a full-strength both-hands tool mask to the staff and
 * starts left- and right-hand interactions with a steering wheel object.
 */
using RootMotion.FinalIK;
using UnityEngine;

public class StaffTests : MonoBehaviour
{
    public Staff Staff;
    public InteractionObject SteeringWheel;
    public InteractionSystem InteractionSystem;
    // Start is called before the first frame update
    public void Start()
    {

        this.Staff.StaffMesh.SetToolMask(Assets.Scripts.Tool.HandlingType.BothHanded, 1f);



        InteractionSystem.StartInteraction(FullBodyBipedEffector.LeftHand, SteeringWheel, false);
        InteractionSystem.StartInteraction(FullBodyBipedEffector.RightHand, SteeringWheel, false);
    }

}
