// The start: it does Unity's part. It registers the scenes, loads the first and runs its frames,
// taking the player's commands from standard input, one a line.
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

Scenes.Register();
// LoadScene only marks index 0, MainMenu, as pending; the Frame after it builds that scene at the
// frame's end, so the first command already finds its buttons.
SceneManager.LoadScene(0);
Host.Frame();
string line;
while (!Host.quit && (line = System.Console.ReadLine()) != null)
{
    string[] word = line.Trim().Split(' ', 2);
    string arg = word.Length > 1 ? word[1].Trim() : "";
    // Each word after the command becomes a number, 0 when it does not parse, and the array is cut
    // or padded with zeros to two: "mouse 400" gives 400 and 0.
    float[] numbers = System.Array.ConvertAll(arg.Split(' ', System.StringSplitOptions.RemoveEmptyEntries),
        s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0f);
    System.Array.Resize(ref numbers, 2);
    switch (word[0])
    {
        case "wait":
            // Host.Run rounds the seconds to 0.02-second frames: wait 1 runs 50 frames.
            Host.Run(numbers[0]);
            break;
        case "press":
            if (!Host.Press(arg)) System.Console.WriteLine("no active button " + arg);
            break;
        case "mouse":
            Input.mousePosition = new Vector3(numbers[0], numbers[1], 0f);
            break;
        case "click":
            Input.SetMouseButtonDown();
            Host.Frame();
            break;
        // A name that is not a KeyCode fails the guard and falls to the help line.
        case "key" when System.Enum.TryParse(arg, out KeyCode key):
            Input.SetKeyDown(key);
            Host.Frame();
            break;
        case "axis":
            Input.SetAxis("Horizontal", numbers[0]);
            Input.SetAxis("Vertical", numbers[1]);
            break;
        case "show":
            foreach (string shown in Host.Show()) System.Console.WriteLine(shown);
            break;
        default:
            System.Console.WriteLine("commands: wait S, press NAME, mouse X Y, click, key NAME, axis H V, show");
            break;
    }
}
