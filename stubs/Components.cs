// Stand-in for the Unity engine: the components, UI and scene manager that the game calls. There is
// no renderer and no sound device: each component tells its visible state in one line of text, and
// a sound that plays is printed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Component
    {
        public static Camera main => Host.All<Camera>().FirstOrDefault(c => c.tag == "MainCamera");

        // Orthographic: the screen's centre is the camera's position, and Host.PixelsPerUnit pixels make one unit.
        public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + new Vector3(
            (p.x - Host.Width / 2f) / Host.PixelsPerUnit, (p.y - Host.Height / 2f) / Host.PixelsPerUnit, p.z);
    }

    // Placeholder art: a name only.
    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;

        internal override string Show() => "sprite " + sprite?.name + (color == Color.white ? "" : " " + color);
    }

    public class LineRenderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => positions[index] = position;

        internal override string Show() => enabled ? "laser " + positions[0] + " to " + positions[1] : null;
    }

    public class Animator : Component
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;

        internal override void Copied() => bools = new Dictionary<string, bool>(bools);
        internal override string Show() => string.Join(" ", bools.Select(b => b.Key + "=" + b.Value));
    }

    // Nothing is drawn.
    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
        internal virtual Vector2 Size => Vector2.zero;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
        internal override Vector2 Size => size;
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    // The host moves the object by its velocity each frame.
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    // Placeholder sound: a name only.
    public class AudioClip : Object
    {
        public AudioClip(string name) => this.name = name;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public Audio.AudioMixerGroup outputAudioMixerGroup;

        public void Play() => Console.WriteLine($"sound {clip.name} volume {volume:0.00} pitch {pitch:0.00}");
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        internal override string Show() => "text \"" + text + "\"";
    }

    public class Image : Component
    {
        public Color color = Color.white;
        internal override string Show() => "image " + color;
    }

    public class Button : Component
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        internal override string Show() => interactable ? "button" : "button locked";

        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) => listeners.Add(call);
            internal void Invoke() => listeners.ForEach(l => l());
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public record struct Scene(string name, int buildIndex);

    // A load takes place at the end of the frame.
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Host.pending = sceneBuildIndex;

        public static void LoadScene(string sceneName)
        {
            int index = Host.scenes.FindIndex(s => s.name == sceneName);
            if (index < 0) throw new ArgumentException("No scene is registered as " + sceneName);
            LoadScene(index);
        }

        public static Scene GetActiveScene() => Host.active;
    }
}
