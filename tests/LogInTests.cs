/*
 * Tests of the log-in screen, reached by the Title click in each test's constructor, where a
 * sign-in method is chosen and a group name typed before Start. Each test drives clicks, waits and
 * typing through Player, then reads the GameManager's user fields, its friend list or label text.
 * The social answers arrive after a short delay, so tests wait 0.2 seconds before reading them.
 * The last test copies the social.json beside the test assembly, renames one graph path in it and
 * points SOCIAL_DATA at the copy.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LogInTests : GameTest
{
    /// <summary>
    /// The base constructor runs first and leaves a fresh run on Title, so this click always starts
    /// each test on LogIn.
    /// </summary>
    public LogInTests() => Player.Click("play");

    /// <summary>
    /// Names are kept in list order, so the array assertions check the order of friends as well as
    /// who is in the list.
    /// </summary>
    static string[] Friends => Manager.FriendsSelectList.Select(f => f.name).ToArray();

    [Fact]
    public void NoFriendHidesTheInputAndStartsWithThatGroup()
    {
        Player.Click("nofriend");
        Assert.Equal("I have no friends.", Text("LogIn/UI2/group"));
        Assert.False(Shown("LogIn/UI2/inputText"));
        Player.Click("Start");
        Assert.Equal("I have no friends.", Text("GameScene/UI/group"));
    }

    [Fact]
    public void FacebookFillsTheUserAndFriendsWhileWaitingShows()
    {
        Player.Click("facebook");
        Assert.True(Shown("LogIn/Waiting"));
        // Waiting is shown while the answer is pending; 0.2 seconds is enough for it to arrive and
        // hide again.
        Player.Wait(0.2f);
        Assert.False(Shown("LogIn/Waiting"));
        Assert.Equal("김용사", Manager.Username);
        Assert.Equal("https://graph.example/100.png", Manager.UserImgUrl);
        Assert.Equal(new[] { "이전사", "박법사", "최궁수", "정도적" }, Friends);
        Assert.Equal("https://graph.example/101.png", Manager.FriendsSelectList[0].pictureurl);
        Assert.Equal("Any Old Heroes", Text("LogIn/UI2/group"));
        // Typing replaces the default group label, and Start copies the typed text into the
        // manager.
        Player.Type("group", "Our Party");
        Player.Click("Start");
        Assert.Equal("Our Party", Manager.groupText);
    }

    [Fact]
    public void TwitterFillsTheUserAndFollowersWithBiggerPictures()
    {
        Player.Click("twitter");
        Player.Wait(0.2f);
        Assert.False(Shown("LogIn/Waiting"));
        Assert.Equal("Hero Kim", Manager.Username);
        Assert.Equal("https://pbs.example/hero_bigger.png", Manager.UserImgUrl);
        Assert.Equal(new[] { "Archer Choi", "Thief Jung", "Mage Park" }, Friends);
        Assert.Equal("https://pbs.example/archer_bigger.png", Manager.FriendsSelectList[0].pictureurl);
    }

    [Fact]
    public void BackReturnsToTheMethodsAndEscapesYesToTitle()
    {
        Player.Click("nofriend");
        Player.Click("Back");
        Assert.True(Shown("LogIn/UI1"));
        Assert.False(Shown("LogIn/UI2"));
        Player.Escape();
        Assert.Equal("Previous Screen", Text("Main Camera/gotoPreviousPopUp/Child/title"));
        Player.Click("YesBtn");
        Assert.NotNull(GameObject.Find("Title"));
    }

    [Fact]
    public void TheSameMethodKeepsItsFriendsAndAnotherClearsThem()
    {
        Player.Click("facebook");
        Player.Wait(0.2f);
        Player.Click("Back");
        // A second click on the method already used shows no Waiting and keeps its four friends,
        // so nothing is requested again.
        Player.Click("facebook");
        Assert.False(Shown("LogIn/Waiting"));
        Assert.Equal(4, Friends.Length);
        Player.Click("Back");
        // Choosing a different method clears the user name, picture and friends left by the
        // earlier one.
        Player.Click("nofriend");
        Assert.Null(Manager.Username);
        Assert.Null(Manager.UserImgUrl);
        Assert.Empty(Friends);
    }

    [Fact]
    public void AGraphPathThatTheDataLacksLeavesTheListAsItWas()
    {
        string data = Path.Combine(Application.persistentDataPath, "social.json");
        // Renaming the "/me/friends" key leaves that request without an answer, while the rest of
        // the data still answers.
        File.WriteAllText(data, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "social.json")).Replace("\"/me/friends\"", "\"/me/others\""));
        Environment.SetEnvironmentVariable("SOCIAL_DATA", data);
        Player.Click("facebook");
        Player.Wait(0.2f);
        Assert.Equal("김용사", Manager.Username);
        // The list keeps only the two friends the rest of the data supplies, and the unanswered
        // path is written to the captured log.
        Assert.Equal(new[] { "최궁수", "정도적" }, Friends);
        Assert.Contains("no answer for /me/friends", log.ToString());
    }
}
