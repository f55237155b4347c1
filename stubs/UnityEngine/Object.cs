// Stand-in for the Unity engine (UnityEngine): objects, components, the hierarchy and the messages that
// the engine sends its scripts. The frame loop that drives them is in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        // As in Unity: a destroyed object compares equal to null and converts to false.
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Alive(a) && Alive(b) ? ReferenceEquals(a, b) : Alive(a) == Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Only a Prefab from Resources.Load can be copied here, and any other object fails the
        /// cast, unlike Unity, which clones any object.
        /// </summary>
        public static Object Instantiate(Object original) => ((Prefab)original).Make();

        /// <summary>
        /// Takes only a GameObject, so passing a component fails the cast, unlike Unity, which also
        /// destroys single components.
        /// </summary>
        public static void Destroy(Object obj) => Host.Destroy((GameObject)obj);

        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        public static Object FindObjectOfType(Type type) =>
            Host.Active().SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
    }

    // What Resources.Load gives for a prefab: the host's builder, run anew by each Instantiate.
    class Prefab : Object
    {
        readonly Func<GameObject> build;
        public Prefab(Func<GameObject> build) { this.build = build; }
        public GameObject Make() => Host.Build(build);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        bool activeSelf = true;

        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Host.roots.Add(this);
        }

        public bool activeInHierarchy =>
            !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            Host.Sync(this);
        }

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            components.Add(component);
            Host.Sync(this);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Searches inactive children too, unlike Unity, whose default skips inactive game objects.
        /// </summary>
        public T GetComponentInChildren<T>() =>
            components.OfType<T>().Concat(transform.children.Select(c => c.GetComponentInChildren<T>())).FirstOrDefault(c => c != null);

        public static GameObject Find(string name) => Host.Active().FirstOrDefault(g => g.name == name);

        // Calls the named method on each component: with the value when it takes one parameter, without it when it takes none.
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var component in components.ToArray())
            {
                var method = Host.Method(component.GetType(), methodName);
                if (method == null) continue;
                received = true;
                Host.Call(component, method, method.GetParameters().Length == 1 ? new[] { value } : null);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        internal bool awoken, enabledNow, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get; private set; }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null) parentTransform.children.Remove(this);
                else Host.roots.Remove(gameObject);
                parentTransform = value;
                if (value != null) value.children.Add(this);
                else Host.roots.Add(gameObject);
                Host.Sync(gameObject);
            }
        }

        /// <summary>
        /// Adds to the Euler angles directly, unlike Unity, which composes the rotation as a
        /// quaternion.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) =>
            localEulerAngles += new Vector3(xAngle, yAngle, zAngle);

        // A child by name, or a path of names joined by '/'; inactive children count.
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (var part in path.Split('/'))
            {
                found = found.children.FirstOrDefault(c => c.name == part);
                if (found == null) return null;
            }
            return found;
        }
    }

    public class MonoBehaviour : Component
    {
        public void Invoke(string methodName, float time) => Host.Later(this, methodName, time);

        public void StartCoroutine(IEnumerator routine) => Host.Start(this, routine);

        public void StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)Host.Method(GetType(), methodName).Invoke(this, null));
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored, so AddComponent adds nothing it requires, unlike Unity, which adds
        /// the named component.
        /// </summary>
        public RequireComponent(Type type) { }
    }
}
