using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The game keeps its state in statics, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameStartTests
{
    static GameObject Make(string name, string tag = "Untagged") => new GameObject(name) { tag = tag };

    [Fact]
    public void GameStartBuildsLevelOneInTheMenu()
    {
        Engine.Reset();
        var output = new StringWriter();
        System.Console.SetOut(output);
        setup.platformVersion = 0;
        Make("Main Camera").AddComponent<Camera>();
        var level = Make("level1", "level");
        for (int i = 0; i < 2; i++)
            Make("alien", "alien").transform.parent = level.transform;
        Resources.Register("level1", level);
        Resources.Register("grav8", Make("grav8", "planet"));
        var game = Make("setup").AddComponent<setup>();
        game.scoreValue = Make("score");
        game.scoreValue.AddComponent<numbers>().nums = new GameObject[] { Make("0") };
        for (int i = 0; i < 15; i++)
            Engine.Frame(0.1f);

        Assert.Equal(0.7f, Camera.main.aspect);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Assert.Equal(0, setup.gameState);
        Assert.Equal(1, setup.level);
        Assert.Equal(970, setup.shootTime);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("alien").Length);
        Assert.Equal(1650, setup.highScore);
        var well = GameObject.FindWithTag("planet").transform.position;
        Assert.InRange(well.x, -3, 3);
        Assert.InRange(well.y, -2, -1);
        Assert.Equal(1, well.z);
        Assert.Contains("ad: banner shown", output.ToString());
    }
}
