// Stand-in for UnityEngine's Animator: a state machine driven by the int parameter "State", over
// states the host describes (there are no animation assets).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms }

    // Host API: one state of a controller.
    public class AnimatorControllerState
    {
        public string Name;
        public int Value;    // the value of the "State" parameter that selects this state
        public float Length; // > 0: one-shot, back to States[0] after Length seconds; 0: loops
    }

    // Host API: the states (States[0] is the default) and the behaviour templates.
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

    public struct AnimatorStateInfo { public int fullPathHash { get; internal set; } }

    // Ticked by EngineLoop.Step after the coroutines, while enabled on an active object: state time
    // advances by deltaTime * speed; a finished one-shot returns to States[0], else "State" selects
    // the state. A move calls OnStateEnter (new state's info, the old state still current), switches,
    // then calls OnStateExit (old state's info). At most one move a frame.
    public sealed class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController m_Controller;
        public float speed = 1f;
        public AnimatorCullingMode cullingMode = AnimatorCullingMode.AlwaysAnimate;

        readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        readonly Dictionary<int, float> _layerWeights = new Dictionary<int, float>();
        List<StateMachineBehaviour> _behaviours;
        AnimatorControllerState _current;
        float _stateTime;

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
            return _behaviours?.Find(b => b is T) as T;
        }

        public void SetInteger(string name, int value) => _parameters[name] = value;
        public int GetInteger(string name) => _parameters.TryGetValue(name, out var value) && value is int i ? i : 0;
        public void SetFloat(string name, float value) => _parameters[name] = value;
        public void SetTrigger(string name) => _parameters[name] = true;

        // The base layer always weighs 1.
        public void SetLayerWeight(int layerIndex, float weight) { if (layerIndex != 0) _layerWeights[layerIndex] = weight; }
        public float GetLayerWeight(int layerIndex) => layerIndex == 0 ? 1f : _layerWeights.TryGetValue(layerIndex, out var w) ? w : 0f;
        public int GetLayerIndex(string layerName) => layerName != null && layerName.StartsWith("Base Layer") ? 0 : -1;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            EnsureController();
            return Info(_current);
        }

        static AnimatorStateInfo Info(AnimatorControllerState state) =>
            new AnimatorStateInfo { fullPathHash = state == null ? 0 : StringToHash("Base Layer." + state.Name) };

        internal void Tick(float deltaTime)
        {
            EnsureController();
            if (_current == null) return;
            _stateTime += deltaTime * speed;
            AnimatorControllerState target = null;
            if (_current.Length > 0 && _stateTime >= _current.Length - 1e-5f) target = m_Controller.States[0];
            else if (_parameters.TryGetValue("State", out var v) && v is int value && value != _current.Value)
                target = m_Controller.States.Find(s => s.Value == value);
            if (target == null) return;
            var oldInfo = Info(_current);
            var behaviours = _behaviours.ToArray();
            foreach (var b in behaviours) b.OnStateEnter(this, Info(target), 0);
            _current = target;
            _stateTime = 0f;
            foreach (var b in behaviours) b.OnStateExit(this, oldInfo, 0);
        }

        // Deterministic name hash (FNV-1a, 32 bits).
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name) unchecked { hash = (hash ^ c) * 16777619; }
            return unchecked((int)hash);
        }
    }
}
