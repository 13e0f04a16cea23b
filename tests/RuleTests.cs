/*
 * Checks the branches and limits behind the jobs. Most tests set setup's statics directly and then
 * play a few steps. Several tests sweep cases in one loop, either launching again for each case or
 * carrying on from the last one. The same Game helpers are used throughout. The tests also read
 * the private interstitial through reflection, call setup's handlers and the numbers display
 * directly, and build their own assets with Resources.Register where no asset fits.
 */
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests
{
    /// <summary>
    /// The field is looked up by name on each call, so a test sees it when setup swaps in a new ad.
    /// If the field were renamed, GetField would return null and GetValue would throw.
    /// </summary>
    static InterstitialAd Interstitial() =>
        (InterstitialAd)typeof(setup).GetField("interstitial", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);

    [Fact]
    public void ExtraLifeOnlyAtACrossingOfFiveThousandUnderElevenThousand()
    {
        // A kill adds 35. 4990 + 35 = 5025 crosses 5000, which gives a fourth life, a bonus object
        // gone within 0.7 s, and an icon at 7.4 - 4 × 0.8 = 4.2. 5000 + 35 crosses nothing. 14990
        // + 35 crosses 15000 but, being above 11000, gives no life. Each case calls Game.Run
        // again, so lives start at 3.
        foreach (var (before, life) in new[] { (4990, true), (5000, false), (14990, false) })
        {
            Game.Run();
            setup.score = before;
            Game.Hit("myShot", GameObject.FindWithTag("alien"));
            Game.Play("0.02");

            Assert.Equal(life ? 4 : 3, setup.lives);
            Assert.Equal(life ? 1 : 0, Game.Count("bonus(Clone)"));
            Assert.Equal(life, GameObject.FindGameObjectsWithTag("littleShip").Any(icon => icon.transform.position.x == 7.4f - 4 * 0.8f));
            Game.Play("0.7");
            Assert.Equal(0, Game.Count("bonus(Clone)"));
        }
    }

    [Fact]
    public void NumbersShowZeroAndInnerZeros()
    {
        Game.Launch();
        Game.Play("0.1");
        var display = Game.Find("levelValue").GetComponent<numbers>();
        foreach (var (value, shown) in new[] { (0, "0"), (100200, "100200"), (7, "7") })
        {
            display.value = value;
            // showValue is called directly, and a zero-length frame lets the display catch up. 0
            // must still show one digit, 100200 must keep its inner zeros, and 7 after it must
            // leave no old digits behind.
            display.showValue();
            Engine.Frame(0);
            Assert.Equal(shown, Program.Shown("levelValue"));
        }
    }

    [Fact]
    public void LaterLevelsShrinkTheTimersToFloorsAndRandomiseTheFormation()
    {
        Game.Run();
        foreach (var (level, shootTime, diveTime) in new[] { (5, 850, 400), (30, 200, 100) })
        {
            // Setting the level one lower and clearing the aliens makes the next 4.5 s build the
            // wanted level. The second case carries on from the first.
            setup.level = level - 1;
            foreach (var alien in GameObject.FindGameObjectsWithTag("alien"))
                Object.Destroy(alien);
            Game.Play("4.5");

            // From 970 and 480 at level 1, the timers fall to 850 and 400 by level 5 and stop at
            // 200 and 100 by level 30. Row speeds become random within ±35, and one or two wells
            // appear.
            Assert.Equal((level, shootTime, diveTime), (setup.level, setup.shootTime, setup.diveTime));
            Assert.All(setup.rowSpeed.Take(4), speed => Assert.InRange(speed, -35, 35));
            Assert.InRange(GameObject.FindGameObjectsWithTag("planet").Length, 1, 2);
            Assert.Single(GameObject.FindGameObjectsWithTag("level"));
        }
    }

    [Fact]
    public void FireWaitsForTheDelayTheFadeAndALevel()
    {
        var ship = Game.Run(2);
        // With colliders off, shots pass through the aliens, so no shot is lost to a hit before it
        // is counted.
        foreach (var alien in GameObject.FindGameObjectsWithTag("alien"))
            alien.GetComponent<Collider2D>().enabled = false;
        int Fired(string step)
        {
            var before = Engine.scene.ToList();
            Game.Play(step);
            // Only player shots that did not exist before the step are counted.
            return Engine.scene.Count(g => g.name == "myShot(Clone)" && !before.Contains(g));
        }
        // Holding Space for 0.5 s fires just twice, so the delay holds back the rest. The 0.3 s
        // wait lets the delay pass before the later checks. An alpha of 0.4, as in the fade after
        // a hit, blocks firing, and so does level 0.
        Assert.Equal(2, Fired("Space 0.5"));
        Game.Play("0.3");
        ship.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0.4f);
        Assert.Equal(0, Fired("Space 0.1"));
        ship.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);
        setup.level = 0;
        Assert.Equal(0, Fired("Space 0.1"));
        setup.level = 1;
        Assert.Equal(1, Fired("Space 0.1"));
    }

    [Fact]
    public void ShotSpeedsAreCapped()
    {
        Game.Launch();
        Engine.Frame(0.02f);
        // At level 30 every shot speed meets its cap. The player shot set to 30 is cut to 20, and
        // its scale shrinks to 0.99 each frame, from 0.3 to 0.29403 over two frames. The spinner
        // set to 20 is cut to 12.
        setup.level = 30;
        var mine = Game.Spawn("myShot", 0, 50);
        mine.GetComponent<Rigidbody2D>().velocity = new Vector2(30, 0);
        var straight = Game.Spawn("alienShot1", 0, 0);
        var spinner = Game.Spawn("alienShot2", 0, 0, 90);
        Engine.Frame(0.02f);
        // The velocity is set after one frame, so the next frame alone must bring it down to 12.
        spinner.GetComponent<Rigidbody2D>().velocity = new Vector2(20, 0);
        Engine.Frame(0.02f);

        Assert.Equal(20, mine.GetComponent<Rigidbody2D>().velocity.magnitude, 3);
        Assert.Equal(0.3f * 0.99f * 0.99f, mine.transform.localScale.x, 5);
        Assert.Equal(12, spinner.GetComponent<Rigidbody2D>().velocity.magnitude, 3);
        // By the 8 + level / 3 rule of AlienShotsFlyDownTheirOwnAxis, level 30 would give 18. The
        // straight shot moves at 17 instead: 0.68 down over the two 0.02 s frames.
        Assert.Equal(-17 * 0.04f, straight.transform.position.y, 3);
    }

    [Fact]
    public void ShipMovesByTiltOrArrowsInsideTheFieldAndNotInTheMenu()
    {
        var ship = Game.Run(0);
        var body = ship.GetComponent<Rigidbody2D>();
        // With the controls a run starts with on platform 0, a tilt of 0.5 gives a velocity of 20.
        // The velocity is back to 0 after the tilt step, and touching the sky fires.
        Game.Play("tilt:0.5");
        Assert.Equal(20, body.velocity.x, 3);
        Game.Play("0.1");
        Assert.Equal(0, body.velocity.x);
        Game.Play("touch:sky");
        Assert.Equal(1, Game.Count("myShot(Clone)"));

        // Scheme 2 replaces tilt with on-screen arrows at 10. Holding right for 2 s would cover
        // 20, yet the ship stops at x 6, the edge of the field.
        Game.Play("click:settingsButton", "click:left1", "click:back", "touch:leftarrow");
        Assert.Equal(-10, body.velocity.x);
        Game.Play("touch:rightarrow 2");
        Assert.Equal(6, ship.transform.position.x);
        // The sky touch still fires under scheme 2. The earlier shot is gone by then, so the count
        // is 1 again.
        Game.Play("0.5", "touch:sky");
        Assert.Equal(0, body.velocity.x);
        Assert.Equal(1, Game.Count("myShot(Clone)"));

        // Two Escapes pause and then end the run. After that, touching an arrow for 1 s no longer
        // moves the ship.
        Game.Play("Escape", "0.1", "Escape", "touch:leftarrow 1");
        Assert.Equal((0, 6f), (setup.gameState, ship.transform.position.x));
    }

    [Fact]
    public void ShipIsNotHurtByEdgesOrRubberBullets()
    {
        var ship = Game.Run();
        var edge = new GameObject("wall") { tag = "edge" };
        var rubber = new GameObject("rubberbullet");
        // Only the tag "edge" and the name "rubberbullet" mark these two objects. Each gets a
        // Collider2D so it meets the ship. Unlike an alien shot, both stay in the scene and cost
        // no life.
        foreach (var harmless in new[] { edge, rubber })
        {
            harmless.AddComponent<Collider2D>();
            Resources.Register(harmless.name, harmless);
            Game.Hit(harmless.name, ship);
        }
        Game.Play("0.1");

        Assert.Equal(3, setup.lives);
        Assert.Equal(2, Game.Count("wall(Clone)") + Game.Count("rubberbullet(Clone)"));
    }

    [Fact]
    public void AliensFireOutsideTheIntroAndPauseDiveLateAndComeBackAtTheTop()
    {
        Game.Launch();
        Game.Play("0.1");
        int Shots() => Game.Count("alienShot1(Clone)") + Game.Count("alienShot2(Clone)");
        // shootTime 2 makes aliens fire within 0.1 s, even in the menu. 100000 stops the firing,
        // and 2.1 s is long enough for the earlier shots to be gone.
        setup.shootTime = 2;
        Game.Play("0.1");
        Assert.True(Shots() > 0);
        setup.shootTime = 100000;
        Game.Play("2.1");
        Assert.Equal(0, Shots());
        setup.shootTime = 2;
        // With shootTime back at 2, neither gameState 2 nor a time scale of 0 lets a shot out.
        setup.gameState = 2;
        Game.Play("0.1");
        setup.gameState = 0;
        Time.timeScale = 0;
        Game.Play("0.1");
        Assert.Equal(0, Shots());
        Time.timeScale = 1;
        setup.shootTime = 100000;

        // A diver falls 0.1 a frame; the first roll is at 10 - level = 9 s.
        var aliens = GameObject.FindGameObjectsWithTag("alien");
        // An alien counts as diving if it falls more than 0.09 in one 1/60 s frame.
        bool AnyDiving()
        {
            var before = aliens.Select(a => a.transform.position.y).ToArray();
            Engine.Frame(1 / 60f);
            return aliens.Where((a, i) => before[i] - a.transform.position.y > 0.09f).Any();
        }
        Game.Play("6.5");
        Assert.False(AnyDiving());
        // An alien moved below the field, to y -10.5, is back above 10 within 0.15 s. The 3 s
        // after that pass the first dive roll.
        aliens[0].transform.position = new Vector3(0, -10.5f, 0);
        Game.Play("0.15");
        Assert.True(aliens[0].transform.position.y > 10);
        Game.Play("3");
        Assert.True(AnyDiving());
    }

    [Fact]
    public void WallsTurnTheWholeRow()
    {
        Game.Launch();
        Game.Play("0.1");
        var alien = GameObject.FindGameObjectsWithTag("alien").First(a => a.GetComponent<alien>().rowNum == 2);
        // Row 2 of level 1 turns at -15. Placed at the right wall, x 6.5, its speed flips to 15.
        // Under the stub's rotation, a positive turn moves a point above its pivot toward smaller
        // x, away from the wall. At -6.5 the speed flips back.
        alien.transform.position = new Vector3(6.5f, 5, 0);
        Game.Play("0.05");
        Assert.Equal(15, setup.rowSpeed[2]);
        alien.transform.position = new Vector3(-6.5f, 5, 0);
        Game.Play("0.05");
        Assert.Equal(-15, setup.rowSpeed[2]);
    }

    [Fact]
    public void PauseOnlyInPlayAndEscapeBacksOutPausesEndsOrQuits()
    {
        Game.Launch();
        // In the menu the pause click does nothing, and Escape only leaves the settings screen,
        // returning the camera to 0.
        Game.Play("0.1", "click:pause", "click:settingsButton", "Escape");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, Camera.main.transform.position.x);
        Assert.False(Engine.quit);

        Game.Run();
        // Pause is also ignored between levels. In play, Escape pauses, a second Escape ends the
        // run, and Escape in the menu quits.
        setup.gameState = 2;
        Game.Play("click:pause");
        Assert.Equal(1, Time.timeScale);
        setup.gameState = 1;
        Game.Play("Escape");
        Assert.Equal(0, Time.timeScale);
        Game.Play("0.1", "Escape");
        Assert.Equal((0, 1f), (setup.gameState, Time.timeScale));
        Assert.True(Game.Find("start").activeSelf);
        Assert.False(Engine.quit);
        Game.Play("0.1", "Escape");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void SettingsAreAppliedOnLoadAndHeldBackAfterADeath()
    {
        Game.Launch(3);
        // The saved values are set after the launch, yet they take effect within 0.1 s of play, so
        // they are read on load. Scheme 3 puts the buttons at x 11.5 and the settings button at
        // -5.
        PlayerPrefs.SetInt("controls", 3);
        PlayerPrefs.SetInt("sound", 0);
        PlayerPrefs.SetInt("high", 3000);
        Game.Play("0.1");
        Assert.Equal((3, 0f, 3000), (setup.controls, AudioListener.volume, setup.highScore));
        Assert.Equal((11.5f, -5f), (Game.Find("buttons").transform.position.x, Game.Find("settingsButton").transform.position.x));
        Assert.False(Game.Find("settings").activeSelf);
        // tilt1 and on1 save scheme 1 and sound on, and hide the buttons. getpro on platform 3
        // opens a different store page from platform 0's.
        Game.Play("click:settingsButton", "click:tilt1", "click:on1", "click:getpro");
        Assert.Equal((1, 1f), (setup.controls, AudioListener.volume));
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("controls", 0), PlayerPrefs.GetInt("sound", 0)));
        Assert.False(Game.Find("buttons").activeSelf);
        Assert.Contains("open https://itunes.com/apps/", Game.output.ToString());

        Game.Launch(2);
        // On platform 2 a saved scheme 3 is not applied: controls stay at 0, and neither the
        // buttons nor the controls are shown.
        PlayerPrefs.SetInt("controls", 3);
        Game.Play("0.1");
        Assert.Equal(0, setup.controls);
        Assert.False(Game.Find("buttons").activeSelf || Game.Find("controls").activeSelf);
        // A death at the current time keeps the settings screen from opening.
        setup.timeDied = Time.time;
        Game.Play("click:settingsButton");
        Assert.False(Game.Find("settings").activeSelf);
    }

    [Fact]
    public void InterstitialWaitsForItsLoadAndHandlersRestoreTimeAndSound()
    {
        Game.Run(0);
        // The run starts without the 31 s wait, so no interstitial is shown or written to the
        // output.
        Assert.DoesNotContain("interstitial", Game.output.ToString());
        var game = Game.Find("setup").GetComponent<setup>();
        foreach (System.Action handler in new System.Action[] { game.OnInterstitialFailedToLoad, game.OnInterstitialLeaveApp })
        {
            // Time scale and volume are set to 0 first, so each handler can be seen putting both
            // back to 1.
            Time.timeScale = AudioListener.volume = 0;
            handler();
            Assert.Equal((1f, 1f), (Time.timeScale, AudioListener.volume));
        }

        // Platform 3 makes a new interstitial at each load; platform 2 has no banner to hide.
        Game.Launch(3);
        var first = Interstitial();
        Game.Play("31");
        Assert.NotSame(first, Interstitial());
        Assert.True(Interstitial().IsLoaded());
        Game.Launch(2);
        Game.Play("0.1");
        Game.Find("setup").GetComponent<setup>().hideBanner();
        Assert.DoesNotContain("banner", Game.output.ToString());
    }
}
