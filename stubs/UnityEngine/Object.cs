// A plain stand-in for the Unity engine (which these machines lack), written for this project's
// scripts: the base Object with its null semantics, Instantiate, Destroy and FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static long counter;
        internal readonly long seq = ++counter;   // creation order
        internal bool destroyed;                  // set when the destroy takes effect
        internal bool destroyPending;
        string objectName = "";

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => objectName;
        internal virtual void SetName(string value) => objectName = value;

        static bool IsNull(Object o) => o is null || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;
        public override int GetHashCode() => base.GetHashCode();

        public static GameObject Instantiate(GameObject original) => Cloner.Clone(original, null);
        public static GameObject Instantiate(GameObject original, Transform parent) => Cloner.Clone(original, parent);

        public static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed || obj.destroyPending) return;
            obj.destroyPending = true;
            EngineLoop.pendingDestroy.Add(obj);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            if (typeof(T) == typeof(GameObject))
                return EngineLoop.objects.Where(g => g.IsLive).Cast<T>().ToArray();
            return EngineLoop.components.Where(c => c is T && c.gameObject.IsLive).Cast<T>().ToArray();
        }
    }

    /// <summary>Copies a GameObject hierarchy the way Unity's serialization would.</summary>
    static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        public static GameObject Clone(GameObject original, Transform parent)
        {
            EngineLoop.hold++;
            try
            {
                var map = new Dictionary<Object, Object>();
                var pairs = new List<(Component src, Component dst)>();
                var root = CloneTree(original, parent, map, pairs);
                Func<Object, Object> remap = o => o is not null && map.TryGetValue(o, out var m) ? m : o;
                foreach (var (src, dst) in pairs) dst.CopyFrom(src, remap);
                root.name = original.name + "(Clone)";
                if (parent is null) root.transform.position = original.transform.position;
                return root;
            }
            finally { EngineLoop.Release(); }
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var kids = src.transform.children.ToArray();   // before the clone may join them
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.activeSelfField = src.activeSelfField;
            go.tag = src.tag;
            if (parent is not null) go.transform.SetParent(parent, false);
            map[src] = go;
            foreach (var c in src.components)
            {
                var copy = c is Transform ? go.transform : (Component)Activator.CreateInstance(c.GetType(), true);
                if (!(c is Transform)) { go.Attach(copy); EngineLoop.Refresh(copy); }   // held until built
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in kids)
                CloneTree(child.gameObject, go.transform, map, pairs);
            return go;
        }

        /// <summary>Public instance fields of user scripts, minus what Unity would not serialize.</summary>
        public static void CopyFields(object src, object dst, Func<Object, Object> remap)
        {
            var type = src.GetType();
            if (!fieldCache.TryGetValue(type, out var fields))
            {
                var list = new List<FieldInfo>();
                // A public field marked [NonSerialized] is still copied here, and a private
                // [SerializeField] field is not, while Unity skips the first and copies the
                // second.
                for (var t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    {
                        var ft = f.FieldType;
                        if (f.IsInitOnly || typeof(Delegate).IsAssignableFrom(ft)) continue;
                        if (ft.IsGenericType && ft.GetGenericTypeDefinition() != typeof(List<>)) continue;
                        list.Add(f);
                    }
                fieldCache[type] = fields = list.ToArray();
            }
            foreach (var f in fields) f.SetValue(dst, CopyValue(f.GetValue(src), remap));
        }

        static object CopyValue(object value, Func<Object, Object> remap)
        {
            switch (value)
            {
                case Object o: return remap(o);
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (var i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), remap), i);
                    return arr;
                case IList l when l.GetType().IsGenericType && l.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var list = (IList)Activator.CreateInstance(l.GetType());
                    foreach (var item in l) list.Add(CopyValue(item, remap));
                    return list;
                // Any other reference, such as an instance of a [Serializable] class, ends up
                // shared between the original and the clone here, while Unity gives the clone its
                // own copy.
                default: return value;
            }
        }
    }
}
