/*
 * Tests of the Title scene: the adventure label and logo, the main music, the Escape quit popup,
 * the setting popup's sound toggles and language, the collection popup's counts and tabs, and
 * sharing a screenshot. Prefs are written before Load or NextRun to show what Title reads when it
 * starts, and NextRun is called again to check that a change is still there in the next run.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class TitleTests : GameTest
{
    /// <summary>
    /// Path prefixes into the setting and collection popups; they end in a slash so a child name
    /// can be appended.
    /// </summary>
    const string menu = "Title/settingPopup/child/menu/";
    const string collection = "Title/collectPopup/child/";

    [Fact]
    public void OpensWithTheAdventureNumberTheLogoAndTheMainMusic()
    {
        // A stored count of 6 shows as No.007: one more than the stored count, padded to three
        // digits, between color tags in the label text.
        EncryptedPlayerPrefs.SetInt("trycount", 6);
        Load("Title");
        Assert.Equal("[ff0000]Adventure No.007[ffffff]", Text("Title/order"));
        Assert.Equal("logo_english", SpriteOf("Title/logo"));
        Assert.Equal("Main", Manager.BgAudio.clip.name);
        Assert.True(Manager.BgAudio.isPlaying);
    }

    [Fact]
    public void EscapeOpensTheQuitPopupAgainClosesItAndItsYesQuits()
    {
        // The first Escape opens the quit popup and the second closes it, so Find, which skips
        // inactive or destroyed objects, returns null; the third reopens it for Yes to quit.
        Player.Escape();
        Assert.Equal("Quit Game", Text("Main Camera/quitPopUp/Child/title"));
        Player.Escape();
        Assert.Null(GameObject.Find("quitPopUp"));
        Player.Escape();
        Player.Click("YesBtn");
        Assert.True(Host.quit);
    }

    [Fact]
    public void PlayGoesToLogIn()
    {
        Player.Click("play");
        Assert.NotNull(GameObject.Find("LogIn"));
    }

    [Fact]
    public void SettingShowsTheSavedSoundStatesAndTheLanguage()
    {
        // A stored 0 shows music as off, while the effect key was never set and still shows as on.
        EncryptedPlayerPrefs.SetInt("music", 0);
        Player.Click("setting");
        Assert.Equal("sound_off", SpriteOf(menu + "Music"));
        Assert.Equal("sound_on", SpriteOf(menu + "Effect"));
        Assert.Equal("English", Text(menu + "language"));
    }

    [Fact]
    public void MusicAndEffectMuteAndStaySoInTheNextRun()
    {
        Player.Click("setting");
        Player.Click("Music");
        Player.Click("Effect");
        Assert.Equal("sound_off", SpriteOf(menu + "Music"));
        Assert.Equal("sound_off", SpriteOf(menu + "Effect"));
        // The prefs stay under the same persistent data path, so the new run starts with both
        // sound kinds muted.
        NextRun();
        Assert.True(Manager.BgAudio.mute);
        Assert.All(Manager.EffectAudios, source => Assert.True(source.mute));
        Player.Click("setting");
        Player.Click("Music");
        Assert.False(Manager.BgAudio.mute);
        Assert.Equal("sound_on", SpriteOf(menu + "Music"));
    }

    [Fact]
    public void ALanguageBringsTheTitleBackInItAndStaysInTheNextRun()
    {
        Player.Click("setting");
        Player.Click("Korean");
        // A fresh run has no stored count, so the label shows 001 in Korean word order along with
        // the Korean logo.
        Assert.Equal("[ff0000]001번째 [ffffff]모험.", Text("Title/order"));
        Assert.Equal("logo_korean", SpriteOf("Title/logo"));
        NextRun();
        Assert.Equal("logo_korean", SpriteOf("Title/logo"));
        Player.Click("setting");
        Player.Click("Japanese");
        Assert.Equal("[ff0000]001回目の[ffffff]冒険。", Text("Title/order"));
        Assert.Equal("logo_japanese", SpriteOf("Title/logo"));
    }

    [Fact]
    public void TheCollectionCountsWhatIsKnownOnTheFirstTitleOfARunAndSwitchesTabs()
    {
        EncryptedPlayerPrefs.SetString("saved_job_List", "[\"궁수\",\"용기사\"]");
        EncryptedPlayerPrefs.SetString("saved_skill_List", "[\"메테오\"]");
        EncryptedPlayerPrefs.SetString("saved_special_devil_List", "[\"야근 마왕\"]");
        // The stored lists are JSON arrays of item names, and NextRun makes Title read them at the
        // start of a run before the collection opens.
        NextRun();
        Player.Click("collect");
        Assert.Equal("Normal Jobs(3/4)", Text(collection + "JobTap/SubPanel1/text"));
        Assert.Equal("Archer", Text(collection + "JobTap/SubPanel1/Table/궁수"));
        Assert.Equal("???", Text(collection + "JobTap/SubPanel1/Table/도적"));
        Assert.Equal("Special Jobs(1/2)", Text(collection + "JobTap/SubPanel2/text"));
        Assert.Equal(Color.yellow, At(collection + "JobTap/SubPanel2/Table/대마법사").GetComponent<UILabel>().color);
        Assert.Equal("Normal Skills(2/4)", Text(collection + "SkillTap/SubPanel1/text"));
        Assert.Equal("Special Skills(1/2)", Text(collection + "SkillTap/SubPanel2/text"));

        Player.Click("DevilBtn");
        Assert.False(Shown(collection + "JobTap"));
        Assert.True(Shown(collection + "DevilTap"));
        Assert.Equal("tab_focus", SpriteOf(collection + "DevilBtn"));
        Assert.Equal("tab_unfocus", SpriteOf(collection + "JobBtn"));
        Assert.Equal("Special Devils(1/3)", Text(collection + "DevilTap/SubPanel1/text"));
        // A known devil shows its own sprite while one not in the stored list shows a gray sprite.
        Assert.Equal("devil_overtime", SpriteOf(collection + "DevilTap/SubPanel1/Table/야근 마왕"));
        Assert.Equal("devil_store_gray", SpriteOf(collection + "DevilTap/SubPanel1/Table/편의점 마왕"));
        Player.Click("Back");
        Assert.False(Shown("Title/collectPopup"));
    }

    [Fact]
    public void ShareWritesTheScreenshotAndSharesItByTheLogInMethod()
    {
        Player.Click("collect");
        Player.Click("Share");
        string path = Path.Combine(Application.persistentDataPath, "screenshot.png");
        // The PNG's width and height, 720 by 1008, are read from its header by the base class.
        Assert.Equal(new[] { 720, 1008 }, ScreenshotSize());
        // The native share call carries the screenshot path and the share text joined by "&&".
        Assert.Contains($"SpongePlugin.ToNative(share, {path}&&Hero, please save the world with your friends! #AnyOldHeroes)", log.ToString());
        // With loginMethod set to 2 the same button sends twittershare instead of share.
        Manager.loginMethod = 2;
        Player.Click("Share");
        Assert.Contains("ToNative(twittershare, " + path, log.ToString());
    }
}
