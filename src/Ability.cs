using UnityEngine;

/// <summary>
/// A worker's skill, looked up by its name.
/// </summary>
[CreateAssetMenu(menuName = "Staff ability")]
public class Ability : ScriptableObject
{
    public string Name;
}
