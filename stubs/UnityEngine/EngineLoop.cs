// A plain stand-in for the Unity engine (which these machines lack), written for this project's
// scripts: the frame runner the host drives, with the engine's bookkeeping (objects, message
// state, coroutines, pending destroys).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Host: runs frames of fixed length.</summary>
    public static class EngineLoop
    {
        /// <summary>
        /// Every frame has this same length, while Unity's frame time varies from frame to frame.
        /// </summary>
        public static float FrameStep = 0.02f;
        public static int FrameCount { get; private set; }

        // Everything alive, in creation order (assets included; destroyed ones leave at frame end).
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<MonoBehaviour> heldMessages = new List<MonoBehaviour>();
        internal static int hold;       // > 0 while a clone or a scene is being built
        internal static double time;    // Time.time without float drift

        /// <summary>Runs ceil(seconds / FrameStep) frames: 1 second is 50 frames at 0.02.</summary>
        public static void RunSeconds(float seconds)
        {
            var frames = (int)Math.Ceiling(seconds / FrameStep - 1e-3);
            for (var i = 0; i < frames; i++) RunFrame();
        }

        public static void RunFrame()
        {
            FrameCount++;
            var dt = FrameStep * Time.timeScale;
            time += dt;
            Time.time = (float)time;
            Time.deltaTime = dt;
            RunStarts();
            Triggers.Check();
            // Only Update and LateUpdate are sent each frame; unlike Unity, this stub never sends
            // FixedUpdate.
            foreach (var mb in scripts.ToArray())
                if (Updates(mb)) Send(mb, "Update");
            foreach (var a in components.OfType<Animator>().ToArray())
                if (!a.destroyed && a.enabled && a.gameObject.IsLive) a.Step(dt);
            foreach (var c in coroutines.ToArray())
                if (c.Alive && c.Due) c.Step();
            coroutines.RemoveAll(c => !c.Alive);
            RunStarts();
            foreach (var mb in scripts.ToArray())
                if (Updates(mb)) Send(mb, "LateUpdate");
            FlushDestroys();
            if (SceneManager.pending != null) SceneManager.LoadPending();
            Input.down = false;
        }

        /// <summary>Host (tests): empties the scene at once, no messages; assets and scene builders stay.</summary>
        public static void Reset()
        {
            ClearScene();
            SceneManager.Reset();
            hold = 0;
            heldMessages.Clear();
            time = 0;
            FrameCount = 0;
            Time.time = Time.deltaTime = 0;
            Time.timeScale = 1;
            Input.mousePosition = Vector3.zero;
            Input.down = Input.held = false;
        }

        // A behaviour being destroyed this frame gets no more updates.
        static bool Updates(MonoBehaviour mb) => mb.started && mb.enabled && !mb.destroyed && !mb.destroyPending && mb.gameObject.IsLive;

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                var due = startQueue.ToArray();
                startQueue.Clear();
                foreach (var mb in due)
                {
                    mb.startQueued = false;
                    if (mb.started || !mb.enabled || mb.destroyed || !mb.gameObject.IsLive) continue;
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
        }

        /// <summary>Brings a behaviour's messages up to date with its object's state.</summary>
        internal static void Refresh(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            if (mb.destroyed || !mb.gameObject.IsLive)
            {
                mb.enableSent = false;
                mb.coroutineEpoch++;   // deactivation stops its coroutines
                return;
            }
            // No OnDisable is sent when a behaviour is disabled or its object goes inactive; Unity
            // sends one in both cases.
            if (!mb.enabled) mb.enableSent = false;
            if (hold > 0)
            {
                if (!mb.held) { mb.held = true; heldMessages.Add(mb); }
                return;
            }
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb.enabled && !mb.enableSent && !mb.destroyed && mb.gameObject.IsLive)
            {
                mb.enableSent = true;
                Send(mb, "OnEnable");
            }
            if (mb.enabled && !mb.started && !mb.startQueued) { mb.startQueued = true; startQueue.Add(mb); }
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (var c in go.components.ToArray()) Refresh(c);
            foreach (var child in go.transform.children.ToArray()) RefreshTree(child.gameObject);
        }

        /// <summary>Ends a hold; the outermost sends the held messages in creation order.</summary>
        internal static void Release()
        {
            if (--hold > 0) return;
            var held = heldMessages.OrderBy(mb => mb.seq).ToArray();
            heldMessages.Clear();
            foreach (var mb in held) { mb.held = false; Refresh(mb); }
        }

        internal static void Send(MonoBehaviour mb, string message, object arg = null)
        {
            var call = Messages.Find(mb.GetType(), message, arg != null);
            if (call == null) return;
            try { call(mb, arg); }
            catch (Exception e) { LogException(mb.GetType(), message, e); }
        }

        internal static void LogException(Type type, string method, Exception e) =>
            Console.Error.WriteLine($"{type.Name}.{method}: {e.GetType().Name}: {e.Message.Replace('\n', ' ')}");

        /// <summary>
        /// Destroyed objects and components get no OnDisable or OnDestroy message in this stub,
        /// while Unity sends both.
        /// </summary>
        static void FlushDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                var batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in batch)
                {
                    o.destroyPending = false;
                    if (o is GameObject go) DestroyTree(go);
                    else if (o is Component c && !(c is Transform) && !c.destroyed)
                    {
                        c.destroyed = true;
                        c.gameObject.components.Remove(c);
                    }
                    else if (!(o is Component)) o.destroyed = true;
                }
            }
            Prune();
        }

        static void DestroyTree(GameObject go)
        {
            if (go.destroyed) return;
            go.transform.parentT?.children.Remove(go.transform);
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
            foreach (var child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        static void Prune()
        {
            objects.RemoveAll(o => o.destroyed);
            components.RemoveAll(c => c.destroyed);
            scripts.RemoveAll(c => c.destroyed);
        }

        /// <summary>Destroys every scene object at once and drops pending frame work.</summary>
        internal static void ClearScene()
        {
            foreach (var go in objects.ToArray())
                if (go.transform.parentT is null && !go.asset) MarkDestroyed(go);
            foreach (var o in pendingDestroy) o.destroyPending = false;
            pendingDestroy.Clear();
            startQueue.ForEach(mb => mb.startQueued = false);
            startQueue.Clear();
            coroutines.Clear();
            Triggers.pairs.Clear();
            Prune();
        }
    }
}
