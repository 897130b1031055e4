// Stand-in for the Unity engine (a host program, not rebuilt): the scene of GameObjects, the MonoBehaviour
// life cycle, coroutines and the frame loop, written from what the game's scripts call and working as Unity
// runs them. What a player would see or hear is printed, one line each. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's part: the scene, its frames, and the lines printed for the player.</summary>
    public static class Engine
    {
        public static TextWriter Out = Console.Out;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static bool loading;
        static readonly List<(GameObject go, double time)> doomed = new List<(GameObject, double)>();

        public static void Print(string line)
        {
            Out.WriteLine(line);
        }

        internal static string Number(float v)
        {
            return (Math.Round(v, 2) + 0.0).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>Runs a script's code; what it throws is printed as an error and the frame goes on.</summary>
        public static void Try(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Print("error " + e.GetType().Name + ": " + e.Message);
            }
        }

        /// <summary>Drops the scene and starts an empty one; what is made until Load is not enabled yet.</summary>
        public static void NewScene()
        {
            foreach (GameObject go in roots.SelectMany(r => r.Tree()).ToList()) go.Kill();
            roots.Clear();
            doomed.Clear();
            Camera.onPreRender = null;
            Time.now = 0;
            Time.frameCount = 0;
            loading = true;
        }

        /// <summary>Loads the scene that was built: OnEnable for every active component, in scene order.</summary>
        public static void Load()
        {
            loading = false;
            foreach (MonoBehaviour b in Behaviours()) b.Enable();
        }

        /// <summary>Takes a built object out of the scene: a prefab, never started, updated or found.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            roots.Remove(go);
            go.sceneRoot = false;
            return go;
        }

        internal static List<MonoBehaviour> Behaviours()
        {
            return roots.ToList().SelectMany(g => g.Tree()).Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        internal static void Destroy(GameObject go, float delay)
        {
            doomed.Add((go, Time.now + delay));
        }

        /// <summary>One frame: Start, Update, coroutines, the cameras' callbacks, then what was destroyed goes.</summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.now += deltaTime;
            Time.frameCount++;
            List<MonoBehaviour> all = Behaviours();
            foreach (MonoBehaviour b in all)
            {
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    b.Call("Start");
                }
            }
            foreach (MonoBehaviour b in all)
            {
                // Only Start and Update are called in this stub, unlike Unity, which also calls
                // FixedUpdate and LateUpdate each frame.
                if (b.started && b.isActiveAndEnabled) b.Call("Update");
            }
            foreach (MonoBehaviour b in all)
            {
                if (b.isActiveAndEnabled) b.StepCoroutines();
            }
            foreach (Camera cam in all.OfType<Camera>())
            {
                if (!cam.isActiveAndEnabled || Camera.onPreRender == null) continue;
                foreach (Camera.CameraCallback callback in Camera.onPreRender.GetInvocationList())
                {
                    Try(() => callback(cam));
                }
            }
            foreach (var d in doomed.ToList())
            {
                if (d.time > Time.now) continue;
                doomed.Remove(d);
                d.go.DestroyNow();
            }
            Input.pressed = false;
            Input.released = false;
        }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>Clones the prefab with its children and its components' field values, into the scene.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // The original must be a GameObject here: a component passed in gives null and throws,
            // unlike Unity, which clones that component's GameObject and returns the copy of the
            // component.
            GameObject clone = (original as GameObject).Clone(null);
            clone.name += "(Clone)";
            clone.transform.localPosition = position;
            clone.transform.localRotation = rotation;
            Engine.Print("new " + clone.name + " " + Engine.Number(position.x) + " " + Engine.Number(position.y));
            if (!Engine.loading)
            {
                foreach (GameObject go in clone.Tree().Where(g => g.activeInHierarchy).ToList())
                {
                    foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList()) b.Enable();
                }
            }
            return clone as T;
        }

        /// <summary>Destroys the object at the end of the frame, or once that many seconds have passed.</summary>
        public static void Destroy(Object obj, float t = 0)
        {
            // Only a GameObject is destroyed here; a Component or other Object passed in is
            // ignored, unlike Unity, which removes the component or destroys the object.
            if (obj is GameObject go) Engine.Destroy(go, t);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool sceneRoot;
        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Type transformType = components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
            transform = (Transform)Attach((Component)Activator.CreateInstance(transformType));
            Engine.roots.Add(this);
            sceneRoot = true;
            foreach (Type t in components.Where(t => t != transformType)) AddComponent(t);
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!activeSelf || destroyed) return false;
                return transform.parent == null ? sceneRoot : transform.parent.gameObject.activeInHierarchy;
            }
        }

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (Transform child in transform.children.ToList())
            {
                foreach (GameObject go in child.gameObject.Tree()) yield return go;
            }
        }

        /// <summary>Finds an active object of the scene by name.</summary>
        public static GameObject Find(string name)
        {
            // The name is matched whole, so a name with '/' finds nothing here, unlike Unity,
            // which treats it as a path through the hierarchy.
            return Engine.roots.ToList().SelectMany(r => r.Tree()).FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = Attach((Component)Activator.CreateInstance(type, true));
            if (c is MonoBehaviour b && activeInHierarchy && !Engine.loading) b.Enable();
            return c;
        }

        Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (Root().sceneRoot && !destroyed) Engine.Print((value ? "show " : "hide ") + name);
            if (was == activeInHierarchy || Engine.loading) return;
            activeSelf = true;
            List<MonoBehaviour> changed = Tree().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            activeSelf = value;
            foreach (MonoBehaviour b in changed)
            {
                if (value) b.Enable();
                else b.Disable();
            }
        }

        /// <summary>Calls the method of that name on the object's components; an error where none has it.</summary>
        public void SendMessage(string methodName)
        {
            bool received = false;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
            {
                received |= b.Call(methodName);
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        GameObject Root()
        {
            return transform.parent == null ? this : transform.parent.gameObject.Root();
        }

        internal GameObject Clone(Transform parent)
        {
            GameObject clone = new GameObject(name, transform.GetType());
            clone.activeSelf = activeSelf;
            clone.transform.SetParent(parent);
            clone.transform.localPosition = transform.localPosition;
            clone.transform.localRotation = transform.localRotation;
            clone.transform.localScale = transform.localScale;
            foreach (Component c in components.Where(c => !(c is Transform)))
            {
                Component copy = clone.Attach((Component)Activator.CreateInstance(c.GetType(), true));
                for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Field values are copied as they stand, so a field pointing at another
                        // object inside the prefab still points at the prefab's object, unlike
                        // Unity, which redirects such references to the clone's matching objects.
                        f.SetValue(copy, f.GetValue(c));
                    }
                }
            }
            foreach (Transform child in transform.children) child.gameObject.Clone(clone.transform);
            return clone;
        }

        internal void DestroyNow()
        {
            if (destroyed) return;
            List<GameObject> tree = Tree().ToList();
            foreach (GameObject go in tree)
            {
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (b.isActiveAndEnabled) b.Disable();
                    b.Call("OnDestroy");
                }
            }
            Engine.Print("gone " + name);
            transform.SetParent(null);
            Engine.roots.Remove(this);
            foreach (GameObject go in tree) go.Kill();
        }

        internal void Kill()
        {
            destroyed = true;
            sceneRoot = false;
            foreach (Component c in components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour b) b.StopAllCoroutines();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public bool TryGetComponent<T>(out T component)
        {
            return gameObject.TryGetComponent(out component);
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.localToWorldMatrix.MultiplyPoint(localPosition); }
            set { localPosition = parent == null ? value : parent.localToWorldMatrix.inverse.MultiplyPoint(value); }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
                return parent == null ? local : parent.localToWorldMatrix * local;
            }
        }

        public void SetParent(Transform newParent)
        {
            if (parent != null) parent.children.Remove(this);
            parent = newParent;
            if (parent != null)
            {
                parent.children.Add(this);
                Engine.roots.Remove(gameObject);
            }
        }

        /// <summary>A direct child by name, active or not.</summary>
        public Transform Find(string name)
        {
            // Only a direct child's name is matched, with no path lookup as Unity has.
            return children.FirstOrDefault(c => c.gameObject.name == name);
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
        }

        public void Rotate(float x, float y, float z)
        {
            Rotate(new Vector3(x, y, z));
        }
    }

    public class MonoBehaviour : Component
    {
        class Routine
        {
            public IEnumerator body;
            public Func<bool> ready;
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        readonly List<Routine> routines = new List<Routine>();
        internal bool started;

        public bool isActiveAndEnabled
        {
            // Scripts have no enabled flag in this stub, so one counts as active and enabled
            // whenever its GameObject is active in the hierarchy, unlike Unity, where
            // Behaviour.enabled also decides.
            get { return gameObject.activeInHierarchy; }
        }

        /// <summary>Calls the life-cycle or message method of that name, whatever its access, if the script has one.</summary>
        internal bool Call(string name)
        {
            MethodInfo m;
            if (!methods.TryGetValue((GetType(), name), out m))
            {
                for (Type t = GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                }
                methods[(GetType(), name)] = m;
            }
            if (m == null) return false;
            Engine.Try(() => m.Invoke(this, null));
            return true;
        }

        internal void Enable()
        {
            Call("OnEnable");
        }

        internal void Disable()
        {
            StopAllCoroutines();
            Call("OnDisable");
        }

        /// <summary>Runs the coroutine to its first yield; the frames run the rest.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            // StartCoroutine returns nothing here, unlike Unity, which returns a Coroutine that
            // can be yielded on or stopped by itself.
            Routine r = new Routine { body = routine };
            routines.Add(r);
            Step(r);
        }

        public void StopAllCoroutines()
        {
            routines.Clear();
        }

        internal void StepCoroutines()
        {
            foreach (Routine r in routines.ToList())
            {
                if (routines.Contains(r) && r.ready()) Step(r);
            }
        }

        void Step(Routine r)
        {
            bool more = false;
            Engine.Try(() => more = r.body.MoveNext());
            if (!more)
            {
                routines.Remove(r);
                return;
            }
            int frame = Time.frameCount;
            object wait = r.body.Current;
            if (wait is WaitForSeconds w)
            {
                double until = Time.now + w.seconds;
                r.ready = () => Time.frameCount > frame && Time.now >= until;
            }
            else if (wait is AsyncOperation op)
            {
                r.ready = () => op.isDone;
            }
            else
            {
                r.ready = () => Time.frameCount > frame;
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation
    {
        volatile bool done;

        public bool isDone
        {
            get { return done; }
            internal set { done = value; }
        }
    }

    public static class Time
    {
        internal static double now;
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }

        public static float time
        {
            get { return (float)now; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Print("log " + message);
        }

        public static void LogError(object message)
        {
            Engine.Print("error " + message);
        }
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();

        /// <summary>An int from min up to max, max excluded.</summary>
        public static int Range(int min, int max)
        {
            return min < max ? rng.Next(min, max) : min;
        }

        /// <summary>A float from min to max, both ends included.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * (rng.Next() / (float)(int.MaxValue - 1));
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here so that Scene can fix the size; in Unity these are read-only and come from
        /// the window.
        /// </summary>
        public static int width { get; set; }
        public static int height { get; set; }
    }

    /// <summary>The mouse, as the start sets it: a press or release counts in the frame in which it arrives.</summary>
    public static class Input
    {
        /// <summary>
        /// Settable here, through SetMouseButton too; in Unity the mouse position is read-only, and
        /// here only button 0 is ever pressed, while Unity also reports buttons 1 and 2.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
        internal static bool pressed;
        internal static bool released;

        public static void SetMouseButton(bool down)
        {
            if (down) pressed = true;
            else released = true;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && pressed;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && released;
        }
    }

    /// <summary>Kept in a file, so that what is set lasts from one run to the next.</summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept as a JSON file under the user's application-data folder and read again on every
        /// call, unlike Unity, which keeps PlayerPrefs in the registry or a platform preferences
        /// file and holds them in memory until saved.
        /// </summary>
        public static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "xline", "playerprefs.json");

        static Dictionary<string, string> Load()
        {
            return File.Exists(path)
                ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                : new Dictionary<string, string>();
        }

        static void Save(string key, string value)
        {
            Dictionary<string, string> prefs = Load();
            prefs[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, System.Text.Json.JsonSerializer.Serialize(prefs));
        }

        public static bool HasKey(string key)
        {
            return Load().ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            return Load().TryGetValue(key, out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : 0;
        }

        public static string GetString(string key)
        {
            return Load().TryGetValue(key, out string v) ? v : "";
        }

        public static void SetInt(string key, int value)
        {
            Save(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void SetString(string key, string value)
        {
            Save(key, value);
        }
    }
}
