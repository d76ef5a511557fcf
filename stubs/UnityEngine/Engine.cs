// Stand-in for the Unity engine (UnityEngine): the player loop that a host drives. One Engine.Frame call
// runs a frame (Start, trigger messages, Update, coroutines); the host gives Input, Screen and
// Application their values, loads scenes and registers the builders that Application.LoadLevel runs by
// name. Also Time, Input, Screen, Application, Debug, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static int frame;

        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 acceleration;
        public static int screenWidth = 1280;
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static readonly List<string> sounds = new List<string>();
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object wait;
            public int frame;
            public float until;
        }

        public static void Frame(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour b in Live())
            {
                if (!b.started && b.enabled && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            Triggers();
            foreach (MonoBehaviour b in Live())
            {
                if (b.started && b.enabled && b.gameObject.activeInHierarchy && !b.destroyed)
                    Send(b, "Update");
            }
            foreach (Routine r in routines.ToArray())
            {
                if (!(r.wait is WaitForEndOfFrame) && r.frame < frame && Ready(r))
                    Step(r);
            }
            foreach (Routine r in routines.ToArray())
            {
                if (r.wait is WaitForEndOfFrame)
                    Step(r);
            }
            keysDown.Clear();
        }

        public static void LoadScene()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.keepOnLoad)
                    Destroy(go);
            }
            touching.Clear();
        }

        private static List<MonoBehaviour> Live()
        {
            List<MonoBehaviour> live = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components)
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && b.awoken)
                        live.Add(b);
                }
            }
            return live;
        }

        private static bool Ready(Routine r)
        {
            WWW www = r.wait as WWW;
            if (www != null)
                return www.isDone;
            return !(r.wait is WaitForSeconds) || Time.time >= r.until;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Step(r);
            return new Coroutine();
        }

        private static void Step(Routine r)
        {
            bool more = false;
            // Only destruction ends a routine here; Unity also stops a behaviour's coroutines when
            // its GameObject is deactivated.
            if (!r.owner.destroyed)
            {
                try
                {
                    more = r.body.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            if (!more)
            {
                routines.Remove(r);
                return;
            }
            r.wait = r.body.Current;
            r.frame = frame;
            WaitForSeconds seconds = r.wait as WaitForSeconds;
            if (seconds != null)
                r.until = Time.time + seconds.seconds;
        }

        /// <summary>
        /// Any two enabled, overlapping colliders get trigger messages here, and only the first
        /// Collider of each object takes part; Unity sends them only when one collider is a trigger
        /// and one of the pair has a Rigidbody.
        /// </summary>
        private static void Triggers()
        {
            List<Collider> colliders = new List<Collider>();
            foreach (GameObject go in objects.ToArray())
            {
                Collider c = go.activeInHierarchy ? go.GetComponent<Collider>() : null;
                if (c != null && c.enabled)
                    colliders.Add(c);
            }
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if (Overlap(colliders[i], colliders[j]))
                        now.Add((colliders[i], colliders[j]));
                }
            }
            foreach ((Collider, Collider) pair in touching)
            {
                if (!now.Contains(pair) && pair.Item1 && pair.Item2)
                    Touch(pair, "OnTriggerExit");
            }
            foreach ((Collider, Collider) pair in now)
                Touch(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            touching = now;
        }

        /// <summary>
        /// Tests axis-aligned boxes built from position and size alone, ignoring rotation and
        /// scale, whereas Unity's physics uses the collider's full shape.
        /// </summary>
        private static bool Overlap(Collider a, Collider b)
        {
            Vector3 d = a.transform.position - b.transform.position;
            Vector3 reach = (a.size + b.size) / 2f;
            return Math.Abs(d.x) < reach.x && Math.Abs(d.y) < reach.y && Math.Abs(d.z) < reach.z;
        }

        private static void Touch((Collider, Collider) pair, string message)
        {
            foreach (Component c in pair.Item1.gameObject.components.ToArray())
                Send(c, message, pair.Item2);
            foreach (Component c in pair.Item2.gameObject.components.ToArray())
                Send(c, message, pair.Item1);
        }

        internal static MethodInfo Method(Type type, string name, int parameters)
        {
            MethodInfo found;
            if (methods.TryGetValue((type, name, parameters), out found))
                return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == parameters)
                        found = m;
                }
            }
            methods[(type, name, parameters)] = found;
            return found;
        }

        internal static void Send(Component target, string message, params object[] args)
        {
            if (!(target is MonoBehaviour) || target.destroyed)
                return;
            MethodInfo m = Method(target.GetType(), message, args.Length);
            if (m == null)
                return;
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            go.components.Add(c);
            if (go.activeInHierarchy)
                Awaken(c);
            return c;
        }

        private static void Awaken(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null || b.awoken)
                return;
            Send(b, "Awake");
            b.awoken = true;
            if (b.enabled && !b.destroyed)
                Send(b, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (Component c in go.components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b is MonoBehaviour && !b.awoken)
                    Awaken(b);
                else if (b != null && b.enabled)
                    Send(b, "OnEnable");
            }
            foreach (Transform child in go.transform.children.ToArray())
                Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (Component c in go.components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null && b.awoken && b.enabled)
                    Send(b, "OnDisable");
            }
            foreach (Transform child in go.transform.children.ToArray())
                Deactivate(child.gameObject);
        }

        /// <summary>
        /// Takes effect at once, inside the call, whereas Unity's Object.Destroy waits until after
        /// the current Update loop; this stub also never sends OnDestroy, which Unity does.
        /// </summary>
        internal static void Destroy(Object obj)
        {
            Component component = obj as Component;
            if (component != null)
            {
                Behaviour b = component as Behaviour;
                if (b != null && b.awoken && b.enabled && b.gameObject.activeInHierarchy)
                    Send(b, "OnDisable");
                component.gameObject.components.Remove(component);
                component.destroyed = true;
                return;
            }
            GameObject go = (GameObject)obj;
            Deactivate(go);
            go.transform.SetParent(null, false);
            Forget(go);
        }

        private static void Forget(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components)
                c.destroyed = true;
            foreach (Transform child in go.transform.children.ToArray())
                Forget(child.gameObject);
        }

        internal static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = Copy(original, null, map);
            foreach (Object copy in map.Values)
            {
                if (copy is Component && !(copy is Transform))
                    Remap(copy, map);
            }
            Activate(clone);
            return clone;
        }

        private static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(parent == null ? original.name + "(Clone)" : original.name);
            go.layer = original.layer;
            go.activeSelfValue = original.activeSelfValue;
            map[original] = go;
            map[original.transform] = go.transform;
            go.transform.parentTransform = parent;
            if (parent != null)
                parent.children.Add(go.transform);
            go.transform.localPosition = parent == null ? original.transform.position : original.transform.localPosition;
            go.transform.localRotation = parent == null ? original.transform.rotation : original.transform.localRotation;
            go.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components)
            {
                if (c is Transform)
                    continue;
                Component copy = (Component)c.CloneMembers();
                copy.gameObject = go;
                if (copy is MonoBehaviour)
                {
                    ((MonoBehaviour)copy).awoken = false;
                    ((MonoBehaviour)copy).started = false;
                }
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in original.transform.children)
                Copy(child.gameObject, go.transform, map);
            return go;
        }

        private static void Remap(Object copy, Dictionary<Object, Object> map)
        {
            for (Type t = copy.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(copy);
                    Object reference = value as Object;
                    Object mapped;
                    if (!ReferenceEquals(reference, null) && map.TryGetValue(reference, out mapped))
                    {
                        f.SetValue(copy, mapped);
                    }
                    else if (value is Array)
                    {
                        Array array = (Array)((Array)value).Clone();
                        for (int i = 0; i < array.Length; i++)
                        {
                            Object item = array.GetValue(i) as Object;
                            if (!ReferenceEquals(item, null) && map.TryGetValue(item, out mapped))
                                array.SetValue(mapped, i);
                        }
                        f.SetValue(copy, array);
                    }
                }
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1f;
    }

    public enum KeyCode
    {
        C,
        Escape,
        Space
    }

    public static class Input
    {
        public static Vector3 acceleration { get { return Engine.acceleration; } }

        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.keysDown.Contains(key);
        }

        public static float GetAxis(string axisName)
        {
            float value;
            return Engine.axes.TryGetValue(axisName, out value) ? value : 0f;
        }
    }

    public static class Screen
    {
        public static int width { get { return Engine.screenWidth; } }
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        Android
    }

    public static class Application
    {
        public static RuntimePlatform platform { get { return Engine.platform; } }

        /// <summary>
        /// Unloads the scene and runs the registered builder at once; a name that is not registered
        /// throws KeyNotFoundException from the dictionary, whereas Unity reports an error.
        /// </summary>
        public static void LoadLevel(string name)
        {
            Engine.LoadScene();
            Engine.scenes[name]();
        }

        /// <summary>
        /// Always true here; Unity returns false for a level that is not in the build.
        /// </summary>
        public static bool CanStreamedLevelBeLoaded(string levelName)
        {
            return true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine(exception);
        }
    }

    public sealed class Coroutine
    {
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }
}
