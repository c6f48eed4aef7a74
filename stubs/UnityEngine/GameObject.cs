// A stand-in for the Unity engine: GameObject.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

/// <summary>
/// GetComponent(Type) and GetComponents&lt;T&gt; test every component, including the Transform, by
/// IsInstanceOfType, so asking for a base type returns the first subclass added.
/// </summary>
public sealed class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    internal bool activeField = true, prefab, keep;

    public int layer;

    public GameObject() : this("New Game Object") { }

    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { go = this };
        components.Add(transform);
        Engine.objects.Add(this);
    }

    public Transform transform { get; }
    public GameObject gameObject => this;
    public Renderer renderer => GetComponent<Renderer>();
    public Collider collider => GetComponent<Collider>();
    public Rigidbody rigidbody => GetComponent<Rigidbody>();
    public Animation animation => GetComponent<Animation>();
    public AudioSource audio => GetComponent<AudioSource>();

    public bool activeSelf => activeField;
    public bool activeInHierarchy => activeField && (transform.parent is null || transform.parent.go.activeInHierarchy);
    public bool active { get => activeInHierarchy; set => SetActive(value); }

    public void SetActive(bool value)
    {
        if (activeField != value)
        {
            activeField = value;
            Engine.Refresh(this);
        }
    }

    public void SetActiveRecursively(bool state)
    {
        Engine.Tree(this).ForEach(g => g.activeField = state);
        Engine.Refresh(this);
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    /// <summary>
    /// Adding a second Transform here just appends another component, whereas Unity refuses it
    /// because a GameObject holds exactly one Transform.
    /// </summary>
    public Component AddComponent(Type type)
    {
        foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
        {
            if (GetComponent(r.type) is null)
            {
                AddComponent(r.type);
            }
        }
        Component c = (Component)Activator.CreateInstance(type, true);
        c.go = this;
        components.Add(c);
        Engine.Sync(c);
        return c;
    }

    public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
    public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);
    public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();
    public T GetComponentInChildren<T>() where T : Component => GetComponentsInChildren<T>().FirstOrDefault();

    public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
    {
        return Engine.Tree(this).Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
    }

    /// <summary>
    /// The whole name is compared with each object from Engine.Live(), so a name containing "/" is
    /// not treated as a hierarchy path the way Unity treats it.
    /// </summary>
    public static GameObject Find(string name) => Engine.Live().Find(g => g.name == name);

    public void SendMessage(string methodName) => Message(methodName, null, false, SendMessageOptions.RequireReceiver);
    public void SendMessage(string methodName, object value) => Message(methodName, value, true, SendMessageOptions.RequireReceiver);
    public void SendMessage(string methodName, SendMessageOptions options) => Message(methodName, null, false, options);
    public void SendMessage(string methodName, object value, SendMessageOptions options) => Message(methodName, value, true, options);

    // As in Unity: every MonoBehaviour of an active object, enabled or not.
    void Message(string methodName, object value, bool hasValue, SendMessageOptions options)
    {
        if (activeInHierarchy && !Engine.Deliver(this, methodName, value, hasValue) && options == SendMessageOptions.RequireReceiver)
        {
            Engine.log.Add("SendMessage " + methodName + " has no receiver!");
        }
    }
}
