using System;
using System.Buffers.Binary;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The tests share the engine's static state: each starts as a new run on Title, with empty prefs under a
// temporary persistent data path, the log captured and chance seeded.
public abstract class GameTest
{
    static bool registered;
    protected readonly StringWriter log = new StringWriter();

    protected GameTest()
    {
        if (!registered) Scenes.Register();
        registered = true;
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
        Environment.SetEnvironmentVariable("SOCIAL_DATA", null);
        Console.SetOut(log);
        Host.quit = false;
        UnityEngine.Random.InitState(0);
        NextRun();
    }

    // As a new start of the program: nothing left, the GameManager last, and no prefs keys until Title loads.
    protected static void NextRun()
    {
        foreach (var root in Host.Active().Where(g => g.transform.parent == null).OrderBy(g => g.GetComponent<GameManager>() != null))
            UnityEngine.Object.Destroy(root);
        EncryptedPlayerPrefs.keys = null;
        Host.Frame(Player.frame);
        Load("Title");
    }

    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Host.Frame(Player.frame);
    }

    protected static GameManager Manager => GameManager.Instance;

    protected static T Find<T>() where T : UnityEngine.Object => (T)UnityEngine.Object.FindObjectOfType(typeof(T));

    // An object by its path from an active root; inactive ones on the way count.
    protected static Transform At(string path)
    {
        var parts = path.Split('/', 2);
        var root = Host.Active().First(g => g.name == parts[0] && g.transform.parent == null).transform;
        return parts.Length == 1 ? root : root.Find(parts[1]);
    }

    protected static bool Shown(string path) => At(path).gameObject.activeInHierarchy;

    protected static string Text(string path) => At(path).GetComponent<UILabel>().text;

    protected static string SpriteOf(string path) => At(path).GetComponent<UI2DSprite>().sprite2D.name;

    protected static int[] ScreenshotSize()
    {
        var png = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "screenshot.png"));
        return new[] { BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20)) };
    }
}
