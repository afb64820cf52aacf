// Stand-in for the Unity engine: objects, components, the lifecycle and simulated time.
// Nothing is rendered; the host (example/) builds the scene, runs frames and presses keys through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's objects, components, lifecycle messages and coroutines on simulated
    /// 0.02-second frames that Engine runs for a host; nothing is drawn.
    /// </summary>
    public class Object
    {
        string objectName;
        internal bool destroyed;
        public virtual string name { get { return objectName; } set { objectName = value; } }
        internal virtual bool alive { get { return !destroyed; } }

        public static implicit operator bool(Object o) { return !(o is null) && o.alive; }
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || !a.alive, bNull = b is null || !b.alive;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        // Copies the GameObject (or the component's GameObject) with its children and components;
        // references inside the copied tree point at the copies.
        public static Object Instantiate(Object original)
        {
            var source = original is Component c ? c.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Value is Component to && !(to is Transform))
                    CopyFields((Component)pair.Key, to, map);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag };
            go.active = source.active;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            go.transform.parent = parent;
            foreach (var comp in source.components.Where(x => !(x is Transform)))
                map[comp] = go.AddComponent(comp.GetType());
            foreach (var child in source.transform.children.ToArray())
                CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        /// <summary>
        /// Every instance field, private or not, is copied, whereas Unity copies only serialized
        /// fields and leaves the rest at their defaults.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(from);
                    if (v is Object o && map.TryGetValue(o, out var mapped)) v = mapped;
                    else if (v is Object[] arr)
                    {
                        var copy = (Object[])arr.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy[i] is not null && map.TryGetValue(copy[i], out var m)) copy[i] = m;
                        v = copy;
                    }
                    f.SetValue(to, v);
                }
            }
        }

        // Destroys the GameObject at the end of the frame, as the engine does.
        public static void Destroy(Object obj)
        {
            // Only GameObjects can be destroyed here: passing a Component throws an
            // InvalidCastException, whereas Unity removes just that component.
            Engine.toDestroy.Add((GameObject)obj);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal string level;
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            level = Engine.loadingLevel;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Engine.NotifyActive(this, !was);
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        /// <summary>
        /// Awake and OnEnable of the new component wait for the next Engine.Frame, unlike Unity,
        /// which calls Awake during AddComponent or Instantiate on an active object.
        /// </summary>
        public Component AddComponent(Type type)
        {
            var comp = (Component)Activator.CreateInstance(type);
            comp.gameObject = this;
            components.Add(comp);
            return comp;
        }

        // Calls the method of that name, public or not, on each MonoBehaviour of this object.
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (var mb in components.OfType<MonoBehaviour>().ToArray())
                received |= mb.Receive(methodName, value);
            if (!received) Debug.Log("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            // Only the object's own name is compared, so a path with slashes, which Unity resolves
            // through the hierarchy, finds nothing.
            return Engine.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }
        public static GameObject FindWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            return Engine.objects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        }
        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        internal override bool alive { get { return gameObject.alive; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                // Local position, rotation and scale stay as they are, whereas Unity's parent
                // setter keeps the world values and changes the local ones.
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// This is the local rotation; Unity's eulerAngles is the world rotation.
        /// </summary>
        public Vector3 eulerAngles { get { return localRotation.euler; } set { localRotation = Quaternion.Euler(value); } }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    public class YieldInstruction { }
    public class Coroutine : YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return methods[(type, name)] = found;
        }

        internal bool Receive(string name, object value)
        {
            var m = FindMethod(GetType(), name);
            if (m == null) return false;
            m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
            return true;
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = FindMethod(GetType(), methodName);
            var routine = (IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
            return Engine.Start(this, methodName, routine, false);
        }
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.Start(this, null, routine, false); }
        public void StopCoroutine(string methodName)
        {
            // Invoke routines also carry the method name, so this cancels pending Invoke calls of
            // that name too, which in Unity only CancelInvoke does.
            foreach (var r in Engine.routines.Where(r => r.owner == this && r.name == methodName)) r.done = true;
        }
        public void StopAllCoroutines()
        {
            foreach (var r in Engine.routines.Where(r => r.owner == this && !r.invoke)) r.done = true;
        }
        public void Invoke(string methodName, float time) { Engine.Start(this, methodName, InvokeLater(methodName, time), true); }
        IEnumerator InvokeLater(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Receive(methodName, null);
        }
    }

    // The host's side of the engine: levels, frames, keys and the saved preferences.
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner; public string name; public IEnumerator it; public bool invoke, done;
            public float at; public int frame;
        }

        // The objects not yet destroyed: DestroyNow takes an object out as it marks it destroyed.
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> toDestroy = new List<GameObject>();
        internal static List<Routine> routines = new List<Routine>();
        static List<(float at, Action act)> later = new List<(float, Action)>();
        static readonly List<(string name, Action build)> levels = new List<(string, Action)>();
        internal static string loadingLevel, pendingLevel;
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static int frameCount;
        static float fixedTime;
        public const float FrameTime = 0.02f;
        public static bool QuitRequested;
        internal static string PrefsPath;

        public static IEnumerable<GameObject> Objects { get { return objects; } }

        // Registers a level; the first one is the level the program starts in. build adds its objects.
        public static void AddLevel(string name, Action build)
        {
            levels.Add((name, build));
            if (levels.Count == 1) { Application.loadedLevel = 0; Application.loadedLevelName = name; }
        }

        // Reads the saved preferences; the host then builds the first level's scene and runs frames.
        public static void Begin(string prefsPath)
        {
            PrefsPath = prefsPath;
            PlayerPrefs.Load(prefsPath);
        }

        public static void End() { PlayerPrefs.Save(); }

        // Drops every object, level, routine and setting: a fresh engine (tests start from it).
        public static void Reset()
        {
            foreach (var go in objects.ToArray()) DestroyNow(go);
            objects.Clear(); toDestroy.Clear(); routines.Clear(); later.Clear(); levels.Clear(); keys.Clear();
            loadingLevel = pendingLevel = null;
            frameCount = 0; fixedTime = 0; QuitRequested = false;
            Time.time = Time.realtimeSinceStartup = 0; Time.timeScale = 1;
            PlayerPrefs.values.Clear(); PrefsPath = null;
            Application.platform = RuntimePlatform.Android;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            SystemInfo.supportsVibration = true;
            PhotonNetwork.room = null; PhotonNetwork.connected = false;
        }

        public static void PressKey(KeyCode key) { keys.Add(key); }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - FrameTime / 2 && !QuitRequested; t += FrameTime) Frame();
        }

        public static void Frame()
        {
            if (pendingLevel != null) LoadPending();
            Awaken();
            frameCount++;
            Time.time += FrameTime * Time.timeScale;
            Time.realtimeSinceStartup += FrameTime;
            while (fixedTime + 0.02f <= Time.time)
            {
                fixedTime += 0.02f;
                CallAll("FixedUpdate");
            }
            // LateUpdate is never sent, unlike Unity, which calls it each frame after Update.
            CallAll("Update");
            keys.Clear();
            // Routines keep stepping while their object is inactive, whereas Unity stops a
            // behaviour's coroutines when its GameObject is deactivated.
            foreach (var r in routines.ToArray())
                if (!r.done && r.owner && frameCount >= r.frame && Time.time >= r.at) Step(r);
            routines.RemoveAll(r => r.done || !r.owner);
            foreach (var l in later.Where(l => l.at <= Time.realtimeSinceStartup).ToArray())
            {
                later.Remove(l);
                l.act();
            }
            Flush();
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return objects.ToArray().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray());
        }

        static void Awaken()
        {
            foreach (var mb in Behaviours().Where(b => !b.awoken).ToArray())
            {
                mb.awoken = true;
                mb.Receive("Awake", null);
                if (mb.enabled) mb.Receive("OnEnable", null);
            }
            foreach (var mb in Behaviours().Where(b => b.awoken && !b.started && b.enabled).ToArray())
            {
                mb.started = true;
                mb.Receive("Start", null);
            }
        }

        static void CallAll(string method)
        {
            foreach (var mb in Behaviours())
                if (mb.alive && mb.enabled && mb.gameObject.activeInHierarchy && mb.started) mb.Receive(method, null);
        }

        // Sends a message to every behaviour that has it, as the engine's callbacks and Photon's do.
        internal static void Broadcast(string method, object value = null)
        {
            foreach (var mb in Behaviours()) if (mb.awoken && mb.alive) mb.Receive(method, value);
        }

        internal static void NotifyActive(GameObject go, bool nowActive)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().Where(b => b.awoken && b.enabled))
                mb.Receive(nowActive ? "OnEnable" : "OnDisable", null);
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.active) NotifyActive(child.gameObject, nowActive);
        }

        internal static Coroutine Start(MonoBehaviour owner, string name, IEnumerator it, bool invoke)
        {
            var r = new Routine { owner = owner, name = name, it = it, invoke = invoke };
            routines.Add(r);
            Step(r);
            return new Coroutine();
        }

        static void Step(Routine r)
        {
            if (!r.it.MoveNext()) { r.done = true; return; }
            r.at = r.it.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
            r.frame = frameCount + 1;
        }

        internal static void After(float realSeconds, Action act)
        {
            later.Add((Time.realtimeSinceStartup + realSeconds, act));
        }

        internal static void RequestLevel(string name)
        {
            if (levels.Any(l => l.name == name)) pendingLevel = name;
            else Debug.Log("Level '" + name + "' couldn't be loaded");
        }

        static void LoadPending()
        {
            string name = pendingLevel;
            pendingLevel = null;
            foreach (var go in objects.Where(g => g.level != null && g.transform.parent is null).ToArray()) DestroyNow(go);
            int index = levels.FindIndex(l => l.name == name);
            Application.loadedLevel = index;
            Application.loadedLevelName = name;
            loadingLevel = name;
            levels[index].build?.Invoke();
            loadingLevel = null;
            Awaken();
            Broadcast("OnLevelWasLoaded", index);
        }

        static void Flush()
        {
            foreach (var go in toDestroy.ToArray()) DestroyNow(go);
            toDestroy.Clear();
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
            if (go.activeInHierarchy)
                foreach (var mb in go.components.OfType<MonoBehaviour>().Where(b => b.awoken && b.enabled))
                    mb.Receive("OnDisable", null);
            // OnDestroy is never sent, though Unity calls it on destroyed behaviours.
            go.destroyed = true;
            go.transform.parent = null;
            objects.Remove(go);
        }
    }
}
