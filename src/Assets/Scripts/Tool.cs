/*
 * Attaches a tool prefab to a staff character and drives the character's hand IK while the tool is
 * held. Create makes a copy of the prefab, picks a socket on the staff mesh from the tool's
 * Handling value, and may set an animation mask. Awake then records which hands have a handle
 * child on the tool. Start asks the staff's InteractionSystem to move those hands onto the tool's
 * InteractionObject. Once per in-game day a coroutine removes the tool if the staff no longer
 * holds it as CurrentTool, and OnDestroy stops every interaction on the staff.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RootMotion.FinalIK;
using UnityEngine;

namespace Assets.Scripts
{
    public class Tool : MonoBehaviour
    {
        public Staff ParentStaff { get; set; }
        public enum HandlingType
        {
            RightHanded,
            LeftHanded,
            BothHanded,
            None
        }

        public Sprite Sprite;
        public HandlingType Handling;
        /// <summary>
        /// Factor passed to StaffMesh.SetToolMask for one-handed tools, but only when the tool is
        /// attached while the staff is walking.
        /// </summary>
        public float AnimationMaskFactor = 0.6f;
        public string Tag;

        private InteractionObject _interactionObject;
        private List<FullBodyBipedEffector> _effectors;
        private Renderer _meshRenderer;


        /// <summary>
        /// Returns null when either argument is null. Otherwise the copy keeps the prefab's name
        /// rather than Unity's clone name, and sits at the chosen socket's origin with unit scale
        /// and no rotation.
        /// </summary>
        public static Tool Create(Staff staff, Tool toolPrefab)
        {
            if (toolPrefab == null || staff == null)
            {
                return null;
            }

            var tool = Instantiate(toolPrefab);
            tool.name = toolPrefab.name;
            tool.ParentStaff = staff;
            // This is the default socket, and it stays in use when Handling matches no case.
            GameObject socket = staff.gameObject;

            switch (tool.Handling)
            {
                case HandlingType.RightHanded:
                    socket = staff.StaffMesh.RightHandToolSocket;

                    // The mask is applied only if the staff is walking at the moment of creation;
                    // in any other state the animation is left as it is.
                    if (staff.StaffMesh.CurrentState == StaffMeshState.Walking)
                    {
                        staff.StaffMesh.SetToolMask(HandlingType.RightHanded, tool.AnimationMaskFactor);
                    }
                    break;
                case HandlingType.LeftHanded:
                    socket = staff.StaffMesh.LeftHandToolSocket;

                    if (staff.StaffMesh.CurrentState == StaffMeshState.Walking)
                    {
                        staff.StaffMesh.SetToolMask(HandlingType.LeftHanded, tool.AnimationMaskFactor);
                    }
                    break;
                case HandlingType.BothHanded:
                    socket = staff.StaffMesh.BothHandsToolSocket;
                    break;
                case HandlingType.None:
                    // Handling None switches the staff to the Sprayer mesh first, so the spine
                    // socket is read after that mesh change.
                    staff.SetMesh(Staff.Mesh.Sprayer, -1);
                    socket = staff.StaffMesh.SpineToolSocket;
                    break;
            }

            // If the mesh lacks the requested socket, the tool falls back to the staff root so it
            // is still parented.
            if (socket == null)
            {
                socket = staff.gameObject;
            }

            // Passing false keeps the local transform, and the next three lines then reset it so
            // the tool's pivot sits exactly on the socket.
            tool.transform.SetParent(socket.transform, false);
            tool.transform.localScale = Vector3.one;
            tool.transform.localPosition = Vector3.zero;
            tool.transform.localRotation = Quaternion.identity;


            return tool;
        }

        protected void Awake()
        {
            _interactionObject = GetComponent<InteractionObject>();
            _effectors = new List<FullBodyBipedEffector>();
            _meshRenderer = GetComponent<Renderer>();
            if (_meshRenderer == null)
            {
                _meshRenderer = GetComponentInChildren<Renderer>();
            }

            // These handle children decide which hands grip the tool. A lowercased name containing
            // handlel adds the left hand and handler adds the right. A tool with both kinds gets
            // two effectors, and one with neither gets none.
            List<GameObject> handles = gameObject.FindChildrenWithNameContains(false, true, "handle");

            if (handles != null)
            {
                if (handles.Count > 0)
                {
                    if (handles.Exists(item => item.name.ToLower().Contains("handlel")))
                    {
                        _effectors.Add(FullBodyBipedEffector.LeftHand);
                    }

                    if (handles.Exists(item => item.name.ToLower().Contains("handler")))
                    {
                        _effectors.Add(FullBodyBipedEffector.RightHand);
                    }
                }
            }
        }

        protected void Start()
        {
            // Start runs after Create has returned, so ParentStaff is already set here and
            // _effectors was filled in Awake.
            this.EnableEffectors();


            // workaround for tool not getting destroyed when player stops spraying
            StartCoroutine(ClearCoroutine());
        }

        private IEnumerator ClearCoroutine()
        {
            // One wait object is reused on every loop, so the interval is the value
            // TimeManager.WaitTimeDay had when the coroutine started.
            var wait = new WaitForSeconds(TimeManager.WaitTimeDay);
            while (true)
            {
                yield return wait;

                // Unity's overloaded equality makes a destroyed component compare equal to null,
                // which ends the loop.
                if (this == null)
                {
                    yield break;
                }

                // A tool that is not the staff's current tool destroys its whole GameObject, which
                // in turn runs OnDestroy.
                if (ParentStaff.CurrentTool == null || ParentStaff.CurrentTool != this)
                {
                    Destroy(gameObject);
                }
            }
        }

        public void StopEffectors()
        {

        }

        /// <summary>
        /// Returns silently if the tool has no InteractionObject or the staff mesh has no
        /// InteractionSystem. Otherwise it starts one interaction per recorded effector.
        /// </summary>
        public void EnableEffectors()
        {

            if (_effectors == null)
            {
                return;
            }

            if (_interactionObject == null)
            {
                return;
            }

            if (ParentStaff.StaffMesh.InteractionSystem == null)
            {
                return;
            }

            foreach (var effector in _effectors)
            {
                ParentStaff.StaffMesh.InteractionSystem.StartInteraction(effector, _interactionObject, false);
            }
        }

        public void DisableEffectors()
        {
            if (_effectors == null)
            {
                Debug.Log("Effectors are null");
                return;
            }

            if (ParentStaff.StaffMesh.InteractionSystem == null)
            {
                Debug.Log("InteractionSystem is null");
                return;
            }

            // StopAll ends every interaction on the staff's system, not only the ones this tool
            // started.
            ParentStaff.StaffMesh.InteractionSystem.StopAll();


        }

        public void OnDestroy()
        {
            this.DisableEffectors();
        }




    }
}
