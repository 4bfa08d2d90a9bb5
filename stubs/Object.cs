// Stand-in for the Unity engine: objects, components and transforms, as far as the game calls them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        // Like Unity, a destroyed object compares equal to null.
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);

        internal Object Clone() => (Object)MemberwiseClone();

        public static T Instantiate<T>(T original) where T : Object => Host.Copy(original, null, default);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => Host.Copy(original, position, rotation);

        public static void Destroy(Object obj, float t = 0f) => Host.destroys.Add((obj, Host.time + t));

        public static T FindObjectOfType<T>() where T : Object => Host.All<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only Awake follows activation here; Unity also calls OnEnable and OnDisable.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            Host.WakeAll();
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        // A RectTransform added to an object takes the place of its Transform.
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            if (c is Transform t)
            {
                components.Remove(transform);
                transform = t;
            }
            components.Add(c);
            Host.WakeAll();
            return c;
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        public static GameObject[] FindGameObjectsWithTag(string tag)
            => Host.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        // The component's visible state for the start's show, or null when it shows nothing.
        internal virtual string Show() => null;
        // Called on a copy made by Instantiate, after its references point at the copy's own parts.
        internal virtual void Copied() { }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);

        public void InvokeRepeating(string methodName, float time, float repeatRate)
            => Host.invokes.Add(new Host.Invoke { owner = this, method = methodName, due = Host.time + time, rate = repeatRate });

        internal override void Copied() => awoken = started = false;
    }

    public class Transform : Component
    {
        Vector3 pos;
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Quaternion rotation;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        // Children keep their offset from the parent when it moves.
        public Vector3 position
        {
            get => pos;
            set => Move(value - pos);
        }

        /// <summary>
        /// Only positions pass to the children; unlike Unity, a parent's rotation and scale leave
        /// them unchanged.
        /// </summary>
        void Move(Vector3 delta)
        {
            pos = pos + delta;
            foreach (Transform child in children) child.Move(delta);
        }

        public Transform parent => parentTransform;

        public void SetParent(Transform p)
        {
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
        }

        internal override string Show() => localScale == new Vector3(1f, 1f, 1f) ? null : "scale " + localScale;
    }

    public class RectTransform : Transform { }
}
