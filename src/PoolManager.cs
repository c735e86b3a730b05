/*
 * Pools machines and construction materials so they are reused instead of recreated. A Get call
 * takes the first inactive instance that matches, or instantiates a new one from the game's prefab
 * list, and then activates it. The matching Return call deactivates the instance and adds it back
 * to the free list. Awake publishes the instance through the static field, so it must run before
 * other code calls through it.
 */
using System.Linq;
using UnityEngine;
using Assets.Scripts.Machines;
using System.Collections.Generic;
using cakeslice;

public class PoolManager : MonoBehaviour
{
	public static PoolManager Instance;

	private List<Machine> _machinesFree = new List<Machine>();

	private List<ConstructionMaterial> _materialsFree = new List<ConstructionMaterial>();

	public Queue<ResourceListItem> ResourceListItemPool = new Queue<ResourceListItem>();
	public Queue<AnimalRectangleItem> AnimalRectangleItemsPool = new Queue<AnimalRectangleItem>();

	private void Awake()
	{
		Instance = this;
	}

	public Machine GetMachine(string name)
	{
		Machine machine = null;
		// Tags are compared in lowercase, so "Tractor" and "tractor" select the same pooled
		// machine.
		name = name.ToLower();
		for (int i = 0; i < _machinesFree.Count; i++)
		{
			var item = _machinesFree[i];
			if (item.MachineTag.ToLower() == name)
			{
				machine = _machinesFree[i];
				_machinesFree.RemoveAt(i);
				break;
			}
		}

		if (machine == null)
		{
			machine = Instantiate(GameManager.Machines.FirstOrDefault(item => item.MachineTag.ToLower() == name));
			machine.transform.SetParent(GameManager.UserObjectsRoot.transform);
		}

		machine.gameObject.SetActive(true);
		var vehicle = machine.GetComponent<Vehicle>();
		if (vehicle != null)
		{
			vehicle.SetColors();
			vehicle.IgnoreRays = false;
		}

		return machine;
	}

	public void ReturnMachine(Machine m)
	{
		if (m == null) return;
		
		// Tooltips, the external flag and stored resources are all cleared, so the next user gets
		// the machine empty.
		m.TooltipAbove.RemoveAll();
		m.gameObject.SetActive(false);
		_machinesFree.Add(m);
		m.ExternalMachine = false;
		m.StoredResources.Clear(0f);
	}

	public ConstructionMaterial GetConstructionMaterial(ConstructionMaterialType type)
	{
		ConstructionMaterial material = null;
		for (int i = 0; i < _materialsFree.Count; i++)
		{
			var item = _materialsFree[i];
			if (item.Material == type)
			{
				material = _materialsFree[i];
				_materialsFree.RemoveAt(i);
				break;
			}
		}

		if (material == null)
		{
			material = Instantiate(GameManager.GetConstructionMaterial(type));
			material.transform.SetParent(transform, false);
		}

		// Outline components added while in use are destroyed so a reused material is not
		// highlighted; a pooled material is still inactive here, so inactive ones are searched too.
		var outlines = material.gameObject.GetComponentsInChildren<Outline>(true);
		foreach (var item in outlines)
		{
			Destroy(item);
		}
		material.gameObject.SetActive(true);

		return material;
	}

	public void ReturnConstructionMaterial(ConstructionMaterial m)
	{
		// Rotation and scale are reset, and the material is put back under the pool keeping its
		// local values, before it is deactivated.
		m.gameObject.transform.localRotation = Quaternion.identity;
		m.gameObject.transform.localScale = Vector3.one;
		m.transform.SetParent(transform, false);
		m.gameObject.SetActive(false);
		_materialsFree.Add(m);
	}
}
