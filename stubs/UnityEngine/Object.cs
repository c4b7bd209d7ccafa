// Stand-in for the Unity engine: objects, components, their hierarchy and the messages they get.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name { get; set; }

    public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

    /// <summary>Components of the loaded scene whose GameObject is active, in creation order.</summary>
    public static T[] FindObjectsOfType<T>() where T : Object =>
        Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();

    /// <summary>Clones the prefab's hierarchy under parent, then wakes the clone.</summary>
    public static GameObject Instantiate(GameObject original, Transform parent)
    {
        var clone = GameObject.Clone(original, parent);
        clone.name += "(Clone)";
        Engine.Wake(clone.Subtree());
        return clone;
    }

    /// <summary>
    /// Only a GameObject can be passed here, and a component throws InvalidCastException, where
    /// Unity keeps the component's GameObject.
    /// </summary>
    public static void DontDestroyOnLoad(Object target) => ((GameObject)target).persistent = true;
}

public sealed class GameObject : Object
{
    public string tag = "Untagged";
    public int layer;
    internal readonly List<Component> components = new();
    internal bool persistent;

    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        components.Add(transform);
        Engine.objects.Add(this);
    }

    public Transform transform { get; }
    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value)
    {
        bool wasActive = activeInHierarchy;
        activeSelf = value;
        // Deactivating calls no OnDisable here, unlike Unity; activating wakes the subtree only
        // outside a scene build.
        if (!wasActive && activeInHierarchy && !Engine.building) Engine.Wake(Subtree());
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    Component AddComponent(Type type)
    {
        foreach (var required in type.GetCustomAttributes<RequireComponent>(true))
            if (GetComponent(required.type) == null) AddComponent(required.type);
        var component = (Component)Activator.CreateInstance(type);
        component.gameObject = this;
        components.Add(component);
        if (!Engine.building && activeInHierarchy && component is MonoBehaviour behaviour) Engine.Wake(behaviour);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

    /// <summary>Calls the method on every behaviour of this object, with value where it takes one.</summary>
    public void SendMessage(string methodName, object value)
    {
        foreach (var behaviour in components.OfType<MonoBehaviour>().ToList()) Engine.Call(behaviour, methodName, value);
    }

    internal IEnumerable<GameObject> Subtree() => transform.children.SelectMany(c => c.gameObject.Subtree()).Prepend(this);

    internal static GameObject Clone(GameObject original, Transform parent)
    {
        var clone = new GameObject(original.name) { tag = original.tag, layer = original.layer, activeSelf = original.activeSelf };
        clone.transform.Attach(parent);
        clone.transform.localPosition = original.transform.localPosition;
        clone.transform.localRotation = original.transform.localRotation;
        foreach (var component in original.components.Skip(1)) clone.components.Add(component.CopyTo(clone));
        foreach (var child in original.transform.children) Clone(child.gameObject, clone.transform);
        return clone;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public Component GetComponent(Type type) => gameObject.GetComponent(type);
    public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

    /// <summary>This object's components of type T and those of its active children.</summary>
    public T[] GetComponentsInChildren<T>() =>
        gameObject.Subtree().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();

    internal virtual Component CopyTo(GameObject owner)
    {
        var copy = (Component)MemberwiseClone();
        copy.gameObject = owner;
        return copy;
    }
}

public class Behaviour : Component
{
    bool isEnabled = true;

    public virtual bool enabled
    {
        get => isEnabled;
        // Setting false calls no OnDisable, unlike Unity.
        set
        {
            bool wasEnabled = isEnabled;
            isEnabled = value;
            if (!wasEnabled && value && this is MonoBehaviour { awoken: true } behaviour && gameObject.activeInHierarchy)
                Engine.Call(behaviour, "OnEnable");
        }
    }
}

public class MonoBehaviour : Behaviour
{
    internal bool awoken, started;

    /// <summary>Runs the routine to its first yield at once; the frames resume it.</summary>
    public Coroutine StartCoroutine(IEnumerator routine)
    {
        var coroutine = new Coroutine { owner = this, routine = routine };
        Engine.coroutines.Add(coroutine);
        Engine.Resume(coroutine);
        return coroutine;
    }

    public void StopAllCoroutines() => Engine.coroutines.RemoveAll(c => c.owner == this);

    /// <summary>A script's clone runs its own field initialisers and copies the public fields, as Unity does.</summary>
    internal override Component CopyTo(GameObject owner)
    {
        var copy = (MonoBehaviour)Activator.CreateInstance(GetType());
        // Only public fields are copied, where Unity also copies fields marked SerializeField;
        // references to objects inside the prefab keep pointing at the prefab's objects, where
        // Unity points them at the matching parts of the clone.
        foreach (var field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) field.SetValue(copy, field.GetValue(this));
        copy.gameObject = owner;
        copy.enabled = enabled;
        return copy;
    }
}

public sealed class Coroutine
{
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal double resumeAt;
    internal long frame;
}

public sealed class WaitForSeconds
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RequireComponent : Attribute
{
    public readonly Type type;
    public RequireComponent(Type type) => this.type = type;
}

/// <summary>Local position and rotation under a parent; no scale.</summary>
public class Transform : Component
{
    Transform parentTransform;
    internal readonly List<Transform> children = new();

    public Vector3 localPosition { get; set; }
    public Quaternion localRotation { get; set; } = Quaternion.identity;

    public Vector3 localEulerAngles
    {
        get => localRotation.eulerAngles;
        set => localRotation = Quaternion.Euler(value.x, value.y, value.z);
    }

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
    }

    public Quaternion rotation
    {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
    }

    /// <summary>Setting it keeps the world position and rotation.</summary>
    public Transform parent
    {
        get => parentTransform;
        set
        {
            var (worldPosition, worldRotation) = (position, rotation);
            Attach(value);
            (position, rotation) = (worldPosition, worldRotation);
        }
    }

    internal void Attach(Transform newParent)
    {
        parentTransform?.children.Remove(this);
        parentTransform = newParent;
        newParent?.children.Add(this);
    }

    public Vector3 forward => rotation * Vector3.forward;
    public Vector3 up => rotation * Vector3.up;
    public Transform GetChild(int index) => children[index];
    public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
    public void Rotate(Vector3 eulers) => localRotation *= Quaternion.Euler(eulers.x, eulers.y, eulers.z);
    public void Rotate(Vector3 axis, float angle) => localRotation *= Quaternion.AngleAxis(angle, axis);

    /// <summary>Turns forward towards the target, with no roll.</summary>
    public void LookAt(Transform target)
    {
        var direction = (target.position - position).normalized;
        rotation = Quaternion.Euler(-(float)Math.Asin(direction.y) * Mathf.Rad2Deg, (float)Math.Atan2(direction.x, direction.z) * Mathf.Rad2Deg, 0);
    }
}
