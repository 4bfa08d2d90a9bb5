/*
 * Main menu buttons each play the click sound and then either fade to a scene or quit, and Escape
 * also quits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuScript : MonoBehaviour
{
    public SceneFader fader;
    AudioManager audman;
    public string levelToLoad = "Scene 2";

    void Start()
    {
        // Time.timeScale is global and persists across scenes, so this restores normal speed
        // whenever the menu opens.
        Time.timeScale = 1;
        audman = FindObjectOfType<AudioManager>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    public void StartCurLevel()
    {
        audman.Play("Button1");
        // Continues from the scene name saved under "CurLevel", or uses levelToLoad when none is
        // saved.
        fader.FadeTo(PlayerPrefs.GetString("CurLevel", levelToLoad));
    }

    public void Quit ()
    {
        audman.Play("Button1");
        Debug.Log("Exiting");
        Application.Quit();
    }

    public void Levels()
    {
        audman.Play("Button1");
        fader.FadeTo("Level Select");
    }

    public void Tutorial()
    {
        audman.Play("Button1");
        fader.FadeTo("Tutorial");
    }
}
