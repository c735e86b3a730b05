/*
 * Serializable data for one message, with its display flags, buttons, linked objects and an OK
 * callback.
 */
using System;
using UnityEngine;

[Serializable]
public class Message
{
	public string MessageKey;

	public bool Priority;

	public bool AutoClose;

	public MessageButton Buttons;

	public GameObject Object;

	public int ContractId;

	public Building Building;

	public Action OnOk;
}
