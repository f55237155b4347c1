// The engine's own part of the game: the scenes and prefabs that the Unity editor would hold, built as objects.
// Each holds just the objects, names and paths that its scripts look up or are wired to. Every button is a
// CoolingBtn aimed at the method that handles it; sprites are blank placeholders named after what they show.
using System.Linq;
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// Maps each scene name and prefab path to the method that builds it; Player.Start calls this
    /// before loading Title, and Resources.Load finds a prefab by the same path string.
    /// </summary>
    public static void Register()
    {
        Host.Scene("Title", Title);
        Host.Scene("LogIn", LogIn);
        Host.Scene("Game", Game);
        Host.Prefab("Prefabs/YesNoPopUp", YesNoPopUp);
        Host.Prefab("Prefabs/weapon", Weapon);
        Host.Prefab("Prefabs/explosion", Explosion);
        Host.Prefab("Prefabs/jobText", () => Label("jobText", null).gameObject);
        Host.Prefab("Prefabs/devilImage", () => Picture("devilImage", null, "devil").gameObject);
    }

    static void Title()
    {
        // Each scene gets one Camera object, which Camera.main finds and Player.Click hands to
        // UICamera.currentCamera.
        Add<Camera>("Main Camera", null);
        var title = Add<Title>("Title", null);
        var t = title.transform;
        title.order = Label("order", t);
        title.LogoTitle = Picture("logo", t, "logo_english");
        title.logoImage = Blanks("logo_korean", "logo_japanese");
        title.SoundOn = Blank("sound_on");
        title.SoundOff = Blank("sound_off");
        title.FocusTap = Blank("tab_focus");
        title.UnFocusTap = Blank("tab_unfocus");
        title.devilsImage = Blanks("devil_store", "devil_overtime", "devil_monday");
        title.devilsGrayImage = Blanks("devil_store_gray", "devil_overtime_gray", "devil_monday_gray");
        // All three buttons send BtnClick to the Title object, and their names are the only thing
        // that tells them apart.
        foreach (var name in new[] { "play", "setting", "collect" }) Button(name, t, title, "BtnClick");

        // The settings popup starts inactive, so everything built under it stays inactive in the
        // hierarchy until the popup is shown.
        title.settingPopup = Obj("settingPopup", t, false);
        var menu = Obj("menu", Obj("child", title.settingPopup.transform).transform).transform;
        var music = Button("Music", menu, title, "SoundBtnClick").gameObject;
        var effect = Button("Effect", menu, title, "SoundBtnClick").gameObject;
        // The sprites go on the Music and Effect button objects themselves, beside their
        // CoolingBtn, not on their progress child.
        title.music2DSprite = music.AddComponent<UI2DSprite>();
        title.effect2DSprite = effect.AddComponent<UI2DSprite>();
        title.Launguagetext = Label("language", menu);
        var panel = Add<UIPanel>("SubPanel", menu).transform;
        // The four language buttons sit under SubPanel, and all of them send launguageSelect.
        foreach (var name in new[] { "Korean", "English", "Japanese", "Chinese" }) Button(name, panel, title, "launguageSelect");
        // Close hangs under menu.parent, which is the popup's child object.
        Button("Close", menu.parent, title, "settingInactive");
        var sound = title.settingPopup.AddComponent<SoundControl>();
        sound.music = music;
        sound.effect = effect;

        title.collectPopup = Obj("collectPopup", t, false);
        var child = Obj("child", title.collectPopup.transform).transform;
        // Only JobTap starts active; the last argument is how many SubPanels each tab gets.
        title.JobTap = Tab("JobTap", child, true, 2);
        title.SkillTap = Tab("SkillTap", child, false, 2);
        title.DevilTap = Tab("DevilTap", child, false, 1);
        // JobBtn starts on the very Sprite held in FocusTap and the others on UnFocusTap, which
        // matches JobTap being the open tab.
        title.JobBtn = TabButton("JobBtn", child, title, title.FocusTap);
        title.SkillBtn = TabButton("SkillBtn", child, title, title.UnFocusTap);
        title.DevilBtn = TabButton("DevilBtn", child, title, title.UnFocusTap);
        Button("Back", child, title, "collectBtnClick");
        Button("Share", child, title, "collectBtnClick");
    }

    /// <summary>
    /// Builds SubPanel1 up to SubPanel&lt;panels&gt;, each with a text label and a Table; panels 2
    /// gives SubPanel1 and SubPanel2.
    /// </summary>
    static GameObject Tab(string name, Transform parent, bool active, int panels)
    {
        var tab = Obj(name, parent, active);
        for (int i = 1; i <= panels; i++)
        {
            var panel = Obj("SubPanel" + i, tab.transform).transform;
            Label("text", panel);
            Add<UITable>("Table", panel);
        }
        return tab;
    }

    /// <summary>
    /// A tab button is a normal CoolingBtn sending TabBtnClick, plus an NGUIBtn whose sprite is a
    /// new UI2DSprite on the same object, set to the given sprite.
    /// </summary>
    static NGUIBtn TabButton(string name, Transform parent, Title title, Sprite sprite)
    {
        var button = Button(name, parent, title, "TabBtnClick").gameObject;
        var tab = button.AddComponent<NGUIBtn>();
        tab.ui2DSprite = button.AddComponent<UI2DSprite>();
        tab.ui2DSprite.sprite2D = sprite;
        return tab;
    }

    static void LogIn()
    {
        Add<Camera>("Main Camera", null);
        var login = Add<LogIn>("LogIn", null);
        var t = login.transform;
        login.UI1 = Obj("UI1", t);
        foreach (var name in new[] { "facebook", "twitter", "nofriend" }) Button(name, login.UI1.transform, login, "UI1BtnClick");
        // UI2 starts hidden; its Start and Back buttons both send UI2BtnClick.
        login.UI2 = Obj("UI2", t, false);
        login.groupText = Label("group", login.UI2.transform);
        Obj("inputText", login.UI2.transform);
        Button("Start", login.UI2.transform, login, "UI2BtnClick");
        Button("Back", login.UI2.transform, login, "UI2BtnClick");
        login.Waiting = Picture("Waiting", t, "waiting").gameObject;
        login.Waiting.SetActive(false);
    }

    static void Game()
    {
        Add<Camera>("Main Camera", null);
        var game = Add<GameScene>("GameScene", null);
        var t = game.transform;
        game.devilsImage = Blanks("devil_store", "devil_overtime", "devil_monday");
        game.weaponImages = Blanks("sword", "axe", "spear");

        game.UI = Obj("UI", t);
        game.UI.AddComponent<ADMobBanner>();
        var ui = game.UI.transform;
        game.chat = Label("chat", ui);
        game.ransom = Label("ransom", ui);
        game.order = Label("order", ui);
        game.groupText = Label("group", ui);
        game.userName = Label("userName", ui);
        game.user = Picture("user", ui, "user");
        game.devilText = Label("devilText", ui);
        // Builds four holders, member0 to member3; each array below is built from them in order,
        // so index i of friends, friendsName and the others all belongs to member i.
        var members = Enumerable.Range(0, 4).Select(i => Obj("member" + i, ui).transform).ToArray();
        // member0 shows the devil sprite and the other three show the friend sprite.
        game.friends = members.Select(m => Picture("picture", m, m.name == "member0" ? "devil" : "friend")).ToArray();
        game.friendsName = members.Select(m => Label("name", m)).ToArray();
        game.friendsJob = members.Select(m => Label("job", m)).ToArray();
        game.friendsHp = members.Select(m => Label("hp", m)).ToArray();
        game.friendsAttack = members.Select(m => Label("attack", m)).ToArray();
        game.friendsPower = members.Select(m => Label("power", m)).ToArray();
        game.friendsDefense = members.Select(m => Label("defense", m)).ToArray();
        game.friendsSkill = members.Select(m => Label("skill", m)).ToArray();
        foreach (var name in new[] { "Retry", "Start", "Share" }) Button(name, ui, game, "BtnClick");

        // Battle starts hidden, and EffectLayer is its child.
        game.Battle = Obj("Battle", t, false);
        var battle = game.Battle.transform;
        game.EffectLayer = Obj("EffectLayer", battle).transform;
        // The heroes stand at x -200 with y 150, 50, -50 and -150; the devil stands alone at (200,
        // 0).
        game.ourside = Enumerable.Range(0, 4).Select(i => Fighter("hero" + i, battle, game, new Vector3(-200f, 150f - i * 100f, 0f))).ToArray();
        game.enemy = Fighter("devil", battle, game, new Vector3(200f, 0f, 0f));
        game.enemy.devil = true;
        // Each side targets the other: the devil gets all four heroes, and each hero gets a
        // one-element array holding the devil.
        game.enemy.ememys = game.ourside;
        foreach (var hero in game.ourside) hero.ememys = new[] { game.enemy };

        // Result starts hidden; its layout is child/bar2/text, then child/description/d1 to d8,
        // each holding a detail label, with the devil image beside them.
        game.Result = Obj("Result", t, false);
        var child = Obj("child", game.Result.transform).transform;
        Label("text", Obj("bar2", child).transform);
        var description = Obj("description", child).transform;
        for (int i = 1; i <= 8; i++) Label("detail", Label("d" + i, description).transform);
        Picture("devilImage", description, "devil");
        game.resultenemy = Picture("devil", child, "devil");
        game.resultourside = Enumerable.Range(0, 4).Select(i => Picture("hero" + i, child, "hero")).ToArray();
        Button("Main", child, game, "ResultBtnClick");
        Button("Share", child, game, "ResultBtnClick");
    }

    /// <summary>
    /// A fighter is a CharStatus at the given local position, linked back to the GameScene, with a
    /// picture named after it and a health bar.
    /// </summary>
    static CharStatus Fighter(string name, Transform parent, GameScene game, Vector3 position)
    {
        var fighter = Add<CharStatus>(name, parent);
        fighter.transform.localPosition = position;
        fighter.gameScene = game;
        fighter.charImage = Picture("picture", fighter.transform, name);
        fighter.hpbar = Add<HealthBar>("hpbar", fighter.transform);
        // HealthBar.fillAmount reads and writes this sprite, so the bar is set here before any
        // script touches the health bar.
        fighter.hpbar.bar = fighter.hpbar.gameObject.AddComponent<UI2DSprite>();
        fighter.hpbar.bar.sprite2D = Blank("hp");
        return fighter;
    }

    /// <summary>
    /// UIPopup.BtnClick tells the senders apart by the names YesBtn and CloseBtn; their caption
    /// children are named text rather than label.
    /// </summary>
    static GameObject YesNoPopUp()
    {
        var popup = Add<UIPopup>("YesNoPopUp", null);
        var child = Obj("Child", popup.transform).transform;
        Label("title", child);
        Label("Label", child);
        Button("YesBtn", child, popup, "BtnClick", "text");
        Button("CloseBtn", child, popup, "BtnClick", "text");
        return popup.gameObject;
    }

    static GameObject Weapon()
    {
        var weapon = Picture("weapon", null, "weapon");
        // Rotator.speed is left at 0, so the weapon does not turn until a script sets a speed.
        weapon.gameObject.AddComponent<Rotator>();
        return weapon.gameObject;
    }

    static GameObject Explosion()
    {
        // The ParticleSystem here reports itself alive for one second after its object is enabled.
        var explosion = Add<ParticleSystem>("explosion", null);
        explosion.gameObject.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
        return explosion.gameObject;
    }

    /// <summary>
    /// Builds each button as an object with a BoxCollider, a progress picture child, a caption
    /// label showing the button's name, and a CoolingBtn that sends message to the target's object.
    /// </summary>
    static CoolingBtn Button(string name, Transform parent, Component target, string message, string labelName = "label")
    {
        var button = Obj(name, parent);
        button.AddComponent<BoxCollider>();
        Picture("progress", button.transform, "progress");
        Label(labelName, button.transform, name);
        var cooling = button.AddComponent<CoolingBtn>();
        cooling.target = target.gameObject;
        cooling.message = message;
        // Gives every button no sound file and a 0.5 s cooltime; Player.Click waits at most this
        // long for the cooldown.
        cooling.soundfile = "";
        cooling.cooltime = 0.5f;
        return cooling;
    }

    /// <summary>
    /// A null parent leaves the object at the scene root; passing false for active hides it and
    /// everything later built under it.
    /// </summary>
    static GameObject Obj(string name, Transform parent, bool active = true)
    {
        var obj = new GameObject(name);
        obj.transform.parent = parent;
        obj.SetActive(active);
        return obj;
    }

    static T Add<T>(string name, Transform parent) where T : Component => Obj(name, parent).AddComponent<T>();

    static UILabel Label(string name, Transform parent, string text = "")
    {
        var label = Add<UILabel>(name, parent);
        label.text = text;
        return label;
    }

    static UI2DSprite Picture(string name, Transform parent, string sprite)
    {
        var picture = Add<UI2DSprite>(name, parent);
        picture.sprite2D = Blank(sprite);
        return picture;
    }

    static Sprite Blank(string name)
    {
        // Each call makes a new 64×64 texture and sprite, so sprites from separate calls are never
        // the same object and only their names tell them apart.
        var sprite = Sprite.Create(new Texture2D(64, 64, TextureFormat.RGB24, false), new Rect(0f, 0f, 64f, 64f), new Vector2());
        sprite.name = name;
        return sprite;
    }

    static Sprite[] Blanks(params string[] names) => names.Select(Blank).ToArray();
}
