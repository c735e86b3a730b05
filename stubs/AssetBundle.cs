// Stand-in for UnityEngine.AssetBundle. A bundle here is a JSON file:
// { "materials": [ { "name": "M", "color": [r, g, b, a] } ],
//   "objects": [ { "name": "N", "position": [x, y, z],
//                  "components": [ { "type": "TypeName", "fields": { "Field": value } } ],
//                  "children": [ ...objects... ] } ] }
// Field values: numbers, strings, bools, enums by name, vectors/colours as arrays, arrays and lists;
// a field of an asset type names a material or an object (any depth) of the same bundle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        readonly List<Object> _assets = new List<Object>();
        readonly Dictionary<string, Material> _materials = new Dictionary<string, Material>();
        readonly Dictionary<string, GameObject> _objects = new Dictionary<string, GameObject>();
        readonly Dictionary<string, Object> _placeholders = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

        AssetBundle() { }

        // A file that is not such a bundle gives null, as Unity does for a broken bundle.
        public static AssetBundle LoadFromFile(string path)
        {
            JsonDocument doc;
            try { doc = JsonDocument.Parse(File.ReadAllText(path)); }
            catch (Exception) { return null; }
            using (doc)
            {
                var root = doc.RootElement;
                if (root.ValueKind != JsonValueKind.Object || !root.TryGetProperty("objects", out var objects)
                    || objects.ValueKind != JsonValueKind.Array)
                    return null;
                // Each call builds a new bundle, even for a file already loaded. Unity refuses a
                // second load of the same bundle and returns null.
                var bundle = new AssetBundle { name = Path.GetFileNameWithoutExtension(path) };
                if (root.TryGetProperty("materials", out var materials))
                    foreach (var m in materials.EnumerateArray())
                    {
                        var material = new Material((Shader)null) { name = m.GetProperty("name").GetString() };
                        if (m.TryGetProperty("color", out var color)) material.color = (Color)bundle.Convert(color, typeof(Color));
                        bundle._materials[material.name] = material;
                        bundle._assets.Add(material);
                    }
                var pending = new List<(Component, JsonElement)>();
                EngineLoop.suppressActivation++;
                try
                {
                    foreach (var o in objects.EnumerateArray()) bundle._assets.Add(bundle.Build(o, null, pending));
                    foreach (var (component, fields) in pending) bundle.SetFields(component, fields);
                }
                finally { EngineLoop.suppressActivation--; }
                return bundle;
            }
        }

        GameObject Build(JsonElement o, Transform parent, List<(Component, JsonElement)> pending)
        {
            var go = new GameObject(o.GetProperty("name").GetString());
            if (parent != null) go.transform.SetParentRaw(parent);
            else go.isAsset = true; // a prefab: not in the scene, so no Awake until instantiated
            if (o.TryGetProperty("position", out var position)) go.transform.localPosition = (Vector3)Convert(position, typeof(Vector3));
            // References are resolved by name, and when names repeat the first object built wins.
            // Unity links bundle references by object identity, so duplicate names do not mix them
            // up.
            if (!_objects.ContainsKey(go.name)) _objects[go.name] = go;
            if (o.TryGetProperty("components", out var components))
                foreach (var c in components.EnumerateArray())
                {
                    string typeName = c.GetProperty("type").GetString();
                    var type = FindType(typeName);
                    // An unknown component type is skipped with a warning here. Unity instead
                    // keeps a missing-script entry on the object.
                    if (type == null) { Debug.LogWarning("AssetBundle: unknown component type " + typeName); continue; }
                    var component = type == typeof(Transform) ? go.transform : go.AddComponent(type);
                    if (c.TryGetProperty("fields", out var fields)) pending.Add((component, fields));
                }
            if (o.TryGetProperty("children", out var children))
                foreach (var child in children.EnumerateArray()) Build(child, go.transform, pending);
            return go;
        }

        static Type FindType(string name)
        {
            if (_types.TryGetValue(name, out var found)) return found;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var t in types)
                    if (t != null && typeof(Component).IsAssignableFrom(t) && (t.FullName == name || t.Name == name)) found = t;
                if (found != null) break;
            }
            return _types[name] = found;
        }

        void SetFields(object target, JsonElement fields)
        {
            foreach (var p in fields.EnumerateObject())
            {
                FieldInfo field = null;
                for (Type t = target.GetType(); t != null && field == null; t = t.BaseType)
                    field = t.GetField(p.Name, EngineLoop.Declared);
                if (field == null) { Debug.LogWarning("AssetBundle: " + target.GetType().Name + " has no field " + p.Name); continue; }
                field.SetValue(target, Convert(p.Value, field.FieldType));
            }
        }

        object Convert(JsonElement v, Type type)
        {
            if (v.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (type == typeof(bool)) return v.GetBoolean();
            if (type.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString(), true) : Enum.ToObject(type, v.GetInt32());
            if (type.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), type);
            if (type == typeof(Vector3) || type == typeof(Vector2) || type == typeof(Color))
            {
                var f = new List<float>();
                foreach (var e in v.EnumerateArray()) f.Add(e.GetSingle());
                while (f.Count < 4) f.Add(type == typeof(Color) && f.Count == 3 ? 1f : 0f);
                if (type == typeof(Vector3)) return new Vector3(f[0], f[1], f[2]);
                if (type == typeof(Vector2)) return new Vector2(f[0], f[1]);
                return new Color(f[0], f[1], f[2], f[3]);
            }
            if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
                foreach (var e in v.EnumerateArray()) list.Add(Convert(e, elementType));
                if (!type.IsArray) return list;
                var array = Array.CreateInstance(elementType, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            if (typeof(Object).IsAssignableFrom(type)) return FindAsset(v.GetString(), type);
            var obj = Activator.CreateInstance(type, true); // a [Serializable] class given as a JSON object
            SetFields(obj, v);
            return obj;
        }

        Object FindAsset(string assetName, Type type)
        {
            if (type == typeof(Material)) return _materials.TryGetValue(assetName, out var m) ? m : null;
            if (_objects.TryGetValue(assetName, out var go))
            {
                if (type == typeof(GameObject) || type == typeof(Object)) return go;
                if (typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) return null;
            // Other art (sprites, meshes...) is missing: a blank placeholder of that name.
            if (!_placeholders.TryGetValue(assetName, out var placeholder))
            {
                placeholder = (Object)Activator.CreateInstance(type, true);
                placeholder.name = assetName;
                _placeholders[assetName] = placeholder;
            }
            return placeholder;
        }

        // The top-level GameObjects and the materials.
        public Object[] LoadAllAssets() => _assets.ToArray();
    }
}
