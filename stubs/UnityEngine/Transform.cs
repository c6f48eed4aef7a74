// A stand-in for the Unity engine: Transform (hierarchy, local and world placement).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class Transform : Component, IEnumerable
{
    Transform p;
    internal readonly List<Transform> kids = new List<Transform>();

    public Vector3 localPosition { get; set; }
    public Quaternion localRotation { get; set; } = Quaternion.identity;
    public Vector3 localScale { get; set; } = Vector3.one;
    /// <summary>
    /// Scales are multiplied axis by axis and rotation is ignored, so this matches Unity only when
    /// no rotated ancestor has non-uniform scale. Unity's lossyScale reflects the skew such
    /// rotation brings.
    /// </summary>
    public Vector3 lossyScale => p is null ? localScale : Vector3.Scale(p.lossyScale, localScale);

    public Vector3 position
    {
        get => p is null ? localPosition : p.TransformPoint(localPosition);
        set => localPosition = p is null ? value : p.InverseTransformPoint(value);
    }

    public Quaternion rotation
    {
        get => p is null ? localRotation : p.rotation * localRotation;
        set => localRotation = p is null ? value : Quaternion.Inverse(p.rotation) * value;
    }

    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
    public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
    public Vector3 right => rotation * Vector3.right;
    public Vector3 up => rotation * Vector3.up;

    // Setting the parent keeps the world position and rotation, as Unity's setter does.
    public Transform parent { get => p; set => SetParent(value, true); }

    public void SetParent(Transform newParent, bool worldPositionStays = true)
    {
        if (ReferenceEquals(newParent, p))
        {
            return;
        }
        Vector3 wp = position;
        Quaternion wr = rotation;
        Attach(newParent);
        if (worldPositionStays)
        {
            position = wp;
            rotation = wr;
        }
        Engine.Refresh(go);
    }

    internal void Attach(Transform newParent)
    {
        p?.kids.Remove(this);
        p = newParent;
        p?.kids.Add(this);
    }

    public Transform root => p is null ? this : p.root;
    public int childCount => kids.Count;
    public Transform GetChild(int index) => kids[index];
    public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();

    public Transform Find(string name)
    {
        Transform t = this;
        foreach (string part in name.Split('/'))
        {
            t = t?.kids.Find(k => k.name == part);
        }
        return t;
    }

    public Vector3 TransformPoint(Vector3 v)
    {
        Vector3 w = localRotation * Vector3.Scale(localScale, v) + localPosition;
        return p is null ? w : p.TransformPoint(w);
    }

    public Vector3 InverseTransformPoint(Vector3 v)
    {
        Vector3 l = Quaternion.Inverse(localRotation) * ((p is null ? v : p.InverseTransformPoint(v)) - localPosition), s = localScale;
        return new Vector3(s.x == 0f ? 0f : l.x / s.x, s.y == 0f ? 0f : l.y / s.y, s.z == 0f ? 0f : l.z / s.z);
    }

    public Vector3 TransformDirection(Vector3 v) => rotation * v;

    public void LookAt(Transform target) => LookAt(target.position);

    public void LookAt(Vector3 worldPosition)
    {
        Vector3 d = worldPosition - position;
        if (d.sqrMagnitude > 1e-10f)
        {
            rotation = Quaternion.LookRotation(d);
        }
    }

    public void Translate(Vector3 translation) => position += TransformDirection(translation);
    public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
    public void Translate(Vector3 translation, Space relativeTo) => position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
    public void Rotate(float x, float y, float z) => localRotation *= Quaternion.Euler(x, y, z);
}
