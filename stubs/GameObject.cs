// Stand-in for UnityEngine's GameObject, Component and Transform: hierarchy, activation, lookup.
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

        public GameObject(string name)
        {
            m_Name = name;
            EngineLoop.objects.Add(this);
            transform = (Transform)AddComponent(typeof(Transform));
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws a
        /// UnityException when the tag is not defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored in this stub, while Unity accepts only layers 0 to 31 and logs an
        /// error for any other value.
        /// </summary>
        public int layer { get; set; }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t._parent)
                    if (!t.gameObject.m_Active) return false;
                return true;
            }
        }

        internal bool IsAsset => transform == null ? isAsset : transform.root.gameObject.isAsset;

        // Active in a running scene: such objects get Awake, OnEnable, Start, Update...
        internal bool IsLive => !destroyed && !destroying && activeInHierarchy && !IsAsset;

        public bool activeSelf => m_Active;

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
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            components.Add(c);
            if (c is Behaviour b) EngineLoop.behaviours.Add(b);
            Hierarchy.SyncComponent(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);

        public T GetComponentInChildren<T>()
        {
            var all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        // Depth first, self first; inactive objects (and so their children) are skipped unless asked.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            CollectInChildren(this, includeInactive, activeInHierarchy, result);
            return result.ToArray();
        }

        static void CollectInChildren<T>(GameObject go, bool includeInactive, bool active, List<T> result)
        {
            if (!includeInactive && !active) return;
            foreach (var c in go.components)
                if (c is T t) result.Add(t);
            foreach (var child in go.transform._children.ToArray())
                CollectInChildren(child.gameObject, includeInactive, active && child.gameObject.m_Active, result);
        }

        public T GetComponentInParent<T>()
        {
            var all = GetComponentsInParent<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            for (Transform t = transform; t != null; t = t._parent)
                if (includeInactive || t.gameObject.activeInHierarchy)
                    foreach (var c in t.gameObject.components)
                        if (c is T tc) result.Add(tc);
            return result.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool awoken;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;
        internal override string GetName() => m_GameObject != null ? m_GameObject.name : m_Name;
        internal override void SetName(string value) { if (m_GameObject != null) m_GameObject.name = value; else m_Name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => gameObject.GetComponentsInParent<T>(includeInactive);
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        protected Transform() { }

        public Transform parent => _parent;
        public Transform root => _parent == null ? this : _parent.root;
        public void SetParent(Transform parent) => SetParent(parent, true);

        // null makes the object a root of the scene.
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 p = position, s = lossyScale;
            Quaternion r = rotation;
            SetParentRaw(parent);
            if (worldPositionStays)
            {
                position = p;
                rotation = r;
                localScale = Divide(s, _parent != null ? _parent.lossyScale : Vector3.one);
            }
            Hierarchy.Sync(gameObject);
        }

        internal void SetParentRaw(Transform parent)
        {
            _parent?._children.Remove(this);
            _parent = parent;
            parent?._children.Add(this);
        }

        static Vector3 Divide(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);

        public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();

        // Direct child by name.
        public Transform Find(string n) => _children.Find(child => child.name == n);

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        // Rotation is ignored for scale: the product of the local scales up the hierarchy.
        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

        /// <summary>
        /// Applying lossyScale before the world rotation matches Unity only while no rotated
        /// ancestor has non-uniform scale. Unity multiplies by the full local-to-world matrix, so
        /// under such a parent its result differs.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p) => Divide(Quaternion.Inverse(rotation) * (p - position), lossyScale);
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
            if (c is Behaviour b && (live && b.m_Enabled) != b.enableCalled) SetEnableCalled(b, !b.enableCalled);
            if (!live && c is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        static void SetEnableCalled(Behaviour b, bool value)
        {
            b.enableCalled = value;
            EngineLoop.Send(b, value ? "OnEnable" : "OnDisable");
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform) Debug.LogError("Destroying the Transform component is not allowed; destroy the GameObject");
            else if (obj is Component c)
            {
                TearDown(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                if (obj is ScriptableObject)
                {
                    EngineLoop.Send(obj, "OnDisable");
                    EngineLoop.Send(obj, "OnDestroy");
                }
                obj.destroyed = true;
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
            if (c is Behaviour b && b.enableCalled) SetEnableCalled(b, false);
            if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            if (c.awoken) EngineLoop.Send(c, "OnDestroy");
            c.destroyed = true;
            if (c is Behaviour beh) EngineLoop.behaviours.Remove(beh);
        }
    }
}
