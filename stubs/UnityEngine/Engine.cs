// The engine player's loop, standing in for Unity's runtime: the build list of scenes and their
// loading, lifecycle calls by reflection, frames, coroutines, Invoke timers, pending destroys and
// Instantiate. Written for this project; the host (player/) registers the scenes and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> running = new List<Coroutine>();
        private static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        private static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        private static readonly Queue<Action> nextFrame = new Queue<Action>();
        private static List<GameObject> created;
        private static int deferAwake;
        private static int pendingLoad = -1;
        private static bool quitRequested;

        /// <summary>Where Debug.Log and the stand-ins write.</summary>
        public static TextWriter Output = Console.Out;

        public static int FrameCount { get; private set; }
        public static int LoadedLevel { get; private set; }
        public static bool HasQuit { get; private set; }

        /// <summary>Called by Reset, for stand-ins that keep state of their own.</summary>
        public static event Action Resetting;

        public static void RegisterScene(string name, Action build)
        {
            scenes.Add((name, build));
        }

        public static int SceneCount
        {
            get { return scenes.Count; }
        }

        public static string SceneName(int index)
        {
            return scenes[index].name;
        }

        /// <summary>Destroys everything, DontDestroyOnLoad objects too, and starts time again.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList())
            {
                DestroyNow(go);
            }
            objects.Clear();
            behaviours.Clear();
            running.Clear();
            invokes.Clear();
            destroys.Clear();
            nextFrame.Clear();
            pendingLoad = -1;
            quitRequested = false;
            HasQuit = false;
            FrameCount = 0;
            Time.Reset();
            Resetting?.Invoke();
        }

        /// <summary>Loads a scene at once, as the player does at its start.</summary>
        public static void LoadScene(int index)
        {
            pendingLoad = index;
            PerformLoad();
        }

        internal static void RequestLoad(string name)
        {
            int index = scenes.FindIndex(s => s.name == name);
            if (index < 0)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pendingLoad = index;
        }

        internal static void RequestLoad(int index)
        {
            if (index < 0 || index >= scenes.Count)
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pendingLoad = index;
        }

        internal static void RequestQuit()
        {
            quitRequested = true;
        }

        public static void NextFrame(Action action)
        {
            nextFrame.Enqueue(action);
        }

        public static IEnumerable<GameObject> SceneObjects
        {
            get { return objects.Where(g => !g.destroyed && !g.isPrefab).ToList(); }
        }

        public static IEnumerable<GameObject> ActiveObjects()
        {
            return objects.Where(g => !g.destroyed && !g.isPrefab && g.activeInHierarchy).ToList();
        }

        public static IEnumerable<T> ActiveComponents<T>()
        {
            return ActiveObjects().SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>().ToList();
        }

        /// <summary>Takes an object and its children out of the scene: a prefab for Instantiate.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            foreach (GameObject g in Hierarchy(go))
            {
                g.isPrefab = true;
            }
            return go;
        }

        internal static List<GameObject> Hierarchy(GameObject root)
        {
            List<GameObject> list = new List<GameObject> { root };
            foreach (Transform child in root.transform.children)
            {
                list.AddRange(Hierarchy(child.gameObject));
            }
            return list;
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (created != null)
            {
                created.Add(go);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                if (deferAwake == 0 && !c.gameObject.isPrefab && c.gameObject.activeInHierarchy)
                {
                    Wake(mb);
                }
            }
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken && !mb.destroyed)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabledFlag && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                Call(mb, "OnEnable");
            }
        }

        internal static void Activated(List<GameObject> list)
        {
            foreach (GameObject go in list)
            {
                if (go.isPrefab)
                {
                    continue;
                }
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (go.activeInHierarchy)
                    {
                        Wake(mb);
                    }
                }
            }
        }

        internal static void Deactivated(List<GameObject> list)
        {
            foreach (GameObject go in list)
            {
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                {
                    mb.StopAllCoroutines();
                    if (mb.awoken && mb.enabledFlag && !mb.destroyed)
                    {
                        Call(mb, "OnDisable");
                    }
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            destroys.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                List<GameObject> all = Hierarchy(go);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.ToList())
                    {
                        DestroyComponent(c);
                    }
                }
                foreach (GameObject g in all)
                {
                    g.destroyed = true;
                    objects.Remove(g);
                }
                if (go.transform.parent != null)
                {
                    go.transform.parent.children.Remove(go.transform);
                }
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                invokes.RemoveAll(i => i.owner == mb);
                if (mb.awoken && mb.enabledFlag && mb.gameObject.activeInHierarchy)
                {
                    Call(mb, "OnDisable");
                }
                if (mb.awoken)
                {
                    Call(mb, "OnDestroy");
                }
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        // ---- reflection ----

        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        private static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                if (found != null)
                {
                    break;
                }
            }
            methods[(type, name)] = found;
            return found;
        }

        internal static void Call(MonoBehaviour mb, string name)
        {
            CallMethod(mb, name, null);
        }

        internal static object CallMethod(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        /// <summary>Calls a lifecycle or message method, such as OnTriggerEnter, if the script has one.</summary>
        public static void Send(MonoBehaviour mb, string name, object arg)
        {
            CallMethod(mb, name, arg);
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine, methodName);
            owner.coroutines.Add(c);
            running.Add(c);
            Step(c);
            return c;
        }

        private static void Step(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.Stop();
                    return;
                }
                if (c.done)
                {
                    return;
                }
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        c.Stop();
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitFor = current;
                c.yieldedFrame = FrameCount;
                if (current is WaitForSeconds w)
                {
                    c.resumeAt = Time.time + w.seconds;
                }
                return;
            }
        }

        internal static void Finished(Coroutine c)
        {
            running.Remove(c);
        }

        private static bool Ready(Coroutine c)
        {
            switch (c.waitFor)
            {
                case WaitForEndOfFrame _:
                    return false;
                case WaitForSeconds _:
                    return FrameCount > c.yieldedFrame && Time.time >= c.resumeAt - 0.0001f;
                case WWW www:
                    www.Finish();
                    return FrameCount > c.yieldedFrame;
                case Coroutine other:
                    return other.done;
                default:
                    return FrameCount > c.yieldedFrame;
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            invokes.Add((owner, method, Time.time + time));
        }

        internal static void CancelInvoke(MonoBehaviour owner)
        {
            invokes.RemoveAll(i => i.owner == owner);
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<GameObject> list = Hierarchy(source);
            deferAwake++;
            try
            {
                foreach (GameObject g in list)
                {
                    GameObject copy = new GameObject(g == source ? g.name + "(Clone)" : g.name);
                    copy.tag = g.tag;
                    copy.layer = g.layer;
                    copy.activeSelfFlag = g.activeSelfFlag;
                    map[g] = copy;
                    map[g.transform] = copy.transform;
                    if (g != source)
                    {
                        copy.transform.SetParent((Transform)map[g.transform.parent], false);
                    }
                    copy.transform.localPosition = g.transform.localPosition;
                    copy.transform.localRotation = g.transform.localRotation;
                    copy.transform.localScale = g.transform.localScale;
                    foreach (Component c in g.components.Skip(1).Where(c => !c.destroyed))
                    {
                        Component cc = copy.AddComponent(c.GetType());
                        map[c] = cc;
                        if (c is Behaviour b)
                        {
                            ((Behaviour)cc).enabledFlag = b.enabledFlag;
                        }
                    }
                }
                GameObject root = (GameObject)map[source];
                root.transform.position = position ?? source.transform.position;
                root.transform.rotation = rotation ?? source.transform.rotation;
                foreach (KeyValuePair<Object, Object> pair in map.ToList())
                {
                    if (pair.Key is Component from && !(from is Transform))
                    {
                        CopyFields(from, (Component)pair.Value, map);
                    }
                }
            }
            finally
            {
                deferAwake--;
            }
            List<GameObject> copies = list.Select(g => (GameObject)map[g]).ToList();
            if (created == null)
            {
                Activated(copies.Where(g => g.activeInHierarchy).ToList());
            }
            return map[original];
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only public fields of game scripts are copied here, so even private
                    // SerializeField fields are skipped, while Unity's Instantiate copies those
                    // too. Other reference values outside Remap's cases are shared with the
                    // original, whereas Unity gives the copy its own serialized values.
                    if ((!engineType && !f.IsPublic) || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object mapped))
            {
                return mapped;
            }
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            return value;
        }

        // ---- scenes and frames ----

        private static void PerformLoad()
        {
            int index = pendingLoad;
            pendingLoad = -1;
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList())
            {
                DestroyNow(go);
            }
            objects.RemoveAll(g => g.destroyed || (g.isPrefab && !g.transform.root.gameObject.keepOnLoad));
            LoadedLevel = index;
            created = new List<GameObject>();
            deferAwake++;
            try
            {
                scenes[index].build();
            }
            finally
            {
                deferAwake--;
            }
            List<GameObject> built = created;
            created = null;
            Activated(built.Where(g => !g.isPrefab && g.activeInHierarchy).ToList());
            // What an Awake destroyed goes before the first frame, so it gets no Start.
            FlushDestroys();
        }

        private static void FlushDestroys()
        {
            foreach (var d in destroys.ToList())
            {
                if (Time.time >= d.at - 0.0001f)
                {
                    destroys.Remove(d);
                    DestroyNow(d.obj);
                }
            }
        }

        private static List<MonoBehaviour> Live()
        {
            return behaviours.Where(b => !b.destroyed && b.enabledFlag && !b.gameObject.isPrefab && b.gameObject.activeInHierarchy).ToList();
        }

        /// <summary>
        /// Of the per-frame messages, only Start, Update and OnGUI are sent here, while Unity also
        /// sends FixedUpdate and LateUpdate.
        /// </summary>
        public static void RunFrame()
        {
            if (HasQuit)
            {
                return;
            }
            FrameCount++;
            Time.Advance();
            while (nextFrame.Count > 0)
            {
                nextFrame.Dequeue()();
            }
            foreach (MonoBehaviour mb in Live().Where(b => !b.started))
            {
                if (!mb.destroyed && mb.enabledFlag && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            Physics.UpdateTriggers();
            foreach (MonoBehaviour mb in Live().Where(b => b.started))
            {
                if (!mb.destroyed && mb.enabledFlag && mb.gameObject.activeInHierarchy)
                {
                    Call(mb, "Update");
                }
            }
            foreach (Coroutine c in running.ToList())
            {
                if (!c.done && Ready(c))
                {
                    Step(c);
                }
            }
            foreach (var i in invokes.ToList())
            {
                if (Time.time >= i.at - 0.0001f && invokes.Remove(i) && !i.owner.destroyed)
                {
                    CallMethod(i.owner, i.method, null);
                }
            }
            GUI.BeginFrame();
            foreach (MonoBehaviour mb in Live().Where(b => b.started))
            {
                // OnGUI is called once per frame here, whereas Unity can call it several times in
                // a frame, once for each GUI event.
                Call(mb, "OnGUI");
            }
            foreach (Coroutine c in running.ToList())
            {
                if (!c.done && c.waitFor is WaitForEndOfFrame)
                {
                    Step(c);
                }
            }
            FlushDestroys();
            if (pendingLoad >= 0)
            {
                PerformLoad();
            }
            if (quitRequested)
            {
                foreach (MonoBehaviour mb in Live())
                {
                    Call(mb, "OnApplicationQuit");
                }
                PlayerPrefs.Save();
                HasQuit = true;
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal int yieldedFrame;
        internal float resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator root, string methodName)
        {
            this.owner = owner;
            this.methodName = methodName;
            stack.Push(root);
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
            Engine.Finished(this);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public static class Time
    {
        private static double now;

        public static float time
        {
            get { return (float)now; }
        }

        public static float deltaTime { get; private set; }

        public static float timeScale = 1f;

        internal static void Advance()
        {
            // Each frame advances a fixed 0.02 seconds times timeScale, so time and deltaTime
            // never depend on the wall clock, unlike Unity, which measures the real frame time.
            deltaTime = 0.02f * timeScale;
            now += 0.02 * timeScale;
        }

        internal static void Reset()
        {
            now = 0;
            deltaTime = 0;
            timeScale = 1f;
        }
    }
}
