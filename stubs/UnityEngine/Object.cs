// Stands in for the Unity engine (4.x API): the object model. A destroyed object equals null and
// converts to false; components live on game objects; SetActive follows the hierarchy rule.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed;
        public virtual string name { get => _name; set => _name = value; }

        static bool Alive(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object o) => Host.destroyQueue.Add(o);
        public static void DontDestroyOnLoad(Object o) => ((o as Component)?.gameObject ?? (GameObject)o).keep = true;
        public static T FindObjectOfType<T>() where T : Object =>
            Host.Active.SelectMany(g => g.components).OfType<T>().FirstOrDefault();

        /// <summary>
        /// Only a GameObject can be cloned in this stub: a component passed as original fails the
        /// cast. Unity instead clones the component's whole object and returns the matching
        /// component.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = null;
            Host.Build(() => clone = Clone((GameObject)original, null));
            clone.name = original.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }

        static GameObject Clone(GameObject original, Transform parent)
        {
            var clone = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            clone.transform.parent = parent;
            clone.transform.localPosition = original.transform.localPosition;
            clone.transform.localRotation = original.transform.localRotation;
            foreach (var c in original.components.Skip(1))
            {
                var copy = clone.AddComponent(c.GetType());
                // Every instance field declared below Component or MonoBehaviour is copied,
                // private and non-serialized ones too, and references still point at the
                // original's objects. Unity copies only serialized fields and repoints references
                // inside the cloned hierarchy to the clones.
                for (var t = c.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        f.SetValue(copy, f.GetValue(c));
            }
            foreach (Transform child in original.transform) Clone(child.gameObject, clone.transform);
            return clone;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)Attach(new Transform());
            Host.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal IEnumerable<GameObject> Subtree() => transform.children.SelectMany(c => c.gameObject.Subtree()).Prepend(this);

        public void SetActive(bool value)
        {
            var all = Subtree().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            var was = all.Select(b => b.gameObject.activeInHierarchy).ToList();
            activeSelf = value;
            if (Host.loading) return;
            for (int i = 0; i < all.Count; i++)
                if (all[i].gameObject.activeInHierarchy != was[i])
                {
                    if (was[i]) Host.Call(all[i], "OnDisable");
                    else Host.Enable(all[i]);
                }
        }

        Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b) Host.behaviours.Add(b);
            return c;
        }

        public Component AddComponent(Type type)
        {
            var c = Attach((Component)Activator.CreateInstance(type));
            if (c is MonoBehaviour b && !Host.loading && activeInHierarchy) Host.Enable(b);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        /// <summary>
        /// Only a type name in the UnityEngine namespace of this stub's assembly is found, and any
        /// other name throws, unlike Unity 4, whose AddComponent(string) also finds script classes
        /// by name.
        /// </summary>
        public Component AddComponent(string type) => AddComponent(typeof(Component).Assembly.GetType("UnityEngine." + type, true));

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);
        public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() where T : Component => !activeInHierarchy ? null
            : GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        public static GameObject FindWithTag(string tag) => Host.Active.FirstOrDefault(g => g.tag == tag);
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public AudioSource audio => GetComponent<AudioSource>();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name => gameObject.name;
        public string tag => gameObject.tag;
        public Rigidbody rigidbody => gameObject.rigidbody;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
        public void StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
        public void Invoke(string methodName, float time) => Host.invokes.Add((this, methodName, Time.time + time));
    }

    public class Transform : Component, IEnumerable
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent
        {
            get => _parent;
            // Setting parent keeps localPosition and localRotation, so the world pose moves with
            // the new parent, unlike Unity, where assigning parent keeps the world position and
            // rotation.
            set { _parent?.children.Remove(this); _parent = value; value?.children.Add(this); }
        }
        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition;
            set => localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
        }
        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 up => rotation * Vector3.up;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
    }
}
