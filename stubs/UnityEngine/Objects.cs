// A plain stand-in for the Unity engine, written from what the scripts call; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable CS0660, CS0661
namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        // The object goes, with its children, at the end of the frame.
        public static void Destroy(GameObject obj) => Host.destroying.Add(obj);

        // Copies the object, its components with their field values and its children into the scene.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            // The copy keeps the original's name, where Unity's Instantiate adds " (Clone)" to it.
            GameObject copy = original.Copy();
            copy.ownTransform.parent = parent;
            copy.ownTransform.position = position;
            copy.ownTransform.rotation = rotation;
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        internal bool activeSelf = true;
        internal readonly List<Component> components = new List<Component>();
        internal readonly Transform ownTransform;

        // A new object is in the scene, as in Unity; the host takes prefabs out of it.
        public GameObject(string name)
        {
            this.name = name;
            ownTransform = new Transform { gameObject = this };
            Host.scene.Add(this);
        }

        // A destroyed object's transform is gone, as in Unity.
        public Transform transform => destroyed ? throw new MissingReferenceException("The GameObject " + name + " has been destroyed.") : ownTransform;

        internal bool activeInHierarchy => activeSelf && (ownTransform.parent is null || ownTransform.parent.gameObject.activeInHierarchy);

        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake or OnEnable is sent when a component is added, unlike Unity, which sends
            // them at once for an active object.
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public static GameObject Find(string name) => Host.Live().FirstOrDefault(o => o.name == name);

        public static GameObject[] FindGameObjectsWithTag(string tag) => Host.Live().Where(o => o.tag == tag).ToArray();

        internal GameObject Copy()
        {
            GameObject copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            copy.ownTransform.localPosition = ownTransform.localPosition;
            copy.ownTransform.localAngle = ownTransform.localAngle;
            foreach (Component component in components)
                copy.components.Add(component.CopyTo(copy));
            foreach (Transform child in ownTransform.children)
                child.gameObject.Copy().ownTransform.Attach(copy.ownTransform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component CopyTo(GameObject owner)
        {
            // This is a shallow copy: a field that holds one of the original's own objects or
            // components still holds it. Unity's Instantiate points such fields at the copy's
            // instead.
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        // Calls the method after delay seconds of scaled time.
        public void Invoke(string methodName, float delay) => Host.invokes.Add((this, methodName, Time.time + delay));

        // Runs the routine up to its first yield now, and on as each yield falls due.
        public void StartCoroutine(IEnumerator routine) => Host.Resume(this, routine);
    }

    public class Transform : Component
    {
        Transform up;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        internal float localAngle;

        // A child moves and turns with its parent.
        public Vector3 position
        {
            get => up is null ? localPosition : up.position + up.Turn(localPosition, 1);
            set => localPosition = up is null ? value : up.Turn(value - up.position, -1);
        }

        public Quaternion rotation
        {
            get => Quaternion.Euler(0, 0, angle);
            set => localAngle = value.eulerAngles.z - (up is null ? 0 : up.angle);
        }

        float angle => localAngle + (up is null ? 0 : up.angle);

        // Setting the parent keeps the world position and rotation.
        public Transform parent
        {
            get => up;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                Attach(value);
                position = p;
                rotation = r;
            }
        }

        internal void Attach(Transform parent)
        {
            up?.children.Remove(this);
            up = parent;
            parent?.children.Add(this);
        }

        internal Transform root => up is null ? this : up.root;

        // Moves in the object's own frame, as Unity's default Space.Self.
        public void Translate(Vector3 translation) => position += Turn(translation, 1);

        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));

        // Turns v by this object's world angle, or back by it when sign is -1.
        Vector3 Turn(Vector3 v, float sign)
        {
            float radians = sign * angle * MathF.PI / 180, cos = MathF.Cos(radians), sin = MathF.Sin(radians);
            return new Vector3(cos * v.x - sin * v.y, sin * v.x + cos * v.y, v.z);
        }
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;
        public int pixelWidth = 800, pixelHeight = 600;

        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault()?.GetComponent<Camera>();

        // Orthographic: a screen pixel is 2 * orthographicSize / pixelHeight world units, the screen's centre the camera's.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = 2 * orthographicSize / pixelHeight;
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (position.x - pixelWidth / 2f) * unit, centre.y + (position.y - pixelHeight / 2f) * unit, centre.z + position.z);
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        Material own;

        // Each renderer has a material of its own.
        public Material material => own ??= new Material();
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class Collider2D : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        // The stand-in's colliders are circles about the object's position.
        public float radius = 0.5f;
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float waitTime;

        public WaitForSecondsRealtime(float time) => waitTime = time;
    }

    public class SerializeField : Attribute { }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}
