using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The stand-in's scene is one shared state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the start's scenes as a player would: buttons, pointer, keys, axes and frames.
public abstract class Play
{
    /// <summary>
    /// Registers the scenes before any test runs, since loading an unregistered scene name throws
    /// ArgumentException.
    /// </summary>
    static Play() => Scenes.Register();

    // A new game, from cleared PlayerPrefs.
    protected static void Load(string scene)
    {
        PlayerPrefs.DeleteAll();
        Open(scene);
    }

    protected static void Open(string scene)
    {
        Time.timeScale = 1f;
        Host.quit = false;
        Input.mousePosition = default;
        Input.SetAxis("Horizontal", 0f);
        Input.SetAxis("Vertical", 0f);
        SceneManager.LoadScene(scene);
        // The load only takes effect at the end of this frame, so a second frame is needed for the
        // new scene to run once.
        Host.Frame();
        Host.Frame();
    }

    protected static void StartLevel(string scene)
    {
        Load(scene);
        // Fails the test through Press's assertion if the loaded scene has no active Continue
        // button.
        Press("Continue");
    }

    protected static void Press(string button) => Assert.True(Host.Press(button), "no active button " + button);
    protected static void Wait(float seconds) => Host.Run(seconds);

    // Screen pixels for a world point, with the camera at the origin.
    protected static void Point(float x, float y) => Input.mousePosition = new Vector3(400f + 100f * x, 300f + 100f * y, 0f);

    protected static void Click(float x, float y)
    {
        // Click(1, -1) puts the pointer at pixel (500, 200).
        Point(x, y);
        Input.SetMouseButtonDown();
        Host.Frame();
    }

    protected static void Buy(string weapon, float x, float y)
    {
        Press("Shop");
        Press(weapon);
        Click(x, y);
    }

    protected static GM Gm => Object.FindObjectOfType<GM>();
    protected static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// Returns null when no active object has the name, so Text and Tile then throw.
    /// </summary>
    protected static GameObject Find(string name) => Host.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    protected static GameObject[] Enemies() => GameObject.FindGameObjectsWithTag("Enemy");
    protected static string Text(string name) => Find(name).GetComponent<Text>().text;
    protected static Color ImageColor(string name) => Find(name).GetComponent<Image>().color;
    protected static SpriteRenderer Tile(float x, float y) => Find("Tile " + x + "," + y).GetComponent<SpriteRenderer>();
    /// <summary>
    /// Throws if no shown line starts with the name followed by two spaces.
    /// </summary>
    protected static string Shown(string name) => Host.Show().First(l => l.StartsWith(name + "  "));

    // Everything the game prints (logs and sounds) while the action runs.
    protected static string Output(System.Action action)
    {
        TextWriter console = System.Console.Out;
        var output = new StringWriter();
        System.Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            // Restored in finally so that a throwing action leaves the console writing to its old
            // target.
            System.Console.SetOut(console);
        }
        return output.ToString();
    }
}
