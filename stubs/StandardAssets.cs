// Stand-in for Unity's Standard Assets: water and image effects, settings only. The enums are
// global because the scripts name them bare.
using UnityEngine;

public enum WaterMode { None, Reflective }

public enum AntialiasingMode { None, FXAA3Console }

namespace UnityStandardAssets.Water
{
    public class Water : MonoBehaviour { public WaterMode waterMode = WaterMode.Reflective; }
}

namespace UnityStandardAssets.ImageEffects
{
    public class Antialiasing : MonoBehaviour { public AntialiasingMode mode = AntialiasingMode.FXAA3Console; }

    public class ScreenSpaceAmbientOcclusion : MonoBehaviour { }
}
