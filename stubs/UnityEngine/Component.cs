// A plain stand-in for the Unity engine (which these machines lack), written for this project's
// scripts: Component, Behaviour, MonoBehaviour, coroutines and the by-name message look-up.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        /// <summary>
        /// Any string is stored as a tag in this stub, whereas Unity throws when the tag is not
        /// defined in the project.
        /// </summary>
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        internal override string GetName() => gameObject.name;
        internal override void SetName(string value) => gameObject.name = value;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        /// <summary>Copies this engine type's state from the original while cloning.</summary>
        internal virtual void CopyFrom(Component src, Func<Object, Object> remap) { }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;
        public bool enabled
        {
            get => enabledField;
            set { if (enabledField == value) return; enabledField = value; EngineLoop.Refresh(this); }
        }
        internal override void CopyFrom(Component src, Func<Object, Object> remap) => enabledField = ((Behaviour)src).enabledField;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enableSent, started, startQueued, held;
        internal int coroutineEpoch;   // bumped to stop every coroutine of this behaviour

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Console.Error.WriteLine($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, routine = routine, epoch = coroutineEpoch };
            EngineLoop.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        internal override void CopyFrom(Component src, Func<Object, Object> remap)
        {
            base.CopyFrom(src, remap);
            Cloner.CopyFields(src, this, remap);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int epoch, yieldFrame;
        internal double resumeAt = -1;   // game time for WaitForSeconds, -1 for the next frame
        internal bool done;

        internal bool Alive => !done && !owner.destroyed && epoch == owner.coroutineEpoch;
        internal bool Due => yieldFrame < EngineLoop.FrameCount && (resumeAt < 0 || EngineLoop.time + 1e-4 >= resumeAt);

        internal void Step()
        {
            try
            {
                if (!routine.MoveNext()) { done = true; return; }
            }
            catch (Exception e)
            {
                done = true;
                var n = routine.GetType().Name;
                EngineLoop.LogException(owner.GetType(), n.StartsWith("<") ? n.Substring(1, n.IndexOf('>') - 1) : n, e);
                return;
            }
            yieldFrame = EngineLoop.FrameCount;
            // Only WaitForSeconds delays a coroutine here; any other yielded value, a nested
            // coroutine or IEnumerator included, resumes on the next frame, while Unity waits for
            // a yielded coroutine to finish.
            resumeAt = routine.Current is WaitForSeconds w ? EngineLoop.time + w.seconds : -1;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Finds a message method by name, most derived declaration first, and calls it.</summary>
    static class Messages
    {
        static readonly Dictionary<(Type, string, bool), Action<object, object>> cache = new Dictionary<(Type, string, bool), Action<object, object>>();

        public static Action<object, object> Find(Type type, string name, bool withArg)
        {
            if (cache.TryGetValue((type, name, withArg), out var found)) return found;
            MethodInfo method = null;
            for (var t = type; method == null && t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == (withArg ? 1 : 0)) { method = m; break; }
            if (method != null)
            {
                var target = Expression.Parameter(typeof(object));
                var arg = Expression.Parameter(typeof(object));
                var instance = Expression.Convert(target, method.DeclaringType);
                var call = withArg
                    ? Expression.Call(instance, method, Expression.Convert(arg, method.GetParameters()[0].ParameterType))
                    : Expression.Call(instance, method);
                found = Expression.Lambda<Action<object, object>>(call, target, arg).Compile();
            }
            return cache[(type, name, withArg)] = found;
        }
    }
}
