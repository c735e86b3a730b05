// Stand-in for Unity's Standard Assets: water and image effects, settings only. The enums are
// global because the scripts name them bare.
using UnityEngine;

public enum WaterMode { None, Simple, Reflective, Refractive }

public enum AntialiasingMode { None, SSAA, DLAA, FXAA1PresetA, FXAA1PresetB, FXAA2, FXAA3Console, NFAA }

namespace UnityStandardAssets.Water
{
    public class Water : MonoBehaviour { public WaterMode waterMode = WaterMode.Refractive; }
}

namespace UnityStandardAssets.ImageEffects
{
    public class Antialiasing : MonoBehaviour { public AntialiasingMode mode = AntialiasingMode.FXAA3Console; }

    public class ScreenSpaceAmbientOcclusion : MonoBehaviour { }
}
