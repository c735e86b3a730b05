/*
 * Defers SeasonsManager initialisation while this scene runs, initialising it on destroy.
 */
using UnityEngine;

public class PromoScene : MonoBehaviour
{
	private void Awake()
	{
		SeasonsManager.InitOnDemand = true;
	}
	private void OnDestroy()
	{
		SeasonsManager.Instance.Init();
	}
}
