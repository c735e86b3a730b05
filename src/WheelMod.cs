/*
 * Data component marking one wheel's mesh, collider, cover and position.
 */
using UnityEngine;

public class WheelMod : MonoBehaviour
{
	public Transform MeshTransform;
	public WheelCollider Collider;
	public GameObject WheelCoverMesh;
	public bool IsRight;
	public bool IsFront;
}
