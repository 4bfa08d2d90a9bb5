// The scenes that Unity's editor would hold, built from the game's own classes with the inspector
// values that the scripts expect. Art, clips, particles and the bullet are blank placeholders.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each builder runs inside Host.Load after the old scene is cleared; new GameObjects join the
/// scene at once, and Awake waits until the builder returns, so fields set here after AddComponent
/// are in place when the scripts wake.
/// </summary>
public static class Scenes
{
    static readonly Sprite ice = new Sprite("Ice"), marked = new Sprite("Marked"), blank = new Sprite("Blank");

    public static void Register()
    {
        // Registration order gives the build indices: MainMenu 0, Level Select 1, Tutorial 2, then
        // Scenes 2 to 4 at 3 to 5, which call Level with 1 to 3.
        Host.AddScene("MainMenu", MainMenu);
        Host.AddScene("Level Select", LevelSelectScene);
        Host.AddScene("Tutorial", Tutorial);
        Host.AddScene("Scene 2", () => Level(1));
        Host.AddScene("Scene 3", () => Level(2));
        Host.AddScene("Scene 4", () => Level(3));
    }

    /// <summary>
    /// The position is set before the parent, and SetParent does not move the object, so x and y
    /// are world coordinates; moving the parent later carries the child by the same offset.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0f, float y = 0f, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.position = new Vector3(x, y, 0f);
        go.transform.SetParent(parent);
        return go;
    }

    /// <summary>
    /// The RectTransform replaces the Transform that Make placed, so a UI object starts at the
    /// origin. It is deactivated before T is added, so an inactive T does not wake until it or its
    /// parent is activated.
    /// </summary>
    static T UI<T>(string name, Transform parent = null, bool active = true) where T : Component, new()
    {
        GameObject go = Make(name);
        go.AddComponent<RectTransform>().SetParent(parent);
        go.SetActive(active);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Its listeners run only when Host.Press finds it by name among active, interactable buttons,
    /// so a button under an inactive panel cannot be pressed.
    /// </summary>
    static Button Button(string name, Transform parent, Action onClick)
    {
        Button button = UI<Button>(name, parent);
        button.onClick.AddListener(onClick);
        return button;
    }

    static Text Text(string name, Transform parent = null) => UI<Text>(name, parent);

    /// <summary>
    /// Two solid bodies of size 0.8 touch once their centres are less than 0.8 apart on both axes.
    /// </summary>
    static T Body<T>(GameObject go, float size, bool trigger = false) where T : Component, new()
    {
        go.AddComponent<SpriteRenderer>().sprite = blank;
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(size, size);
        box.isTrigger = trigger;
        return go.AddComponent<T>();
    }

    // The main camera, the AudioManager with the sounds that the code plays, and the scene fader.
    static SceneFader Common(bool faderActive = true)
    {
        // At (0, 0) this camera puts screen pixel (400, 300) at the world origin, so mouse 500 300
        // points at x 1, y 0.
        Make("Main Camera", null, 0f, 0f, "MainCamera").AddComponent<Camera>().transform.position = new Vector3(0f, 0f, -10f);
        // AudioManager's Awake gives each of these an AudioSource; it sees the array because Awake
        // runs only after the scene is built.
        Make("AudioManager").AddComponent<AudioManager>().sounds = new[] { "Button1", "LevelComplete", "TurretSpawn", "TurretShoot", "TurretHit" }
            .Select(n => new Sound { name = n, clip = new AudioClip(n) }).ToArray();
        SceneFader fader = UI<SceneFader>("Scene Fader", null, faderActive);
        fader.img = fader.gameObject.AddComponent<Image>();
        fader.img.color = new Color(0f, 0f, 0f, 1f);
        fader.curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f));
        return fader;
    }

    static void MainMenu()
    {
        MainMenuScript menu = Make("Main Menu").AddComponent<MainMenuScript>();
        menu.fader = Common();
        Button("Start", null, menu.StartCurLevel);
        Button("Levels", null, menu.Levels);
        Button("Tutorial", null, menu.Tutorial);
        Button("Quit", null, menu.Quit);
    }

    static void LevelSelectScene()
    {
        LevelSelect select = Make("Level Select").AddComponent<LevelSelect>();
        select.fader = Common();
        select.levelButtons = new Button[3];
        for (int i = 0; i < 3; i++)
        {
            string scene = "Scene " + (i + 2);
            // Each pass declares its own scene string, so Level 1 selects Scene 2 and Level 3
            // selects Scene 4; a listener capturing i would read 3 at any click.
            select.levelButtons[i] = Button("Level " + (i + 1), null, () => select.Select(scene));
            LevelStars stars = select.levelButtons[i].gameObject.AddComponent<LevelStars>();
            stars.levelName = scene;
            for (int s = 0; s < 3; s++) stars.stars[s] = UI<Image>("Star " + (s + 1), select.levelButtons[i].transform, false).gameObject;
        }
        select.newWeapon = Enumerable.Range(1, 4).Select(i => UI<Image>("Weapon " + i)).ToArray();
        Button("Back", null, select.Back);
    }

    static void Tutorial()
    {
        TutorialScript tutorial = Make("Tutorial").AddComponent<TutorialScript>();
        tutorial.fader = Common();
        Button("Back", null, tutorial.Back);
    }

    // A weapon on a solid body, with a part to rotate holding its fire point, and a health bar.
    static Weapons Weapon(string name, Transform effect, Transform bullet)
    {
        GameObject go = Make(name, null, 0f, 0f, "Weapon");
        Weapons weapon = Body<Weapons>(go, 0.8f);
        go.AddComponent<TurretPrice>();
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<Animator>();
        weapon.partToRotate = Make("Head", go.transform).transform;
        weapon.firePoint = Make("Fire Point", weapon.partToRotate, 0.4f).transform;
        // The bar is placed at (-0.5, 0.7) while the weapon is still at the origin, so it keeps
        // that offset from the weapon wherever the weapon moves.
        weapon.healthBar = (RectTransform)UI<Image>("Health Bar", go.transform).transform;
        weapon.healthBar.position = new Vector3(-0.5f, 0.7f, 0f);
        weapon.effect = effect;
        weapon.bulletPrefab = bullet;
        return weapon;
    }

    // Levels 1 to 3 differ only in their GM settings and a few objects: a tile level with the time
    // star, a protect level with the player's turret, and a boss level.
    static void Level(int level)
    {
        SceneFader fader = Common(false);
        Camera cam = Camera.main;

        GameObject enemy = Make("Enemy", null, 0f, 0f, "Enemy");
        Body<Enemy>(enemy, 0.8f);
        enemy.AddComponent<Rigidbody2D>();
        // Host.Prefab takes the enemy out of the scene's objects, so it gets no callbacks,
        // collides with nothing and is not found by tag; only its Instantiate copies join play.
        Host.Prefab(enemy);
        Transform effect = Host.Prefab(Make("Spawn Effect")).transform;
        Transform bullet = Host.Prefab(Make("Bullet")).transform;
        Transform particles = Host.Prefab(Make("Ice Particles")).transform;
        // A 0.5 trigger overlaps a 1-unit tile while their centres are under 0.75 apart on both
        // axes.
        GameObject brush = Make("Ice Brush", null, 0f, 0f, "IceBrush");
        IceBrushScript brushScript = Body<IceBrushScript>(brush, 0.5f, true);
        brushScript.defaultSprite = ice;
        brushScript.iceTileParticles = particles;
        Host.Prefab(brush);

        Weapons laser = Weapon("Laser Turret", effect, bullet);
        laser.useLaser = true;
        laser.lineRenderer = laser.gameObject.AddComponent<LineRenderer>();
        laser.GetComponent<TurretPrice>().price = 8;
        Weapons mobile = Weapon("Mobile Unit", effect, bullet);
        mobile.mobile = true;
        mobile.GetComponent<TurretPrice>().price = 6;
        Transform[] buyables = { Weapon("Bullet Turret", effect, bullet).transform, laser.transform, mobile.transform };
        // Prefab also takes out each weapon's Head, Fire Point and Health Bar, so the bought
        // copies bring their own.
        foreach (Transform buyable in buyables) Host.Prefab(buyable.gameObject);

        // Fifteen 1-unit trigger tiles. Neighbours one unit apart never overlap, as Covers needs a
        // distance under (1 + 1) / 2 = 1, so tiles trigger nothing on each other.
        for (int x = -2; x <= 2; x++)
        {
            for (int y = -1; y <= 1; y++)
            {
                TileScript tile = Body<TileScript>(Make("Tile " + x + "," + y, null, x, y, "Tile"), 1f, true);
                tile.GetComponent<SpriteRenderer>().sprite = tile.defaultSprite = ice;
                tile.triggerSprite = marked;
                tile.iceTileParticles = particles;
            }
        }

        GM gm = Make("GM", null, 0f, 0f, "GM").AddComponent<GM>();
        gm.fader = fader;
        gm.triggerSprite = marked;
        gm.iceBrush = brush.transform;
        gm.money = 10;
        gm.spawnPoints = new[] { Make("Spawn Point 1", null, -2f, 1f).transform, Make("Spawn Point 2", null, 2f, -1f).transform };
        gm.waves = new[]
        {
            new Wave { enemy = enemy, spawninterval = 2f, nextspawn = 1f, maxNoOfEnemies = 3 },
            new Wave { enemy = enemy, spawninterval = 3f, nextspawn = 4f, maxNoOfEnemies = 2 }
        };
        // One flag holds per level. nextLevel names the following scene: level 1 gives Scene 3,
        // level 2 Scene 4, and level 3 an empty name.
        gm.tileLvl = level == 1;
        gm.protectLvl = level == 2;
        gm.noToDefend = 2;
        gm.bossLevel = level == 3;
        gm.nextLevel = level < 3 ? "Scene " + (level + 2) : "";
        gm.nextLevelIndex = level + 1;

        gm.timerText = Text("Timer");
        gm.moneyText = Text("Money");
        gm.fScore = Text("Marked Tiles");
        gm.iScore = Text("Clear Tiles");
        gm.scoreBar = Make("Score Bar");
        gm.iBar = (RectTransform)UI<Image>("Ice Bar", gm.scoreBar.transform).transform;
        gm.star2Text = Text("Star 2 Goal");
        gm.star3Text = Text("Star 3 Goal");

        // Only the begin panel starts active, so at first Continue, Shop, Pause, Ice Brush and, on
        // level 2, Unlocked are the only buttons that can be pressed.
        gm.lvlBeginPanel = UI<Image>("Begin Panel").gameObject;
        Button("Continue", gm.lvlBeginPanel.transform, gm.Continue);
        gm.pausePanel = UI<Image>("Pause Panel", null, false).gameObject;
        Button("Play", gm.pausePanel.transform, gm.Play);
        gm.lvlEndPanel = UI<Image>("End Panel", null, false).gameObject;
        for (int s = 0; s < 3; s++) gm.stars[s] = UI<Image>("Star " + (s + 1), gm.lvlEndPanel.transform, false).gameObject;
        gm.levelStatus = Text("Level Status", gm.lvlEndPanel.transform);
        Button("Retry", gm.lvlEndPanel.transform, gm.Retry);
        Button("Menu", gm.lvlEndPanel.transform, gm.Menu);
        gm.nextLevelButton = Button("Next", gm.lvlEndPanel.transform, gm.NextLevel).gameObject;

        Button("Shop", null, gm.OpenShop);
        Button("Pause", null, gm.Pause);
        Button iceBrushButton = Button("Ice Brush", null, gm.IceBrushActive);
        iceBrushButton.gameObject.AddComponent<Image>();
        gm.iceBrushItem = (RectTransform)iceBrushButton.transform;
        gm.shopPanel = UI<Image>("Shop Panel", null, false).gameObject;
        BuyablesScript shop = Make("Buyables", null, 0f, 0f, "Buyables").AddComponent<BuyablesScript>();
        // The foreach variable is new on each pass, so each shop button selects its own prefab;
        // the buttons wait on the inactive shop panel.
        foreach (Transform buyable in buyables) Button(buyable.name, gm.shopPanel.transform, () => shop.SelectBuyable(buyable));

        if (level == 2)
        {
            Make("Artifact 1", null, -3f, -2f, "Artifact");
            Make("Artifact 2", null, 3f, -2f, "Artifact");
            gm.newWeaponName = "Laser Turret";
            gm.newWeaponPanel = UI<Image>("New Weapon Panel").gameObject;
            Button("Unlocked", gm.newWeaponPanel.transform, gm.WeaponUnlockedContinue);

            // Unlike the other weapons this turret is not a prefab, so it is live from the start,
            // sharing its health bar with its controller.
            Weapons player = Weapon("Player Turret", effect, bullet);
            player.controllerTurret = true;
            TurretControllerScript controller = player.gameObject.AddComponent<TurretControllerScript>();
            controller.cam = cam;
            controller.healthBar = player.healthBar;
        }
        if (level == 3)
        {
            // Above the grid at y 2.5, the arms' boxes reach down to 2, clear of the top tiles'
            // edge at 1.5.
            Body<FireBossArm>(Make("Boss Arm 1", null, -2f, 2.5f, "Arm"), 1f);
            Body<FireBossArm>(Make("Boss Arm 2", null, 2f, 2.5f, "Arm"), 1f);
        }
    }
}
