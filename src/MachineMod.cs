/*
 * Plain data component describing a mod machine or vehicle: display info, price, capacity and
 * power, matching tags, size, wheels and engine type, with no logic of its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class MachineMod : MonoBehaviour
{
	public string Name;
	public string Description;
	public string Type;
	public Sprite Image;
	public float Price;

	public float Capacity;
	public float Power;

	public string MachineTag;
	public string VehicleTag;
	public string AdditionalMachineTag;
	public Vector3 CenterOfMass;

	public BuildingSize Size;
	public float Width;

	public bool IsVehicle;
	public bool ExternalMachine;
	public List<WheelMod> Wheels;
	public EngineType EngineType;
}
