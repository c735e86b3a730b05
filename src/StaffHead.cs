/*
 * Asset pairing a staff head material with its icon and skin tint colour.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Staff head")]
public class StaffHead : ScriptableObject
{
    public Material Materia;
    public Sprite Icon;
    public Color SkinMultiplierColor;

}
