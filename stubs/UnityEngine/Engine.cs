// Stand-in for the Unity player loop: the scene, messages by reflection, the frame loop with a fixed time step,
// coroutines, Invoke and Destroy. Not part of Unity's API: the host (runner/, tests) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>Seconds that one frame advances Time.</summary>
        public const float FrameStep = 1f / 30f;

        private static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<Component> pendingStart = new List<Component>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
        private static readonly List<Invocation> invocations = new List<Invocation>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Exceptions thrown by the game's messages and coroutines; each is also logged, as Unity does.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        private class Invocation
        {
            public MonoBehaviour Target; public string Method; public float At; public float Repeat;
        }

        public static IEnumerable<GameObject> Roots() { return roots.ToList(); }

        public static IEnumerable<GameObject> SceneObjects()
        {
            var all = new List<GameObject>();
            foreach (GameObject r in roots.ToList()) AddTree(r, all);
            return all;
        }

        private static void AddTree(GameObject g, List<GameObject> all)
        {
            all.Add(g);
            foreach (Transform c in g.transform.children) AddTree(c.gameObject, all);
        }

        /// <summary>Destroys every object and forgets all state: a fresh scene, for tests.</summary>
        public static void Reset()
        {
            // OnDestroy handlers may create objects (a manager asked for again): those go too.
            while (roots.Count > 0) foreach (GameObject r in roots.ToList()) DestroyNow(r);
            roots.Clear(); pendingStart.Clear(); coroutines.Clear(); pendingDestroy.Clear(); invocations.Clear(); Exceptions.Clear();
            Time.Reset();
            Input.Reset();
            Random.InitState(0);
        }

        /// <summary>Runs one frame: Time advances, Start runs for new components, then Update, coroutines,
        /// Invoke, LateUpdate, OnGUI, and the Destroy calls that are due.</summary>
        public static void Frame()
        {
            // Each frame advances time by the fixed FrameStep and calls no FixedUpdate. Unity
            // instead takes each frame's elapsed time and runs FixedUpdate at its own fixed step.
            Time.Advance(FrameStep);
            Input.BeginFrame();
            RunStarts();
            foreach (Behaviour b in Behaviours()) if (b.started) Call(b, "Update", null);
            RunCoroutines(false);
            RunInvocations();
            foreach (Behaviour b in Behaviours()) if (b.started) Call(b, "LateUpdate", null);
            // Routines waiting on WaitForEndOfFrame resume here, before OnGUI runs. Unity resumes
            // them at the end of the frame, after OnGUI.
            RunCoroutines(true);
            GUI.Labels.Clear();
            foreach (Behaviour b in Behaviours()) if (b.started) Call(b, "OnGUI", null);
            RunDestroys();
            Input.EndFrame();
        }

        public static void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }

        private static List<Behaviour> Behaviours()
        {
            var list = new List<Behaviour>();
            foreach (GameObject g in SceneObjects())
                if (g.activeInHierarchy)
                    foreach (Component c in g.components)
                        if (c is Behaviour b && b.enabledField && !b.destroyed) list.Add(b);
            return list;
        }

        private static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                var batch = pendingStart.Where(c => !c.destroyed && c.owner.activeInHierarchy && (!(c is Behaviour b) || b.enabledField)).ToList();
                pendingStart.RemoveAll(batch.Contains);
                pendingStart.RemoveAll(c => c.destroyed);
                if (batch.Count == 0) break;
                foreach (Component c in batch)
                {
                    c.started = true;
                    object r = Call(c, "Start", null);
                    if (r is IEnumerator e && c is MonoBehaviour m) StartCoroutine(m, e, "Start");
                }
            }
        }

        internal static void AddToScene(GameObject g, Transform parent)
        {
            MarkInScene(g, true);
            if (parent != null) g.transform.AttachTo(parent);
            else roots.Add(g);
            if (g.activeInHierarchy) Activate(g);
        }

        private static void MarkInScene(GameObject g, bool value)
        {
            g.inScene = value;
            foreach (Transform c in g.transform.children) MarkInScene(c.gameObject, value);
        }

        internal static void Reparented(GameObject g, bool wasActive)
        {
            if (!g.inScene) return;
            roots.Remove(g);
            if (g.transform.parent == null) roots.Add(g);
            if (!wasActive && g.activeInHierarchy) Activate(g);
            if (wasActive && !g.activeInHierarchy) Deactivate(g);
        }

        internal static void ActiveChanged(GameObject g, bool wasActive)
        {
            if (!wasActive && g.activeInHierarchy) Activate(g);
            else if (wasActive && !g.activeInHierarchy) Deactivate(g);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.owner.activeInHierarchy) Wake(c);
        }

        /// <summary>Awake, then OnEnable, for each component of the newly active hierarchy.</summary>
        private static void Activate(GameObject g)
        {
            foreach (Component c in g.components.ToList()) Wake(c);
            foreach (Transform child in g.transform.children.ToList())
                if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
        }

        private static void Wake(Component c)
        {
            if (c.destroyed || !c.owner.activeInHierarchy) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake", null);
                if (!c.started) pendingStart.Add(c);
            }
            if (!c.destroyed && c.owner.activeInHierarchy && (!(c is Behaviour b) || b.enabledField)) Call(c, "OnEnable", null);
        }

        private static void Deactivate(GameObject g)
        {
            foreach (Transform child in g.transform.children.ToList())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
            foreach (Component c in g.components.ToList())
            {
                if (c.awoken && (!(c is Behaviour b) || b.enabledField)) Call(c, "OnDisable", null);
                if (c is MonoBehaviour m) StopCoroutines(m, x => true);
            }
        }

        internal static void ScheduleDestroy(Object obj, float at) { pendingDestroy.Add((obj, at)); }

        private static void RunDestroys()
        {
            var due = pendingDestroy.Where(p => p.at <= Time.time + 1e-4f).ToList();
            pendingDestroy.RemoveAll(due.Contains);
            foreach (var p in due) if (p.obj != null) DestroyNow(p.obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject g)
            {
                bool active = g.activeInHierarchy;
                foreach (Transform child in g.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in g.components.ToList()) DestroyComponent(c, active);
                if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
                roots.Remove(g);
                g.inScene = false;
                g.destroyed = true;
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                DestroyComponent(c, c.owner.activeInHierarchy);
                c.owner.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        private static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            if (c.awoken && active && (!(c is Behaviour b) || b.enabledField)) Call(c, "OnDisable", null);
            if (c.awoken) Call(c, "OnDestroy", null);
            if (c is MonoBehaviour m) { StopCoroutines(m, x => true); CancelInvoke(m, null); }
            pendingStart.Remove(c);
            c.destroyed = true;
        }

        private static MethodInfo Find(Type type, string name, object argument)
        {
            var key = (type, name + (argument == null ? "" : "/1"));
            if (methods.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == (argument == null ? 0 : 1))
                    ?? (argument == null ? null : t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0));
            }
            methods[key] = m;
            return m;
        }

        /// <summary>Calls a message on the component if it has one. Exceptions are logged and kept, as Unity does.</summary>
        private static object Call(Component c, string name, object argument) { return Invoke(c, name, argument, false); }

        internal static object Invoke(Component c, string name, object argument) { return Invoke(c, name, argument, false); }

        internal static object Invoke(Component c, string name, object argument, bool rethrow)
        {
            MethodInfo m = Find(c.GetType(), name, argument);
            if (m == null) return null;
            try
            {
                return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                if (rethrow) throw e.InnerException;
                return null;
            }
        }

        public static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { Owner = owner, Routine = routine, MethodName = methodName };
            if (routine == null) { co.Done = true; return co; }
            co.Stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(c => c.Owner == (object)owner && which(c)).ToList()) { c.Done = true; coroutines.Remove(c); }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.Done) continue;
                if (co.Owner.destroyed || !co.Owner.gameObject.activeInHierarchy) { co.Done = true; coroutines.Remove(co); continue; }
                if ((co.Waiting is WaitForEndOfFrame) != endOfFrame) continue;
                if (Ready(co)) Step(co);
            }
        }

        private static bool Ready(Coroutine co)
        {
            object w = co.Waiting;
            if (w is WaitForSeconds) return Time.time + 1e-4f >= co.ResumeAt;
            if (w is Coroutine other) return other.Done;
            if (w is IYieldWait wait) return !wait.KeepWaiting;
            return true;
        }

        private static void Step(Coroutine co)
        {
            while (true)
            {
                if (co.Stack.Count == 0) { co.Done = true; coroutines.Remove(co); return; }
                IEnumerator top = co.Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); co.Done = true; coroutines.Remove(co); return; }
                if (!more) { co.Stack.Pop(); co.Waiting = null; if (co.Stack.Count == 0) { co.Done = true; coroutines.Remove(co); return; } continue; }
                object y = top.Current;
                co.Waiting = y;
                if (y is WaitForSeconds s) co.ResumeAt = Time.time + s.Seconds;
                if (y is IEnumerator nested) { co.Stack.Push(nested); continue; }
                return;
            }
        }

        internal static void ScheduleInvoke(MonoBehaviour target, string method, float delay, float repeat)
        {
            invocations.Add(new Invocation { Target = target, Method = method, At = Time.time + delay, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            invocations.RemoveAll(i => i.Target == (object)target && (method == null || i.Method == method));
        }

        private static void RunInvocations()
        {
            foreach (Invocation i in invocations.ToList())
            {
                if (i.Target.destroyed) { invocations.Remove(i); continue; }
                if (Time.time + 1e-4f < i.At || !i.Target.isActiveAndEnabled) continue;
                if (i.Repeat >= 0) i.At += Math.Max(i.Repeat, FrameStep); else invocations.Remove(i);
                Call(i.Target, i.Method, null);
            }
        }
    }

    /// <summary>Something a coroutine can yield to wait on (WWW, custom instructions).</summary>
    internal interface IYieldWait
    {
        bool KeepWaiting { get; }
    }
}
