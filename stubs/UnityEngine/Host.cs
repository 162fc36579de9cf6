// Stand-in for the game engine (UnityEngine): the host-only members, the stand-in's own and not
// the engine's. A host (the example, the tests) drives the frame loop, sets input, screen and
// platform, registers prefabs, reads what a frame drew and resets between scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Host
    {
        public static float frameTime = 0.02f;
        public static int frameCount;

        // Input, screen and platform as the engine would pass them on. Touches stay until the
        // host changes them; key up, any key down and the mouse press last one step.
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly HashSet<string> buttons = new HashSet<string>();
        public static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        public static readonly List<Touch> touches = new List<Touch>();
        public static bool anyKeyDown, mouseDown;
        public static Vector3 mousePosition, acceleration;
        public static int screenWidth = 1107, screenHeight = 600;
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

        public struct Drawn
        {
            public Texture texture;
            public Rect rect;
            public Matrix4x4 matrix;
            public Drawn(Texture texture, Rect rect, Matrix4x4 matrix) { this.texture = texture; this.rect = rect; this.matrix = matrix; }
        }

        // What the last frame's OnGUI drew: each label's text, each texture and button.
        public static readonly List<string> labels = new List<string>();
        public static readonly List<Drawn> drawn = new List<Drawn>();

        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<Assembly, Dictionary<FieldInfo, object>> statics = new Dictionary<Assembly, Dictionary<FieldInfo, object>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>What the screen shows: the labels drawn, the enabled GUITexts' texts and the textures drawn or enabled.</summary>
        public static List<string> Shown()
        {
            var shown = new List<string>(labels);
            foreach (GameObject g in scene)
                foreach (GUIElement e in g.components.OfType<GUIElement>().Where(e => e.enabled))
                    shown.Add(e is GUIText t ? t.text : "[" + ((GUITexture)e).texture?.name + "]");
            shown.AddRange(drawn.Select(d => "[" + d.texture?.name + "]"));
            return shown.Where(s => !string.IsNullOrWhiteSpace(s) && s != "[]").Distinct().ToList();
        }

        /// <summary>Takes the object and its children out of the scene, as an asset that Resources.Load returns under the path.</summary>
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            foreach (Transform t in prefab.transform.SelfAndDescendants()) scene.Remove(t.gameObject);
            prefabs[path] = prefab;
        }

        /// <summary>An empty scene, as a newly started game: time, input, preferences and the game's static fields back to their start.</summary>
        public static void Reset()
        {
            scene.Clear(); pendingDestroy.Clear(); prefabs.Clear(); assets.Clear(); coroutines.Clear();
            axes.Clear(); buttons.Clear(); keysUp.Clear(); touches.Clear(); labels.Clear(); drawn.Clear();
            anyKeyDown = mouseDown = false;
            mousePosition = acceleration = Vector3.zero;
            screenWidth = 1107; screenHeight = 600;
            platform = RuntimePlatform.LinuxPlayer;
            frameCount = 0;
            Time.deltaTime = Time.time = Time.realtimeSinceStartup = 0;
            Time.timeScale = 1;
            PlayerPrefs.values.Clear();
            AudioListener.volume = 1;
            RenderSettings.skybox = new Material(Shader.Find("Skybox"));
            GUI.ResetState();
            // As a new process would: the game's static fields get back the values they had at
            // the first reset that saw its assembly, before any game code ran.
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies().Where(IsGame))
            {
                if (!statics.ContainsKey(a))
                    statics[a] = a.GetTypes().Where(t => !t.ContainsGenericParameters)
                        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        .Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));
                foreach (KeyValuePair<FieldInfo, object> f in statics[a]) f.Key.SetValue(null, f.Value);
            }
        }

        static bool IsGame(Assembly a) =>
            a.GetReferencedAssemblies().Any(n => n.Name == "UnityEngine") && a.GetTypes().Any(t => t.IsSubclassOf(typeof(MonoBehaviour)));

        public static void Step(int frames)
        {
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>
        /// One frame: Awake and Main of new behaviours, Start, FixedUpdate and the plain rigidbody
        /// move (not while time is frozen), Update, coroutines, LateUpdate, OnGUI, destroys.
        /// </summary>
        public static void Step()
        {
            frameCount++;
            Time.deltaTime = frameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += frameTime;
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.awoken))
            {
                b.awoken = true;
                Call(b, "Awake");
                Call(b, "Main");
            }
            foreach (MonoBehaviour b in Behaviours().Where(b => b.awoken && !b.started && b.enabled))
            {
                b.started = true;
                Call(b, "Start");
            }
            if (Time.timeScale > 0)
            {
                Phase("FixedUpdate");
                foreach (GameObject g in scene.ToArray())
                {
                    Rigidbody body = g.GetComponent<Rigidbody>();
                    if (body != null && !body.isKinematic) g.transform.position += body.velocity * Time.deltaTime;
                }
            }
            Phase("Update");
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.owner.destroyed) coroutines.Remove(c);
                else if (Ready(c)) Advance(c);
            }
            Phase("LateUpdate");
            labels.Clear();
            drawn.Clear();
            foreach (MonoBehaviour b in Running())
            {
                GUI.ResetState();
                Call(b, "OnGUI");
            }
            foreach (Object o in pendingDestroy.ToArray())
            {
                if (o is GameObject g && !g.destroyed) DestroyTree(g);
                else if (o is Component c && !c.destroyed)
                {
                    c.gameObject.components.Remove(c);
                    c.destroyed = true;
                }
            }
            pendingDestroy.Clear();
            anyKeyDown = mouseDown = false;
            keysUp.Clear();
        }

        static MonoBehaviour[] Behaviours() => scene.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
        static IEnumerable<MonoBehaviour> Running() => Behaviours().Where(b => b.started && b.enabled && !b.destroyed);

        static void Phase(string message)
        {
            foreach (MonoBehaviour b in Running()) Call(b, message);
        }

        static void DestroyTree(GameObject g)
        {
            g.transform.parent?.children.Remove(g.transform);
            foreach (Transform t in g.transform.SelfAndDescendants())
            {
                t.gameObject.destroyed = true;
                foreach (Component c in t.gameObject.components) c.destroyed = true;
                scene.Remove(t.gameObject);
            }
        }

        /// <summary>Calls a message by name, public or not, with the value when the method takes one.</summary>
        internal static void Call(MonoBehaviour b, string name, object value = null)
        {
            if (!methods.TryGetValue((b.GetType(), name), out MethodInfo m))
                methods[(b.GetType(), name)] = m = b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            if (m == null) return;
            try
            {
                m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            Advance(c);
            if (!c.done) coroutines.Add(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.frame = frameCount;
            c.done = !c.routine.MoveNext();
        }

        // null waits a frame, a Coroutine until it is done, a WWW until it is done.
        static bool Ready(Coroutine c) => c.routine.Current switch
        {
            Coroutine inner => inner.done,
            WWW www => www.isDone,
            _ => c.frame < frameCount,
        };

        internal static Type FindType(string className) => AppDomain.CurrentDomain.GetAssemblies()
            .Where(a => a == typeof(Host).Assembly || a.GetReferencedAssemblies().Any(n => n.Name == "UnityEngine"))
            .SelectMany(a => a.GetTypes()).First(t => t.Name == className && typeof(Component).IsAssignableFrom(t));

        /// <summary>Instantiate: the whole hierarchy, name + "(Clone)", each component a member-wise copy, references within it pointed at the copies.</summary>
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(original, null, map);
            clone.name = original.name + "(Clone)";
            foreach (Component c in map.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object v = f.GetValue(c);
                        if (v is Object o && map.TryGetValue(o, out Object copy)) f.SetValue(c, copy);
                        else if (v is Object[] array && array.Any(x => !ReferenceEquals(x, null) && map.ContainsKey(x)))
                        {
                            var mapped = (Object[])array.Clone();
                            for (int i = 0; i < mapped.Length; i++)
                                if (!ReferenceEquals(mapped[i], null) && map.TryGetValue(mapped[i], out Object m)) mapped[i] = m;
                            f.SetValue(c, mapped);
                        }
                    }
            return clone;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            Transform s = source.transform, t = g.transform;
            t.localPosition = s.localPosition;
            t.localRotation = s.localRotation;
            t.localScale = s.localScale;
            if (parent != null) t.AttachKeepingLocal(parent);
            map[source] = g;
            map[s] = t;
            foreach (Component c in source.components.Skip(1))
            {
                var copy = (Component)c.Copy();
                copy.gameObject = g;
                if (copy is MonoBehaviour b) b.awoken = b.started = false;
                copy.Cloned();
                g.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in s.children.ToArray()) CloneTree(child.gameObject, t, map);
            return g;
        }
    }
}
