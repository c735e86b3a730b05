// Stand-in for the Unity engine (UnityEngine): Animator with parameters, layer weights and a state
// machine driven by the int parameter "State"; the controller is described by the host
// (RuntimeAnimatorController.States / Behaviours), as there are no animation assets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }

    /// <summary>Host API: one state of a controller.</summary>
    public class AnimatorControllerState
    {
        public string Name;
        public int Value;    // the value of the int parameter "State" that selects this state
        public float Length; // > 0: one-shot, returns to States[0] after Length seconds of animator time; 0: loops
    }

    /// <summary>Host API: the states (States[0] is the default) and the behaviour templates.</summary>
    public class RuntimeAnimatorController : Object
    {
        public List<AnimatorControllerState> States = new List<AnimatorControllerState>();
        public List<StateMachineBehaviour> Behaviours = new List<StateMachineBehaviour>();
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public int fullPathHash { get; internal set; }
        public int shortNameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool loop { get; internal set; }
        public bool IsName(string name) => name == this.name || name == "Base Layer." + this.name;
    }

    /// <summary>
    /// Ticked by EngineLoop.Step once a frame after the coroutines and before LateUpdate, while
    /// enabled on an active object: time in the state advances by deltaTime * speed; a finished
    /// one-shot returns to States[0], otherwise the "State" parameter selects the state. A move calls
    /// OnStateEnter (new state's info; the current state is still the old one), switches, then calls
    /// OnStateExit (old state's info). At most one move a frame.
    /// </summary>
    public sealed class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController m_Controller;
        public float speed = 1f;
        public AnimatorCullingMode cullingMode = AnimatorCullingMode.AlwaysAnimate;

        [NonSerialized] readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        [NonSerialized] readonly Dictionary<int, float> _layerWeights = new Dictionary<int, float>();
        [NonSerialized] List<StateMachineBehaviour> _behaviours;
        [NonSerialized] AnimatorControllerState _current;
        [NonSerialized] float _stateTime;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; _behaviours = null; _current = null; _stateTime = 0f; }
        }

        void Awake() => EnsureController();

        // Behaviour copies and the first state are made when first needed after the controller is set.
        void EnsureController()
        {
            if (m_Controller == null) return;
            if (_behaviours == null)
            {
                _behaviours = new List<StateMachineBehaviour>();
                foreach (var template in m_Controller.Behaviours)
                    if (template != null) _behaviours.Add(Instantiate(template));
            }
            if (_current == null && m_Controller.States.Count > 0) { _current = m_Controller.States[0]; _stateTime = 0f; }
        }

        public void Rebind()
        {
            _parameters.Clear();
            _behaviours = null;
            _current = null;
            EnsureController();
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            EnsureController();
            if (_behaviours != null)
                foreach (var b in _behaviours)
                    if (b is T t) return t;
            return null;
        }

        public void SetInteger(string name, int value) => _parameters[name] = value;
        public int GetInteger(string name) => _parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) => _parameters[name] = value;
        public float GetFloat(string name) => _parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetBool(string name, bool value) => _parameters[name] = value;
        public bool GetBool(string name) => _parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetTrigger(string name) => _parameters[name] = true;
        public void ResetTrigger(string name) => _parameters[name] = false;

        // The base layer always weighs 1.
        public void SetLayerWeight(int layerIndex, float weight) { if (layerIndex != 0) _layerWeights[layerIndex] = weight; }
        public float GetLayerWeight(int layerIndex) => layerIndex == 0 ? 1f : _layerWeights.TryGetValue(layerIndex, out var w) ? w : 0f;
        public int GetLayerIndex(string layerName) => layerName != null && layerName.StartsWith("Base Layer") ? 0 : -1;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            EnsureController();
            return Info(_current, _stateTime);
        }

        AnimatorStateInfo Info(AnimatorControllerState state, float time)
        {
            if (state == null) return new AnimatorStateInfo();
            float length = state.Length > 0 ? state.Length : 1f;
            return new AnimatorStateInfo
            {
                name = state.Name,
                fullPathHash = StringToHash("Base Layer." + state.Name),
                shortNameHash = StringToHash(state.Name),
                normalizedTime = time / length,
                length = length,
                loop = state.Length <= 0,
            };
        }

        internal void Tick(float deltaTime)
        {
            EnsureController();
            if (_current == null) return;
            _stateTime += deltaTime * speed;
            AnimatorControllerState target = null;
            if (_current.Length > 0 && _stateTime >= _current.Length - 1e-5f) target = m_Controller.States[0];
            else if (_parameters.TryGetValue("State", out var v) && v is int value && value != _current.Value)
                target = m_Controller.States.Find(s => s.Value == value);
            if (target != null) Move(target);
        }

        void Move(AnimatorControllerState target)
        {
            var oldInfo = Info(_current, _stateTime);
            var newInfo = Info(target, 0f);
            var behaviours = _behaviours.ToArray();
            foreach (var b in behaviours) b.OnStateEnter(this, newInfo, 0);
            _current = target;
            _stateTime = 0f;
            foreach (var b in behaviours) b.OnStateExit(this, oldInfo, 0);
        }

        // Deterministic name hash (FNV-1a, 32 bits).
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint hash = 2166136261;
                foreach (char c in name) { hash ^= c; hash *= 16777619; }
                return (int)hash;
            }
        }
    }
}
