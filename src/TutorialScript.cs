/*
 * The tutorial screen returns to the main menu through the fader, either from a button or from
 * Escape.
 */
using UnityEngine;

public class TutorialScript : MonoBehaviour
{
    public SceneFader fader;
    public void Back()
    {
        fader.FadeTo("MainMenu");
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            fader.FadeTo("MainMenu");
        }
    }
}
