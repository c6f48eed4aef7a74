// A stand-in for the Unity engine: Object, Component, Behaviour, MonoBehaviour, ScriptableObject, attributes, yields.
using System;
using System.Collections;
using System.Collections.Generic;

#pragma warning disable 660, 661
namespace UnityEngine;

public class Object
{
    static int counter;
    internal readonly int id = ++counter;
    internal bool dead, doomed;
    string objectName = "";

    public virtual string name { get => objectName; set => objectName = value; }

    public override string ToString() => name + " (" + GetType().FullName + ")";

    // A destroyed object counts as null, as in Unity.
    public static implicit operator bool(Object o) => !(o is null) && !o.dead;
    public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
    public static bool operator !=(Object a, Object b) => !(a == b);

    public static void Destroy(Object obj) => Engine.Destroy(obj, 0f);
    public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);

    public static void DontDestroyOnLoad(Object obj)
    {
        GameObject g = obj is Component c ? c.gameObject : obj as GameObject;
        if (g)
        {
            // A call on a child marks its root as kept in this stub. Unity keeps only root
            // objects, or components on them, and logs a warning for a child instead.
            g.transform.root.gameObject.keep = true;
        }
    }

    public static Object Instantiate(Object original) => Engine.Clone(original, false, Vector3.zero, Quaternion.identity);
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, true, position, rotation);

    internal Object CloneAsset()
    {
        Object copy = (Object)MemberwiseClone();
        copy.name = name + "(Clone)";
        return copy;
    }
}

public class Component : Object
{
    internal GameObject go;

    public GameObject gameObject => go;
    public Transform transform => go.transform;
    public override string name { get => go.name; set => go.name = value; }
    public Renderer renderer => go.renderer;
    public Collider collider => go.collider;
    public Rigidbody rigidbody => go.rigidbody;
    public Animation animation => go.animation;
    public AudioSource audio => go.audio;

    public T GetComponent<T>() where T : Component => go.GetComponent<T>();
    public Component GetComponent(Type type) => go.GetComponent(type);
    public T GetComponentInChildren<T>() where T : Component => go.GetComponentInChildren<T>();
    public T[] GetComponents<T>() where T : Component => go.GetComponents<T>();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component => go.GetComponentsInChildren<T>(includeInactive);

    public void SendMessage(string methodName) => go.SendMessage(methodName);
    public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
    public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
    public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
}

public class Behaviour : Component
{
    [SerializeField] bool m_Enabled = true;

    public bool enabled
    {
        get => m_Enabled;
        set
        {
            if (m_Enabled != value)
            {
                m_Enabled = value;
                Engine.Sync(this);
            }
        }
    }

    public bool isActiveAndEnabled => m_Enabled && go.activeInHierarchy;
}

public class MonoBehaviour : Behaviour
{
    internal bool awoken, started, isOn;

    public bool useGUILayout { get; set; } = true;

    public static void print(object message) => Debug.Log(message);

    public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine, null);
    public Coroutine StartCoroutine_Auto(IEnumerator routine) => Engine.StartRoutine(this, routine, null);

    public Coroutine StartCoroutine(string methodName, object value = null)
    {
        Engine.Send(this, methodName, value, value != null, out object r);
        return Engine.StartRoutine(this, r as IEnumerator, methodName);
    }

    public void StopCoroutine(string methodName) => Engine.StopRoutines(this, c => c.method == methodName);
    public void StopCoroutine(IEnumerator routine) => Engine.StopRoutines(this, c => c.routine == routine);
    public void StopAllCoroutines() => Engine.StopRoutines(this, c => true);

    public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Invocation(this, methodName, time, -1f));
    public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.invokes.Add(new Engine.Invocation(this, methodName, time, repeatRate));
    public void CancelInvoke() => Engine.invokes.RemoveAll(i => ReferenceEquals(i.owner, this));
    public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.method == methodName);
    public bool IsInvoking() => Engine.invokes.Exists(i => ReferenceEquals(i.owner, this));
    public bool IsInvoking(string methodName) => Engine.invokes.Exists(i => ReferenceEquals(i.owner, this) && i.method == methodName);
}

public class ScriptableObject : Object
{
    public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

    public static ScriptableObject CreateInstance(Type type)
    {
        ScriptableObject s = (ScriptableObject)Activator.CreateInstance(type, true);
        Engine.Send(s, "Awake", null, false, out _);
        Engine.Send(s, "OnEnable", null, false, out _);
        return s;
    }
}

public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

public enum Space { World, Self }

[AttributeUsage(AttributeTargets.Field)]
public sealed class SerializeField : Attribute { }

[AttributeUsage(AttributeTargets.Field)]
public sealed class HideInInspector : Attribute { }

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RequireComponent : Attribute
{
    public readonly Type type;

    public RequireComponent(Type type) { this.type = type; }
}

public class YieldInstruction { }

public sealed class WaitForSeconds : YieldInstruction
{
    internal readonly float seconds;

    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public sealed class WaitForEndOfFrame : YieldInstruction { }

public sealed class Coroutine : YieldInstruction
{
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal string method;
    internal bool done;
    internal object wait;
    internal double resumeAt;
    internal int frame;
}
