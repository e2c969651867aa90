// Stand-in for the Unity engine: the host side. It keeps the loaded scene, runs the object life
// cycle and the frames (Start, Update, coroutines, LateUpdate, end-of-frame destroys and loads),
// clones objects for Instantiate and hands input in and output out for the player program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>A game second is this many frames.</summary>
        public const int FramesPerSecond = 30;

        public static TextWriter Out = Console.Out;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly HashSet<AudioSource> playingSources = new HashSet<AudioSource>();
        internal static readonly List<string> guiLines = new List<string>();
        internal static string pendingLevel;
        internal static double gameTime;

        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();
        static int frame;
        static bool building;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public double resumeAt;
        }

        internal static void Print(string line) { Out.WriteLine(line); }

        public static void AddScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Unloads every object, the kept ones too, and resets time, input and sound.</summary>
        public static void Reset()
        {
            foreach (GameObject go in roots.ToArray())
                DestroyNow(go);
            roots.Clear();
            scenes.Clear();
            routines.Clear();
            pendingDestroy.Clear();
            playingSources.Clear();
            Input.keys.Clear();
            Input.mouseHeld = Input.mousePressed = Input.mouseDownThisFrame = false;
            pendingLevel = null;
            Time.timeScale = 1f;
            Time.deltaTime = 0f;
            AudioListener.volume = 1f;
            gameTime = 0;
            frame = 0;
        }

        /// <summary>Marks an object built for a scene as a prefab: it takes no part in the scene.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.asset = true;
            roots.Remove(go);
            return go;
        }

        /// <summary>Unloads the scene (but kept objects), builds the named one, then wakes it.</summary>
        public static void LoadLevel(string name)
        {
            foreach (GameObject go in roots.ToArray())
                if (!go.keepOnLoad)
                    DestroyNow(go);
            int first = roots.Count;
            building = true;
            try { scenes[name](); }
            finally { building = false; }
            Print("scene: " + name);
            foreach (GameObject go in roots.GetRange(first, roots.Count - first))
                Refresh(go);
        }

        public static void SetKey(KeyCode key, bool held)
        {
            if (held)
                Input.keys.Add(key);
            else
                Input.keys.Remove(key);
        }

        public static void SetMouse(bool held, Vector3 position)
        {
            if (held && !Input.mouseHeld)
                Input.mousePressed = true;
            Input.mouseHeld = held;
            Input.mousePosition = position;
        }

        /// <summary>Active scene objects, parents before children.</summary>
        public static IEnumerable<GameObject> ActiveObjects()
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in roots.ToArray())
                Collect(go.transform, found);
            return found;
        }

        static void Collect(Transform t, List<GameObject> found)
        {
            if (!t.gameObject.activeInHierarchy)
                return;
            found.Add(t.gameObject);
            foreach (Transform child in t.children)
                Collect(child, found);
        }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            frame++;
            // Each frame lasts exactly one thirtieth of a second here, scaled by timeScale into
            // deltaTime, rather than Unity's measured frame time; playing sounds advance by the
            // unscaled amount.
            float frameTime = 1f / FramesPerSecond;
            Time.deltaTime = frameTime * Time.timeScale;
            gameTime += Time.deltaTime;
            Input.mouseDownThisFrame = Input.mousePressed;
            Input.mousePressed = false;

            List<Behaviour> unstarted;
            while ((unstarted = LiveScripts(b => !b.started)).Count > 0)
                foreach (Behaviour b in unstarted)
                    if (b.live && !b.started)
                    {
                        b.started = true;
                        // Call discards the return value, so a Start written as an IEnumerator
                        // never runs its body here, whereas Unity would run it as a coroutine.
                        Call(b, "Start", null);
                    }
            foreach (Behaviour b in LiveScripts(b => b.started))
                if (b.live)
                    Call(b, "Update", null);
            foreach (Routine r in routines.ToArray())
                if (r.frame < frame && gameTime + 1e-6 >= r.resumeAt && routines.Contains(r))
                    Advance(r);
            foreach (Behaviour b in LiveScripts(b => b.started))
                if (b.live)
                    Call(b, "LateUpdate", null);
            foreach (AudioSource source in new List<AudioSource>(playingSources))
                if (!source.Advance(frameTime))
                    playingSources.Remove(source);

            foreach (Object obj in pendingDestroy.ToArray())
                DestroyNow(obj);
            pendingDestroy.Clear();
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                LoadLevel(level);
            }
        }

        static List<Behaviour> LiveScripts(Predicate<Behaviour> match)
        {
            List<Behaviour> found = new List<Behaviour>();
            foreach (GameObject go in ActiveObjects())
                foreach (Component c in go.components)
                    if (c is MonoBehaviour && ((Behaviour)c).live && match((Behaviour)c))
                        found.Add((Behaviour)c);
            return found;
        }

        /// <summary>Sends a message with one argument to every live script, as the page's focus change.</summary>
        public static void Broadcast(string methodName, object value)
        {
            foreach (Behaviour b in LiveScripts(b => true))
                Call(b, methodName, value);
        }

        /// <summary>What OnGUI draws this frame.</summary>
        public static List<string> DrawGUI()
        {
            guiLines.Clear();
            foreach (Behaviour b in LiveScripts(b => true))
                Call(b, "OnGUI", null);
            return new List<string>(guiLines);
        }

        /// <summary>
        /// Brings an object and its children in line with their activation: Awake once when first
        /// active, OnEnable and OnDisable as a script's active-and-enabled state changes.
        /// </summary>
        internal static void Refresh(GameObject go)
        {
            if (building)
                return;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is Behaviour b) || !Attached(go, c))
                    continue;
                if (go.activeInHierarchy && !b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake", null);
                }
                bool wanted = go.activeInHierarchy && b.enabled;
                if (wanted && !b.live)
                {
                    b.live = true;
                    b.EngineEnable();
                    Call(b, "OnEnable", null);
                }
                else if (!wanted && b.live)
                {
                    b.live = false;
                    b.EngineDisable();
                    Call(b, "OnDisable", null);
                }
            }
            if (!go.activeInHierarchy)
                routines.RemoveAll(r => r.owner.gameObject == (object)go);
            foreach (Transform child in go.transform.children.ToArray())
                Refresh(child.gameObject);
        }

        static bool Attached(GameObject go, Component c)
        {
            foreach (Component attached in go.components)
                if (ReferenceEquals(attached, c))
                    return true;
            return false;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Print("error: Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Routine r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Advance(r);
            return new Coroutine();
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            routines.RemoveAll(r => r.owner == owner);
        }

        static void Advance(Routine r)
        {
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e) { Report(e, r.owner.GetType().Name); more = false; }
            if (!more)
            {
                routines.Remove(r);
                return;
            }
            WaitForSeconds wait = r.body.Current as WaitForSeconds;
            r.frame = frame;
            // Only WaitForSeconds delays a routine; any other yielded value, such as a nested
            // Coroutine or WaitForEndOfFrame, resumes it on the next frame, whereas Unity waits
            // for the nested coroutine to finish or for the end of the frame.
            r.resumeAt = wait == null ? 0 : gameTime + wait.seconds;
        }

        internal static void SendMessage(GameObject go, string methodName, object value)
        {
            // A message that no script handles is dropped silently here; Unity's SendMessage logs
            // an error for it by default.
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour)
                    Call(c, methodName, value);
        }

        /// <summary>
        /// Calls the named method, public or private, declared on the script's class or a base; with
        /// a value the overload taking it is preferred, else the one without parameters.
        /// </summary>
        static void Call(Component target, string methodName, object value)
        {
            Type type = target.GetType();
            string key = type.FullName + "." + methodName;
            MethodInfo[] methods;
            if (!methodCache.TryGetValue(key, out methods))
            {
                List<MethodInfo> found = new List<MethodInfo>();
                for (Type t = type; t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == methodName && m.GetParameters().Length <= 1 && !m.IsAbstract)
                            found.Add(m);
                methods = methodCache[key] = found.ToArray();
            }
            MethodInfo chosen = null;
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] parameters = m.GetParameters();
                if (value != null && parameters.Length == 1 && parameters[0].ParameterType.IsInstanceOfType(value))
                {
                    chosen = m;
                    break;
                }
                if (parameters.Length == 0 && chosen == null)
                    chosen = m;
            }
            if (chosen == null)
                return;
            try { chosen.Invoke(target, chosen.GetParameters().Length == 0 ? null : new[] { value }); }
            catch (TargetInvocationException e) { Report(e.InnerException, type.Name + "." + methodName); }
        }

        static void Report(Exception e, string where)
        {
            Print(e.GetType().Name + ": " + e.Message + " (in " + where + ")");
        }

        internal static void Destroy(Object obj)
        {
            if (!pendingDestroy.Contains(obj))
                pendingDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed)
                return;
            if (obj is Component component)
            {
                Behaviour b = component as Behaviour;
                if (b is not null && b.live)
                {
                    b.live = false;
                    Call(b, "OnDisable", null);
                }
                component.gameObject.components.RemoveAll(c => ReferenceEquals(c, component));
                if (b is not null && b.awoken)
                    Call(b, "OnDestroy", null);
                component.destroyed = true;
                return;
            }
            if (!(obj is GameObject go))
            {
                obj.destroyed = true;
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            Subtree(go.transform, tree);
            foreach (GameObject g in tree)
                g.destroyed = true;
            Refresh(go);
            foreach (GameObject g in tree)
                foreach (Component c in g.components)
                {
                    if (c is Behaviour b && b.awoken)
                        Call(c, "OnDestroy", null);
                    c.destroyed = true;
                }
            if (go.transform.parentTransform is not null)
                go.transform.parentTransform.children.RemoveAll(t => ReferenceEquals(t, go.transform));
            roots.RemoveAll(r => ReferenceEquals(r, go));
        }

        static void Subtree(Transform t, List<GameObject> found)
        {
            found.Add(t.gameObject);
            foreach (Transform child in t.children)
                Subtree(child, found);
        }

        internal static Object Clone(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(source, map);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return Awaken(copy, original, map);
        }

        internal static Object Clone(Object original)
        {
            if (!(original is GameObject) && !(original is Component))
                return original.ShallowCopy();
            Transform source = original is GameObject ? ((GameObject)original).transform : ((Component)original).transform;
            return Clone(original, source.position, source.rotation);
        }

        static Object Awaken(GameObject copy, Object original, Dictionary<object, object> map)
        {
            copy.name = copy.name + "(Clone)";
            roots.Add(copy);
            Refresh(copy);
            return (Object)map[original];
        }

        /// <summary>
        /// Copies an object, its children and every component. Public and [SerializeField] fields of
        /// scripts (all fields of engine components) are copied; references into the copied
        /// hierarchy point at their copies, serializable classes and arrays are copied deeply.
        /// </summary>
        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name, false);
            copy.tag = source.tag;
            copy.activeSelfValue = source.activeSelfValue;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                    continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.Attach(copy);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            foreach (Component c in source.components)
            {
                if (c is Transform)
                    continue;
                Component cc = (Component)map[c];
                if (c is Behaviour b)
                    ((Behaviour)cc).enabledValue = b.enabledValue;
                CopyFields(c, cc, map);
            }
            return copy;
        }

        static void CopyFields(object source, object copy, Dictionary<object, object> map)
        {
            for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Host).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || !(engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                        continue;
                    object value;
                    if (TryCopyValue(f.GetValue(source), f.FieldType, map, out value))
                        f.SetValue(copy, value);
                }
            }
        }

        static bool TryCopyValue(object value, Type type, Dictionary<object, object> map, out object copy)
        {
            copy = value;
            if (value == null || type.IsValueType || value is string)
                return type.IsValueType || value is string || IsSerializable(type);
            Object obj = value as Object;
            if (obj != null)
            {
                object mapped;
                if (map.TryGetValue(obj, out mapped))
                    copy = mapped;
                return true;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array arrayCopy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object element;
                    TryCopyValue(array.GetValue(i), type.GetElementType(), map, out element);
                    arrayCopy.SetValue(element, i);
                }
                copy = arrayCopy;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    object element;
                    TryCopyValue(item, type.GetGenericArguments()[0], map, out element);
                    list.Add(element);
                }
                copy = list;
                return true;
            }
            if (!IsSerializable(type))
                return false;
            copy = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, copy, map);
            return true;
        }

        /// <summary>Classes of the game or stand-ins marked [Serializable] are serialized; library types are not.</summary>
        static bool IsSerializable(Type type)
        {
            return type.IsArray || typeof(Object).IsAssignableFrom(type) || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                || (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly);
        }
    }
}
