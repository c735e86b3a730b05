/*
 * Switches a building stage between its normal mesh and a sibling object that has its name plus a
 * _destroyed suffix, and drives its rebuilding. SetStage finds that sibling on first use and
 * toggles which renderer is visible. PrepareConstruction fills the sibling's construction sockets
 * on the parent Building one by one, then flags the renovation to start. When the normal mesh is
 * re-enabled, or DestroyDestroyedStage is called, the sibling object and this component are
 * destroyed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StageDestroyed : MonoBehaviour
{
    public MeshRenderer NormalMeshRenderer;

    public MeshRenderer DestroyedMeshRenderer;

    public Material NormalMaterial;
    public Material DestroyedMaterial;
    public int RenovationStage;
    /// <summary>
    /// Holds the sibling found by name lookup; it is null until first needed.
    /// </summary>
    private GameObject DestroyedStage;
    public bool BreakStage;

    /// <summary>
    /// Does nothing when no sibling is found. The normal renderer shows only when destroyed is
    /// false and enableNormal is true, so SetStage(false) with the default argument hides both
    /// meshes.
    /// </summary>
    public void SetStage(bool destroyed, bool enableNormal = false)
    {
        if (DestroyedStage == null)
        {
            if (transform.parent == null || transform.parent.gameObject == null || gameObject == null)
            {
                return;
            }

            // The search starts from the parent so that siblings are included, and the first match
            // is used.
            List<GameObject> destroyedStages = transform.parent.gameObject.FindChildrenWithNameContains(true, true, gameObject.name + "_destroyed");
            if(destroyedStages.Count == 0)
            {
                return;
            }

            DestroyedStage = destroyedStages[0];

            if (DestroyedStage == null)
            {
                return;
            }
            DestroyedMeshRenderer = DestroyedStage.GetComponent<MeshRenderer>();
        }

        if (DestroyedStage != null)
        {
            DestroyedStage.gameObject.SetActive(destroyed);

            if (NormalMeshRenderer == null)
            {
                NormalMeshRenderer = GetComponent<MeshRenderer>();
            }

            NormalMeshRenderer.enabled = !destroyed && enableNormal;
            DestroyedMeshRenderer.enabled = destroyed;

            // Bringing back the normal mesh schedules removal of the destroyed object one second
            // later.
            if (!destroyed && enableNormal)
            {
                StartCoroutine(ConstructionRemove());
            }
        }
    }


    /// <summary>
    /// Does nothing when destroyed is true. Transform.Find looks only at direct children of the
    /// parent, by exact name.
    /// </summary>
    public void PrepareConstruction(bool destroyed)
    {
        if (destroyed)
        {
            return;
        }

        if (DestroyedStage == null)
        {
            if (transform.parent == null)
            {
                return;
            }

            var destroyedChild = transform.parent.gameObject.transform.Find(gameObject.name + "_destroyed");

            if (destroyedChild == null)
            {
                return;
            }

            DestroyedStage = destroyedChild.gameObject;
            DestroyedMeshRenderer = DestroyedStage.GetComponent<MeshRenderer>();
        }
        StartCoroutine(Construction());

    }

    private System.Collections.IEnumerator Construction()
    {
        ConstructionSocket[] constructionSockets = DestroyedStage.GetComponentsInChildren<ConstructionSocket>();
        var parentBuilding = GetComponentsInParent<Building>().FirstOrDefault();
        // Sockets are filled in reverse of the order returned by GetComponentsInChildren, half a
        // second apart. With four sockets, the renovation flag is set after about two seconds.
        foreach (ConstructionSocket cSocket in constructionSockets.ToList().Reverse<ConstructionSocket>())
        {
            yield return new WaitForSeconds(0.5f);
            parentBuilding.FillConstructionSocket(cSocket);
        }

        // After the last socket it waits until the end of the frame before setting
        // StartRenovation.
        yield return new WaitForEndOfFrame();
        parentBuilding.StartRenovation = true;
    }

    private System.Collections.IEnumerator ConstructionRemove()
    {
        yield return new WaitForSeconds(1F);
        Destroy(DestroyedStage);
        // Only this component is removed; the GameObject and its normal mesh remain.
        Destroy(this);
    }

    /// <summary>
    /// Destroys the sibling and this component at once, looking the sibling up by exact name if it
    /// is not yet cached.
    /// </summary>
    public void DestroyDestroyedStage()
    {
        if (DestroyedStage == null)
        {
            DestroyedStage = transform.parent.gameObject.transform.Find(gameObject.name + "_destroyed").gameObject;
            DestroyedMeshRenderer = DestroyedStage.GetComponent<MeshRenderer>();

        }
        Destroy(DestroyedStage);
        Destroy(this);
    }
}
