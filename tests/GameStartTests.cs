using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The game keeps its state in statics, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game anew in the example's scene and plays it through the example's steps.</summary>
static class Game
{
    public static StringWriter output;

    public static void Launch(int platform = 0)
    {
        // A new launch: the scripts' statics back to their first values.
        foreach (var type in typeof(setup).Assembly.GetTypes())
            type.TypeInitializer?.Invoke(null, null);
        System.Console.SetOut(output = new StringWriter());
        Program.Build(platform);
    }

    public static void Play(params string[] steps)
    {
        foreach (var step in steps)
            Program.Step(step);
    }

    public static GameObject Find(string name) => Program.Find(name);

    // Brings a copy of an asset into contact with an object.
    public static GameObject Hit(string asset, GameObject target) =>
        (GameObject)Object.Instantiate(Resources.Load(asset), target.transform.position, Quaternion.identity);
}

public class GameStartTests
{
    [Fact]
    public void GameStartBuildsLevelOneInTheMenu()
    {
        Game.Launch(0);
        Game.Play("1.5");

        Assert.Equal(0.7f, Camera.main.aspect);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Assert.Equal(0, setup.gameState);
        Assert.Equal(1, setup.level);
        Assert.Equal(970, setup.shootTime);
        Assert.Equal(480, setup.diveTime);
        Assert.Equal(new[] { -11f, -13f, -15f, -17f }, setup.rowSpeed.Take(4));
        Assert.Equal(12, GameObject.FindGameObjectsWithTag("alien").Length);
        Assert.Equal(1650, setup.highScore);
        var well = GameObject.FindWithTag("planet").transform.position;
        Assert.InRange(well.x, -3, 3);
        Assert.InRange(well.y, -2, -1);
        Assert.Equal(1, well.z);
        Assert.Contains("ad: banner shown", Game.output.ToString());
    }

    [Fact]
    public void StartButtonStartsARunAtLevelOne()
    {
        Game.Launch();
        Game.Play("click:start", "4.5");

        Assert.Equal(1, setup.gameState);
        Assert.Equal(1, setup.level);
        Assert.Equal(3, setup.lives);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("littleShip").Length);
        Assert.False(Game.Find("start").activeSelf);
        var ship = Game.Find("player").transform.position;
        Assert.Equal((0f, -7.32f), (ship.x, ship.y));
    }

    [Fact]
    public void LastLifeLostEndsTheRunAndKeepsTheHighScore()
    {
        Game.Launch();
        Game.Play("click:start", "4.5");
        setup.lives = 1;
        setup.score = 2000;
        Game.Hit("alienShot1", Game.Find("player"));
        Game.Play("0.02");

        Assert.Equal(0, setup.gameState);
        Assert.True(Game.Find("start").activeSelf);
        Assert.False(Game.Find("player").activeSelf);
        Assert.Equal(2000, setup.highScore);
        Assert.Equal(2000, PlayerPrefs.GetInt("high", 0));
    }
}
