/*
 * Applies the stored graphics choices to the running scene: it removes water objects or sets their
 * water mode, toggles the main camera's antialiasing and ambient-occlusion effects, and sets the
 * engine quality level. Awake applies them once, and calling Refresh again reapplies them after
 * the fields change.
 */
using UnityEngine;

namespace Assets.Scripts.Models
{
	public class QualityManager : UnitySingleton<QualityManager>
	{
		public AntialiasingMode Antialiasing;
		public bool SSAO;
		[Range(0, 6)] public int QualityLevel;
		public bool PostProcessing;
		public bool Smoke;
		public WaterMode WaterMode = WaterMode.None;

		public void Refresh()
		{
			var waters = FindObjectsOfType<UnityStandardAssets.Water.Water>();
			foreach (var item in waters)
			{
				// With no water mode, each water object found is destroyed, so a later Refresh
				// with another mode finds none to change.
				if (this.WaterMode == WaterMode.None)
				{
					Destroy(item.gameObject);
				}
				else
				{
					item.waterMode = this.WaterMode;
				}
			}

			var antialiasing = Camera.main.gameObject.GetComponent<UnityStandardAssets.ImageEffects.Antialiasing>();
			if (Antialiasing == AntialiasingMode.None)
			{
				antialiasing.enabled = false;
			} else
			{
				antialiasing.enabled = true;
				antialiasing.mode = Antialiasing;
			}

			var ssao = Camera.main.gameObject.GetComponent<UnityStandardAssets.ImageEffects.ScreenSpaceAmbientOcclusion>();
			ssao.enabled = SSAO;

			QualitySettings.SetQualityLevel(this.QualityLevel, true);
		}

		public void Awake()
		{
			Refresh();
		}
	}
}
