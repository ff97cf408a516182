// Stand-in for Unity's player loop: messages, coroutines, Invoke, destruction, cloning, scene loading
// (UnityEngine.SceneManagement) and the frame. Engine is the host's own driver: the example and tests
// make scenes, mark prefabs and run frames through it; the game's scripts never call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal float resumeAt;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public static class Engine
    {
        internal static readonly List<GameObject> Scene = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object target, float at)> destroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static int? pendingScene;
        static bool loading;

        /// <summary>Marks an object and its children as a prefab: an asset outside the scene.</summary>
        public static T Prefab<T>(T prefab) where T : Object
        {
            var root = prefab as GameObject ?? ((Component)(Object)prefab).gameObject;
            foreach (var go in root.Tree())
            {
                go.asset = true;
                Scene.Remove(go);
            }
            return prefab;
        }

        /// <summary>One frame: Starts, the input step, Updates, coroutines, invokes, physics, destroys, a scene load.</summary>
        public static void Frame(Action input = null)
        {
            Application.isPlaying = true;
            Time.frameCount++;
            Time.time += Time.deltaTime;
            foreach (var mb in Live<MonoBehaviour>().Where(mb => mb.awoken && !mb.started && mb.enabled))
            {
                mb.started = true;
                Send(mb, "Start");
            }
            input?.Invoke();
            foreach (var mb in Live<MonoBehaviour>().Where(mb => mb.started && mb.enabled))
                Send(mb, "Update");
            foreach (var c in coroutines.ToArray())
                if (!c.done && Time.frameCount > c.frame && Ready(c)) Step(c);
            foreach (var call in invokes.Where(i => i.at <= Time.time).ToArray())
            {
                invokes.Remove(call);
                if (call.owner) Send(call.owner, call.method);
            }
            foreach (var body in Live<Rigidbody>()) body.Step(Time.deltaTime);
            while (destroys.Any(d => d.at <= Time.time))
            {
                var due = destroys.First(d => d.at <= Time.time);
                destroys.Remove(due);
                DestroyNow(due.target);
            }
            if (pendingScene.HasValue) Load(pendingScene.Value);
            Input.EndFrame();
            Application.isPlaying = false;
        }

        public static void Run(float seconds)
        {
            for (float end = Time.time + seconds - Time.deltaTime / 2; Time.time < end;) Frame();
        }

        static IEnumerable<T> Live<T>()
        {
            return Scene.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>().ToArray();
        }

        internal static bool Live(GameObject go) { return !loading && !go.asset && !go.destroyed; }

        static void Load(int index)
        {
            pendingScene = null;
            foreach (var go in Scene.Where(go => go.transform.parent == null).ToArray()) DestroyNow(go);
            loading = true;
            try { scenes[index](); }
            finally { loading = false; }
            var all = Scene.ToArray();
            foreach (var c in all.SelectMany(go => go.components).ToArray()) Send(c, "OnValidate");
            foreach (var go in all.Where(go => go.activeInHierarchy))
                foreach (var c in go.components.ToArray()) Wake(c);
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        internal static void Sleep(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            if (mb.awoken && mb.enabled) Send(mb, "OnDisable");
            StopCoroutines(mb);
        }

        /// <summary>Calls a message found by name on the most derived type and its bases, private or not.</summary>
        internal static void Send(Object target, string name)
        {
            var type = target.GetType();
            if (!messages.TryGetValue((type, name), out var method))
            {
                for (var t = type; t != null && method == null; t = t.BaseType)
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(type, name)] = method;
            }
            if (method == null) return;
            try { method.Invoke(target, null); }
            catch (TargetInvocationException e) { Debug.Log("exception: " + e.InnerException); }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.time >= c.resumeAt;
                case CustomYieldInstruction y: return !y.keepWaiting;
                case Coroutine inner: return inner.done;
                default: return true;
            }
        }

        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e)
            {
                Debug.Log("exception: " + e);
                more = false;
            }
            if (!more)
            {
                c.done = true;
                coroutines.Remove(c);
                return;
            }
            c.wait = c.routine.Current;
            c.frame = Time.frameCount;
            if (c.wait is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner).ToArray())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time)
        {
            invokes.Add((owner, method, Time.time + time));
        }

        internal static void Destroy(Object target, float t)
        {
            destroys.Add((target, Time.time + t));
        }

        internal static void DestroyNow(Object target)
        {
            if (target.destroyed) return;
            if (target is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToArray()) DestroyNow(c);
                go.transform.SetParent(null);
                Scene.Remove(go);
            }
            else if (target is Component c)
            {
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnDisable");
                    Send(mb, "OnDestroy");
                }
                if (c is MonoBehaviour owner) StopCoroutines(owner);
                c.gameObject.components.Remove(c);
            }
            target.destroyed = true;
        }

        /// <summary>Clones an object with its children and components, their fields copied.</summary>
        internal static Object Clone(Object original, Transform parent)
        {
            var root = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(root, parent, map);
            foreach (var c in map.Values.OfType<Component>())
                for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out var mapped))
                            f.SetValue(c, mapped);
            if (Live(copy) && copy.activeInHierarchy)
                foreach (var go in copy.Tree().Where(go => go.activeInHierarchy).ToList())
                    foreach (var c in go.components.ToArray()) Wake(c);
            return original is GameObject ? copy : map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name + (map.Count == 0 ? "(Clone)" : ""));
            go.self = source.self;
            go.components.Clear();
            map[source] = go;
            foreach (var c in source.components)
            {
                var copy = (Component)c.Copy();
                copy.gameObject = go;
                if (copy is MonoBehaviour mb) mb.awoken = mb.started = false;
                if (copy is Transform t)
                {
                    t.children = new List<Transform>();
                    t.parentTransform = null;
                    go.transform = t;
                }
                go.components.Add(copy);
                map[c] = copy;
            }
            go.transform.SetParent(parent);
            foreach (var child in source.transform.children.ToArray()) CloneTree(child.gameObject, go.transform, map);
            return go;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The host's build settings: the code that makes the scene of a build index.</summary>
        public static void Register(int buildIndex, System.Action makeScene) { Engine.scenes[buildIndex] = makeScene; }

        // Takes effect at the end of the frame.
        public static void LoadScene(int sceneBuildIndex) { Engine.pendingScene = sceneBuildIndex; }
    }
}
