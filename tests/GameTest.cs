using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The tests share the engine's static state: each starts on a fresh Title, with a new GameManager and empty
// prefs under a temporary persistent data path.
public abstract class GameTest
{
    static bool registered;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
        if (!registered) Scenes.Register();
        registered = true;
        Host.quit = false;
        var manager = (GameManager)UnityEngine.Object.FindObjectOfType(typeof(GameManager));
        if (manager) UnityEngine.Object.Destroy(manager.gameObject);
        Host.Frame(Player.frame);
        Load("Title");
    }

    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Host.Frame(Player.frame);
    }

    protected static GameObject Active(string name) => Host.Active().FirstOrDefault(g => g.name == name);

    protected static string Text(string name) => Active(name).GetComponent<UILabel>().text;
}
