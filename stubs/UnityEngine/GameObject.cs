// A plain stand-in for the Unity engine (which these machines lack), written for this project's
// scripts: GameObject, its components, activation and component look-ups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool asset;   // meaningful on a root: the hierarchy is a registered asset

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            EngineLoop.objects.Add(this);
            foreach (var t in components)
                if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy => activeSelfField && (transform.parentT is null || transform.parentT.gameObject.activeInHierarchy);

        internal GameObject Root => transform.parentT is null ? this : transform.parentT.gameObject.Root;
        /// <summary>Not destroyed and not part of an asset.</summary>
        internal bool IsScene => !destroyed && !Root.asset;
        /// <summary>A scene object active in the hierarchy: it gets messages.</summary>
        internal bool IsLive => activeInHierarchy && IsScene;

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            activeSelfField = value;
            EngineLoop.RefreshTree(this);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            EngineLoop.components.Add(c);
            if (c is MonoBehaviour mb) EngineLoop.scripts.Add(mb);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            EngineLoop.Refresh(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>()
        {
            var all = new List<T>();
            Collect(all, true);
            return all.Count > 0 ? all[0] : default;
        }
        public T[] GetComponentsInChildren<T>()
        {
            var all = new List<T>();
            Collect(all, false);
            return all.ToArray();
        }
        void Collect<T>(List<T> into, bool firstOnly)
        {
            if (!activeInHierarchy) return;
            foreach (var c in components)
                if (c is T t) { into.Add(t); if (firstOnly) return; }
            foreach (var child in transform.children)
            {
                child.gameObject.Collect(into, firstOnly);
                if (firstOnly && into.Count > 0) return;
            }
        }

        /// <summary>Calls the named method on every MonoBehaviour of this object that has one.</summary>
        public void SendMessage(string methodName)
        {
            if (!IsLive) return;
            foreach (var mb in components.OfType<MonoBehaviour>().ToArray())
                if (!mb.destroyed) EngineLoop.Send(mb, methodName);
        }
    }
}
