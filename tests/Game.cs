using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The game keeps its state in statics, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game anew in the example's scene and plays it through the example's steps.</summary>
static class Game
{
    public static StringWriter output;

    // The scripts' statics as they are before the game first runs.
    static readonly (FieldInfo field, object value)[] firstValues = typeof(setup).Assembly.GetTypes()
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToArray();

    public static void Launch(int platform = 0)
    {
        // A new launch: the scripts' statics back to their first values.
        foreach (var (field, value) in firstValues)
            field.SetValue(null, value is System.Array array ? array.Clone() : value);
        System.Console.SetOut(output = new StringWriter());
        UnityEngine.Random.InitState(1);
        Program.Build(platform);
    }

    /// <summary>Launches and starts a run: level 1 in play.</summary>
    public static GameObject Run(int platform = 0)
    {
        Launch(platform);
        Play("click:start", "4.5");
        // No stray alien fire while a test plays.
        setup.shootTime = int.MaxValue;
        return Find("player");
    }

    public static void Play(params string[] steps)
    {
        foreach (var step in steps)
            Program.Step(step);
    }

    public static GameObject Find(string name) => Program.Find(name);

    /// <summary>A copy of an asset in the scene, at z 1.</summary>
    public static GameObject Spawn(string asset, float x, float y, float angle = 0) =>
        (GameObject)Object.Instantiate(Resources.Load(asset), new Vector3(x, y, 1), Quaternion.Euler(0, 0, angle));

    /// <summary>Brings a copy of an asset into contact with an object.</summary>
    public static GameObject Hit(string asset, GameObject target) =>
        Spawn(asset, target.transform.position.x, target.transform.position.y);

    public static int Count(string name) => Engine.scene.FindAll(g => g.name == name).Count;
}
