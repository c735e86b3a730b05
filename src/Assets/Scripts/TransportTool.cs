/*
 * A carrying tool that shows what its staff is holding. Awake finds a harvest box child, hides it,
 * and keeps the first SeedlingsBox created for the tool. A coroutine then polls the staff's stored
 * resources every two seconds. When the largest stored resource is foliage, the box is shown with
 * that foliage's harvest material and scaled vertically by amount over Capacity; seeds, other
 * resources or empty storage hide it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{

    public class TransportTool : Tool
    {
        /// <summary>
        /// This is the amount at which the harvest box reaches full height. For example, with
        /// Capacity 50 and 25 stored, the box's y scale is 0.5.
        /// </summary>
        public float Capacity; // resource amount for maximum

        /// <summary>
        /// Remembering what was last shown lets the empty-storage branch reset the box once instead
        /// of on every poll.
        /// </summary>
        private Resource _mostStoredResource;

        private GameObject _harvestBoxGameObject;
        private MeshRenderer _harvestBoxMeshRenderer;

        private SeedlingsBox _seedlingsBox;


        /// <summary>
        /// Unity calls this method instead of Tool.Awake, so base.Awake must run first to set the
        /// renderer and effector fields.
        /// </summary>
        private void Awake()
        {
            base.Awake();
           
            List<GameObject> harvestBox = this.gameObject.FindChildrenWithNameContains(false, true, "harvestbox");
            if (harvestBox != null)
            {
                if (harvestBox.Count > 0)
                {
                    _harvestBoxGameObject = harvestBox[0];
                    _harvestBoxMeshRenderer = _harvestBoxGameObject.GetComponentInChildren<MeshRenderer>();
                    // The box stays hidden until a foliage resource is stored.
                    _harvestBoxGameObject.SetActive(false);
                }
            }

            // Only the first box created is kept.
            List<SeedlingsBox> seedlingsBox = SeedlingsBox.CreateAll(this);
            if (seedlingsBox != null)
            {
                if (seedlingsBox.Count > 0)
                {
                    _seedlingsBox = seedlingsBox[0];
                }
            }


            StartCoroutine(RefreshHarvestBoxCoroutine());

        }

        private IEnumerator RefreshHarvestBoxCoroutine()
        {
            while (true)
            {
                // A new two-second wait object is made on each loop.
                yield return new WaitForSeconds(2f);

                if (ParentStaff != null)
                {
                    if (ParentStaff.StoredResources.HasAny)
                    {
                        var resource = ParentStaff.StoredResources.MaxStoredResource();
                        // A zero amount is treated the same as empty storage.
                        if (resource == null || resource.Amount == 0)
                        {
                            this.SetMaterial(null);
                            _mostStoredResource = null;
                            continue;
                        }

                        _mostStoredResource = resource.Resource;
                        var seedResource = resource.Resource as SeedResource;

                        // Seeds are remembered but hide the harvest box.
                        if (seedResource != null)
                        {
                            this.SetMaterial(null);
                            _mostStoredResource = resource.Resource;
                            continue;
                        }

                        var foliageResource = resource.Resource as FoliageResource;

                        if (foliageResource != null)
                        {
                            _mostStoredResource = foliageResource;

                            this.SetMaterial(foliageResource.HarvestMaterial);

                            if (_harvestBoxGameObject != null)
                            {
                                // Clamp01 keeps the scale within 0 to 1: 80 stored with Capacity
                                // 50 gives 1.6, which is clamped to 1.
                                var amountFactor = Mathf.Clamp01(resource.Amount / this.Capacity);
                                _harvestBoxGameObject.transform.localScale = new Vector3(1, amountFactor, 1);
                            }
                        }
                        else
                        {
                            // Any other resource is not shown in the box either.
                            this.SetMaterial(null);
                        }

                    }
                    else
                    {
                        // The box is reset only if something was shown before, so repeated empty
                        // polls do nothing.
                        if (_mostStoredResource != null)
                        {
                            if (_harvestBoxGameObject != null)
                            {
                                _harvestBoxGameObject.transform.localScale = new Vector3(1, 0, 1);
                            }
                            _mostStoredResource = null;
                            this.SetMaterial(null);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// A null material hides the box and leaves its renderer material unchanged, while a
        /// non-null one shows the box and assigns the material. Tools without a harvest box are
        /// left alone.
        /// </summary>
        public void SetMaterial(Material material)
        {
            if (_harvestBoxGameObject == null)
            {
                return;
            }

            _harvestBoxGameObject.SetActive(material != null);
            if (material == null)
            {
                return;
            }
            _harvestBoxMeshRenderer.material = material;

        }


    }
}
