// The host: plays the engine's part for the game's scripts. It builds the scene in code, with
// blank objects sized by localScale for art, then runs frames at 60 a second, one step a line of
// standard input, and prints a line after each step.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Each frame advances time by 1/60 s. Against Engine's 0.02 s fixed step, that gives five
    /// FixedUpdate passes every six frames at timeScale 1: the accumulator reaches 0.0333, 0.0300,
    /// 0.0267, 0.0233 and 0.0200 on frames two to six. No fixed steps run while timeScale is 0.
    /// </summary>
    const float Frame = 1.0f / 60;

    public static void Main(string[] args)
    {
        // A fixed seed, so that the same input plays the same game.
        UnityEngine.Random.InitState(1);
        // The optional first argument sets setup.platformVersion and defaults to 0. A non-numeric
        // argument makes int.Parse throw before anything is built.
        Build(args.Length > 0 ? int.Parse(args[0]) : 0);
        // The quit flag is checked before each read, so no line is consumed after
        // Application.Quit; the loop also ends at end of input.
        for (string line; !Engine.quit && (line = Console.ReadLine()) != null; )
        {
            Step(line);
            // Find searches the scene by exact name, active or not, so this still reads the hidden
            // ship while the menu shows.
            var ship = Find("player").transform.position;
            // stopped reads yes while timeScale is 0. Frames still run then, but Time.time and the
            // bodies stand still.
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "t={0:0.00} state={1} level={2} score={3} lives={4} x={5:0.00} stopped={6}",
                Time.time, setup.gameState, setup.level, Shown("scoreValue"), setup.lives, ship.x, Time.timeScale == 0 ? "yes" : "no"));
        }
    }

    /// <summary>
    /// One step: the words name what is held (KeyCode names, click:NAME, touch:NAME, tilt:X), a
    /// number is its length in seconds.
    /// </summary>
    public static void Step(string line)
    {
        // With no number on the line, a step lasts 0.1 s, which rounds to 6 frames.
        float length = 0.1f;
        string click = null;
        // Input is rebuilt from each line, so a key, touch or tilt lasts only for the step that
        // names it. Engine's heldBefore keeps the previous frame, so a key named on two lines in a
        // row gives GetKeyDown only once.
        Input.held.Clear();
        Input.acceleration = new Vector3();
        Input.touches = new Touch[0];
        // Words are tried in order: a number sets the length, then the click, touch and tilt
        // prefixes. Anything else must be an exact KeyCode name, or Enum.Parse throws. With
        // several numbers, the last one wins.
        foreach (var word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] part = word.Split(':');
            if (float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                length = seconds;
            else if (part[0] == "click")
                click = part[1];
            else if (part[0] == "touch")
                Input.touches = Input.touches.Append(new Touch { position = ScreenPoint(part[1]), phase = TouchPhase.Stationary }).ToArray();
            else if (part[0] == "tilt")
                Input.acceleration = new Vector3(float.Parse(part[1], CultureInfo.InvariantCulture), 0, 0);
            else
                Input.held.Add(Enum.Parse<KeyCode>(word));
        }
        // A click presses where the object is at the step's first frame and releases in its last.
        if (click != null)
            Input.mousePosition = ScreenPoint(click);
        // A step gets at least two frames, so a click always has a press frame and a separate
        // release frame. A length of 0.01 s rounds to 1 frame and becomes 2; 1 s gives 60.
        int frames = Math.Max(2, (int)Math.Round(length / Frame));
        for (int i = 0; i < frames && !Engine.quit; i++)
        {
            // The button is down on every frame but the last. Engine therefore sees the press on
            // the first frame and sends OnMouseUp on the last; with no click, the button stays up.
            Input.mouseHeld = click != null && i < frames - 1;
            Engine.Frame(Frame);
        }
    }

    /// <summary>
    /// Copies made by Instantiate carry a (Clone) suffix, and registered assets are out of the
    /// scene, so neither matches the asset's plain name. Among the rest, the first in creation
    /// order wins.
    /// </summary>
    public static GameObject Find(string name) => Engine.scene.FirstOrDefault(g => g.name == name);

    /// <summary>The digits that a number display shows.</summary>
    public static string Shown(string display) => string.Concat(Find(display).transform.Cast<Transform>().Select(t => t.name[0]));

    // A name that no object has is empty space.
    static Vector3 ScreenPoint(string name)
    {
        // The point is the target's offset from the camera, which Camera.ScreenPointToRay adds
        // back, so the ray sits over the target's x and y. An unknown name gives an offset of
        // (100, 100), beyond every object Build places.
        var target = Find(name);
        return target == null ? new Vector3(100, 100, 0) : target.transform.position - Camera.main.transform.position;
    }

    /// <summary>
    /// size sets x and y of localScale, which the engine uses as the object's box for contacts and
    /// taps; size 3 covers 1.5 either side of the position.
    /// </summary>
    static GameObject Make(string name, float x, float y, float z = 0, float size = 1, GameObject parent = null, string tag = "Untagged")
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.position = new Vector3(x, y, z);
        g.transform.localScale = new Vector3(size, size, 1);
        // The parent is set after the position, and the parent setter keeps world position, so x
        // and y stay world coordinates for children too.
        if (parent != null)
            g.transform.parent = parent.transform;
        return g;
    }

    static GameObject Tap(string name, float x, float y, float size = 1, GameObject parent = null)
    {
        var g = Make(name, x, y, 0, size, parent);
        // Only objects with the 3D Collider can be hit by Physics.Raycast, so this is what makes
        // an object clickable.
        g.AddComponent<Collider>();
        return g;
    }

    static GameObject Body(GameObject g)
    {
        // The Rigidbody2D moves the object by its velocity in fixed steps. A pair of boxes is
        // tested for contact only when at least one of them has one.
        g.AddComponent<Rigidbody2D>();
        g.AddComponent<Collider2D>();
        return g;
    }

    static GameObject Asset(GameObject g)
    {
        // Register takes the object and its children out of the scene under its name, so it
        // neither updates nor collides until Instantiate copies it in. A later asset with the same
        // name replaces it.
        Resources.Register(g.name, g);
        return g;
    }

    static GameObject Display(string name, float x, float y, GameObject[] digits, GameObject parent = null)
    {
        var g = Make(name, x, y, 0, 1, parent);
        g.AddComponent<numbers>().nums = digits;
        return g;
    }

    /// <summary>Builds the scene that the scripts' fields and names ask for, on the given platform.</summary>
    public static void Build(int platform)
    {
        // Reset comes first, so a repeated Build starts at time 0 with an empty scene and no
        // assets or preferences.
        Engine.Reset();
        // This static is set before any script runs, since Awake and Start run only inside the
        // first Engine.Frame.
        setup.platformVersion = platform;
        // The camera sits at z -9.31. A ray from it hits only objects at that depth or deeper,
        // which covers every object built here.
        var cam = Make("Main Camera", 0, 0, -9.31f);
        cam.AddComponent<Camera>();

        // Digit d is registered under the name d, so digits[3] is the asset named 3. The sprite is
        // added after registration, on the same object.
        var digits = Enumerable.Range(0, 10).Select(d => Asset(Make(d.ToString(), 0, 0))).ToArray();
        foreach (var d in digits)
            d.AddComponent<SpriteRenderer>().sprite = new Sprite { name = d.name };
        var explosion = Asset(Make("explosion", 0, 0));
        explosion.AddComponent<AudioSource>();
        explosion.AddComponent<randBang>().otherClip = Enumerable.Range(0, 5).Select(i => new AudioClip { name = "bang" + i }).ToArray();
        var littleShip = Asset(Make("littleShip", 0, 0, 0, 0.6f, null, "littleShip"));
        var shot = Asset(Body(Make("myShot", 0, 0, 0, 0.3f, null, "grav")));
        var shotScript = shot.AddComponent<myShot>();
        shotScript.killShip = explosion;
        shotScript.littleShip = littleShip;
        shotScript.bonus = Asset(Make("bonus", 0, 0));
        // There are nine formations, level1 to level9, each of 12 aliens: rows 0 to 3 at y 7, 5.8,
        // 4.6 and 3.4, in columns at x -3, 0 and 3.
        for (int n = 1; n <= 9; n++)
        {
            var level = Make("level" + n, 0, 0, 0, 1, null, "level");
            for (int row = 0; row < 4; row++)
                for (int x = -3; x <= 3; x += 3)
                    Body(Make("alien", x, 7 - row * 1.2f, 0, 0.8f, level, "alien")).AddComponent<alien>().rowNum = row;
            // Registering the level after its aliens takes them out of the scene with it, and
            // Instantiate later copies the whole group.
            Asset(level);
        }
        for (int n = 0; n < 12; n++)
            Asset(Make("grav" + n, 0, 0, 1, 1, null, "planet")).AddComponent<grav>();
        Asset(Body(Make("alienShot1", 0, 0, 1, 0.3f))).AddComponent<alienShot>();
        Asset(Body(Make("alienShot2", 0, 0, 1, 0.4f))).AddComponent<alienShot2>();

        var player = Body(Make("player", 0, -7.32f, -2, 1.2f));
        player.AddComponent<Renderer>();
        var ship = player.AddComponent<playerCon>();
        ship.myShot = shot;
        ship.killPlayer = explosion;
        // The ship waits in the menu until nextLevel shows it.
        player.SetActive(false);
        // The start button is 3 wide and 3 high around (0, -2), so a click from x -1.5 to 1.5 and
        // y -3.5 to -0.5 hits it.
        var start = Tap("start", 0, -2, 3);
        start.AddComponent<startGame>().littleShip = littleShip;
        ship.startButton = start;

        var game = Make("setup", 0, 0).AddComponent<setup>();
        game.startButton = start;
        game.player = player;
        game.levelText = Make("levelText", 0, 0);
        game.levelText.SetActive(false);
        game.levelValue = Display("levelValue", 4, 9, digits);
        game.scoreValue = Display("scoreValue", -6, 9, digits);
        game.pause = Tap("pause", 5.5f, 6.4f, 1.15f);
        game.pause.AddComponent<pause>();
        var scoreDigits = Make("scoreDigits", -6, 6).AddComponent<score>();
        scoreDigits.digit = digits[0];
        scoreDigits.number = digits.Select(d => d.GetComponent<SpriteRenderer>()).ToArray();
        scoreDigits.digitPos = new GameObject[3];
        // Each wall is 1 wide and 30 high, so the boxes span 6.5 to 7.5 on either side and y -15
        // to 15. As triggers, they send OnTriggerEnter2D rather than collisions.
        foreach (var (name, x) in new[] { ("left", -7), ("right", 7) })
        {
            var wall = Make(name, x, 0, 0, 1, null, "edge");
            wall.transform.localScale = new Vector3(1, 30, 1);
            wall.AddComponent<Collider2D>().isTrigger = true;
        }
        var back = Make("background", 0, 0, 5, 14);
        back.AddComponent<Renderer>();
        back.AddComponent<scrollBack>();

        // The on-screen arrows, placed by the settings screen's left or right choice.
        var buttons = Make("buttons", 3.5f, -4.8f);
        // The arrows get world places. Inside the group at (3.5, -4.8) they keep offsets (-8.5,
        // -4) and (-6.5, -4), so moving the group moves both.
        Tap("leftarrow", -5, -8.8f, 1.5f, buttons);
        Tap("rightarrow", -3, -8.8f, 1.5f, buttons);
        var settingsButton = Tap("settingsButton", 5, -9, 1.5f);
        var opener = settingsButton.AddComponent<showSettings>();

        // The settings screen, at x -19; each option has a 1 and a 2 object in one place.
        var screen = Make("settings", -19, 0);
        opener.cam = cam;
        opener.settings = screen;
        var options = screen.AddComponent<settings>();
        options.cam = cam;
        options.buttons = buttons;
        options.settingsButton = settingsButton;
        // setup and settings share this one controls object.
        options.controlsGroup = game.controlsGroup = Make("controls", -19, 3, 0, 1, screen);
        // Each pair of 1 and 2 objects sits at the same point and depth. If both are active, a
        // click hits the one made first, because the raycast's sort by z keeps scene order for
        // ties.
        options.left1 = Tap("left1", -22, 3, 1, options.controlsGroup);
        options.left2 = Tap("left2", -22, 3, 1, options.controlsGroup);
        options.tilt1 = Tap("tilt1", -19, 3, 1, options.controlsGroup);
        options.tilt2 = Tap("tilt2", -19, 3, 1, options.controlsGroup);
        options.right1 = Tap("right1", -16, 3, 1, options.controlsGroup);
        options.right2 = Tap("right2", -16, 3, 1, options.controlsGroup);
        options.on1 = Tap("on1", -21, 0, 1, screen);
        options.on2 = Tap("on2", -21, 0, 1, screen);
        options.off1 = Tap("off1", -17, 0, 1, screen);
        options.off2 = Tap("off2", -17, 0, 1, screen);
        // These four taps get no script here.
        foreach (var (name, x, y) in new[] { ("getpro", -22, -3), ("more", -19, -3), ("www", -16, -3), ("back", -19, -6) })
            Tap(name, x, y, 1, screen);
        options.highValue = Display("highValue", -20, 6, digits, screen);
    }
}
