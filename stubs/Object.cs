// Stand-in for UnityEngine.Object (null rule, Instantiate, Destroy, Find), ScriptableObject and attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int _nextInstanceId;
        internal string m_Name = "";
        internal bool destroyed;
        readonly int _instanceId = ++_nextInstanceId;

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() => m_Name;
        internal virtual void SetName(string value) { m_Name = value; }

        /// <summary>
        /// Gives just the name here, while Unity's ToString also appends the type, as in "Cube
        /// (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => IsNull(this) ? "null" : name;

        // Unity's null rule: a destroyed object compares equal to null and is false as a bool.
        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => _instanceId;

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, true, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Clone(original, null, false, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Clone(original, parent, true, (position, rotation));

        static Object Clone(Object original, Transform parent, bool hasParent, (Vector3, Quaternion)? pose)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return original.CloneAsset();

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone;
            EngineLoop.suppressActivation++;
            try
            {
                clone = CloneTree(source, map);
                foreach (var pair in map)
                    if (pair.Key is Component && !(pair.Key is Transform))
                        CopySerializedFields(pair.Key, pair.Value, map, 0);
                clone.name = source.name + "(Clone)";
                Transform t = clone.transform, s = source.transform;
                if (parent != null) t.SetParent(parent, false);
                if (pose.HasValue) { t.position = pose.Value.Item1; t.rotation = pose.Value.Item2; }
                else if (!hasParent) { t.position = s.position; t.rotation = s.rotation; }
            }
            finally { EngineLoop.suppressActivation--; }
            Hierarchy.Sync(clone);
            return original is Component ? map[original] : clone;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.m_Active = source.m_Active;
            Transform s = source.transform, t = go.transform;
            t.localPosition = s.localPosition;
            t.localRotation = s.localRotation;
            t.localScale = s.localScale;
            map[source] = go;
            map[s] = t;
            foreach (var c in source.components.ToArray())
                if (!(c is Transform)) map[c] = go.AddComponent(c.GetType());
            foreach (Transform child in s)
                CloneTree(child.gameObject, map).transform.SetParentRaw(t);
            return go;
        }

        // Plain assets (materials, meshes, ScriptableObjects): a new object with the serialized fields.
        internal virtual Object CloneAsset()
        {
            var copy = (Object)Activator.CreateInstance(GetType(), true);
            CopySerializedFields(this, copy, null, 0);
            copy.m_Name = m_Name + "(Clone)";
            if (copy is ScriptableObject so) so.RunCreateMessages();
            return copy;
        }

        // Unity serialization: public or [SerializeField] fields of serializable types; references into
        // the cloned hierarchy are remapped to the clone's counterpart.
        internal static void CopySerializedFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(EngineLoop.Declared))
                    if (IsSerializedField(f))
                        f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
            }
        }

        static bool IsSerializedField(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
            && IsSerializableType(f.FieldType);

        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType
                || t.Assembly == typeof(object).Assembly) return false;
            return t.Assembly == typeof(Object).Assembly && t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                // A null field stays null in this stub, whereas Unity's serializer gives a null
                // field of a [Serializable] class type a new default instance.
                case null: return null;
                case Object o: return map != null && map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                    return newArray;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(CopyValue(item, map, depth));
                    return newList;
            }
            // The value's runtime type is kept here. Unity, without [SerializeReference], rebuilds
            // a field as its declared type, so the fields of a derived class are lost.
            Type type = value.GetType();
            if (type.IsValueType || depth >= 10) return value;
            var copy = Activator.CreateInstance(type, true); // a [Serializable] class: copied field by field
            CopySerializedFields(value, copy, map, depth + 1);
            return copy;
        }

        // Takes effect at the end of the current frame (or of the next one when called between frames).
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj)) EngineLoop.pendingDestroys.Add((obj, EngineLoop.timeD));
        }

        /// <summary>
        /// allowDestroyingAssets is ignored here and assets are destroyed too, while Unity refuses
        /// to destroy an asset unless it is true and logs an error.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => Hierarchy.DestroyNow(obj);

        // Active objects of the scene only.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var result = new List<T>();
            foreach (var go in EngineLoop.objects.ToArray())
            {
                if (!go.IsLive) continue;
                if (go is T g) result.Add(g);
                foreach (var c in go.components)
                    if (c is T tc && !c.destroyed) result.Add(tc);
            }
            return result.ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            var all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var so = (T)Activator.CreateInstance(typeof(T), true);
            so.RunCreateMessages();
            return so;
        }

        // Plain `new` does not run these, as in Unity.
        internal void RunCreateMessages()
        {
            EngineLoop.Send(this, "Awake");
            EngineLoop.Send(this, "OnEnable");
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    /// <summary>
    /// The header text is dropped in this stub. Unity's HeaderAttribute keeps it in a public header
    /// field, as TooltipAttribute keeps tooltip and RangeAttribute keeps min and max.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } }
}
