// Stand-in for the Unity engine (UnityEngine core): objects, components, messages, the frame loop
// and scenes. Unity cannot run here and is not rebuilt; this keeps what the game's scripts call and
// the behaviour they rely on. Host side (the part Unity's player does): Engine.Reset, RegisterScene,
// Prefab, Press and Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public enum Space { World, Self }

    /// <summary>The host's calls: scenes, prefabs, key presses and frames.</summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> loading;
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static List<Action> nextFrame = new List<Action>();
        internal static Dictionary<Type, object> singletons = new Dictionary<Type, object>();
        internal static System.Random random = new System.Random(1);
        internal static int frame;
        internal static double time;
        static List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        static List<Object> doomed = new List<Object>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Destroys every object, clears time, input and the plug-in stand-ins, and opens the PlayerPrefs file.</summary>
        public static void Reset(string prefsFile)
        {
            foreach (var go in objects.ToList())
                if (go.transform.parent == null) DestroyNow(go);
            objects.Clear(); routines.Clear(); nextFrame.Clear(); invokes.Clear(); doomed.Clear(); singletons.Clear();
            Physics.touching.Clear();
            random = new System.Random(1);
            frame = 0; time = 0; Time.timeScale = 1;
            Screen.SetResolution(1920, 1080, true);
            Input.pressed.Clear(); Input.down.Clear();
            PlayerPrefs.Open(prefsFile);
            global::UM_AdManager.interstitialsShown = 0;
            Advertisements.Advertisement.shows = 0;
            Purchasing.UnityPurchasing.receipts.Clear();
        }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Turns an object built by the host into a template: no messages, no physics, not found.</summary>
        public static GameObject Prefab(GameObject root)
        {
            foreach (var g in root.Tree()) { g.prefab = true; objects.Remove(g); }
            return root;
        }

        /// <summary>The key reads as pressed (GetKeyDown) during the next frame.</summary>
        public static void Press(KeyCode key) { Input.pressed.Add(key); }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        internal static void LoadScene(string name)
        {
            foreach (var go in objects.ToList())
                if (go.transform.parent == null && !go.persistent) DestroyNow(go);
            loading = new List<GameObject>();
            scenes[name]();
            var made = loading;
            loading = null;
            foreach (var go in made)
                if (go && !go.prefab && go.activeInHierarchy) Awaken(go);
        }

        static void Frame()
        {
            frame++;
            Input.down = Input.pressed;
            Input.pressed = new HashSet<KeyCode>();
            var later = nextFrame.ToList();
            nextFrame.Clear();
            foreach (var action in later) action();
            foreach (var b in Behaviours())
                if (!b.started && Ready(b)) { b.started = true; Send(b, "Start"); }
            if (Time.timeScale > 0)
            {
                time += Time.deltaTime;
                // FixedUpdate and physics run exactly once per frame with that frame's deltaTime,
                // whereas Unity runs FixedUpdate zero or more times per frame at its fixed
                // timestep.
                Broadcast("FixedUpdate");
                Physics.Step();
            }
            Broadcast("Update");
            if (Time.timeScale > 0)
            {
                foreach (var i in invokes.Where(i => i.due <= time + 1e-6).ToList())
                {
                    invokes.Remove(i);
                    if (i.owner) Send(i.owner, i.method);
                }
                foreach (var r in routines.ToList())
                    if (routines.Contains(r) && frame >= r.frame && time >= r.time - 1e-6) r.Next();
            }
            Broadcast("LateUpdate");
            foreach (var b in Behaviours())
            {
                var animator = b.GetComponent<Animator>();
                // Sends OnAnimatorIK, with layer 0, to every ready behaviour on an object with an
                // enabled Animator, after LateUpdate. Unity calls it during the animation update,
                // before LateUpdate, and only for layers with IK Pass turned on.
                if (Ready(b) && animator && animator.enabled) Send(b, "OnAnimatorIK", 0);
            }
            foreach (var o in doomed.ToList()) DestroyNow(o);
            doomed.Clear();
            Input.down.Clear();
        }

        static List<MonoBehaviour> Behaviours() =>
            objects.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        static bool Ready(MonoBehaviour b) => b && b.awoken && b.enabled && b.gameObject.activeInHierarchy;

        static void Broadcast(string message)
        {
            foreach (var b in Behaviours())
                if (b.started && Ready(b)) Send(b, message);
        }

        /// <summary>Calls the named message, private ones included, if the behaviour's class has it.</summary>
        internal static void Send(Component c, string name, params object[] args)
        {
            if (!messages.TryGetValue((c.GetType(), name), out var method))
            {
                for (var t = c.GetType(); method == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                    method = t.GetMethod(name, All);
                messages[(c.GetType(), name)] = method;
            }
            if (method == null) return;
            try { method.Invoke(c, method.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        internal static void SendAll(GameObject go, string name, params object[] args)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList()) Send(b, name, args);
        }

        /// <summary>Awake once, then OnEnable, for the behaviours of an object that has become active.</summary>
        internal static void Awaken(GameObject go)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!go || !go.activeInHierarchy) return;
                if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
                if (b && b.enabled && !b.live) { b.live = true; Send(b, "OnEnable"); }
            }
        }

        internal static void Disable(IEnumerable<GameObject> gone)
        {
            foreach (var b in gone.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
            {
                routines.RemoveAll(r => ReferenceEquals(r.owner, b));
                if (b.live) { b.live = false; Send(b, "OnDisable"); }
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay) { invokes.Add((owner, method, time + delay)); }

        internal static void CancelInvoke(MonoBehaviour owner, string method = null) { invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && (method == null || i.method == method)); }

        internal static void Destroy(Object o)
        {
            if (o && !doomed.Contains(o)) doomed.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            var go = o as GameObject;
            var parts = go != null ? go.Tree().SelectMany(g => g.components).ToList() : new List<Component> { (Component)o };
            if (go != null && go.activeInHierarchy) Disable(go.Tree().ToList());
            else if (o is MonoBehaviour b && b.live) Disable(new[] { b.gameObject });
            foreach (var c in parts)
            {
                if (c is MonoBehaviour b && b.awoken) Send(b, "OnDestroy");
                if (c is MonoBehaviour m) CancelInvoke(m);
                c.destroyed = true;
            }
            if (go == null) { ((Component)o).gameObject.components.Remove((Component)o); return; }
            foreach (var g in go.Tree().ToList()) { g.destroyed = true; objects.Remove(g); }
            go.transform.parentTransform?.children.Remove(go.transform);
        }

        /// <summary>A live copy of a hierarchy: references into it point at the copy, Awake runs at once.</summary>
        internal static T Instantiate<T>(T original) where T : Object
        {
            var source = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            foreach (var g in source.Tree())
            {
                map[g] = g.Copy();
                foreach (var c in g.components) map[c] = c.Copy();
            }
            foreach (var copy in map.Values.ToList()) Remap(copy, map);
            var root = (GameObject)map[source];
            root.transform.parentTransform = null;
            root.name = source.name + "(Clone)";
            foreach (var g in root.Tree().ToList()) { g.prefab = g.persistent = false; objects.Add(g); }
            if (root.activeInHierarchy)
                foreach (var g in root.Tree().ToList())
                    if (g.activeInHierarchy) Awaken(g);
            return (T)map[original];
        }

        static void Remap(object target, Dictionary<Object, Object> map)
        {
            var type = target.GetType();
            if (!fields.TryGetValue(type, out var list))
            {
                var all = new List<FieldInfo>();
                for (var t = type; t != null; t = t.BaseType) all.AddRange(t.GetFields(All));
                fields[type] = list = all.ToArray();
            }
            foreach (var f in list) f.SetValue(target, RemapValue(f.GetValue(target), map));
        }

        static object RemapValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                case string _:
                    return value;
                case Object o:
                    return map.TryGetValue(o, out var copy) ? copy : o;
                case Array array:
                    var newArray = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(RemapValue(array.GetValue(i), map), i);
                    return newArray;
                case IDictionary dictionary:
                    return Activator.CreateInstance(value.GetType(), dictionary);
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(RemapValue(item, map));
                    return newList;
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || !type.IsDefined(typeof(SerializableAttribute), false)) return value;
            if (!type.IsValueType) value = typeof(object).GetMethod("MemberwiseClone", All).Invoke(value, null);
            Remap(value, map);
            return value;
        }

        /// <summary>As Unity's serializer does, a serialized string, array, list or [Serializable] class is never null.</summary>
        internal static void FillSerialized(object target)
        {
            for (var t = target.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(All))
                {
                    if (f.GetValue(target) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    var type = f.FieldType;
                    if (type == typeof(string)) f.SetValue(target, "");
                    else if (type.IsArray) f.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                    else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(type));
                    else if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(type))
                    {
                        var value = Activator.CreateInstance(type);
                        FillSerialized(value);
                        f.SetValue(target, value);
                    }
                }
        }
    }

    public class Object
    {
        static int count;
        internal int id = ++count;
        internal bool destroyed;
        string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        /// <summary>
        /// Copies every field, private and non-serialized ones too, whereas Unity's Instantiate
        /// copies only serialized fields.
        /// </summary>
        internal Object Copy()
        {
            var copy = (Object)MemberwiseClone();
            copy.id = ++count;
            if (copy is MonoBehaviour b) b.awoken = b.started = b.live = false;
            return copy;
        }

        /// <summary>Unity's rule: a destroyed object equals null and is false.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o != null;

        public static void Destroy(Object obj) => Engine.Destroy(obj);

        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static T Instantiate<T>(T original) where T : Object => Engine.Instantiate(original);

        /// <summary>
        /// Marks the root of the target's hierarchy as persistent, whereas Unity's
        /// DontDestroyOnLoad works only on root objects and leaves a child as it is.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var t = (target as GameObject ?? ((Component)target).gameObject).transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.persistent = true;
        }

        /// <summary>
        /// Gives only the name, which is what the HUD prints for sprites, whereas Unity's ToString
        /// adds the type, as in Name (UnityEngine.GameObject).
        /// </summary>
        public override string ToString() => name;
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool prefab, persistent;
        bool activeSelfValue = true;
        Transform transformValue;
        /// <summary>
        /// Any string is accepted here, whereas Unity throws when a tag is not defined in its tag
        /// list.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            transformValue = new Transform { gameObject = this };
            components.Add(transformValue);
            Engine.objects.Add(this);
            Engine.loading?.Add(this);
        }

        public Transform transform => transformValue;

        public bool activeSelf => activeSelfValue;

        public bool activeInHierarchy => activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        bool Live => !prefab && !destroyed && Engine.loading == null;

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (var child in transform.children.ToList())
                foreach (var g in child.gameObject.Tree()) yield return g;
        }

        /// <summary>OnEnable/OnDisable (and a first Awake) for the objects whose active state changes.</summary>
        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            var wasActive = Tree().Where(g => g.activeInHierarchy).ToList();
            activeSelfValue = value;
            if (!Live) return;
            if (value) { foreach (var g in Tree().ToList()) if (g.activeInHierarchy) Engine.Awaken(g); }
            else Engine.Disable(wasActive);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            Engine.FillSerialized(c);
            components.Add(c);
            if (c is MonoBehaviour && Live && activeInHierarchy) Engine.Awaken(this);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal T GetComponentInChildren<T>() =>
            Tree().Where(g => g == this || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).FirstOrDefault();

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        internal GameObject gameObjectValue;

        public GameObject gameObject { get => gameObjectValue; internal set => gameObjectValue = value; }

        public Transform transform => gameObject.transform;

        public string tag => gameObject.tag;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        internal T GetComponentInParent<T>() where T : Component
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.GetComponent<T>() is T found) return found;
            return null;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field, so changing it sends no OnEnable or OnDisable, unlike Unity's enabled
        /// property, which sends them.
        /// </summary>
        public bool enabled = true;
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal double time;

        /// <summary>Runs to the next yield: null waits a frame, WaitForSeconds a span of scaled time.</summary>
        internal void Next()
        {
            if (!owner || !routine.MoveNext()) { Engine.routines.Remove(this); return; }
            frame = Engine.frame + 1;
            // Any yield other than WaitForSeconds waits one frame. Yielding a Coroutine therefore
            // does not wait for it to finish, unlike in Unity.
            time = routine.Current is WaitForSeconds wait ? Engine.time + wait.seconds : 0;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            Engine.routines.Add(c);
            c.Next();
            return c;
        }

        public void StopAllCoroutines() { Engine.routines.RemoveAll(r => ReferenceEquals(r.owner, this)); }

        public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }

        public void CancelInvoke() { Engine.CancelInvoke(this); }

        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        Vector3 localPositionValue;
        Quaternion localRotationValue = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent => parentTransform;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>Keeps the world position and rotation, as Unity's SetParent does by default.</summary>
        public void SetParent(Transform newParent)
        {
            var p = position;
            var r = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = p;
            rotation = r;
        }

        public void SetAsFirstSibling() { parentTransform.children.Remove(this); parentTransform.children.Insert(0, this); }

        public void SetAsLastSibling() { parentTransform.children.Remove(this); parentTransform.children.Add(this); }

        public Vector3 localPosition { get => localPositionValue; set => localPositionValue = value; }

        public Vector3 position
        {
            // Ignores the parents' localScale, whereas Unity's world position also scales the
            // local position by the parent's scale.
            get => parent == null ? localPositionValue : parent.position + parent.rotation * localPositionValue;
            set => localPositionValue = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotationValue : parent.rotation * localRotationValue;
            set => localRotationValue = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Vector3 localEulerAngles { get => localRotationValue.eulerAngles; set => localRotationValue = Quaternion.Euler(value); }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.Self ? rotation * translation : translation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
        {
            var q = Quaternion.Euler(xAngle, yAngle, zAngle);
            if (relativeTo == Space.Self) localRotationValue = localRotationValue * q;
            else rotation = q * rotation;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Loads the scene at once, within the call, whereas Unity's LoadScene completes the load in
    /// the next frame.
    /// </summary>
    public static class SceneManager
    {
        /// <summary>Destroys the scene's objects (not those kept by DontDestroyOnLoad), then builds the named scene.</summary>
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
    }
}
