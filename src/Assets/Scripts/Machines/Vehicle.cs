using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Machines
{
    /// <summary>
    /// A machine that drives: its wheels, a random paint and whether rays pass through it.
    /// </summary>
    public class Vehicle : Machine
    {
        public List<WheelMod> Wheels = new List<WheelMod>();
        public EngineType EngineType;

        /// <summary>
        /// Layer 2 is the one rays ignore.
        /// </summary>
        public bool IgnoreRays
        {
            get { return gameObject.layer == 2; }
            set
            {
                foreach (var item in GetComponentsInChildren<Transform>(true))
                {
                    item.gameObject.layer = value ? 2 : 0;
                }
            }
        }

        public void SetColors()
        {
            var color = UnitySingleton<Randomizer>.Instance.GetRandomColors(1)[0];
            foreach (var item in GetComponentsInChildren<Renderer>(true))
            {
                item.material.color = color;
            }
        }
    }
}
