// Stand-in for the Final IK package (RootMotion.FinalIK): settings as plain values; no IK is solved.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RootMotion.FinalIK
{
    public enum FullBodyBipedEffector { LeftHand, RightHand }

    [Serializable]
    public class IKMappingSpine { public float twistWeight = 1f; }

    [Serializable]
    public class FBIKChain { public float reach = 0.1f; }

    [Serializable]
    public class IKSolverFullBodyBiped
    {
        public int iterations = 4;
        public float IKPositionWeight = 1f;
        public float spineStiffness = 0.5f;
        public float pullBodyVertical = 0.5f;
        public float pullBodyHorizontal;
        public IKMappingSpine spineMapping = new IKMappingSpine();
        public FBIKChain leftArmChain = new FBIKChain();
        public FBIKChain rightArmChain = new FBIKChain();
        public FBIKChain leftLegChain = new FBIKChain();
        public FBIKChain rightLegChain = new FBIKChain();
        /// <summary>
        /// Initiate does nothing here; in Final IK it sets the solver up on the bones under root.
        /// </summary>
        public void Initiate(Transform root) { }
    }

    public class FullBodyBipedIK : MonoBehaviour
    {
        public IKSolverFullBodyBiped solver = new IKSolverFullBodyBiped();
        public bool fixTransforms = true;
    }

    public class GrounderFBBIK : MonoBehaviour { public float weight = 1f; }

    public class InteractionObject : MonoBehaviour { }

    // Remembers which effector interacts with which object.
    public class InteractionSystem : MonoBehaviour
    {
        public float speed = 1f;
        public FullBodyBipedIK ik;
        public Collider characterCollider;
        readonly Dictionary<FullBodyBipedEffector, InteractionObject> _interactions =
            new Dictionary<FullBodyBipedEffector, InteractionObject>();

        public bool StartInteraction(FullBodyBipedEffector effector, InteractionObject interactionObject, bool interrupt)
        {
            if (interactionObject == null) return false;
            if (!interrupt && IsInInteraction(effector)) return false;
            // The interaction is recorded at once and lasts until StopAll. Final IK plays it out
            // over time and can end it itself.
            _interactions[effector] = interactionObject;
            return true;
        }

        public bool IsInInteraction(FullBodyBipedEffector effector) =>
            _interactions.TryGetValue(effector, out var o) && o != null;

        public InteractionObject GetInteractionObject(FullBodyBipedEffector effector) =>
            _interactions.TryGetValue(effector, out var o) ? o : null;

        public void StopAll() => _interactions.Clear();
    }
}
