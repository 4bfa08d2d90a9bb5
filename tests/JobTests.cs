/*
 * Drives the game's scenes one job per test through the Play helpers. Each test opens a scene,
 * presses named buttons, sets input or fields such as Gm.money, and moves time on with Wait or
 * Host.Frame. It then asserts on the scene name, texts, image colours, found objects, saved
 * PlayerPrefs or console output. State carries through a test, so step order matters: scene checks
 * come after a Wait because a press fades out before the load (J6 shows the switch falls between
 * 0.3 and 0.6 seconds). PlayerPrefs values set early in a test shape the scenes opened after them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test for each job in the start's scenes.
public class JobTests : Play
{
    [Fact]
    public void J1_StartFadesToTheSavedLevelOrScene2()
    {
        Load("MainMenu");
        Press("Start");
        Wait(1f);
        Assert.Equal("Scene 2", Scene);

        // A saved CurLevel replaces the default Scene 2 as Start's target, as the second press
        // shows.
        PlayerPrefs.SetString("CurLevel", "Scene 3");
        Open("MainMenu");
        Press("Start");
        Wait(1f);
        Assert.Equal("Scene 3", Scene);
    }

    [Fact]
    public void J2_LevelsAndTutorialFadeToTheirScenes()
    {
        Load("MainMenu");
        Press("Levels");
        Wait(1f);
        Assert.Equal("Level Select", Scene);

        Open("MainMenu");
        Press("Tutorial");
        Wait(1f);
        Assert.Equal("Tutorial", Scene);
    }

    [Fact]
    public void J3_QuitButtonAndEscapeQuit()
    {
        Load("MainMenu");
        Press("Quit");
        Assert.True(Host.quit);

        Open("MainMenu");
        // Keys last one frame, so a single Host.Frame is what lets the menu see Escape.
        Input.SetKeyDown(KeyCode.Escape);
        Host.Frame();
        Assert.True(Host.quit);
    }

    [Fact]
    public void J4_LevelSelectLocksLevelsLightsWeaponsAndShowsStars()
    {
        Load("MainMenu");
        // levelReached 2 leaves Level 3 locked, and the "Scene 2" key holds that level's best
        // stars, so Star 2 shows and Star 3 does not.
        PlayerPrefs.SetInt("levelReached", 2);
        PlayerPrefs.SetInt("Scene 2", 2);
        Open("Level Select");
        Assert.False(Find("Level 3").GetComponent<Button>().interactable);
        // Host.Press reports whether the press went through; a locked button gives false.
        Assert.False(Host.Press("Level 3"));
        Assert.All(Enumerable.Range(1, 4), i => Assert.Equal(Color.gray, ImageColor("Weapon " + i)));
        Assert.NotNull(Find("Star 2"));
        Assert.Null(Find("Star 3"));
        // Level 2 opens Scene 3, one above its number.
        Press("Level 2");
        Wait(1f);
        Assert.Equal("Scene 3", Scene);

        PlayerPrefs.SetInt("levelReached", 6);
        Open("Level Select");
        // levelReached 6 lights only the first two weapon icons.
        Assert.Equal(new[] { Color.white, Color.white, Color.gray, Color.gray }, Enumerable.Range(1, 4).Select(i => ImageColor("Weapon " + i)));
        Press("Back");
        Wait(1f);
        Assert.Equal("MainMenu", Scene);

        Open("Level Select");
        Input.SetKeyDown(KeyCode.Escape);
        Wait(1f);
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void J5_TutorialBackAndEscapeFadeToMainMenu()
    {
        Load("Tutorial");
        Press("Back");
        Wait(1f);
        Assert.Equal("MainMenu", Scene);

        Open("Tutorial");
        Input.SetKeyDown(KeyCode.Escape);
        Wait(1f);
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void J6_FaderFadesInThenFadesOutBeforeTheLoad()
    {
        Load("MainMenu");
        // The fader starts nearly opaque on load and is fully clear by 0.5 seconds.
        Assert.True(ImageColor("Scene Fader").a > 0.9f);
        Wait(0.5f);
        Assert.Equal(new Color(0f, 0f, 0f, 0f), ImageColor("Scene Fader"));

        Press("Levels");
        Wait(0.3f);
        // The scene is still loaded 0.3 seconds after the press, with the fader past half dark; by
        // 0.6 seconds it has switched.
        Assert.Equal("MainMenu", Scene);
        Assert.True(ImageColor("Scene Fader").a > 0.5f);
        Wait(0.3f);
        Assert.Equal("Level Select", Scene);
    }

    [Fact]
    public void J7_BeginPanelFreezesNewWeaponPanelShowsOnceStarTextsNameGoals()
    {
        Load("Scene 3");
        Assert.Equal("Protect 2 Artifacts", Text("Star 2 Goal"));
        Assert.Equal("End game with atleast 15 seconds left", Text("Star 3 Goal"));
        // While the Begin Panel is up, time stands still, so after a second the timer still reads
        // 60s.
        Wait(1f);
        Assert.Equal("60s", Text("Timer"));
        Press("Unlocked");
        Assert.Null(Find("New Weapon Panel"));
        Press("Continue");
        Assert.Null(Find("Begin Panel"));
        Wait(1f);
        Assert.Equal("59s", Text("Timer"));

        // Having pressed Unlocked once, the level no longer shows the New Weapon Panel when opened
        // again.
        Open("Scene 3");
        Assert.Null(Find("New Weapon Panel"));
    }

    [Fact]
    public void J8_WavesSpawnOnePerIntervalAtSpawnPointsUpToTheirMaximum()
    {
        StartLevel("Scene 2");
        // One enemy is out after 1.5 seconds, and after 11.5 seconds there are five, the wave's
        // maximum.
        Wait(1.5f);
        Assert.Single(Enemies());
        Wait(10f);
        Assert.Equal(5, Enemies().Length);
        Assert.All(Enemies(), e => Assert.Contains(e.transform.position, Gm.spawnPoints.Select(p => p.position)));
    }

    [Fact]
    public void J9_EnemiesMarkTilesWeaponsClearAndOccupyThem()
    {
        StartLevel("Scene 2");
        // With a single spawn point the one enemy always marks the same tile, (-2, 1).
        Gm.spawnPoints = Gm.spawnPoints.Take(1).ToArray();
        Wait(1.5f);
        Assert.Equal("Marked", Tile(-2, 1).sprite.name);
        // One marked tile out of 15 leaves 14 clear, so the bar scales to 14/15, about 0.933.
        Assert.Equal(("1", "14"), (Text("Marked Tiles"), Text("Clear Tiles")));
        Assert.Equal(14f / 15f, Gm.iBar.localScale.x, 3);

        Buy("Bullet Turret", 0, 0);
        Wait(0.1f);
        // A tile marked under a placed weapon turns to Ice within 0.1 seconds and stays occupied.
        Tile(0, 0).sprite = Gm.triggerSprite;
        Wait(0.1f);
        Assert.Equal("Ice", Tile(0, 0).sprite.name);
        Assert.True(Tile(0, 0).GetComponent<TileScript>().occupied);
        // At zero health the turret is removed and its tile freed.
        Find("Bullet Turret(Clone)").GetComponent<Weapons>().weaponCurHealth = 0f;
        Wait(0.1f);
        Assert.Null(Find("Bullet Turret(Clone)"));
        Assert.False(Tile(0, 0).GetComponent<TileScript>().occupied);
    }

    [Fact]
    public void J10_ShopSelectsABuyableThatAClickOnAFreeTileBuys()
    {
        StartLevel("Scene 2");
        Press("Shop");
        Assert.NotNull(Find("Shop Panel"));
        Press("Laser Turret");
        Assert.Equal("Laser Turret", Object.FindObjectOfType<BuyablesScript>().buyableSelected.name);
        // With a buyable selected, the hovered tile turns gray.
        Point(1, 0);
        Wait(0.1f);
        Assert.Equal(Color.gray, Tile(1, 0).color);
        Click(1, 0);
        Assert.Equal(new Vector3(1f, 0f, 0f), Find("Laser Turret(Clone)").transform.position);
        // Money drops from 10 to 2, so the Laser Turret costs 8.
        Assert.Equal("2/30", Text("Money"));
        Press("Shop");
        Assert.Null(Find("Shop Panel"));
    }

    [Fact]
    public void J11_ClicksAndTheIceBrushClearMarkedTiles()
    {
        StartLevel("Scene 2");
        // A click on a marked tile ices it and spawns particles that are gone by 1.1 seconds.
        Tile(1, 1).sprite = Gm.triggerSprite;
        Click(1, 1);
        Assert.Equal("Ice", Tile(1, 1).sprite.name);
        Assert.NotNull(Find("Ice Particles(Clone)"));
        Wait(1.1f);
        Assert.Null(Find("Ice Particles(Clone)"));

        Press("Shop");
        Press("Bullet Turret");
        // Choosing the Ice Brush drops the selected buyable and grays the brush's button.
        Press("Ice Brush");
        Assert.Null(Object.FindObjectOfType<BuyablesScript>().buyableSelected);
        Assert.Equal(Color.grey, ImageColor("Ice Brush"));
        Tile(-1, 0).sprite = Gm.triggerSprite;
        Point(-1, 0);
        Wait(0.1f);
        // The brush follows the pointer at z 10 and ices the marked tile beneath it.
        Assert.Equal(new Vector3(-1f, 0f, 10f), Find("Ice Brush(Clone)").transform.position);
        Assert.Equal("Ice", Tile(-1, 0).sprite.name);
        // A second press turns the brush off; its clone is gone after the next frame.
        Press("Ice Brush");
        Assert.Equal(Color.white, ImageColor("Ice Brush"));
        Host.Frame();
        Assert.Null(Find("Ice Brush(Clone)"));
    }

    [Fact]
    public void J12_WeaponsShootAndLasersKillEnemiesAndArms()
    {
        StartLevel("Scene 2");
        Gm.spawnPoints = Gm.spawnPoints.Take(1).ToArray();
        Wait(1.5f);
        Buy("Bullet Turret", 0, 1);
        Wait(2f);
        // Two seconds of fire gives two or three bullets, the range allowing for when the first
        // shot falls.
        Assert.InRange(Host.objects.Count(o => o.name == "Bullet(Clone)"), 2, 3);
        // The aim angle reads 360 because Quaternion keeps the angles as given.
        Assert.Equal(360f, Find("Bullet Turret(Clone)").GetComponent<Weapons>().partToRotate.rotation.eulerAngles.z, 3);

        StartLevel("Scene 4");
        Buy("Laser Turret", -2, 1);
        Wait(1f);
        // After a second the laser is drawn to (-2, 2.5, 0) and the arm's health is between 35 and
        // 45; five more seconds destroy it.
        Assert.Contains("laser (-2, 2.5, 0)", Shown("Laser Turret(Clone)"));
        Assert.InRange(Find("Boss Arm 1").GetComponent<FireBossArm>().curHealth, 35f, 45f);
        Wait(5f);
        Assert.Null(Find("Boss Arm 1"));
    }

    [Fact]
    public void J13_EnemyCollisionsTakeWeaponHealthUntilItIsRemoved()
    {
        StartLevel("Scene 2");
        Gm.spawnPoints = Gm.spawnPoints.Take(1).ToArray();
        // Changing the wave's enemy before it spawns makes the spawned enemy hit for 15.
        Gm.waves[0].enemy.GetComponent<Enemy>().attackDamage = 15f;
        Wait(1.5f);
        Buy("Bullet Turret", -2, 1);
        Wait(0.1f);
        Weapons turret = Find("Bullet Turret(Clone)").GetComponent<Weapons>();
        // One hit leaves 15 health and a bar at 0.5, so the turret's full health is 30.
        Assert.Equal(15f, turret.weaponCurHealth);
        Assert.Equal(0.5f, turret.healthBar.localScale.x);
        // Further hits within two seconds take it to zero and remove it.
        Wait(2f);
        Assert.Null(Find("Bullet Turret(Clone)"));
    }

    [Fact]
    public void J14_MobileUnitsWalkToTheNearestEnemyAndStopWhenNoneIsLeft()
    {
        StartLevel("Scene 2");
        Gm.spawnPoints = Gm.spawnPoints.Take(1).ToArray();
        Wait(1.5f);
        Buy("Mobile Unit", 1, 1);
        Wait(0.1f);
        Transform unit = Find("Mobile Unit(Clone)").transform;
        Vector3 start = unit.position;
        Wait(0.1f);
        // At its walkspeed, 10 units/s.
        Assert.Equal(1f, start.x - unit.position.x, 3);
        // Shown lists the object's drawn state, here its moving flag.
        Assert.Contains("moving=True", Shown("Mobile Unit(Clone)"));
        // With no enemies left, the unit stays put and reports moving=False.
        foreach (GameObject enemy in Enemies()) Object.Destroy(enemy);
        Wait(0.1f);
        Vector3 stopped = unit.position;
        Wait(0.1f);
        Assert.Equal(stopped, unit.position);
        Assert.Contains("moving=False", Shown("Mobile Unit(Clone)"));
    }

    [Fact]
    public void J15_PlayersTurretDrivesFiresAndEndsTheLevelWhenDestroyed()
    {
        Load("Scene 3");
        Press("Unlocked");
        Press("Continue");
        // Hits of 30 end the player's turret quickly, as the last steps check.
        Gm.waves[0].enemy.GetComponent<Enemy>().attackDamage = 30f;
        Wait(1.5f);
        Assert.NotNull(Find("Bullet(Clone)"));

        Transform player = Find("Player Turret").transform;
        Vector3 enemy = Enemies()[0].transform.position;
        // Axes stay set until changed; one frame lets the turret take them up before the timed
        // part starts.
        Input.SetAxis("Horizontal", enemy.x);
        Input.SetAxis("Vertical", enemy.y);
        Host.Frame();
        Vector3 start = player.position;
        Wait(0.1f);
        // In 0.1 seconds the turret covers 1 unit, a speed of 10 units a second.
        Assert.Equal(1f, Vector2.Distance(start, player.position), 3);
        Assert.Equal((player.position.x, player.position.y), (Camera.main.transform.position.x, Camera.main.transform.position.y));
        // The health bar sits 0.5 to the left of the turret.
        Assert.Equal(player.position.x - 0.5f, Find("Health Bar").transform.position.x, 3);
        // Within 0.3 seconds enemy hits destroy the turret and the level is lost.
        Wait(0.3f);
        Assert.Null(Find("Player Turret"));
        Assert.Equal("Level Lost", Text("Level Status"));
    }

    [Fact]
    public void J16_HudCountsDownWholeSecondsAndCapsMoney()
    {
        StartLevel("Scene 2");
        Wait(2f);
        // The timer shows whole seconds: 60 minus 2 gives 58s.
        Assert.Equal("58s", Text("Timer"));
        Assert.Equal("10/30", Text("Money"));
        // 35 is capped to 30 on the next frame, in the text and in Gm.money.
        Gm.money = 35;
        Host.Frame();
        Assert.Equal("30/30", Text("Money"));
        Assert.Equal(30, Gm.money);
    }

    [Fact]
    public void J17_WinningSavesStarsAndProgressAndPlaysLevelComplete()
    {
        StartLevel("Scene 2");
        Buy("Laser Turret", 0, 0);
        // Output captures console text, which carries the names of the sounds played.
        string output = Output(() => Wait(12f));
        Assert.Contains("sound LevelComplete", output);
        Assert.NotNull(Find("End Panel"));
        Assert.All(new[] { "Star 1", "Star 2", "Star 3", "Next" }, s => Assert.NotNull(Find(s)));
        // Winning Scene 2 saves 3 stars under its name, levelReached 2 and CurLevel Scene 3.
        Assert.Equal((3, 2, "Scene 3"), (PlayerPrefs.GetInt("Scene 2"), PlayerPrefs.GetInt("levelReached"), PlayerPrefs.GetString("CurLevel")));
    }

    [Fact]
    public void J18_PausePlayRetryMenuAndNext()
    {
        StartLevel("Scene 2");
        Press("Pause");
        // While paused, the timer text keeps its value over two seconds.
        string paused = Text("Timer");
        Wait(2f);
        Assert.NotNull(Find("Pause Panel"));
        Assert.Equal(paused, Text("Timer"));
        Press("Play");
        Wait(2f);
        Assert.Null(Find("Pause Panel"));
        Assert.NotEqual(paused, Text("Timer"));

        // Zero time left ends the level within 0.1 seconds and brings up the end buttons.
        Gm.levelTime = 0f;
        Wait(0.1f);
        Press("Retry");
        // Retry reloads at once, with no fade to wait for, and the Begin Panel shows again.
        Assert.Equal("Scene 2", Scene);
        Assert.NotNull(Find("Begin Panel"));

        Press("Continue");
        Gm.levelTime = 0f;
        Wait(0.1f);
        Press("Next");
        Wait(1f);
        Assert.Equal("Scene 3", Scene);

        StartLevel("Scene 2");
        Gm.levelTime = 0f;
        Wait(0.1f);
        Press("Menu");
        // Menu has switched the scene after a single frame.
        Host.Frame();
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void J19_SoundsPlayByNameVariedAndAMissingNameWarns()
    {
        Load("MainMenu");
        var audio = Object.FindObjectOfType<AudioManager>();
        Sound button = audio.sounds[0];
        // Across five plays, volume stays within 5% of 0.75 and pitch within 5% of 1, and the
        // volumes differ, so each play varies them.
        var volumes = Enumerable.Range(0, 5).Select(_ =>
        {
            Assert.Contains("sound Button1", Output(() => audio.Play("Button1")));
            Assert.InRange(button.source.volume, 0.75f * 0.95f, 0.75f * 1.05f);
            Assert.InRange(button.source.pitch, 0.95f, 1.05f);
            return button.source.volume;
        }).ToList();
        Assert.True(volumes.Distinct().Count() > 1);
        // An unknown name logs a warning and plays nothing.
        string missing = Output(() => audio.Play("Nothing"));
        Assert.Contains("Warning", missing);
        Assert.DoesNotContain("sound", missing);
    }
}
