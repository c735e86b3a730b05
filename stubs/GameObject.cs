// Stand-in for the Unity engine (UnityEngine): GameObject, Component and Transform (the scene
// hierarchy, activation, component lookup and Unity's TRS composition).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool m_Active = true;
        internal bool isAsset; // a loaded prefab (AssetBundle, Resources): not in the scene, gets no messages
        internal bool destroying;
        Transform _transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            m_Name = name;
            EngineLoop.objects.Add(this);
            _transform = (Transform)AddComponent(typeof(Transform));
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var type in components) AddComponent(type);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool CompareTag(string tag) => this.tag == tag;

        public bool activeSelf => m_Active;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; t != null; t = t._parent)
                    if (!t.gameObject.m_Active) return false;
                return true;
            }
        }

        internal bool IsAsset
        {
            get
            {
                Transform t = _transform;
                if (t == null) return isAsset;
                while (t._parent != null) t = t._parent;
                return t.gameObject.isAsset;
            }
        }

        // Active in a running scene: such objects get Awake, OnEnable, Start, Update...
        internal bool IsLive => !destroyed && !destroying && activeInHierarchy && !IsAsset;

        public void SetActive(bool value)
        {
            if (m_Active == value || destroyed) return;
            m_Active = value;
            Hierarchy.Sync(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (destroyed) throw new InvalidOperationException("Cannot add a component to a destroyed GameObject");
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            components.Add(c);
            if (c is Behaviour b) EngineLoop.behaviours.Add(b);
            Hierarchy.SyncComponent(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            foreach (var c in components)
                if (c is T t) result.Add(t);
            return result.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            CollectInChildren(this, includeInactive, activeInHierarchy, result);
            return result.ToArray();
        }

        // Depth first, self first; inactive objects (and so their children) are skipped unless asked.
        static void CollectInChildren<T>(GameObject go, bool includeInactive, bool active, List<T> result)
        {
            if (!includeInactive && !active) return;
            foreach (var c in go.components)
                if (c is T t) result.Add(t);
            foreach (var child in go.transform._children.ToArray())
                CollectInChildren(child.gameObject, includeInactive, active && child.gameObject.m_Active, result);
        }

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive)
        {
            var all = GetComponentsInParent<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            for (Transform t = _transform; t != null; t = t._parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                foreach (var c in t.gameObject.components)
                    if (c is T tc) result.Add(tc);
            }
            return result.ToArray();
        }

        // The first active object of the scene with that name.
        public static GameObject Find(string name) => EngineLoop.objects.Find(go => go.IsLive && go.name == name);
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;
        [NonSerialized] internal bool awoken;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;
        internal override string GetName() => m_GameObject != null ? m_GameObject.name : m_Name;
        internal override void SetName(string value) { if (m_GameObject != null) m_GameObject.name = value; else m_Name = value; }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public bool CompareTag(string tag) => gameObject.tag == tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => gameObject.GetComponentInParent<T>(includeInactive);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => gameObject.GetComponentsInParent<T>(includeInactive);
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal readonly List<Transform> _children = new List<Transform>();
        [NonSerialized] Vector3 _localPosition;
        [NonSerialized] Quaternion _localRotation = Quaternion.identity;
        [NonSerialized] Vector3 _localScale = Vector3.one;

        protected Transform() { }

        public Transform parent { get { return _parent; } set { SetParent(value, true); } }
        public void SetParent(Transform parent) => SetParent(parent, true);

        // null makes the object a root of the scene.
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            for (Transform t = parent; t != null; t = t._parent)
                if (t == this) { Debug.LogError("SetParent: a transform cannot be its own ancestor"); return; }
            Vector3 p = position, s = lossyScale;
            Quaternion r = rotation;
            SetParentRaw(parent);
            if (worldPositionStays)
            {
                position = p;
                rotation = r;
                Vector3 ps = _parent != null ? _parent.lossyScale : Vector3.one;
                localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
            }
            Hierarchy.Sync(gameObject);
        }

        internal void SetParentRaw(Transform parent)
        {
            _parent?._children.Remove(this);
            _parent = parent;
            parent?._children.Add(this);
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public Transform root { get { Transform t = this; while (t._parent != null) t = t._parent; return t; } }
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];
        public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();
        public int GetSiblingIndex() => _parent != null ? _parent._children.IndexOf(this) : 0;
        public void SetSiblingIndex(int index)
        {
            if (_parent == null) return;
            _parent._children.Remove(this);
            _parent._children.Insert(Math.Max(0, Math.Min(index, _parent._children.Count)), this);
        }

        public void DetachChildren()
        {
            foreach (var child in _children.ToArray()) child.SetParent(null, true);
        }

        // Direct child by name; "a/b" walks down a path.
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (var part in n.Split('/'))
            {
                Transform next = null;
                foreach (var child in current._children)
                    if (child.name == part) { next = child; break; }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
        public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
        public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }
        public Vector3 localEulerAngles { get { return _localRotation.eulerAngles; } set { _localRotation = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        // Rotation is ignored for scale: the product of the local scales up the hierarchy.
        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
        }

    }

    // Activation and destruction of GameObjects and components, with the messages they send.
    internal static class Hierarchy
    {
        // Brings the messages of a subtree in line with its state: Awake once when it first becomes
        // live, OnEnable / OnDisable as live && enabled changes; coroutines stop when it goes inactive.
        internal static void Sync(GameObject go)
        {
            if (EngineLoop.suppressActivation > 0 || go.destroyed) return;
            foreach (var c in go.components.ToArray()) SyncComponent(c);
            foreach (var child in go.transform._children.ToArray()) Sync(child.gameObject);
        }

        internal static void SyncComponent(Component c)
        {
            if (EngineLoop.suppressActivation > 0 || c.destroyed) return;
            bool live = c.gameObject.IsLive;
            if (live && !c.awoken)
            {
                c.awoken = true;
                EngineLoop.Send(c, "Awake");
                if (c.destroyed) return;
                live = c.gameObject.IsLive;
            }
            if (c is Behaviour b)
            {
                bool shouldEnable = live && b.m_Enabled && b.awoken;
                if (shouldEnable && !b.enableCalled) { b.enableCalled = true; EngineLoop.Send(b, "OnEnable"); }
                else if (!shouldEnable && b.enableCalled) { b.enableCalled = false; EngineLoop.Send(b, "OnDisable"); }
            }
            if (!live && c is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform t:
                    Debug.LogError("Destroying the Transform component is not allowed; destroy the GameObject");
                    break;
                case Component c:
                    TearDown(c);
                    c.gameObject.components.Remove(c);
                    break;
                default:
                    if (obj is ScriptableObject)
                    {
                        EngineLoop.Send(obj, "OnDisable");
                        EngineLoop.Send(obj, "OnDestroy");
                    }
                    obj.destroyed = true;
                    break;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.destroying || go.destroyed) return;
            go.destroying = true;
            foreach (var c in go.components.ToArray()) TearDown(c);
            foreach (var child in go.transform._children.ToArray()) DestroyGameObject(child.gameObject);
            go.transform.SetParentRaw(null);
            go.destroyed = true;
            EngineLoop.objects.Remove(go);
        }

        static void TearDown(Component c)
        {
            if (c.destroyed) return;
            if (c is Behaviour b && b.enableCalled) { b.enableCalled = false; EngineLoop.Send(b, "OnDisable"); }
            if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            if (c.awoken) EngineLoop.Send(c, "OnDestroy");
            c.destroyed = true;
            if (c is Behaviour beh) EngineLoop.behaviours.Remove(beh);
        }
    }
}
