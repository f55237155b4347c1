// Stand-in for the Prime31 Facebook and Twitter plug-ins (sign-in services): a log-in opens its session at once,
// and every event and answer comes on a later frame. A request is answered with what the data file holds for its
// path (before any '?'), or with an error where it holds none. The data file is $SOCIAL_DATA when set, else the
// social.json beside the binaries.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

class SocialService : MonoBehaviour
{
    static SocialService runner;

    internal static void Later(Action action)
    {
        if (runner == null)
        {
            var obj = new GameObject("Prime31");
            DontDestroyOnLoad(obj);
            runner = obj.AddComponent<SocialService>();
        }
        runner.StartCoroutine(Run(action));
    }

    static IEnumerator Run(Action action)
    {
        yield return null;
        action();
    }

    internal static Dictionary<string, object> Answer(string service, string path)
    {
        string file = Environment.GetEnvironmentVariable("SOCIAL_DATA") ?? Path.Combine(AppContext.BaseDirectory, "social.json");
        var data = (Dictionary<string, object>)((Dictionary<string, object>)Json.Deserialize(File.ReadAllText(file)))[service];
        return data.TryGetValue(path.Split('?')[0], out var answer) ? (Dictionary<string, object>)answer : null;
    }
}

public static class FacebookCombo
{
    static bool session;

    public static void init() => Debug.Log("Facebook: ready");

    public static bool isSessionValid() => session;

    public static void loginWithReadPermissions(string[] permissions) => SocialService.Later(() =>
    {
        session = true;
        Debug.Log("Facebook: session opened for " + string.Join(", ", permissions));
        FacebookManager.Opened();
    });
}

public static class FacebookManager
{
    public static event Action sessionOpenedEvent;

    internal static void Opened() => sessionOpenedEvent?.Invoke();
}

public class Facebook
{
    public static Facebook instance { get; } = new Facebook();

    public void graphRequest(string graphPath, Action<string, object> completionHandler) => SocialService.Later(() =>
    {
        var answer = SocialService.Answer("facebook", graphPath);
        if (answer == null) Debug.Log("Facebook: no answer for " + graphPath);
        completionHandler(answer == null ? "no answer for " + graphPath : null, answer);
    });
}

public static class TwitterCombo
{
    static bool loggedIn;

    public static void init(string consumerKey, string consumerSecret) => Debug.Log("Twitter: ready");

    public static bool isLoggedIn() => loggedIn;

    public static void showLoginDialog() => SocialService.Later(() =>
    {
        loggedIn = true;
        Debug.Log("Twitter: logged in");
        TwitterManager.LoggedIn();
    });

    // The answer fires TwitterManager.requestDidFinishEvent; a path that the data lacks is logged as an error.
    public static void performRequest(string methodType, string path, Dictionary<string, string> parameters) => SocialService.Later(() =>
    {
        var answer = SocialService.Answer("twitter", path);
        if (answer == null) Debug.Log("Twitter: no answer for " + path);
        else TwitterManager.Finished(answer);
    });
}

public static class TwitterManager
{
    public static event Action<string> loginSucceededEvent;
    public static event Action<object> requestDidFinishEvent;

    internal static void LoggedIn() => loginSucceededEvent?.Invoke(null);
    internal static void Finished(object answer) => requestDidFinishEvent?.Invoke(answer);
}
