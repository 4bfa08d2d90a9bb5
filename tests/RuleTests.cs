/*
 * Checks the rules the jobs rest on: how stars are counted when a level ends, what progress is
 * kept, what buying needs and which enemy a weapon aims at. MarkTiles sets up marked tiles in a
 * fixed order, and EndNow runs the clock out and returns the stars counted.
 */
using UnityEngine;
using Xunit;

// The rules that the jobs rest on, related cases grouped.
public class RuleTests : Play
{
    /// <summary>
    /// Marks tiles row by row, three to a row, from (-1, -1): i = 4 gives (0, 0) and i = 7 gives
    /// (0, 1); nine fills the 3 by 3 block.
    /// </summary>
    static void MarkTiles(int count)
    {
        for (int i = 0; i < count; i++) Tile(i % 3 - 1, i / 3 - 1).sprite = Gm.triggerSprite;
    }

    static int EndNow()
    {
        // With 0.1 seconds left, a 0.5 second wait is sure to end the level.
        Gm.levelTime = 0.1f;
        Wait(0.5f);
        return Gm.levelStars;
    }

    [Fact]
    public void StarRules()
    {
        // Time star latched once the enemies are gone with enough time left, and counted at the end.
        StartLevel("Scene 2");
        MarkTiles(9);
        Wait(8f);
        foreach (GameObject enemy in Enemies()) Object.Destroy(enemy);
        Wait(0.5f);
        // Clearing the enemies does not end the level by itself.
        Assert.Null(Find("End Panel"));
        // Nine marked tiles lose the tile star, leaving 2.
        Assert.Equal(2, EndNow());

        // Tile star only under count / 2 (15 / 2 = 7) marked tiles.
        StartLevel("Scene 2");
        MarkTiles(7);
        // Seven is not under 7, so no tile star; with no stars the level is lost.
        Assert.Equal(0, EndNow());
        Assert.Equal("Level Lost", Text("Level Status"));
        StartLevel("Scene 2");
        MarkTiles(6);
        // Six marked tiles keep the tile star; the time star is not latched while enemies remain.
        Assert.Equal(1, EndNow());

        // Protect star by the artifacts left.
        StartLevel("Scene 3");
        Assert.Equal(1, EndNow());
        StartLevel("Scene 3");
        Object.Destroy(Find("Artifact 1"));
        Assert.Equal(0, EndNow());
        StartLevel("Scene 3");
        // Without protectLvl, the artifacts earn no star.
        Gm.protectLvl = false;
        Assert.Equal(0, EndNow());

        // A boss level that times out: no stars, no Next.
        StartLevel("Scene 4");
        Wait(1f);
        Assert.Equal(0, EndNow());
        Assert.Equal("Level Lost", Text("Level Status"));
        Assert.Null(Find("Next"));
    }

    [Fact]
    public void SavingKeepsTheBestStarsAndTheLevelReached()
    {
        Load("MainMenu");
        PlayerPrefs.SetInt("Scene 2", 3);
        PlayerPrefs.SetInt("levelReached", 3);
        PlayerPrefs.SetString("CurLevel", "Scene 4");
        Open("Scene 2");
        Press("Continue");
        Assert.Equal(1, EndNow());
        // A 1-star run leaves the saved 3 stars, levelReached 3 and CurLevel Scene 4 as they were.
        Assert.Equal((3, 3, "Scene 4"), (PlayerPrefs.GetInt("Scene 2"), PlayerPrefs.GetInt("levelReached"), PlayerPrefs.GetString("CurLevel")));
    }

    [Fact]
    public void BuyingNeedsMoneyAndAFreeTile()
    {
        StartLevel("Scene 2");
        Gm.money = 4;
        // 4 money is short of the turret's 5, so nothing is bought or spent.
        Buy("Bullet Turret", 0, 0);
        Assert.Null(Find("Bullet Turret(Clone)"));
        Assert.Equal(4, Gm.money);

        Gm.money = 10;
        Click(0, 0);
        Click(0, 0);
        Host.Frame();
        Assert.Single(Host.objects, o => o.name == "Bullet Turret(Clone)");
        // 10 minus one turret at 5 leaves 5; the second click lands on a taken tile and buys
        // nothing.
        Assert.Equal(5, Gm.money);
    }

    [Fact]
    public void TargetingAimsAtTheNearestEnemyWithinRange()
    {
        StartLevel("Scene 2");
        Gm.money = 30;
        Object.Instantiate(Gm.waves[0].enemy, new Vector3(-2f, 0f, 0f), default);
        Object.Instantiate(Gm.waves[0].enemy, new Vector3(2f, 0f, 0f), default);
        Buy("Laser Turret", 1, 0);
        Wait(0.1f);
        // From (1, 0) the laser aims at (2, 0), 1 away, rather than (-2, 0), 3 away.
        Assert.Contains("laser (2, 0, 0)", Shown("Laser Turret(Clone)"));

        // A range of 0.5 puts both enemies out of reach: no target, no beam and no bullet.
        Find("Laser Turret(Clone)").GetComponent<Weapons>().range = 0.5f;
        Press("Bullet Turret");
        Click(-1, 0);
        Find("Bullet Turret(Clone)").GetComponent<Weapons>().range = 0.5f;
        Wait(0.6f);
        Assert.Null(Find("Laser Turret(Clone)").GetComponent<Weapons>().target);
        Assert.DoesNotContain("laser", Shown("Laser Turret(Clone)"));
        Assert.Null(Find("Bullet(Clone)"));
    }
}
