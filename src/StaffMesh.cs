/*
 * Drives one staff member's visible body: animator state, IK, materials, sounds and particles.
 * Awake builds the audio source, the IK setup, the interaction system and a baked static mesh
 * beside the skinned one. SetStaff must supply the Staff before Start and before NoMBUpdate and
 * NoMBLateUpdate, which Unity does not call by itself and so must be called each frame by other
 * code. NoMBUpdate swaps between live skinned rendering with IK near the camera and the frozen
 * baked mesh farther away. SetState writes the animator's State integer, and the StateMachine
 * listener calls OnStateEnter and OnStateExit, which report the awaited state's exit through the
 * stored callback.
 */
using Assets.Scripts.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StaffMesh : MonoBehaviour, StateMachine.Listener
{
    private Staff _staff;
    private StaffMeshState _currentState;
    private SkinnedMeshRenderer _skinnedMeshRenderer;
    private MeshRenderer _meshRenderer;
    private MeshFilter _meshFilter;
    public Animator _animator;
    private StateMachine _stateMachine;
    private int _layerIndex;
    /// <summary>
    /// Callback invoked on exit of the animator state named by _onStateAnimationFinishState; both
    /// are set by SetState.
    /// </summary>
    private Action<string> _onStateAnimationFinish;
    private string _subStateName;
    private string _onStateAnimationFinishState;
    private Dictionary<int, StaffMeshState> _animatorStates;
    private bool _isVisible;
    private AudioSource _audioSource;

    /// <summary>
    /// Tool pinned to a world pose by FreezeToolInHierarchy; NoMBLateUpdate rewrites its position
    /// and rotation every frame until UnfreezeTool clears it.
    /// </summary>
    private GameObject _gameObjectToFreeze;
    private Vector3 _gameObjectFreezePosition;
    private Quaternion _gameObjectFreezeRotation;
    private Renderer _renderer;
    private RootMotion.FinalIK.FullBodyBipedIK fbb;
    public GameObject LeftHandToolSocket;
    public GameObject RightHandToolSocket;
    public GameObject SpineToolSocket;
    public GameObject BothHandsToolSocket;
    public GameObject HeadCameraSocket;
    public GameObject ParticlesSocket;
    public bool RandomizeColorsOnStart;

    public StaffHead Head { get; set; }
    public Color[] Colors { get; set; }

    public bool IsVisible { get { return _isVisible; } }
    public StaffMeshState CurrentState { get { return _currentState; } }
    public RootMotion.FinalIK.InteractionSystem InteractionSystem;
    public RootMotion.FinalIK.GrounderFBBIK Grounder;

    private void Awake()
    {
        _skinnedMeshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();

        _animator = GetComponent<Animator>();

        _layerIndex = _animator.GetLayerIndex("Base Layer.");
        _stateMachine = _animator.GetBehaviour<StateMachine>();
        // Registers this component to receive the behaviour's OnStateEnter and OnStateExit calls.
        _stateMachine.SetListener(this);

        // Fully 3D one-shot source, audible from 1 to 10 units with logarithmic falloff and no
        // Doppler pitch shift.
        _audioSource = this.gameObject.AddComponent<AudioSource>();
        _audioSource.loop = false;
        _audioSource.rolloffMode = AudioRolloffMode.Logarithmic;
        _audioSource.dopplerLevel = 0.0f;
        _audioSource.minDistance = 1f;
        _audioSource.maxDistance = 10f;
        _audioSource.spatialBlend = 1.0f;

        UnitySingleton<AudioManager>.Instance.RegisterAudioSource(_audioSource, 1f);

        fbb = GetComponent<RootMotion.FinalIK.FullBodyBipedIK>();

        // One solver iteration with spine twist, spine stiffness, body pull and limb reach all
        // zeroed; NoMBUpdate later toggles iterations between 0 and 1 by distance.
        if (fbb != null)
        {
            fbb.solver.iterations = 1;
            fbb.solver.spineMapping.twistWeight = 0f;
            fbb.solver.spineStiffness = 0f;
            fbb.solver.pullBodyVertical = 0;
            fbb.solver.pullBodyHorizontal = 0;
            fbb.solver.leftArmChain.reach = 0;
            fbb.solver.rightArmChain.reach = 0;
            fbb.solver.leftLegChain.reach = 0;
            fbb.solver.rightLegChain.reach = 0;
        }

        fbb.fixTransforms = false;

        // Must follow the fbb lookup, since the interaction system is bound to that IK component.
        this.CreateInteractionSystem();

        // Taken before SetMeshRenderer adds the baked MeshRenderer, so it refers to a renderer
        // that already existed under this object; NoMBUpdate checks its isVisible.
        _renderer = GetComponentInChildren<Renderer>();
        this.SetMeshRenderer();

    }

    /// <summary>
    /// Binds to the IK fetched in Awake; when no Staff is set yet, the character collider is filled
    /// in later by SetStaff.
    /// </summary>
    public void CreateInteractionSystem()
    {   
        InteractionSystem = this.gameObject.AddComponent<RootMotion.FinalIK.InteractionSystem>();
        InteractionSystem.speed = 2f;
        InteractionSystem.ik = fbb;

        if (_staff != null)
        {
            InteractionSystem.characterCollider = _staff.GetComponent<Collider>();
        }
    }

    private void Start()
    {
        // Applies any Colors or Head assigned between Awake and Start.
        this.RefreshColors();
        this.RefreshHead();

        var master = GetComponent<RootMotion.FinalIK.FullBodyBipedIK>();
        master.solver.Initiate(this.transform);

        // Dereferences _staff, so SetStaff must have run by now; staff in a building that hides
        // them start hidden, others are flagged visible without touching the renderers.
        if (_staff.CurrentBuilding != null && _staff.CurrentBuilding.HideStaffMesh)
        {
            this.SetVisible(false);
        }
        else
        {
            this._isVisible = true;
        }
    }

    /// <summary>
    /// Adds a MeshRenderer and MeshFilter beside the skinned renderer and bakes the current pose
    /// into a new mesh; this static copy is what NoMBUpdate shows far from the camera.
    /// </summary>
    private void SetMeshRenderer()
    {
        Mesh mesh = new Mesh();

        _meshRenderer = _skinnedMeshRenderer.gameObject.AddComponent<MeshRenderer>();
        _meshFilter = _skinnedMeshRenderer.gameObject.AddComponent<MeshFilter>();
        _meshFilter.mesh = mesh;
        _skinnedMeshRenderer.BakeMesh(_meshFilter.mesh);
        _meshRenderer.sharedMaterials = _skinnedMeshRenderer.sharedMaterials;

    }

    /// <summary>
    /// Waits until layer 0 leaves the state it was in when started, then one more frame so the new
    /// pose has been evaluated, and re-bakes the static mesh; SetState starts it when the state
    /// changes while the skinned renderer is off.
    /// </summary>
    IEnumerator SetMeshRendererCoroutine()
    {
        var initialStateHash = _animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
        yield return new WaitWhile(() => _animator.GetCurrentAnimatorStateInfo(0).fullPathHash == initialStateHash);
        yield return null;

        _skinnedMeshRenderer.BakeMesh(_meshFilter.mesh);
    }

    public void NoMBUpdate()
    {
        // Energy scales playback: energy 0 gives Speed 0.35 and energy 1 gives 1.0; with energy
        // 0.5 and a walking speed of 2, WalkingSpeed is 0.75 * 2 = 1.5.
        _animator.SetFloat("Speed", 0.35f + this._staff.Energy * 0.65f);
        _animator.SetFloat("WalkingSpeed", (0.5f + _staff.Energy * 0.5f) * _staff.WalkingSpeed);

        // Trailer scenes keep full IK and the skinned mesh regardless of distance.
        if(GameManager.TrailerScene)
        {
            if(Grounder != null)
                Grounder.weight = 1f;
            if(fbb != null)
            {
                fbb.solver.IKPositionWeight = 1;
                fbb.solver.iterations = 1;
            }
            if(_skinnedMeshRenderer != null)
            {
                _skinnedMeshRenderer.enabled = true;
            }
            if (_meshRenderer != null)
            {
                _meshRenderer.enabled = false;
            }
        }
        else if (!IsVisible || (!_renderer.isVisible && !_meshRenderer.isVisible))
        {
            // Hidden, or neither the original renderer nor the baked one is seen by any camera: IK
            // is switched off and the renderers are left as they are.
            if (Grounder != null)
            {
                Grounder.weight = 0f;
            }
            fbb.solver.iterations = 0;
            fbb.solver.IKPositionWeight = 0;
        }
        else if (IsVisible)
        {
            // Within 110 units the skinned mesh animates with IK and is re-baked every frame, so
            // the static copy holds the latest pose; beyond that IK stops and the static mesh is
            // shown.
            var cameraDistanceFromPlayer = GameManager.CameraController.DistanceToPoint(this.transform.position, false);
            if (cameraDistanceFromPlayer < 110)
            {
                if (Grounder != null)
                {
                    Grounder.weight = 1f;
                }
                fbb.solver.IKPositionWeight = 1;
                fbb.solver.iterations = 1;
                _skinnedMeshRenderer.enabled = true;
                if (_meshRenderer)
                {
                    _skinnedMeshRenderer.BakeMesh(_meshFilter.mesh);
                }

                _meshRenderer.enabled = false;
            }
            else
            {
                if (Grounder != null)
                {
                    Grounder.weight = 0f;
                }
                fbb.solver.IKPositionWeight = 0;
                fbb.solver.iterations = 0;
                _skinnedMeshRenderer.enabled = false;
                // Bakes only on the switch from skinned to static, so at distance the pose stays
                // frozen until SetMeshRendererCoroutine re-bakes it after a state change.
                if (!_meshRenderer.enabled)
                {
                    _skinnedMeshRenderer.BakeMesh(_meshFilter.mesh);
                }
                _meshRenderer.enabled = true;
            }
        }
    }

    public void NoMBLateUpdate()
    {
        // Runs after animation, so the frozen tool ends each frame at its recorded world pose even
        // though its parent moved.
        if (_gameObjectToFreeze == null)
            return;

        _gameObjectToFreeze.transform.position = _gameObjectFreezePosition;
        _gameObjectToFreeze.transform.rotation = _gameObjectFreezeRotation;

    }

    /// <summary>
    /// Can run after Awake; re-registers the listener and fills in the interaction system's
    /// collider that CreateInteractionSystem could not set without a Staff.
    /// </summary>
    public void SetStaff(Staff staff)
    {
        _staff = staff;
        if (InteractionSystem != null)
        {
            InteractionSystem.characterCollider = staff.GetComponent<Collider>();
        }
        if (_stateMachine != null)
        {
            _stateMachine.SetListener(this);
        }
    }

    /// <summary>
    /// Showing enables both renderers at once and the next NoMBUpdate picks one by distance; hiding
    /// also stops footsteps.
    /// </summary>
    public void SetVisible(bool visible)
    {
        _isVisible = visible;
        if (_skinnedMeshRenderer != null)
            _skinnedMeshRenderer.enabled = visible;
        if (_meshRenderer != null)
            _meshRenderer.enabled = visible;

        if (!visible)
        {
            if (_footstepCoroutine != null)
                StopCoroutine(_footstepCoroutine);
            _footstepCoroutine = null;
        }
    }

    /// <summary>
    /// Records the tool's current world pose for NoMBLateUpdate, disables its effectors and zeroes
    /// both tool mask layers; without a current tool nothing happens.
    /// </summary>
    public void FreezeToolInHierarchy()
    {
        if (_staff.CurrentTool == null)
            return;

        _staff.CurrentTool.DisableEffectors();

        _gameObjectToFreeze = _staff.CurrentTool.gameObject;
        _gameObjectFreezePosition = _gameObjectToFreeze.transform.position;
        _gameObjectFreezeRotation = _gameObjectToFreeze.transform.rotation;

        ResetToolMasks();
    }

    /// <summary>
    /// Snaps the tool back to its parent socket's origin and re-enables its effectors; SetState
    /// calls this on every state change.
    /// </summary>
    public void UnfreezeTool()
    {
        if (_gameObjectToFreeze == null)
            return;

        _gameObjectToFreeze.transform.localPosition = Vector3.zero;
        _gameObjectToFreeze.transform.localRotation = Quaternion.identity;
        _gameObjectToFreeze = null;

        StartCoroutine(UnfreezeToolCoroutine());

    }

    /// <summary>
    /// StartCoroutine runs this up to its first yield immediately, so the effectors are enabled
    /// within the UnfreezeTool call.
    /// </summary>
    private IEnumerator UnfreezeToolCoroutine()
    {
        _staff.CurrentTool.EnableEffectors();
        yield return null;
    }

    private Coroutine _footstepCoroutine;

    public void SetState(StaffMeshState state, Action<string> onStateAnimationFinish, string finishingStateName = null)
    {
        // Footsteps from a previous walk always stop; below they restart only for Walking with a
        // head camera.
        if (_footstepCoroutine != null)
        {
            StopCoroutine(_footstepCoroutine);
            _footstepCoroutine = null;
        }

        _onStateAnimationFinish = onStateAnimationFinish;
        // The awaited name defaults to the enum name, so SetState(Digging, cb) waits for the
        // Digging state to exit; with a null callback the previous name is left as it was.
        if (_onStateAnimationFinish != null)
            _onStateAnimationFinishState = finishingStateName == null ? state.ToString() : finishingStateName;

        // The enum's numeric value is what drives the animator's State parameter.
        int stateID = (int)state;
        if (state == StaffMeshState.Walking)
        {
            if (this._staff.HasHeadCamera)
            {
                _footstepCoroutine = this.StartCoroutine(FootstepCoroutine());
            }
            if (_staff.CurrentTool != null)
            {
                // Walking keeps the tool's hand layer blended in at the tool's mask factor; every
                // other state clears both tool layers.
                this.SetToolMask(_staff.CurrentTool.Handling, _staff.CurrentTool.AnimationMaskFactor);
            }
        }
        else
        {
            if (state == StaffMeshState.Spraying)
            {
                // Spraying rebinds the animator first, which also re-fetches the StateMachine and
                // re-registers this listener.
                RebindAnimator();
            }
            ResetToolMasks();
        }

        // Snaps the mesh back onto its parent's origin before the new animation starts.
        transform.localPosition = Vector3.zero;
        _animator.SetInteger("State", stateID);

        // With the skinned mesh off, the static copy would keep the old pose, so a re-bake is
        // scheduled for after the transition.
        if (!_skinnedMeshRenderer.enabled && state != _currentState)
        {
            _currentState = state;
            StartCoroutine(SetMeshRendererCoroutine());
        }
        _currentState = state;
        UnfreezeTool();
    }

    private IEnumerator PlaySoundCoroutine(string streamingAssetsSound, AudioSource audioSource = null)
    {
        // Null or empty names play nothing; otherwise the name and target source, this mesh's own
        // source by default, are passed to AudioManager.GetClipStreamingAssets.
        if (streamingAssetsSound == null || streamingAssetsSound == string.Empty)
            yield break;

        if (audioSource == null)
            audioSource = _audioSource;
        UnitySingleton<AudioManager>.Instance.GetClipStreamingAssets(
                  streamingAssetsSound,
                  audioSource,
                  true,
                  false,
                  null,
                  true);

    }

    /// <summary>
    /// The hash received here is the state being entered, despite the variable name. If Idle is
    /// being entered while layer 0 still reports another or an unmapped state, as during a
    /// transition, State is reset to 0.
    /// </summary>
    public void OnStateEnter(int stateHash)
    {
        var finishingState = GetAnimatorState(stateHash);

        var currentStateInfo = _animator.GetCurrentAnimatorStateInfo(0);

        var currentState = GetAnimatorState(currentStateInfo.fullPathHash);

        if (finishingState.HasValue)
        {
            if (finishingState.Value == StaffMeshState.Idle &&
                (!currentState.HasValue || currentState.Value != StaffMeshState.Idle))
            {
                _animator.SetInteger("State", 0);
            }
        }
    }

    /// <summary>
    /// States in the enum are matched by name; others, such as a custom finishingStateName given to
    /// SetState, are matched by hashing "Base Layer." plus that name. The callback is not cleared
    /// after firing, so it fires again on each later exit of that state until SetState replaces it.
    /// </summary>
    public void OnStateExit(int stateHash)
    {
        var finishingState = GetAnimatorState(stateHash);
        if (finishingState.HasValue)
        {
            var stateName = finishingState.Value.ToString();
            if (_onStateAnimationFinish != null && stateName == _onStateAnimationFinishState)
            {
                _onStateAnimationFinish(stateName);
            }
        }
        else if (_onStateAnimationFinish != null &&
            Animator.StringToHash("Base Layer." + _onStateAnimationFinishState) == stateHash)
        {
            _onStateAnimationFinish(_onStateAnimationFinishState);
        }
    }

    /// <summary>
    /// Layers 1 and 2 are the right- and left-hand tool masks that SetToolMask raises.
    /// </summary>
    public void ResetToolMasks(bool rebindAnimator = false)
    {
        _animator.SetLayerWeight(layerIndex: 1, weight: 0);
        _animator.SetLayerWeight(layerIndex: 2, weight: 0);

        if (rebindAnimator)
        {
            RebindAnimator();
        }

    }

    public void RebindAnimator()
    {
        _animator.Rebind();
        _stateMachine = _animator.GetBehaviour<StateMachine>();
        _stateMachine.SetListener(this);
    }

    /// <summary>
    /// Handling types other than right- or left-handed leave both layer weights unchanged.
    /// </summary>
    public void SetToolMask(Assets.Scripts.Tool.HandlingType toolHandlingType, float weight)
    {
        switch (toolHandlingType)
        {
            case Assets.Scripts.Tool.HandlingType.RightHanded:
                _animator.SetLayerWeight(1, weight);
                break;
            case Assets.Scripts.Tool.HandlingType.LeftHanded:
                _animator.SetLayerWeight(2, weight);
                break;
        }
    }

    /// <summary>
    /// Colors[i] goes to _Color(i+1) on the first material, so four colours fill _Color1 to
    /// _Color4, while _Color5 carries the skin tint from RefreshHead. Reading materials yields
    /// per-renderer copies, which are written back as a whole array.
    /// </summary>
    private void RefreshColors()
    {
        if (Colors == null)
        {
            return;
        }

        var materials = _skinnedMeshRenderer.materials;
        for(int i = 0; i < Colors.Length; i++)
        {
            materials[0].SetColor("_Color" + (i + 1), Colors[i]);
        }

        _skinnedMeshRenderer.materials = materials;
    }

    public void SetColors(Color[] colors)
    {
        this.Colors = colors;
        RefreshColors();
    }

    public void SetHead(StaffHead head)
    {
        this.Head = head;
        RefreshHead();
    }

    /// <summary>
    /// Looks up a head with the same asset name in the female or male table; if none matches, the
    /// given head is used unchanged.
    /// </summary>
    public void SetHead(StaffHead head, bool female)
    {
        StaffHead adaptedVariant = head;

        if (female)
        {
            foreach (var item in GameManager.StaffHeadsFemale)
            {
                if (item.name == head.name)
                {
                    adaptedVariant = item;
                    break;
                }
            }
        }
        else
        {
            foreach (var item in GameManager.StaffHeadsMale)
            {
                if (item.name == head.name)
                {
                    adaptedVariant = item;
                    break;
                }
            }
        }

        this.Head = adaptedVariant;
        RefreshHead();
    }

    /// <summary>
    /// The head material always takes the last material slot and its skin tint goes to _Color5 of
    /// the first; without a head or skinned renderer this does nothing.
    /// </summary>
    private void RefreshHead()
    {
        if (this.Head != null && _skinnedMeshRenderer != null)
        {
            var materials = _skinnedMeshRenderer.materials;
            materials[materials.Length - 1] = this.Head.Materia;
            materials[0].SetColor("_Color5", this.Head.SkinMultiplierColor);

            _skinnedMeshRenderer.materials = materials;
        }
    }

    /// <summary>
    /// CullUpdateTransforms stops transform updates while the character is off screen;
    /// AlwaysAnimate keeps them running.
    /// </summary>
    public void SetAnimatorCulling(bool culling)
    {
        if (culling)
        {
            _animator.cullingMode = AnimatorCullingMode.CullUpdateTransforms;
        }
        else
        {
            _animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
        }
    }

    /// <summary>
    /// Builds the hash-to-state map once per instance on first use; hashes of states outside the
    /// enum give null.
    /// </summary>
    private StaffMeshState? GetAnimatorState(int stateHash)
    {
        if (_animatorStates == null)
            _animatorStates = StateMachine.GenerateStatesHashes<StaffMeshState>();

        if (!_animatorStates.ContainsKey(stateHash))
            return null;

        return _animatorStates[stateHash];

    }

    /// <summary>
    /// On first enable _isVisible is still false, so this only re-applies the last state and
    /// callback after a later re-enable; the awaited name resets to the current state's enum name.
    /// </summary>
    private void OnEnable()
    {
        if (this._isVisible)
            this.SetState(_currentState, _onStateAnimationFinish);
    }

    /// <summary>
    /// Loops until SetState or SetVisible stops it, waiting animator.speed * 3 seconds per step;
    /// the index is 1 or 2, so the first step plays footstep_ver01_left_01 or
    /// footstep_ver01_left_02, and the feet then alternate.
    /// </summary>
    private IEnumerator FootstepCoroutine()
    {
        var leftFoot = true;
        _audioSource.Stop();

        while (true)
        {
            yield return new WaitForSeconds(_animator.speed * 3f);
            var index = UnityEngine.Random.Range(1, 3);
            var file = string.Format("footstep_ver01_{0}_0{1}", leftFoot ? "left" : "right", index);
            StartCoroutine(PlaySoundCoroutine(file, _audioSource));
            leftFoot = !leftFoot;
        }
    }

    public void StartParticle()
    {
        var cameraDistanceFromPlayer = GameManager.CameraController.DistanceToPoint(this.transform.position, false);
        // Particles appear only within 25 units of the camera; the socket's old children are
        // removed first, so effects do not stack.
        if (cameraDistanceFromPlayer < 25)
        {
            ParticlesSocket.transform.RemoveAllChilds();

            var particle = GetParticle(CurrentState);
            if (particle != null)
            {
                var particleInstance = Instantiate(
                    original: particle,
                    position: Vector3.zero,
                    rotation: Quaternion.identity,
                    parent: ParticlesSocket.transform);

                particleInstance.transform.localPosition = Vector3.zero;
            }
        }
    }

    public void StopParticle()
    {
        ParticlesSocket.transform.RemoveAllChilds();
    }

    /// <summary>
    /// Fires a trigger named after the current state on the tool's animator, if the tool has one.
    /// </summary>
    public void StartAnimator()
    {
        if (_staff.CurrentTool != null)
        {
            var animator = _staff.CurrentTool.GetComponentInChildren<Animator>();
            if (animator != null)
            {
                animator.SetTrigger(_currentState.ToString());
            }
        }
    }

    /// <summary>
    /// Shared by all staff meshes and caches null results too, so a state with no prefab under
    /// Particles/Staff is looked up only once.
    /// </summary>
    private static Dictionary<StaffMeshState, GameObject> _particlePrefabs;

    private GameObject GetParticle(StaffMeshState state)
    {
        if (_particlePrefabs == null)
        {
            _particlePrefabs = new Dictionary<StaffMeshState, GameObject>();
        }


        if (!_particlePrefabs.ContainsKey(state))
        {
            _particlePrefabs.Add(state, Resources.Load($"Particles/Staff/{state}") as GameObject);
        }
        return _particlePrefabs[state];
    }

    public void StartSound()
    {
        var cameraDistanceFromPlayer = GameManager.CameraController.DistanceToPoint(this.transform.position, false);
        // Beyond 25 units the source is disabled, not just stopped; nearby, any playing clip is
        // cut and one of the state's clips is picked at random.
        if (cameraDistanceFromPlayer < 25)
        {
            _audioSource.enabled = true;
            _audioSource.Stop();
            var sounds = GetSound(CurrentState);
            if (sounds != null && sounds.Length > 0)
            {
                StartCoroutine(PlaySoundCoroutine(sounds[UnityEngine.Random.Range(0, sounds.Length)]));
            }
        }
        else
        {
            _audioSource.enabled = false;
        }
    }

    public void StopSound()
    {
        if (_audioSource.enabled)
            _audioSource.Stop();
    }

    /// <summary>
    /// Hoeing and Raking share one clip; a null return makes StartSound play nothing.
    /// </summary>
    private string[] GetSound(StaffMeshState state)
    {
        switch(state)
        {
            case StaffMeshState.Digging:
                return new string[3] { "Digging_01", "Digging_02", "Digging_03" };
            case StaffMeshState.Hoeing:
            case StaffMeshState.Raking:
                return new string[1] { "Raking_01" };
            case StaffMeshState.Scything:
                return new string[3] { "Scything_01", "Scything_02", "Scything_03" };
            case StaffMeshState.Sowing:
                return new string[2] { "Sowing_01", "Sowing_02" };
            case StaffMeshState.Spraying:
                return new string[2] { "Spraying_01", "Spraying_02" };
            case StaffMeshState.Watering:
                return new string[2] { "WateringCan_watering1", "WateringCan_watering2" };
            case StaffMeshState.Idle:
            case StaffMeshState.Apiary:
            case StaffMeshState.SprayingTree:
            default:
                return null;
        }
    }
}
