/*
 * Plays the game through its main jobs, one scenario per test. Each test starts with Game.Launch
 * or Game.Run, which put the scripts' statics back to their first values, seed Random with 1 and
 * build the scene for a platform number. The game is then driven by step strings given to
 * Program.Step, or by single Engine.Frame calls. Results are read from setup's statics, the
 * objects in Engine.scene, PlayerPrefs and the text written to Game.output. Every test shares
 * those statics, so the tests run one at a time and each one begins with a launch.
 */
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

/// <summary>One test a job of shared/JOBS.md, played through the example's scene.</summary>
public class JobTests
{
    [Fact]
    public void GameStartBuildsLevelOneInTheMenu()
    {
        // Start is never clicked, so the game stays in the menu at gameState 0. Level 1 is still
        // built behind it, with its timers, formation and well.
        Game.Launch(0);
        Game.Play("1.5");

        Assert.Equal(0.7f, Camera.main.aspect);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Assert.Equal(0, setup.gameState);
        Assert.Equal(1, setup.level);
        Assert.Equal(970, setup.shootTime);
        Assert.Equal(480, setup.diveTime);
        // Level 1's first four row speeds are fixed and fall by 2 from row to row.
        Assert.Equal(new[] { -11f, -13f, -15f, -17f }, setup.rowSpeed.Take(4));
        Assert.Equal(12, GameObject.FindGameObjectsWithTag("alien").Length);
        // 1650 is the starting high score. A stored "high" value replaces it, as RuleTests shows
        // with 3000.
        Assert.Equal(1650, setup.highScore);
        var well = Game.Find("grav8(Clone)").transform.position;
        // The well is placed at random, but always within x -3 to 3 and y -2 to -1, and at z 1
        // like objects made by Game.Spawn.
        Assert.InRange(well.x, -3, 3);
        Assert.InRange(well.y, -2, -1);
        Assert.Equal(1, well.z);
        Assert.Contains("ad: banner shown", Game.output.ToString());
    }

    [Fact]
    public void StartButtonStartsARunAtLevelOne()
    {
        Game.Launch();
        var ship = Game.Find("player");
        // The ship is moved away first, which shows that starting a run puts it back at (0,
        // -7.32).
        ship.transform.position = new Vector3(3, -5, -2);
        Game.Play("click:start", "4.5");

        Assert.Equal(1, setup.gameState);
        Assert.Equal(1, setup.level);
        Assert.Equal(3, setup.lives);
        // The icons count the spare lives: three lives show two icons, and
        // HitShipLosesALifeAndFadesBackIn shows one icon for two lives.
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("littleShip").Length);
        Assert.False(Game.Find("start").activeSelf);
        Assert.Equal((0f, -7.32f), (ship.transform.position.x, ship.transform.position.y));
    }

    [Fact]
    public void ClearedLevelLeadsToTheNextOnPlatformFive()
    {
        Game.Run(5);
        foreach (var alien in GameObject.FindGameObjectsWithTag("alien"))
            Object.Destroy(alien);
        Game.Play("2");
        // gameState 2 is the gap between levels, with the new level number shown. 2.5 s later play
        // resumes at gameState 1, with level 2's fixed row speeds and its well grav9 in place of
        // level 1's grav8.
        Assert.Equal((2, 2), (setup.gameState, setup.level));
        Assert.Equal("2", Program.Shown("levelValue"));
        Assert.True(Game.Find("levelText").activeSelf);
        Game.Play("2.5");

        Assert.Equal(1, setup.gameState);
        Assert.Equal(new[] { 15f, -10f, 15f, 10f }, setup.rowSpeed.Take(4));
        Assert.Single(GameObject.FindGameObjectsWithTag("planet"), well => well.name == "grav9(Clone)");
        Assert.Equal(12, GameObject.FindGameObjectsWithTag("alien").Length);
        Assert.False(Game.Find("levelText").activeSelf);
    }

    [Fact]
    public void ShipMovesWithTheArrowKeys()
    {
        var ship = Game.Run(2);
        // Holding the right arrow for 0.5 s at 10 a second takes the ship from x 0 to about x 5.
        Game.Play("RightArrow 0.5");
        Assert.Equal(10, ship.GetComponent<Rigidbody2D>().velocity.x);
        Assert.InRange(ship.transform.position.x, 4.5f, 5.5f);
        // With both arrows held, the right arrow wins and the velocity stays at 10. The ship
        // reaches about x 6.
        Game.Play("LeftArrow RightArrow 0.1");
        Assert.Equal(10, ship.GetComponent<Rigidbody2D>().velocity.x);
        // Then 0.3 s of left arrow at -10 brings the ship from about 6 back to about 3. Once no
        // key is held, it stops.
        Game.Play("LeftArrow 0.3", "0.1");

        Assert.Equal(0, ship.GetComponent<Rigidbody2D>().velocity.x);
        Assert.InRange(ship.transform.position.x, 2.5f, 3.5f);
    }

    [Fact]
    public void SpaceFiresAShotAboveTheShip()
    {
        var ship = Game.Run(2);
        // Space is held through Input.held and one 0.001 s frame is run. This catches the shot
        // where it appeared: 1.17 above the ship's y of -7.32, moving up at 20.
        Input.held.Add(KeyCode.Space);
        Engine.Frame(0.001f);
        var shot = Game.Find("myShot(Clone)");

        Assert.Equal(-7.32f + 1.17f, shot.transform.position.y, 3);
        Assert.Equal(20, shot.GetComponent<Rigidbody2D>().velocity.y);
        Game.Play("1.1");
        Assert.Equal(0, Game.Count("myShot(Clone)"));
    }

    [Fact]
    public void ShotKillsAnAlienForThirtyFivePoints()
    {
        Game.Run();
        var alien = GameObject.FindWithTag("alien");
        // Game.Hit puts the shot on the alien's own position, so 0.02 s of play is enough for
        // contact. A kill is worth 35 and removes both objects, leaving one explosion that is gone
        // within a second.
        Game.Hit("myShot", alien);
        Game.Play("0.02");

        Assert.Equal(35, setup.score);
        Assert.DoesNotContain(alien, Engine.scene);
        Assert.Equal(0, Game.Count("myShot(Clone)"));
        Assert.Equal(1, Game.Count("explosion(Clone)"));
        Game.Play("1");
        Assert.Equal(0, Game.Count("explosion(Clone)"));
    }

    [Fact]
    public void HitShipLosesALifeAndFadesBackIn()
    {
        var ship = Game.Run();
        // An alien shot on the ship costs one life and one icon. The ship's collider goes off and
        // its alpha drops to near 0, so it cannot be hit again until it has faded back in, which
        // has happened by 3.5 s.
        var shot = Game.Hit("alienShot1", ship);
        Game.Play("0.02");

        Assert.Equal(2, setup.lives);
        Assert.DoesNotContain(shot, Engine.scene);
        Assert.Single(GameObject.FindGameObjectsWithTag("littleShip"));
        Assert.Equal(1, Game.Count("explosion(Clone)"));
        Assert.False(ship.GetComponent<Collider2D>().enabled);
        Assert.InRange(ship.GetComponent<Renderer>().material.color.a, 0, 0.01f);
        Game.Play("3.5");
        Assert.Equal(0, Game.Count("explosion(Clone)"));
        Assert.True(ship.GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void LastLifeLostEndsTheRunAndKeepsTheHighScore()
    {
        var ship = Game.Run();
        // The ship has one life left and 2000 points, above the 1650 high score, so this hit ends
        // the run. The game goes back to the menu with the start button shown and the ship hidden.
        // timeDied is set, and 2000 is kept in setup and stored under "high".
        setup.lives = 1;
        setup.score = 2000;
        Game.Hit("alienShot1", ship);
        Game.Play("0.02");

        Assert.Equal(0, setup.gameState);
        Assert.True(setup.timeDied > 0);
        Assert.True(Game.Find("start").activeSelf);
        Assert.False(ship.activeSelf);
        Assert.Equal(2000, setup.highScore);
        Assert.Equal(2000, PlayerPrefs.GetInt("high", 0));
    }

    [Fact]
    public void AlienRowSwingsRoundAPivotFiveBelow()
    {
        Game.Launch();
        Engine.Frame(0.02f);
        var alien = GameObject.FindGameObjectsWithTag("alien").First(a => a.GetComponent<alien>().rowNum == 0);
        var before = alien.transform.position;
        // rowSpeed[0] is the row's turn rate in degrees a second. -90 over the 0.1 s frame makes
        // -9 degrees, which the stub's Quaternion applies clockwise.
        setup.rowSpeed[0] = -90;
        Engine.Frame(0.1f);

        // A 9 degree turn about (0, y - 5).
        var pivot = new Vector3(0, before.y - 5, 0);
        var expected = pivot + Quaternion.Euler(0, 0, -9) * (before - pivot);
        Assert.Equal(expected.x, alien.transform.position.x, 3);
        Assert.Equal(expected.y, alien.transform.position.y, 3);
    }

    [Fact]
    public void AlienShotsFlyDownTheirOwnAxis()
    {
        Game.Launch();
        Engine.Frame(0.02f);
        setup.level = 9;
        var straight = Game.Spawn("alienShot1", 0, 0);
        var turned = Game.Spawn("alienShot1", 0, 0, 90);
        var spinner = Game.Spawn("alienShot2", 0, 0);
        for (int i = 0; i < 10; i++)
            Engine.Frame(0.1f);

        // 8 + 9 / 3 = 11 a second.
        Assert.Equal(-11, straight.transform.position.y, 1);
        // Turned by 90 degrees, the shot's downward axis (0, -1) becomes (1, 0) under the stub's
        // rotation. So the shot covers its 11 along +x instead of down.
        Assert.Equal(11, turned.transform.position.x, 1);
        // After the full second, the spinner still has a downward velocity of 10 and an angular
        // velocity of 9000.
        Assert.Equal(-10, spinner.GetComponent<Rigidbody2D>().velocity.y, 3);
        Assert.Equal(9000, spinner.GetComponent<Rigidbody2D>().angularVelocity);
    }

    [Fact]
    public void WellPullsAShotTowardIt()
    {
        Game.Launch();
        Engine.Frame(0.02f);
        var well = Game.Find("grav8(Clone)").transform.position;
        // The shot starts 2 to the right of the well and on the same y. The pull is therefore all
        // along x, and the y velocity stays 0.
        var shot = Game.Spawn("myShot", well.x + 2, well.y);
        Engine.Frame(0.02f);

        // 2 x 1000 / 2^4 = 125, over one 0.02 s step.
        Assert.Equal(-2.5f, shot.GetComponent<Rigidbody2D>().velocity.x, 3);
        Assert.Equal(0, shot.GetComponent<Rigidbody2D>().velocity.y, 3);
    }

    [Fact]
    public void ScoreDisplayShowsTheScore()
    {
        Game.Launch();
        setup.score = 105;
        Game.Play("1.6");

        Assert.Equal("105", Program.Shown("scoreValue"));
        // The digits are child objects 0.6 apart, starting at x -6. Their x values are rounded to
        // 3 places because a float such as -5.4 is not exact.
        var xs = Game.Find("scoreValue").transform.Cast<Transform>().Select(t => t.position.x);
        Assert.Equal(new[] { -6f, -5.4f, -4.8f }, xs.Select(x => (float)System.Math.Round(x, 3)));
    }

    [Fact]
    public void PauseButtonStopsAndResumesPlay()
    {
        Game.Run();
        var button = Game.Find("pause").transform;
        // In play, the first click stops time and moves the button to the middle of the screen at
        // scale 4. The second click restores time 1 and puts the button back at (5.5, 6.4) with
        // scale 1.15.
        Game.Play("click:pause");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal((0f, 0f, 4f), (button.position.x, button.position.y, button.localScale.x));
        Game.Play("click:pause");

        Assert.Equal(1, Time.timeScale);
        Assert.Equal((5.5f, 6.4f, 1.15f), (button.position.x, button.position.y, button.localScale.x));
    }

    [Fact]
    public void SettingsScreenChangesControlsAndSound()
    {
        Game.Launch(0);
        Game.Play("0.1", "click:settingsButton");
        // The settings screen lies to the left: the camera sits at x -19 while it is open and
        // returns to 0 on "back".
        Assert.Equal(-19, Camera.main.transform.position.x);
        // left1 picks control scheme 2, saves it and shows the on-screen buttons at x 3.5. off1
        // mutes the sound and saves it as 0. getpro opens platform 0's store page, which shows up
        // in the output.
        Game.Play("click:left1", "click:off1", "click:getpro");

        Assert.Equal((2, 2), (setup.controls, PlayerPrefs.GetInt("controls", 0)));
        Assert.Equal(3.5f, Game.Find("buttons").transform.position.x);
        Assert.True(Game.Find("buttons").activeSelf);
        Assert.Equal((0f, 0), (AudioListener.volume, PlayerPrefs.GetInt("sound", 1)));
        Assert.Contains("open https://play.google.com/store/apps/details", Game.output.ToString());
        Assert.Equal("1650", Program.Shown("highValue"));
        Game.Play("click:back");
        Assert.Equal(0, Camera.main.transform.position.x);
        Assert.False(Game.Find("settings").activeSelf);
    }

    [Fact]
    public void InterstitialShowsAtTheNextLevelOnceLoaded()
    {
        Game.Launch(0);
        // The test waits 31 s so the ad can load first. After the ad is shown, 30 s more is enough
        // for it to be loaded again.
        Game.Play("31");
        var ad = (InterstitialAd)typeof(setup).GetField("interstitial", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        (float time, float sound) atOpening = (1, 1);
        ad.OnAdOpening += (sender, args) => atOpening = (Time.timeScale, AudioListener.volume);
        // Starting the next level opens the ad. While it is open, time scale and volume are 0.
        // Afterwards both are back at 1, and the ad is no longer loaded.
        Game.Play("click:start", "4.5");

        Assert.Contains("ad: interstitial shown", Game.output.ToString());
        Assert.Equal((0f, 0f), atOpening);
        Assert.Equal((1f, 1f), (Time.timeScale, AudioListener.volume));
        Assert.False(ad.IsLoaded());
        Game.Play("30");
        Assert.True(ad.IsLoaded());
    }

    [Fact]
    public void ScoreDigitsShowTheFirstSprite()
    {
        Game.Launch();
        Game.Play("0.1");
        // Before any score, each of the three digit places, 1 apart from x -6 at y 4, shows
        // number[0]. It is the very same sprite object, not a copy.
        var digits = Game.Find("scoreDigits").GetComponent<score>();

        for (int i = 0; i < 3; i++)
        {
            Assert.Equal((-6f + i, 4f), (digits.digitPos[i].transform.position.x, digits.digitPos[i].transform.position.y));
            Assert.Same(digits.number[0].sprite, digits.digitPos[i].GetComponent<SpriteRenderer>().sprite);
        }
    }

    [Fact]
    public void ExplosionPlaysOneOfItsClips()
    {
        Game.Launch();
        // The explosion is made straight from its asset. One frame later, its AudioSource is
        // playing a clip taken from randBang.otherClip.
        var bang = (GameObject)Object.Instantiate(Resources.Load("explosion"));
        Engine.Frame(0.02f);
        var source = bang.GetComponent<AudioSource>();

        Assert.Contains(source.clip, bang.GetComponent<randBang>().otherClip);
        Assert.True(source.isPlaying);
    }

    [Fact]
    public void BackgroundScrollsWithTime()
    {
        Game.Launch();
        Game.Play("1");
        var offset = Game.Find("background").GetComponent<Renderer>().material.mainTextureOffset;

        Assert.Equal(0, offset.x);
        // The offset runs at -0.05 per second of Time.time. The 0.004 slack lets it trail by up to
        // 0.08 s.
        Assert.InRange(offset.y, Time.time * -0.05f, Time.time * -0.05f + 0.004f);
    }
}
