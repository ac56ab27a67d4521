// Stand-in for Unity's engine, which only Unity's registry serves and which cannot run here: the members this project calls.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
}

public struct Quaternion
{
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity => new Quaternion(0, 0, 0, 1);
}

public class Object
{
    public string name;
    public static T FindObjectOfType<T>() where T : Object => GameObject.scene.SelectMany(go => go.components).OfType<T>().FirstOrDefault();

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        // Unlike Unity, which copies every component and names the root copy with a (Clone)
        // suffix, this copy rebuilds only the Transform hierarchy and keeps every name.
        var copy = original.transform.Copy(null);
        copy.position = position;
        copy.rotation = rotation;
        return copy.gameObject;
    }
}

public class GameObject : Object
{
    internal static readonly List<GameObject> scene = new();
    internal readonly List<Component> components = new();
    public readonly Transform transform;

    public GameObject(string name)
    {
        this.name = name;
        scene.Add(this);
        transform = AddComponent<Transform>();
    }

    public static GameObject Find(string name) => scene.Find(go => go.name == name);
    public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
    public T[] GetComponentsInChildren<T>() where T : Component => components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(component, null);
        return component;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component { }

public class Transform : Component
{
    Transform parent;
    Vector3 offset;
    internal readonly List<Transform> children = new();
    /// <summary>
    /// Rotation is stored per object and never combined with the parent's, unlike Unity, where
    /// turning a parent turns its children.
    /// </summary>
    public Quaternion rotation = Quaternion.identity;

    public Vector3 position
    {
        get => parent == null ? offset : parent.position + offset;
        set => offset = parent == null ? value : value - parent.position;
    }

    public void SetParent(Transform newParent)
    {
        var world = position;
        parent = newParent;
        newParent.children.Add(this);
        position = world;
    }

    internal Transform Copy(Transform copyParent)
    {
        var copy = new GameObject(gameObject.name).transform;
        copy.parent = copyParent;
        copy.offset = offset;
        copy.rotation = rotation;
        children.ForEach(child => copy.children.Add(child.Copy(copy)));
        return copy;
    }
}

public class Animator : Component
{
    public RuntimeAnimatorController runtimeAnimatorController;
}

public class RuntimeAnimatorController : Object { }

public class AnimatorOverrideController : RuntimeAnimatorController
{
    readonly Dictionary<string, AnimationClip> clips = new();
    /// <summary>
    /// The controller argument is ignored, unlike Unity, where it becomes the override's base
    /// controller.
    /// </summary>
    public AnimatorOverrideController(RuntimeAnimatorController controller) { }
    public AnimationClip this[string name] { get => clips[name]; set => clips[name] = value; }
}

public class AnimationClip : Object { }

public static class Random
{
    static readonly System.Random random = new();
    public static int Range(int min, int max) => random.Next(min, max);
}
