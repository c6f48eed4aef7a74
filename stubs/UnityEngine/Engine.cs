// A stand-in for the Unity engine: the host's controls and the player loop (messages, time, coroutines, physics, scenes, copies).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine;

public class GuiRecord
{
    public Rect rect;
    public Texture texture;
    public string text;
    public Color color;
}

public static class Engine
{
    /// <summary>
    /// Reset seeds Random and the particle draws with this fixed value, so every run repeats the
    /// same numbers, whereas Unity's Random starts from a varying seed.
    /// </summary>
    internal const int RandomSeed = 12345;
    const double Eps = 1e-5;
    const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static RuntimePlatform platform = RuntimePlatform.WindowsEditor;
    public static SystemLanguage systemLanguage = SystemLanguage.English;
    public static List<string> log = new List<string>();
    public static List<GuiRecord> gui = new List<GuiRecord>();

    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<Invocation> invokes = new List<Invocation>();
    internal static List<UnityEngine.Touch> touches = new List<UnityEngine.Touch>();
    internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
    internal static string level = "";
    static List<UnityEngine.Touch> nextTouches = new List<UnityEngine.Touch>();
    static HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
    static readonly List<Coroutine> routines = new List<Coroutine>();
    static readonly List<(Object obj, double at)> dying = new List<(Object, double)>();
    static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    static readonly Dictionary<(Type, string, Type, bool), MethodInfo> methods = new Dictionary<(Type, string, Type, bool), MethodInfo>();
    static HashSet<(int, int)> touching = new HashSet<(int, int)>();
    static System.Random particleRandom = new System.Random(RandomSeed);
    static string pendingLevel;
    static double now, real;
    static int quiet;
    static bool inFrame;

    internal sealed class Invocation
    {
        internal readonly MonoBehaviour owner;
        internal readonly string method;
        internal readonly float repeat;
        internal double at;

        internal Invocation(MonoBehaviour owner, string method, float delay, float repeat)
        {
            this.owner = owner;
            this.method = method;
            this.repeat = repeat;
            at = now + delay;
        }
    }

    // ---- host controls ----

    public static void Reset()
    {
        objects.SelectMany(g => g.components).ToList().ForEach(c => c.dead = true);
        objects.ForEach(g => g.dead = true);
        objects.Clear();
        invokes.Clear();
        routines.Clear();
        dying.Clear();
        scenes.Clear();
        touching.Clear();
        Physics.ignoredLayers.Clear();
        touches.Clear();
        keys.Clear();
        nextTouches.Clear();
        nextKeys.Clear();
        log.Clear();
        gui.Clear();
        pendingLevel = null;
        level = "";
        now = real = 0;
        quiet = 0;
        inFrame = false;
        Time.deltaTime = Time.time = Time.realtimeSinceStartup = 0f;
        Time.frameCount = 0;
        Time.timeScale = 1f;
        Random.seed = RandomSeed;
        particleRandom = new System.Random(RandomSeed);
        platform = RuntimePlatform.WindowsEditor;
        systemLanguage = SystemLanguage.English;
        Screen.SetResolution(960, 640, false);
        PlayerPrefs.DeleteAll();
        GUI.Reset();
    }

    public static void Run(float seconds)
    {
        for (int i = (int)Math.Ceiling(seconds * 30f - 1e-3f); i > 0; i--)
        {
            Step(1f / 30f);
        }
    }

    // One frame: input, physics, Start, Update, Invoke, coroutines, OnGUI, then the frame's end.
    public static void Step(float seconds)
    {
        if (inFrame)
        {
            throw new InvalidOperationException("Engine.Step called during a frame");
        }
        inFrame = true;
        try
        {
            Time.frameCount++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time = (float)(now += Time.deltaTime);
            Time.realtimeSinceStartup = (float)(real += seconds);
            (touches, nextTouches) = (nextTouches, new List<UnityEngine.Touch>());
            (keys, nextKeys) = (nextKeys, new HashSet<KeyCode>());
            // Rigidbodies move and triggers fire before any Start of the frame, while in Unity a
            // new behaviour's Start comes before its first physics step.
            MoveAndTrigger();
            EmitParticles();
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.dead && mb.isOn && !mb.started)
                {
                    mb.started = true;
                    Send(mb, "Start", null, false, out object r);
                    mb.StartCoroutine(r as IEnumerator);
                }
            }
            // Only Update and OnGUI go out each frame; unlike Unity, no FixedUpdate or LateUpdate
            // is sent.
            Broadcast("Update", null);
            RunInvokes();
            RunRoutines(false);
            gui.Clear();
            // OnGUI runs once per behaviour each frame, with GUI.Begin before each call, where
            // Unity calls it several times per frame for layout, repaint and input events.
            Broadcast("OnGUI", GUI.Begin);
            RunRoutines(true);
            foreach (var d in dying.Where(d => d.at <= now + Eps).ToList())
            {
                dying.Remove(d);
                Kill(d.obj);
            }
        }
        finally
        {
            inFrame = false;
        }
        if (pendingLevel != null)
        {
            string name = pendingLevel;
            pendingLevel = null;
            Load(name);
        }
        touches.Clear();
        keys.Clear();
    }

    public static void Touch(Vector2 position, TouchPhase phase = TouchPhase.Began, int fingerId = 0)
        => nextTouches.Add(new UnityEngine.Touch { position = position, phase = phase, fingerId = fingerId });

    public static void Key(KeyCode key) => nextKeys.Add(key);

    public static GameObject Prefab(GameObject go)
    {
        go.transform.Attach(null);
        Tree(go).ForEach(g => g.prefab = true);
        return go;
    }

    public static void AddScene(string name, Action build) => scenes[name] = build;

    public static void Pause(bool paused)
    {
        foreach (MonoBehaviour mb in Behaviours().Where(mb => mb.awoken))
        {
            Send(mb, "OnApplicationPause", paused, true, out _);
        }
    }

    // ---- scene ----

    internal static List<GameObject> Live() => objects.FindAll(g => !g.prefab && !g.dead && g.activeInHierarchy);
    static List<MonoBehaviour> Behaviours() => Live().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
    internal static List<Collider> Colliders() => Live().SelectMany(g => g.components).OfType<Collider>().Where(c => c.enabled).ToList();

    internal static List<GameObject> Tree(GameObject root)
    {
        List<GameObject> all = new List<GameObject> { root };
        for (int i = 0; i < all.Count; i++)
        {
            all.AddRange(all[i].transform.kids.Select(k => k.gameObject));
        }
        return all;
    }

    internal static void LoadLevel(string name)
    {
        // As in Unity, a level not in the build gets an error line and the current scene stays.
        if (!scenes.ContainsKey(name))
        {
            Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            return;
        }
        if (inFrame)
        {
            pendingLevel = name;
        }
        else
        {
            Load(name);
        }
    }

    // The old scene goes, the builder makes the new one without messages, then Awake and OnEnable go out.
    static void Load(string name)
    {
        log.Add("LoadLevel " + name);
        objects.FindAll(g => !g.prefab && !g.keep && g.transform.parent is null).ForEach(Kill);
        level = name;
        quiet++;
        try
        {
            scenes[name]();
        }
        finally
        {
            quiet--;
        }
        objects.FindAll(g => g.transform.parent is null).ForEach(Refresh);
    }

    // ---- messages ----

    internal static bool Send(object target, string name, object arg, bool hasArg, out object result)
    {
        result = null;
        var key = (target.GetType(), name, hasArg ? arg?.GetType() : null, hasArg);
        if (!methods.TryGetValue(key, out MethodInfo m))
        {
            methods[key] = m = Lookup(key.Item1, name, key.Item3, hasArg);
        }
        if (m is null)
        {
            return false;
        }
        // An exception in a message passes up out of Step and ends the frame, while Unity logs it
        // and goes on with the other scripts.
        result = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
        return true;
    }

    // The most-derived declaration of that name wins, public or private: one taking the argument, else one without.
    static MethodInfo Lookup(Type t, string name, Type at, bool hasArg)
    {
        for (; t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
        {
            MethodInfo[] found = t.GetMethods(Declared).Where(m => m.Name == name && !m.IsGenericMethodDefinition).ToArray();
            MethodInfo one = found.FirstOrDefault(m => hasArg && m.GetParameters().Length == 1 && Fits(m.GetParameters()[0].ParameterType, at));
            MethodInfo none = found.FirstOrDefault(m => m.GetParameters().Length == 0);
            if (one != null || none != null)
            {
                return one ?? none;
            }
        }
        return null;
    }

    static bool Fits(Type p, Type arg) => arg is null ? !p.IsValueType : p.IsAssignableFrom(arg);

    internal static bool Deliver(GameObject g, string name, object arg, bool hasArg)
    {
        bool any = false;
        foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
        {
            if (!mb.dead && Send(mb, name, arg, hasArg, out object r))
            {
                any = true;
                if (r is IEnumerator e)
                {
                    mb.StartCoroutine(e);
                }
            }
        }
        return any;
    }

    static void Broadcast(string name, Action before)
    {
        foreach (MonoBehaviour mb in Behaviours())
        {
            if (!mb.dead && mb.isOn && mb.started)
            {
                before?.Invoke();
                Send(mb, name, null, false, out _);
            }
        }
    }

    // Brings a component's Awake / OnEnable / OnDisable up to date with its object; an inactive object's coroutines stop.
    internal static void Sync(Component c)
    {
        if (!(c is MonoBehaviour mb) || quiet > 0 || mb.dead || mb.go.prefab)
        {
            return;
        }
        if (mb.go.activeInHierarchy && !mb.awoken)
        {
            mb.awoken = true;
            Send(mb, "Awake", null, false, out _);
        }
        bool on = !mb.dead && mb.awoken && mb.enabled && mb.go.activeInHierarchy;
        if (on != mb.isOn)
        {
            mb.isOn = on;
            Send(mb, on ? "OnEnable" : "OnDisable", null, false, out _);
        }
        if (!mb.go.activeInHierarchy)
        {
            StopRoutines(mb, x => true);
        }
    }

    internal static void Refresh(GameObject g)
    {
        if (quiet == 0 && !g.prefab && !g.dead)
        {
            g.components.ToList().ForEach(Sync);
            g.transform.kids.ToList().ForEach(k => Refresh(k.gameObject));
        }
    }

    // ---- destruction: at the frame's end (at once when the host calls it between frames) ----

    internal static void Destroy(Object o, float delay)
    {
        if (o && (inFrame || delay > 0f))
        {
            dying.Add((o, now + delay));
        }
        else
        {
            Kill(o);
        }
    }

    internal static void Kill(Object o)
    {
        // A Transform is skipped without a message, while Unity refuses to destroy it and logs an
        // error.
        if (!o || o.doomed || o is Transform)
        {
            return;
        }
        o.doomed = true;
        if (o is GameObject g)
        {
            g.transform.Attach(null);
            List<GameObject> all = Tree(g);
            List<MonoBehaviour> mbs = all.SelectMany(x => x.components).OfType<MonoBehaviour>().ToList();
            all.ForEach(x => x.doomed = true);
            mbs.ForEach(Disable);
            mbs.Where(mb => mb.awoken).ToList().ForEach(mb => Send(mb, "OnDestroy", null, false, out _));
            foreach (GameObject x in all)
            {
                x.dead = true;
                x.components.ForEach(c => c.dead = true);
                objects.Remove(x);
            }
        }
        else if (o is Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Disable(mb);
                if (mb.awoken)
                {
                    Send(mb, "OnDestroy", null, false, out _);
                }
            }
            c.dead = true;
            c.gameObject.components.Remove(c);
        }
        else
        {
            o.dead = true;
        }
    }

    static void Disable(MonoBehaviour mb)
    {
        if (mb.isOn)
        {
            mb.isOn = false;
            Send(mb, "OnDisable", null, false, out _);
        }
    }

    // ---- Invoke and coroutines, on scaled time ----

    static void RunInvokes()
    {
        foreach (Invocation i in invokes.Where(i => i.at <= now + Eps).OrderBy(i => i.at).ToList())
        {
            while (invokes.Contains(i) && i.at <= now + Eps)
            {
                if (i.repeat < 0f || i.owner.dead)
                {
                    invokes.Remove(i);
                }
                i.at = i.repeat > 0f ? i.at + i.repeat : now + 1e-3;
                if (!i.owner.dead && !Send(i.owner, i.method, null, false, out _))
                {
                    log.Add("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                }
            }
        }
    }

    internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator routine, string method)
    {
        if (routine is null || mb.dead || mb.go.prefab || !mb.go.activeInHierarchy)
        {
            return null;
        }
        Coroutine c = new Coroutine { owner = mb, routine = routine, method = method };
        routines.Add(c);
        Advance(c);
        return c;
    }

    internal static void StopRoutines(MonoBehaviour mb, Func<Coroutine, bool> which)
    {
        foreach (Coroutine c in routines.Where(c => ReferenceEquals(c.owner, mb) && which(c)))
        {
            c.done = true;
        }
    }

    static void Advance(Coroutine c)
    {
        c.frame = Time.frameCount;
        try
        {
            c.done |= !c.routine.MoveNext();
        }
        catch
        {
            c.done = true;
            throw;
        }
        c.wait = c.done ? null : c.routine.Current;
        c.resumeAt = now + (c.wait is WaitForSeconds w ? w.seconds : 0f);
        if (c.done)
        {
            routines.Where(p => !p.done && ReferenceEquals(p.wait, c)).ToList().ForEach(Advance);
        }
    }

    // yield null and WaitForSeconds resume after Update, from the next frame on; WaitForEndOfFrame at the frame's end.
    static void RunRoutines(bool endOfFrame)
    {
        foreach (Coroutine c in routines.ToList())
        {
            c.done |= c.owner.dead || !c.owner.go.activeInHierarchy;
            bool eof = c.wait is WaitForEndOfFrame;
            if (!c.done && eof == endOfFrame && (eof || c.frame < Time.frameCount) && c.resumeAt <= now + Eps && !(c.wait is Coroutine sub && !sub.done))
            {
                Advance(c);
            }
        }
        routines.RemoveAll(c => c.done);
    }

    // ---- physics: rigidbodies move by their velocity; a trigger pair that begins to overlap gets OnTriggerEnter ----

    static void MoveAndTrigger()
    {
        // Only velocity moves a body: no gravity, drag or collision response is applied, unlike
        // Unity's physics.
        foreach (Rigidbody rb in Live().Select(g => g.rigidbody).Where(rb => rb && !rb.isKinematic))
        {
            rb.transform.position += rb.velocity * Time.deltaTime;
        }
        List<Collider> cols = Colliders();
        Vector3[] centers = cols.Select(c => c.WorldCenter).ToArray();
        float[] radii = cols.Select(c => c.WorldRadius).ToArray();
        Rigidbody[] bodies = cols.Select(c => c.attachedRigidbody).ToArray();
        HashSet<(int, int)> overlapping = new HashSet<(int, int)>();
        List<(Collider, Collider)> entering = new List<(Collider, Collider)>();
        for (int i = 0; i < cols.Count; i++)
        {
            for (int j = i + 1; j < cols.Count; j++)
            {
                Collider a = cols[i], b = cols[j];
                bool bodyOk = (bodies[i] || bodies[j]) && !(bodies[i] && bodies[i] == bodies[j]) && !Physics.GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer);
                // Every collider is treated as a sphere of its world centre and radius, and only
                // pairs with a trigger are tested, so solid contacts get no OnCollisionEnter here.
                if ((a.isTrigger || b.isTrigger) && bodyOk && a.go != b.go && Vector3.Distance(centers[i], centers[j]) < radii[i] + radii[j])
                {
                    var key = (Math.Min(a.id, b.id), Math.Max(a.id, b.id));
                    overlapping.Add(key);
                    if (!touching.Contains(key))
                    {
                        entering.Add((a, b));
                    }
                }
            }
        }
        touching = overlapping;
        foreach ((Collider a, Collider b) in entering)
        {
            Hit(a, b);
            // Only the entering frame is reported, unlike Unity, which also sends OnTriggerStay
            // and OnTriggerExit.
            Hit(b, a);
        }
    }

    // Legacy particles, each sent at once along its path: the first collider in reach gets the message, as a cast finds it.
    static void EmitParticles()
    {
        foreach (ParticleEmitter e in Live().SelectMany(g => g.components).OfType<ParticleEmitter>().Where(e => e.emit).ToList())
        {
            e.due += (float)(e.minEmission + particleRandom.NextDouble() * (e.maxEmission - e.minEmission)) * Time.deltaTime;
            WorldParticleCollider w = e.GetComponent<WorldParticleCollider>();
            for (; e.due >= 1f; e.due--)
            {
                if (w && w.sendCollisionMessage && Physics.Raycast(e.transform.position, e.transform.forward, out RaycastHit hit, e.localVelocity.magnitude * e.maxEnergy, w.collidesWith))
                {
                    Deliver(hit.collider.go, "OnParticleCollision", e.gameObject, true);
                }
            }
        }
    }

    static void Hit(Collider self, Collider other)
    {
        if (self && other && self.go.activeInHierarchy)
        {
            Deliver(self.go, "OnTriggerEnter", other, true);
        }
    }

    // ---- Instantiate: copies the hierarchy, then the fields Unity serializes, remapped into the copy ----

    internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
    {
        if (!original)
        {
            throw new ArgumentException("The Object you want to instantiate is null.");
        }
        GameObject src = original is Component comp ? comp.gameObject : original as GameObject;
        if (src is null)
        {
            return original is Material m ? new Material(m) { name = m.name + "(Clone)" } : original.CloneAsset();
        }
        Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
        GameObject root;
        quiet++;
        try
        {
            root = CopyTree(src, null, map);
            foreach (var (from, to) in map.Where(kv => kv.Key is Component && !(kv.Key is Transform)).ToList())
            {
                CopyFields(from, to, from.GetType(), map, 0);
            }
        }
        finally
        {
            quiet--;
        }
        root.name = src.name + "(Clone)";
        root.transform.position = place ? position : src.transform.position;
        root.transform.rotation = place ? rotation : src.transform.rotation;
        // A clone of a prefab always starts active, while Unity gives the clone the prefab's
        // inactive state.
        root.activeField = src.activeField || src.prefab;
        Refresh(root);
        return map[original];
    }

    static GameObject CopyTree(GameObject s, Transform parent, Dictionary<Object, Object> map)
    {
        GameObject g = new GameObject(s.name) { layer = s.layer, activeField = s.activeField };
        Transform t = g.transform;
        t.localPosition = s.transform.localPosition;
        t.localRotation = s.transform.localRotation;
        t.localScale = s.transform.localScale;
        t.Attach(parent);
        map[s] = g;
        map[s.transform] = t;
        foreach (Component c in s.components.Where(c => !(c is Transform)))
        {
            Component n = (Component)Activator.CreateInstance(c.GetType(), true);
            n.go = g;
            g.components.Add(n);
            map[c] = n;
        }
        s.transform.kids.ForEach(k => CopyTree(k.gameObject, t, map));
        return g;
    }

    // Public fields not [NonSerialized], and [SerializeField] ones, of types Unity serializes.
    static void CopyFields(object from, object to, Type t, Dictionary<Object, Object> map, int depth)
    {
        for (; t != typeof(Component) && t != typeof(object); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(Declared))
            {
                bool serialized = (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute))) || f.IsDefined(typeof(SerializeField));
                if (serialized && !f.IsInitOnly && Serializable(f.FieldType))
                {
                    f.SetValue(to, Remap(f.GetValue(from), map, depth));
                }
            }
        }
    }

    static bool Serializable(Type t)
    {
        if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
        {
            return true;
        }
        if (t.IsArray || t.IsGenericType)
        {
            bool list = t.IsArray ? t.GetArrayRank() == 1 : t.GetGenericTypeDefinition() == typeof(List<>);
            return list && Serializable(t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0]);
        }
        bool mine = t.Assembly == typeof(Engine).Assembly, system = t.Namespace != null && t.Namespace.StartsWith("System");
        return (mine && t.IsValueType) || (!system && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute)));
    }

    static object Remap(object v, Dictionary<Object, Object> map, int depth)
    {
        Type t = v?.GetType();
        if (v is Object uo)
        {
            return map.TryGetValue(uo, out Object m) ? m : uo;
        }
        if (v is null || t.IsPrimitive || t.IsEnum || v is string || (t.IsValueType && t.Assembly == typeof(Engine).Assembly) || depth > 7)
        {
            return v;
        }
        if (v is Array a)
        {
            Array n = Array.CreateInstance(t.GetElementType(), a.Length);
            for (int i = 0; i < a.Length; i++)
            {
                n.SetValue(Remap(a.GetValue(i), map, depth), i);
            }
            return n;
        }
        if (v is IList list)
        {
            IList n = (IList)Activator.CreateInstance(t);
            foreach (object x in list)
            {
                n.Add(Remap(x, map, depth));
            }
            return n;
        }
        bool fresh = !t.IsValueType && t.GetConstructor(Declared & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null;
        object copy = fresh ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        CopyFields(v, copy, t, map, depth + 1);
        return copy;
    }
}
