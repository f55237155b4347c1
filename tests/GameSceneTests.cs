using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameSceneTests : GameTest
{
    const string description = "GameScene/Result/child/description/";
    GameScene game;

    // Seed 0 draws a plain devil and a win that unlocks nothing new; 3 a special devil; 4 a plain devil, a won
    // job and skill, and a score below zero.
    void Open(int seed)
    {
        Manager.groupText = "Party";
        UnityEngine.Random.InitState(seed);
        Load("Game");
        game = Find<GameScene>();
    }

    void End(bool won)
    {
        game.enemy.dead = won;
        game.FightOver();
        game.FightOver();
        Player.Wait(1.1f);
    }

    static List<object> Saved(string key) => (List<object>)Json.Deserialize(EncryptedPlayerPrefs.GetString(key, "[]"));

    [Fact]
    public void ThePartyScreenFillsFromTheDefaults()
    {
        Player.Click("play");
        Player.Click("nofriend");
        UnityEngine.Random.InitState(0);
        Player.Click("Start");
        game = Find<GameScene>();
        Assert.StartsWith("[Bounty: ", Text("GameScene/UI/ransom"));
        Assert.Equal("[ff0000]Adventure No.001[ffffff]", Text("GameScene/UI/order"));
        Assert.Equal("I have no friends.", Text("GameScene/UI/group"));
        Assert.Equal("Friendless Me", Text("GameScene/UI/userName"));
        Assert.Equal(new[] { "Part-time Devil!!!", "Part-timer A", "Part-timer B", "Part-timer C" }, game.friendsName.Select(l => l.text));
        Assert.All(game.friendsJob, l => Assert.Contains(l.text, new[] { "Warrior", "Mage" }));
        Assert.All(game.friendsSkill, l => Assert.Contains(l.text, new[] { "Body Slam", "Run Away" }));
        Assert.Equal("The devil is..", Text("GameScene/UI/devilText"));
        Assert.NotEqual("", Text("GameScene/UI/chat"));
    }

    [Fact]
    public void ThePartyDrawsEachFriendOnceAndASpecialDevilLeads()
    {
        var names = new[] { "Anna", "Bo", "Cy", "Dee", "Eve" };
        Manager.FriendsSelectList.AddRange(names.Select(n => new FacebookInfo { name = n, pictureurl = "file:///nowhere/" + n + ".png" }));
        Manager.Username = "Mina";
        string picture = Path.Combine(Application.persistentDataPath, "mina.png");
        File.WriteAllBytes(picture, new Texture2D(32, 32, TextureFormat.RGB24, false).EncodeToPNG());
        Manager.UserImgUrl = "file://" + picture;
        Open(0);
        Player.Wait(0.1f);
        Assert.Equal("Mina", Text("GameScene/UI/userName"));
        Assert.Equal("mina.png", game.user.sprite2D.name);
        Assert.Equal("friend", game.friends[1].sprite2D.name);
        var party = game.friendsName.Select(l => l.text.TrimEnd('!')).ToArray();
        Assert.Equal(4, party.Distinct().Intersect(names).Count());
        Assert.Single(Manager.FriendsSelectList);

        Open(3);
        Assert.Equal("Convenience Store Devil!!!", game.friendsName[0].text);
        Assert.Equal("devil_store", game.friends[0].sprite2D.name);
        Assert.Equal("Special The devil is..", Text("GameScene/UI/devilText"));
    }

    [Fact]
    public void StartFightsItOutToTheResult()
    {
        Open(0);
        Player.Click("Start");
        Assert.True(Shown("GameScene/Battle"));
        Assert.Equal("Battle", Manager.BgAudio.clip.name);
        Player.Wait(2f);
        var weapon = At("GameScene/Battle/EffectLayer/weapon");
        Assert.NotEqual(0f, weapon.localEulerAngles.z);
        Assert.Contains(game.ourside.Append(game.enemy), c => c.hpbar.fillAmount < 1f);
        for (int i = 0; i < 60 && !game.fightOver; i++) Player.Wait(1f);
        Assert.True(game.fightOver);
        Assert.Contains(game.ourside.Append(game.enemy), c => c.dead && c.charImage.onRender != null && !c.hpbar.gameObject.activeInHierarchy);
        Player.Wait(1.1f);
        Assert.True(Shown("GameScene/Result"));
        Assert.False(Shown("GameScene/Battle"));
    }

    [Fact]
    public void ACharacterWithBothWeaponsInTheAirAttacksAgainLater()
    {
        Open(0);
        Player.Click("Start");
        game.enemy.attack_delay = 0.3f;
        game.enemy.attack_power = 0.01f;
        Player.Wait(3f);
        float health = game.ourside.Sum(c => c.curHealth);
        Player.Wait(1f);
        Assert.True(game.ourside.Sum(c => c.curHealth) < health);
    }

    [Fact]
    public void ASpecialDevilsStartWaitsForTheVideo()
    {
        Open(3);
        Player.Click("Start");
        Assert.False(Shown("GameScene/Battle"));
        Assert.Equal("Watch a Video", Text("Main Camera/gotoPreviousPopUp/Child/title"));
        Player.Click("YesBtn");
        Assert.Contains("RewardBasedVideoAd: video shown", log.ToString());
        Assert.False(Shown("GameScene/Battle"));
        Player.Click("Start");
        Assert.True(Shown("GameScene/Battle"));
    }

    [Fact]
    public void GivingUpTheVideoGoesToLogIn()
    {
        Open(3);
        Player.Click("Start");
        Player.Click("CloseBtn");
        Assert.NotNull(GameObject.Find("LogIn"));
    }

    [Fact]
    public void AWinUnlocksOnceScoresAndIsCountedOnTheNextTitle()
    {
        Open(4);
        End(true);
        Assert.Equal("Party Victory!!", Text("GameScene/Result/child/bar2/text"));
        Assert.Equal("Win", Manager.BgAudio.clip.name);
        Assert.Equal("Thief", Text(description + "d6/detail"));
        Assert.Equal("Ice Arrow", Text(description + "d7/detail"));
        Assert.False(Shown(description + "d8"));
        Assert.False(Shown(description + "devilImage"));
        Assert.Equal("-1 pts", Text(description + "d3/detail"));
        Assert.Equal(Color.red, At(description + "d3").GetComponent<UILabel>().color);
        Assert.Equal(Color.white, At(description + "d1/detail").GetComponent<UILabel>().color);
        Assert.Equal(1, EncryptedPlayerPrefs.GetInt("trycount"));
        Assert.Equal(new object[] { "도적" }, Saved("saved_job_List"));

        NextRun();
        Assert.Equal("[ff0000]Adventure No.002[ffffff]", Text("Title/order"));
        Player.Click("collect");
        Assert.Equal("Normal Jobs(3/4)", Text("Title/collectPopup/child/JobTap/SubPanel1/text"));
        Assert.Equal("Normal Skills(3/4)", Text("Title/collectPopup/child/SkillTap/SubPanel1/text"));
    }

    [Fact]
    public void ASpecialWinShowsAndSavesTheDevilAndItsSpecialUnlocks()
    {
        Open(3);
        End(true);
        Assert.Equal("devil_store", SpriteOf(description + "devilImage"));
        Assert.Equal("Dragon Knight", Text(description + "d6/detail"));
        Assert.Equal(new object[] { "편의점 마왕" }, Saved("saved_special_devil_List"));
        NextRun();
        Player.Click("collect");
        Assert.Equal("Special Jobs(1/2)", Text("Title/collectPopup/child/JobTap/SubPanel2/text"));
        Assert.Equal("Special Devils(1/3)", Text("Title/collectPopup/child/DevilTap/SubPanel1/text"));
    }

    [Fact]
    public void ALossHidesTheUnlocks()
    {
        Open(4);
        End(false);
        Assert.Equal("Party Defeat!!", Text("GameScene/Result/child/bar2/text"));
        Assert.Equal("Lose", Manager.BgAudio.clip.name);
        foreach (var hidden in new[] { "d6", "d7", "d8", "devilImage" }) Assert.False(Shown(description + hidden));
        Assert.Empty(Saved("saved_job_List"));
        Assert.Equal(1, EncryptedPlayerPrefs.GetInt("trycount"));
    }

    [Fact]
    public void MainAsksForARatingOnTheFifthTryAndItsYesSendsIt()
    {
        EncryptedPlayerPrefs.SetInt("trycount", 3);
        Open(0);
        End(false);
        Player.Click("Main");
        Assert.Equal("Did you enjoy the game?", Text("Main Camera/gotoPreviousPopUp/Child/title"));
        Player.Click("YesBtn");
        Assert.Null(GameObject.Find("gotoPreviousPopUp"));
        Assert.Contains("SpongePlugin.ToNative(rating, )", log.ToString());
        Assert.Equal(1, EncryptedPlayerPrefs.GetInt("rating"));
        Player.Click("Main");
        Assert.NotNull(GameObject.Find("LogIn"));
    }

    [Fact]
    public void MainGoesToLogInOffTheFifthTryAndOnceRated()
    {
        Open(0);
        End(false);
        Player.Click("Main");
        Assert.NotNull(GameObject.Find("LogIn"));

        EncryptedPlayerPrefs.SetInt("trycount", 3);
        EncryptedPlayerPrefs.SetInt("rating", 1);
        Open(0);
        End(false);
        Player.Click("Main");
        Assert.NotNull(GameObject.Find("LogIn"));
    }

    [Fact]
    public void ShareOnTheResultWritesA720By864Screenshot()
    {
        Open(0);
        End(false);
        Player.Click("Share");
        Assert.Equal(new[] { 720, 864 }, ScreenshotSize());
        Assert.Contains("ToNative(share, " + Path.Combine(Application.persistentDataPath, "screenshot.png"), log.ToString());
    }

    [Fact]
    public void ThePartyScreenSharesA720By1048ScreenshotAndEscapesToLogIn()
    {
        Open(0);
        Player.Click("Share");
        Assert.Equal(new[] { 720, 1048 }, ScreenshotSize());
        Player.Escape();
        Assert.Equal("Previous Screen", Text("Main Camera/gotoPreviousPopUp/Child/title"));
        Player.Click("YesBtn");
        Assert.NotNull(GameObject.Find("LogIn"));
    }

    [Fact]
    public void RetryGoesToLogIn()
    {
        Open(0);
        Player.Click("Retry");
        Assert.NotNull(GameObject.Find("LogIn"));
    }

    [Fact]
    public void CharStatusTakesDamageDiesAndTheLastDeathEndsTheFightOnce()
    {
        Open(0);
        Player.Click("Start");
        var hero = game.ourside[1];
        hero.OnAttacked(1f);
        Assert.Equal(0.75f, hero.hpbar.fillAmount);
        Assert.Equal(Color.red, hero.charImage.color);
        hero.OnAttacked(3f);
        Assert.True(hero.dead);
        Assert.False(hero.hpbar.gameObject.activeInHierarchy);
        Assert.NotNull(hero.charImage.onRender);
        Assert.Equal(3, game.enemy.enemyList.Count);

        foreach (var other in game.ourside) other.OnAttacked(10f);
        Assert.True(game.fightOver);
        game.enemy.updateEnemyList();
        Assert.Equal(1, EncryptedPlayerPrefs.GetInt("trycount"));
    }
}
