/*
 * Tests of single components and GameManager calls outside the log-in flow: sprite animation
 * timing, a particle effect that ends itself, a banner tied to an object's activity, a popup's
 * close button, and the manager's translation, audio and native calls. Time is advanced with
 * Player.Wait and outcomes are read from sprite names, object state, audio sources or the captured
 * log.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PartsTests : GameTest
{
    /// <summary>
    /// Only the names matter, since assertions compare sprite2D.name; each sprite wraps a blank 8
    /// by 8 texture.
    /// </summary>
    static Sprite[] Frames(params string[] names) => names.Select(n =>
    {
        var sprite = Sprite.Create(new Texture2D(8, 8, TextureFormat.RGB24, false), new Rect(), new Vector2());
        sprite.name = n;
        return sprite;
    }).ToArray();

    [Fact]
    public void CharAnimationLoopsIdleAndPlaysAttackOnceWithOneCallback()
    {
        var hero = new GameObject("hero");
        var sprite = hero.AddComponent<UI2DSprite>();
        var animation = hero.AddComponent<CharAnimation>();
        animation.idle_frames = Frames("idle0", "idle1");
        animation.attack_frames = Frames("attack0", "attack1");
        animation.setAni(ANI_TYPE.IDLE);
        Assert.Equal("idle0", sprite.sprite2D.name);
        // Each 0.15 second wait moves one idle frame, and after the second wait idle0 is back, so
        // the idle frames loop.
        Player.Wait(0.15f);
        Assert.Equal("idle1", sprite.sprite2D.name);
        Player.Wait(0.15f);
        Assert.Equal("idle0", sprite.sprite2D.name);

        int finished = 0;
        animation.setAni(ANI_TYPE.ATTACK);
        // Set after setAni, the callback still fires exactly once over a full second, and the
        // sprite stays on attack1 instead of looping.
        animation.OnAniFinishedCallback = () => finished++;
        Player.Wait(1f);
        Assert.Equal(1, finished);
        Assert.Equal("attack1", sprite.sprite2D.name);
    }

    [Fact]
    public void AnEffectWhoseParticlesDiedDeactivatesOrIsDestroyed()
    {
        var explosion = (GameObject)Object.Instantiate(Resources.Load("Prefabs/explosion"));
        Player.Wait(0.6f);
        // Still active at 0.6 seconds but inactive by 1.6; Assert.True on the object uses Unity's
        // bool conversion, so it also shows the object was not destroyed.
        Assert.True(explosion.activeInHierarchy);
        Player.Wait(1f);
        Assert.False(explosion.activeInHierarchy);
        Assert.True(explosion);

        // With OnlyDeactivate off and the effect restarted, the object counts as false afterwards,
        // meaning it was destroyed.
        explosion.GetComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = false;
        explosion.SetActive(true);
        Player.Wait(1.6f);
        Assert.False(explosion);
    }

    [Fact]
    public void TheBannerShowsWhileItsObjectIsEnabled()
    {
        Load("Game");
        // Trim drops the trailing newline so EndsWith checks the last line logged.
        Assert.EndsWith("BannerView: shown", log.ToString().Trim());
        Find<GameScene>().UI.SetActive(false);
        Assert.EndsWith("BannerView: hidden", log.ToString().Trim());
    }

    [Fact]
    public void SoundControlsCloseHidesItsPopup()
    {
        Player.Click("setting");
        var popup = At("Title/settingPopup").gameObject;
        // RequireReceiver makes the send fail unless a component on the popup handles OnClick with
        // the Close object as its argument.
        popup.SendMessage("OnClick", At("Title/settingPopup/child/Close").gameObject, SendMessageOptions.RequireReceiver);
        Assert.False(popup.activeInHierarchy);
    }

    [Fact]
    public void GameManagerTranslatesPlaysSoundsAndReachesTheDevice()
    {
        Assert.Equal("Warrior", Manager.getString("전사"));
        // A text with no translation comes back unchanged.
        Assert.Equal("없는 말", Manager.getString("없는 말"));
        Manager.Launguage = SystemLanguage.Korean;
        Assert.Equal("전사", Manager.getString("전사"));

        var clip = (AudioClip)Resources.Load("Sounds/attack", typeof(AudioClip));
        Manager.Effect_sound(clip);
        Manager.Btn_sound();
        // Both effect sounds play at once on separate sources, the explicit clip first and the
        // button sound second.
        Assert.Equal(new[] { "attack", "OK_Button" }, Manager.EffectAudios.Where(a => a.isPlaying).Select(a => a.clip.name));
        Manager.Effect_soundStop();
        Assert.DoesNotContain(Manager.EffectAudios, a => a.isPlaying);
        Manager.Bg_sound(clip);
        Assert.True(Manager.BgAudio.isPlaying);

        Manager.ToMobileNative("share", "x&&y");
        // The joined "x&&y" argument reaches the log unchanged.
        Assert.Contains("com.sponge.SpongePlugin.ToNative(share, x&&y)", log.ToString());
        Manager.QuitGame(null);
        Assert.True(Host.quit);
    }
}
