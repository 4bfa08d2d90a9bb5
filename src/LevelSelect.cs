/*
 * Sets up the level-select screen from the saved "levelReached" progress, which defaults to 1.
 * Buttons for levels not yet reached are disabled, and four weapon icons turn white once their
 * level is reached or stay gray. Select and Back play a click sound and hand the scene change to
 * the fader, and Escape also fades back to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelect : MonoBehaviour
{
    public SceneFader fader;
    public Button[] levelButtons;
    public Image[] newWeapon;

    AudioManager audman;

    // Start is called before the first frame update
    void Start()
    {
        audman = FindObjectOfType<AudioManager>();
        int levelReached = PlayerPrefs.GetInt("levelReached", 1);

        for (int i = 0; i < levelButtons.Length; i++)
        {
            // Button i opens level i + 1, so with levelReached = 3, buttons 0 to 2 stay usable and
            // button 3 onward is disabled.
            if (i + 1 > levelReached)
            {
                levelButtons[i].interactable = false;
            }
        }

        // Weapon icons 0 to 3 unlock at levels 4, 6, 8 and 10, so newWeapon must hold at least
        // four images.
        if (levelReached >= 4)
        {
            newWeapon[0].color = Color.white;
        }
        else
        {
            newWeapon[0].color = Color.gray;
        }

        if (levelReached >= 6)
        {
            newWeapon[1].color = Color.white;
        }
        else
        {
            newWeapon[1].color = Color.gray;
        }

        if (levelReached >= 8)
        {
            newWeapon[2].color = Color.white;
        }
        else
        {
            newWeapon[2].color = Color.gray;
        }

        if (levelReached >= 10)
        {
            newWeapon[3].color = Color.white;
        }
        else
        {
            newWeapon[3].color = Color.gray;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            fader.FadeTo("MainMenu");
        }
    }

    public void Select(string levelName)
    {
        fader.FadeTo(levelName);
        audman.Play("Button1");
    }

    public void Back()
    {
        fader.FadeTo("MainMenu");
        audman.Play("Button1");
    }
}
