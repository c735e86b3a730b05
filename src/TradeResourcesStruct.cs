/*
 * A mutable record of one traded resource, its whole-number amount and two flags.
 */
using UnityEngine;

public class TradeResourcesStruct
{
	public Resource resource;

	public int resourceAmount;

	public bool infinityResource;

	public bool isOnRes;
}
