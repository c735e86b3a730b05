/*
 * Singleton holding a rain-fog particle reference, whose Start, Update and ResetTime do nothing.
 */
using UnityEngine;

public class PerformanceManager : UnitySingleton<PerformanceManager>
{
	public ParticleSystem TenkokuRainFog;

	public void Start()
	{
	}

	public void Update()
	{
	}

	public void ResetTime()
	{
	}
}
