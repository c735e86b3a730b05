using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The menu of what can be built or bought: one entry per registered building and machine.
/// </summary>
public class ActionsMenu : MonoBehaviour
{
    public static ActionsMenu Instance;
    public List<string> Entries = new List<string>();

    private void Awake()
    {
        Instance = this;
        Refresh();
    }

    public void Refresh()
    {
        Entries = GameManager.Buildings.Select(item => item.Name).Concat(GameManager.Machines.Select(item => item.name)).ToList();
    }
}
