// Stand-in for the Unity engine's host side: the registered scenes, the frame loop with its
// callbacks, the 2D physics and pointer events, and the state that the start shows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        public const float Step = 0.02f;
        public const int Width = 800, Height = 600, PixelsPerUnit = 100;

        internal class Invoke
        {
            public MonoBehaviour owner;
            public string method;
            public float due, rate;
        }

        public static bool quit;
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();
        internal static readonly List<Invoke> invokes = new List<Invoke>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static List<Collider2D> hovered = new List<Collider2D>();
        internal static Scene active;
        internal static int? pending;
        internal static float time;
        static bool loading;

        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        // Takes an object and its children out of the scene, to be copied in by Instantiate.
        public static GameObject Prefab(GameObject go)
        {
            objects.Remove(go);
            foreach (Transform child in go.transform.children) Prefab(child.gameObject);
            return go;
        }

        internal static List<T> All<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        static void Call(MonoBehaviour b, string name, object arg = null)
        {
            MethodInfo m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null && b && b.gameObject.activeInHierarchy)
                m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
        }

        static void Send(Component c, string name, object arg = null)
        {
            foreach (MonoBehaviour b in c.gameObject.components.OfType<MonoBehaviour>().ToArray()) Call(b, name, arg);
        }

        // Awake for each component of an active object in the scene that has not woken yet.
        internal static void WakeAll()
        {
            // While a scene is being built, Awake waits until the build ends; Unity calls Awake
            // inside AddComponent on an active object, before any fields set after it.
            if (loading) return;
            foreach (MonoBehaviour b in All<MonoBehaviour>())
            {
                if (b.awoken) continue;
                b.awoken = true;
                Call(b, "Awake");
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext()) coroutines.Add((owner, routine));
        }

        internal static T Copy<T>(T original, Vector3? position, Quaternion rotation) where T : Object
        {
            GameObject root = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            Clone(root, map);
            foreach (Object o in map.Values) Remap(o, map);
            var copy = (GameObject)map[root];
            copy.name = root.name + "(Clone)";
            copy.transform.SetParent(null);
            if (position != null)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation;
            }
            objects.AddRange(map.Values.OfType<GameObject>());
            WakeAll();
            return (T)map[original];
        }

        static void Clone(GameObject go, Dictionary<Object, Object> map)
        {
            map[go] = go.Clone();
            foreach (Component c in go.components) map[c] = c.Clone();
            foreach (Transform child in go.transform.children) Clone(child.gameObject, map);
        }

        // Points a copy's references, and those in its lists, at the copy's own parts.
        static void Remap(Object o, Dictionary<Object, Object> map)
        {
            // Every field, private ones too, is carried over, and values that are not Unity
            // Objects stay shared between original and copy; Unity's Instantiate copies serialized
            // fields only and gives serializable class values their own copies.
            for (Type t = o.GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(o);
                    if (value is Object x && map.TryGetValue(x, out Object y))
                    {
                        f.SetValue(o, y);
                    }
                    else if (value is IList list)
                    {
                        IList copy = value is Array a ? (IList)a.Clone() : (IList)Activator.CreateInstance(value.GetType());
                        for (int i = 0; i < list.Count; i++)
                        {
                            object item = list[i] is Object e && map.TryGetValue(e, out Object m) ? m : list[i];
                            if (value is Array) copy[i] = item;
                            else copy.Add(item);
                        }
                        f.SetValue(o, copy);
                    }
                }
            }
            (o as Component)?.Copied();
        }

        // A GameObject goes with its children and components.
        static void Kill(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) Kill(child.gameObject);
            foreach (Component c in go.components) c.destroyed = true;
            go.transform.SetParent(null);
            objects.Remove(go);
            go.destroyed = true;
        }

        // One frame; a button click (input) is handled after the Start callbacks, as in Update.
        public static void Frame(Action input = null)
        {
            time += Time.deltaTime;
            foreach (MonoBehaviour b in All<MonoBehaviour>())
            {
                if (b.started) continue;
                b.started = true;
                Call(b, "Start");
            }
            input?.Invoke();
            Physics();
            Pointer();
            foreach (MonoBehaviour b in All<MonoBehaviour>().Where(b => b.started)) Call(b, "Update");
            foreach (Invoke i in invokes.ToArray())
            {
                if (!i.owner) invokes.Remove(i);
                for (; i.owner && i.due <= time; i.due += i.rate) Call(i.owner, i.method);
            }
            // A coroutine resumes once each frame whatever it yielded, while Unity waits on the
            // yielded value, such as WaitForSeconds.
            foreach (var c in coroutines.ToArray())
            {
                if (!c.owner || !c.owner.gameObject.activeInHierarchy || !c.routine.MoveNext()) coroutines.Remove(c);
            }
            foreach (var d in destroys.Where(d => d.due <= time).ToArray())
            {
                destroys.Remove(d);
                if (d.obj) Kill((GameObject)d.obj);
            }
            if (pending != null) Load(pending.Value);
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            for (int n = (int)MathF.Round(seconds / Step); n > 0 && !quit; n--) Frame();
        }

        static void Load(int index)
        {
            pending = null;
            foreach (GameObject go in objects.ToArray()) Kill(go);
            invokes.Clear();
            coroutines.Clear();
            destroys.Clear();
            contacts.Clear();
            hovered.Clear();
            active = new Scene(scenes[index].name, index);
            loading = true;
            scenes[index].build();
            loading = false;
            WakeAll();
        }

        // Rigidbodies move by their velocity; overlapping colliders get trigger or collision callbacks.
        static void Physics()
        {
            // Unlike Unity, no Rigidbody2D is needed for contacts, boxes ignore rotation and
            // scale, and a collision sends only OnCollisionEnter2D, with no Stay or Exit.
            foreach (Rigidbody2D rb in All<Rigidbody2D>()) rb.transform.position += rb.velocity * Time.deltaTime;
            List<Collider2D> colliders = All<Collider2D>();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (!Covers(a, b.transform.position, b.Size)) continue;
                    now.Add((a, b));
                    bool was = contacts.Contains((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        string name = was ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                        Send(a, name, b);
                        Send(b, name, a);
                    }
                    else if (!was)
                    {
                        Send(a, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
                        Send(b, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
                    }
                }
            }
            foreach ((Collider2D a, Collider2D b) in contacts.Where(p => !now.Contains(p) && (p.Item1.isTrigger || p.Item2.isTrigger)))
            {
                Send(a, "OnTriggerExit2D", b);
                Send(b, "OnTriggerExit2D", a);
            }
            contacts = now;
        }

        // Whether a collider's box, grown by a size (zero for a point), covers the point.
        static bool Covers(Collider2D c, Vector3 point, Vector2 size)
        {
            Vector3 d = c.transform.position - point;
            return MathF.Abs(d.x) < (c.Size.x + size.x) / 2f && MathF.Abs(d.y) < (c.Size.y + size.y) / 2f;
        }

        // Every collider under the pointer gets OnMouseOver, and OnMouseExit once the pointer leaves it.
        static void Pointer()
        {
            // Unity sends these only to the frontmost collider under the pointer, and sends
            // OnMouseEnter first, which this stub never does.
            Camera cam = Camera.main;
            if (cam == null) return;
            Vector3 p = cam.ScreenToWorldPoint(Input.mousePosition);
            List<Collider2D> now = All<Collider2D>().Where(c => Covers(c, p, Vector2.zero)).ToList();
            foreach (Collider2D c in now) Send(c, "OnMouseOver");
            foreach (Collider2D c in hovered.Except(now).Where(c => c)) Send(c, "OnMouseExit");
            hovered = now;
        }

        // Clicks the active button of that name, when it is interactable, then runs one frame.
        public static bool Press(string name)
        {
            Button button = null;
            Frame(() =>
            {
                button = All<Button>().FirstOrDefault(b => b.gameObject.name == name && b.interactable);
                button?.onClick.Invoke();
            });
            return button is not null;
        }

        // The active scene, then a line for each active object: its path, position and what its components show.
        public static IEnumerable<string> Show()
        {
            yield return "scene " + active.name;
            foreach (GameObject go in objects.Where(o => o.activeInHierarchy).ToArray())
            {
                IEnumerable<string> shown = go.components.Select(c => c.Show()).Where(s => !string.IsNullOrEmpty(s));
                yield return string.Join("  ", new[] { Path(go), go.transform.position.ToString() }.Concat(shown));
            }
        }

        static string Path(GameObject go) => go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
    }
}
