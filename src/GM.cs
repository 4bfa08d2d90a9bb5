/*
 * Runs one level. On load it sums the wave enemy limits and gathers the tiles. Each frame it
 * spawns wave enemies, counts tiles showing the trigger sprite, updates the timer, money and score
 * bar, and checks whether the level has ended. When it ends, stars are awarded and GameEnd shows
 * them, saves the scene's best result and unlocks the next level. Button handlers pause, resume
 * and change scenes through Time.timeScale. The gameEnd flag stops the non-boss end checks from
 * running again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GM : MonoBehaviour
{
    [Header("Tiles")]
    public Sprite triggerSprite;
    public int trigcount;

    [Header("UI")]
    public Text timerText;
    public Text moneyText;
    public Text fScore;
    public Text iScore;
    public GameObject shopPanel;
    public GameObject pausePanel;
    public GameObject lvlEndPanel;
    public GameObject lvlBeginPanel;
    public GameObject newWeaponPanel;
    public string newWeaponName;
    private bool shopActive;
    public RectTransform iBar;
    public RectTransform iceBrushItem;
    public bool iceBrushActive;
    public Transform iceBrush;
    public GameObject[] stars = new GameObject[3];
    public Text levelStatus;

    [Header("Enemy Spawning")] public Wave[] waves;
    public Transform[] spawnPoints;
    public int maxNoOfEnemies;
    public int spawnedEnemies;

    public int money;
    public int count;
    GameObject[] tiles;
    public SceneFader fader;

    [Header("Game")]
    public float levelTime = 60f;
    float timer;
    public int maxMoney = 30;
    public bool timeLvl = true;
    public GameObject scoreBar;
    public int levelStars = 0;
    public float levelTimeForStar = 15.0f;
    public bool protectLvl = false;
    public int noToDefend;
    public bool bossLevel = false;
    public bool tileLvl = true;
    public float tilepercentForStar = 0.50f;
    bool gameEnd;
    public Text star2Text;
    public Text star3Text;

    [Header("GameManager")]
    public string nextLevel;
    public int nextLevelIndex;
    public GameObject nextLevelButton;
    AudioManager audman;
    bool timeStarEarned;

    private void Awake()
    {
        //if not unlocked, enable weapon unlock panel and set to unlocked
        if (newWeaponPanel != null)
        {
            // The panel shows only while the stored value for this weapon name is not "Unlocked".
            // Because that value is written straight after, the panel shows on the first load
            // only.
            if (PlayerPrefs.GetString(newWeaponName, "Locked") != "Unlocked")
            {
                newWeaponPanel.SetActive(true);
            }
            else
            {
                newWeaponPanel.SetActive(false);
            }
            PlayerPrefs.SetString(newWeaponName, "Unlocked");
        }

        audman = FindObjectOfType<AudioManager>();
        Time.timeScale = 1f;
        for (int i = 0; i < waves.Length; i++)
        {
            // Wave limits are added to the inspector value. With a field of 0 and waves of 5 and
            // 3, the total is 8, which the end checks compare with spawnedEnemies.
            maxNoOfEnemies += waves[i].maxNoOfEnemies;
        }
        // Tiles are gathered once here, so tiles created later are never counted or checked.
        tiles = GameObject.FindGameObjectsWithTag("Tile");
        count = tiles.Length;
        if (lvlBeginPanel != null)
        {
            // With a begin panel present, the level stays frozen until Continue sets the time
            // scale back to 1.
            Time.timeScale = 0f;
        }

        if (!bossLevel)
        {
            if(protectLvl && noToDefend != 1)
            {
                star2Text.text = "Protect " + noToDefend + " Artifacts";
            }

            if(protectLvl && noToDefend == 1)
            {
                star2Text.text = "Protect the Artifact";
            }

            if(timeLvl)
            {
                star3Text.text = "End game with atleast " + levelTimeForStar + " seconds left"; 
            }
        }
    }

    private void Update()
    {
        if(!bossLevel)
        {
            if (iceBrushActive)
            {
                iceBrushItem.GetComponent<Image>().color = Color.grey;
            }
            else
            {
                iceBrushItem.GetComponent<Image>().color = Color.white;
                // Turning the brush off only flips the flag; the brush object itself is removed
                // here on the next frame.
                if (GameObject.FindGameObjectWithTag("IceBrush"))
                    Destroy(GameObject.FindGameObjectWithTag("IceBrush"));
            }

            for (int i = 0; i < waves.Length; i++)
            {
                //decrease time to spawn by time since last frame
                waves[i].nextspawn -= Time.deltaTime;

                //if there are enemies that can be spawned and there time to spawn new enemy then spawn enemy
                if (waves[i].noOfEnemies < waves[i].maxNoOfEnemies && waves[i].nextspawn <= 0.0f)
                {
                    // Each wave counts down on its own. A wave spawns at most one enemy per frame,
                    // then waits spawninterval seconds of scaled time.
                    int r = Random.Range(0, spawnPoints.Length);
                    Instantiate(waves[i].enemy, spawnPoints[r].position, spawnPoints[r].rotation);
                    waves[i].noOfEnemies++;
                    waves[i].nextspawn = waves[i].spawninterval;
                    spawnedEnemies++;
                }
            }

            int enemycount = GameObject.FindGameObjectsWithTag("Enemy").Length;

            // trigcount is rebuilt from zero every frame; the reset at the end of Update makes
            // this possible.
            foreach (GameObject tile in tiles)
            {
                if (tile.GetComponent<SpriteRenderer>().sprite == triggerSprite)
                    trigcount++;
            }

            if (tileLvl)
            {
                fScore.text = string.Empty + trigcount;
                iScore.text = string.Empty + (count - trigcount);

                // The bar shows the share of untriggered tiles. With 40 tiles and 10 triggered,
                // the x scale is 30/40 = 0.75.
                SetScore(count - trigcount, count);

                // This latches. Once every enemy has spawned and died while the timer is at least
                // levelTimeForStar, the time star stays earned even if the level ends later.
                if (maxNoOfEnemies == spawnedEnemies && enemycount == 0 && timer >= levelTimeForStar)
                {
                    timeStarEarned = true;
                }

                if (!gameEnd)
                {
                    // Integer halving: with 41 tiles, count / 2 is 20, so at most 19 triggered
                    // tiles pass. The same test both ends the level early and awards the tile
                    // star.
                    if (levelTime <= 0f || (maxNoOfEnemies == spawnedEnemies && enemycount == 0 && trigcount < count / 2))
                    {
                        if (timeLvl && timeStarEarned)
                        {
                            Debug.Log("Time");
                            levelStars++;

                        }
                        if (maxNoOfEnemies <= spawnedEnemies && enemycount == 0)
                        {
                            Debug.Log("Enemies");
                            levelStars++;
                        }
                        if (trigcount < count / 2)
                        {
                            Debug.Log("Tiles");
                            levelStars++;
                        }
                        // Counts the Artifact objects still in the scene at the moment the level
                        // ends.
                        if (protectLvl && GameObject.FindGameObjectsWithTag("Artifact").Length >= noToDefend)
                        {
                            Debug.Log("Protected");
                            levelStars++;
                        }

                        GameEnd();
                    }
                }
            }

            if (!tileLvl)
            {
                // Without tiles, the score bar is hidden and the level ends once time runs out or
                // every enemy has spawned and been killed.
                scoreBar.SetActive(false);

                if (!gameEnd)
                {
                    if (levelTime <= 0f || (maxNoOfEnemies == spawnedEnemies && enemycount == 0))
                    {
                        // Unlike the tile branch, this uses the timer at the moment the level
                        // ends, not a latched flag.
                        if (timer >= levelTimeForStar)
                        {
                            Debug.Log("Time");
                            levelStars++;
                        }
                        if (maxNoOfEnemies <= spawnedEnemies && enemycount == 0)
                        {
                            Debug.Log("Enemies");
                            levelStars++;
                        }
                        if (protectLvl && GameObject.FindGameObjectsWithTag("Artifact").Length >= noToDefend)
                        {
                            Debug.Log("Protected");
                            levelStars++;
                        }

                        GameEnd();
                    }
                }
            }
        }

        if (bossLevel)
        {
            // Boss levels end only when time runs out, and always with zero stars.
            if (levelTime <= 0f)
            {
                levelStars = 0;
                GameEnd();
            }
        }

        // Uses scaled time, so paused or frozen frames do not use up level time. The clamp keeps
        // the value from going below 0.
        levelTime -= Time.deltaTime;
        levelTime = Mathf.Clamp(levelTime, 0f, Mathf.Infinity);
        // The star checks compare this rounded value. For example, 14.6 seconds left rounds to 15
        // and passes a threshold of 15.
        timer = Mathf.Round(levelTime);
        // Money is clamped every frame, so other code can add or subtract freely and the result is
        // pulled back into 0..maxMoney.
        money = Mathf.Clamp(money, 0, maxMoney);
        timerText.text = timer + "s";
        moneyText.text = money + "/" + maxMoney;
        trigcount = 0;
    }

    /// <summary>
    /// Sets only the x scale, to current divided by max; y and z are kept.
    /// </summary>
    void SetScore(int _curScore, int _maxScore)
    {
        float bar = (float)_curScore / _maxScore;
        iBar.localScale = new Vector3(bar, iBar.localScale.y, iBar.localScale.z);
    }

    /// <summary>
    /// Resumes the level after the begin panel froze it in Awake, and turns on the fader.
    /// </summary>
    public void Continue()
    {
        audman.Play("Button1");
        Time.timeScale = 1f;
        lvlBeginPanel.SetActive(false);
        fader.gameObject.SetActive(true);
    }

    public void Pause()
    {
        audman.Play("Button1");
        pausePanel.SetActive(true);
        Time.timeScale = 0f;
    }

    public void Play()
    {
        Time.timeScale = 1f;
        audman.Play("Button1");
        pausePanel.SetActive(false);
    }

    /// <summary>
    /// Reloads the current scene by build index. Resetting the time scale first undoes any pause or
    /// end-of-level freeze.
    /// </summary>
    public void Retry()
    {
        Time.timeScale = 1f;
        audman.Play("Button1");

        Scene scene = SceneManager.GetActiveScene(); // Get active scene
        SceneManager.LoadScene(scene.buildIndex); // Load scene using build index
    }

    public void Menu()
    {
        Time.timeScale = 1f;
        audman.Play("Button1");
        fader.gameObject.SetActive(true);
        // Loads build index 0.
        SceneManager.LoadScene(0);
        
    }

    public void IceBrushActive()
    {
        // Clears the selected buyable so a buyable and the brush are not both selected.
        GameObject.FindGameObjectWithTag("Buyables").GetComponent<BuyablesScript>().buyableSelected = null;
        iceBrushActive = !iceBrushActive;
        if (iceBrushActive)
        {
            // A new brush object is made on each activation. Deactivation destroys it through
            // Update's else branch.
            Instantiate(iceBrush);
        }
    }

    public void OpenShop()
    {
        if (!shopActive)
        {
            shopActive = true;
            shopPanel.SetActive(true);
        }
        else
        {
            shopActive = false;
            shopPanel.SetActive(false);
        }

        audman.Play("Button1");
    }

    public void NextLevel()
    {
        // Moves on only if at least one star was earned and a next level name is set.
        if (levelStars > 0 && nextLevel != string.Empty)
        {
            audman.Play("Button1");
            Time.timeScale = 1.0f;
            fader.FadeTo(nextLevel);
        }
    }

    public void GameEnd()
    {
        //display level summary
        switch(levelStars)
        {
            case(0):
                levelStatus.text = "Level Lost";
                break;
            case(1):
                stars[0].SetActive(true);
                break;
            case (2):
                stars[0].SetActive(true);
                stars[1].SetActive(true);
                break;
            case (3):
                stars[0].SetActive(true);
                stars[1].SetActive(true);
                stars[2].SetActive(true);
                break;
        }

        // PlayerPrefs keeps the best star count per scene name. A missing key reads as 0, so any
        // star count of 1 or more is saved the first time.
        if (PlayerPrefs.GetInt(SceneManager.GetActiveScene().name) < levelStars)
        {
            PlayerPrefs.SetInt(SceneManager.GetActiveScene().name, levelStars);
        }

        // Progress only moves forward. levelReached defaults to 1 and is raised only when
        // nextLevelIndex is greater.
        if (nextLevel != string.Empty && PlayerPrefs.GetInt("levelReached", 1) < nextLevelIndex)
        {
            PlayerPrefs.SetInt("levelReached", nextLevelIndex);
            PlayerPrefs.SetString("CurLevel", nextLevel);
        }

        if (levelStars == 0 || nextLevel == string.Empty)
        {
            nextLevelButton.SetActive(false);
        }

        if (levelStars != 0)
        {
            audman.Play("LevelComplete");
        }

        // Setting gameEnd stops the non-boss end checks from running again. The zero time scale
        // freezes spawning and the timer behind the summary panel.
        gameEnd = true;
        Time.timeScale = 0f;
        lvlEndPanel.SetActive(true);
        Debug.Log(levelStars);
    }

    public void WeaponUnlockedContinue()
    {
        // Only hides the panel; the unlock itself was already stored in Awake.
        newWeaponPanel.SetActive(false);
        audman.Play("Button1");
    }
}
