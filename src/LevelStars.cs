/*
 * Shows a level's saved star count by enabling up to three star objects, reading the count from
 * PlayerPrefs with levelName as the key.
 */
using UnityEngine;

public class LevelStars : MonoBehaviour
{
    public int levelStars = 0;
    public string levelName;
    public GameObject[] stars = new GameObject[3];

    // Start is called before the first frame update
    void Start()
    {
        // Stars are only switched on here, never off, so any star already active in the scene
        // stays visible.
        levelStars = PlayerPrefs.GetInt(levelName, 0);

        if (levelStars >= 1)
        {
            stars[0].SetActive(true);
        }

        if (levelStars >= 2)
        {
            stars[1].SetActive(true);
        }

        if (levelStars == 3)
        {
            stars[2].SetActive(true);
        }
    }
}
