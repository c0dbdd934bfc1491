// The host's part that Unity's scene files play: the build list, and each scene built in code with the
// objects and components the scripts expect, their serialized fields set, blank named placeholders for
// pictures and sounds, and each button, dropdown and toggle wired to the method it calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>What the player can use in the loaded scene: the object that shows it and what it calls.</summary>
    public static readonly List<(string Name, GameObject Shows, Action<int> Act)> Controls = new();

    public static void Register()
    {
        SceneManager.BuildList.Clear();
        // The order is the build list: Menu 0, Intro 1, the three levels 2 to 4, End 5, Settings
        // 6. Each level gets its number and its timer's seconds, 30, 40 or 50.
        var scenes = new (string, Action)[] { ("Menu", Menu), ("Intro", Intro), ("FirstLevel", () => Level(1, 30)),
            ("SecondLevel", () => Level(2, 40)), ("ThirdLevel", () => Level(3, 50)), ("End", End), ("Settings", SettingsScene) };
        // Each builder first empties Controls, so once a scene is built only its own controls can
        // be used. The builder runs when SceneManager loads that index, after the old objects are
        // destroyed.
        foreach (var (name, build) in scenes) SceneManager.BuildList.Add((name, () => { Controls.Clear(); build(); }));
    }

    /// <summary>Clicks, picks or toggles the control of that name; false while none of that name shows.</summary>
    public static bool Use(string name, int value = 0)
    {
        // A control counts only if its object and every parent are active, so buttons on a hidden
        // panel can't be used. Where two controls share a name, as Menu and Restart do on the
        // pause and restart panels, the first one added that shows wins. With no match the result
        // is the default tuple, whose Act is null.
        var control = Controls.FirstOrDefault(c => c.Name == name && c.Shows.activeInHierarchy);
        control.Act?.Invoke(value);
        return control.Act != null;
    }

    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var o = new GameObject(name);
        // A null parent leaves the object at the root.
        o.transform.parent = parent?.transform;
        o.SetActive(active);
        return o;
    }

    /// <summary>
    /// The button is an empty child of its panel, so it shows exactly while the panel does; the
    /// picked value is ignored.
    /// </summary>
    static void Button(string name, GameObject panel, Action act) => Controls.Add((name, Obj(name, panel), _ => act()));

    /// <summary>Sets serialized fields, as loading a scene file does.</summary>
    static T Set<T>(T component, params (string Field, object Value)[] fields)
    {
        // Looks the field up on T, public or not, and sets it by reflection. A name that T lacks
        // gives a null field, so SetValue then throws NullReferenceException, and a value of the
        // wrong type throws ArgumentException.
        foreach (var (field, value) in fields)
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
        return component;
    }

    /// <summary>The fade and the always active holder of ButtonController, in every scene.</summary>
    static ButtonController Common()
    {
        // The fade image starts fully opaque black, so each scene opens dark; TransitionScript
        // gets that image and a time of one second.
        var fade = Obj("Fade").AddComponent<Image>();
        fade.color = new Color(0, 0, 0, 1);
        Set(fade.gameObject.AddComponent<TransitionScript>(), ("TransitionTime", 1f), ("Fade", fade));
        // The scene builders wire their buttons to the ButtonController returned here.
        return Obj("Canvas").AddComponent<ButtonController>();
    }

    static MenuScript MenuWithLoadButton(GameObject panel)
    {
        var menu = Obj("Menu script").AddComponent<MenuScript>();
        Button("Load game", panel, menu.LoadGame);
        // Controls[^1] is the Load game button just added; its object becomes the script's
        // LoadGameButton, so the script can hide or show it.
        return Set(menu, ("LoadGameButton", Controls[^1].Shows));
    }

    static Settings SettingsUI(GameObject menuPanel, GameObject settingsPanel)
    {
        var dropdown = Obj("Resolution", settingsPanel).AddComponent<TMP_Dropdown>();
        // Option indexes follow this order, 0 for 800x600 up to 3 for 1920x1080, and these are the
        // values pick Resolution takes.
        dropdown.options.AddRange(new[] { "800x600", "1024x768", "1280x720", "1920x1080" }.Select(r => new TMP_Dropdown.OptionData(r)));
        var toggle = Obj("Fullscreen", settingsPanel).AddComponent<Toggle>();
        var settings = Set(Obj("Options").AddComponent<Settings>(), ("ResolutionsDP", dropdown), ("FullscreenToggle", toggle),
            ("MenuOptions", menuPanel), ("SettingsOptions", settingsPanel));
        Controls.Add(("Resolution", dropdown.gameObject, n =>
        {
            // The cast to uint rejects negative and too-large values in one comparison, since -1
            // becomes 4294967295. The exception is an ArgumentException, which Program answers.
            dropdown.value = (uint)n < dropdown.options.Count ? n : throw new ArgumentOutOfRangeException(nameof(n));
            settings.UpdateResolution();
        }));
        // Flips the toggle first, so UpdateFullscreen reads the new state.
        Controls.Add(("Fullscreen", toggle.gameObject, _ => { toggle.isOn = !toggle.isOn; settings.UpdateFullscreen(); }));
        return settings;
    }

    static void Menu()
    {
        Common();
        var menuPanel = Obj("Menu panel");
        // The settings panel starts hidden, so Back and the settings controls can't be used until
        // OpenSettings shows it.
        var settingsPanel = Obj("Settings panel", active: false);
        var menu = MenuWithLoadButton(menuPanel);
        var settings = SettingsUI(menuPanel, settingsPanel);
        Button("New game", menuPanel, menu.StartGame);
        Button("Settings", menuPanel, settings.OpenSettings);
        Button("Quit", menuPanel, menu.QuitGame);
        Button("Back", settingsPanel, settings.CloseSettings);
    }

    static void Intro()
    {
        Common();
        var intro = Obj("Intro");
        // MainSound, Ambient, Coffee, PowerCut and TelephoneSound, in the order the script reads them.
        foreach (var clip in new[] { "Voice", "Ambient", "Coffee", "Power cut", "Phone ring" })
            intro.AddComponent<AudioSource>().clip = new AudioClip { name = clip };
        // Six pictures, Picture 0 to Picture 5, with the renderer starting on the first; the voice
        // clips are numbered 1 to 5.
        var pictures = Enumerable.Range(0, 6).Select(i => new Sprite { name = "Picture " + i }).ToArray();
        intro.AddComponent<SpriteRenderer>().sprite = pictures[0];
        Set(intro.AddComponent<IntroAnimationScript>(), ("Pictures", pictures),
            ("Voices", Enumerable.Range(1, 5).Select(i => new AudioClip { name = "Voice " + i }).ToArray()));
    }

    static void Level(int number, int seconds)
    {
        var buttons = Common();
        var pause = Obj("Pause panel", active: false);
        var game = Obj("GameController").AddComponent<GameController>();
        game.Pause = pause;

        var player = Obj("Player");
        var phoneLight = Obj("Phone light", active: false);
        phoneLight.AddComponent<Light2D>();
        var click = player.AddComponent<AudioSource>();
        click.clip = new AudioClip { name = "Flashlight click" };
        player.AddComponent<Rigidbody2D>();
        // The Rigidbody2D is what lets the exit trigger notice the player, because the engine
        // tests triggers only against objects that have one. The collider keeps the default 1 by 1
        // box.
        player.AddComponent<Collider2D>();
        Set(player.AddComponent<PlayerController>(), ("PlayerSpeed", 3f), ("Anim", player.AddComponent<Animator>()), ("BatteryDropRate", 0.1f),
            ("TelephoneLight", phoneLight), ("BatteryLife", Obj("Battery bar").AddComponent<Image>()), ("FlashlightSound", click));

        var restart = Obj("Restart panel", active: false);
        var timer = Obj("Timer");
        timer.AddComponent<TextMeshProUGUI>();
        timer.AddComponent<AudioSource>().clip = new AudioClip { name = "You fail" };
        var timerScript = timer.AddComponent<TimerScript>();
        timerScript.RestartLevel = restart;
        timerScript.SetTime(seconds);

        var exit = Obj("Exit");
        exit.transform.position = new Vector3(6, 0, 0);
        var door = exit.AddComponent<Light2D>();
        door.intensity = 0;
        var box = exit.AddComponent<Collider2D>();
        box.isTrigger = true;
        // The exit box is 1 wide and 2 high around x 6. The player's 1 by 1 box overlaps it while
        // the x gap is under 1 and the y gap under 1.5, so a player at (6, 0) is inside and one at
        // (0, 0) is not.
        box.size = new Vector2(1, 2);
        Set(exit.AddComponent<NextLevelTransition>(), ("Timer", timerScript));

        var vcam = Obj("Virtual camera").AddComponent<CinemachineVirtualCamera>();
        // The virtual camera starts at the origin, 10 back, with a lens of 10, and looks at the
        // player. LevelPosition shares the exit's x of 6, and OrtoSize is 6.
        vcam.transform.position = new Vector3(0, 0, -10);
        vcam.LookAt = player.transform;
        vcam.m_Lens.OrthographicSize = 10;
        Obj("Main camera").AddComponent<Camera>();
        var levelText = Obj("Level text").AddComponent<TextMeshPro>();
        levelText.text = "Level " + number;
        Set(Obj("Level preview").AddComponent<ShowLevelAnimation>(), ("LevelPosition", new Vector3(6, 0, -10)), ("OrtoSize", 6f),
            ("VCam", vcam), ("Player", player.transform), ("Door", door), ("LevelText", levelText));

        Set(Obj("Eyes").AddComponent<EyesFollow>(), ("Player", player.transform));
        var phone = Obj("Phone").AddComponent<Light2D>();
        Set(phone.gameObject.AddComponent<LightFlickeringPhone>(), ("MinIntensity", 0.2f), ("PhoneLight", phone));

        // Picks the ButtonController restart method for this level number; any number other than 1
        // or 2 gets RestartLevel3.
        Action restartLevel = number == 1 ? buttons.RestartLevel1 : number == 2 ? buttons.RestartLevel2 : buttons.RestartLevel3;
        Button("Resume", pause, game.BackToGame);
        Button("Settings", pause, buttons.Settings);
        // Both panels get their own Menu and Restart buttons. The pause panel's are added first,
        // so they win when both panels show.
        foreach (var panel in new[] { pause, restart })
        {
            Button("Menu", panel, buttons.BackToMenu);
            Button("Restart", panel, restartLevel);
        }
    }

    static void End()
    {
        var buttons = Common();
        Obj("End").AddComponent<EndSceneScript>();
        var panel = Obj("End panel");
        var menu = MenuWithLoadButton(panel);
        Button("Play again", panel, buttons.StartGame);
        // Menu here goes through MenuScript, while Play again and Quit go through
        // ButtonController.
        Button("Menu", panel, menu.BackToMenu);
        Button("Quit", panel, buttons.LeaveGame);
    }

    static void SettingsScene()
    {
        var buttons = Common();
        var settingsPanel = Obj("Settings panel");
        // This menu panel exists only so Settings has one to point at; it is active but has no
        // buttons.
        SettingsUI(Obj("Menu panel"), settingsPanel);
        Button("Back", settingsPanel, buttons.BackToMenu);
    }

    /// <summary>What a player sees of the loaded scene.</summary>
    public static void Show()
    {
        var scene = SceneManager.GetActiveScene();
        Console.WriteLine($"Scene {scene.buildIndex} {scene.name}, time scale {Time.timeScale}");
        foreach (var o in Engine.Active())
        {
            var p = o.transform.position;
            // For a turn of angle a about the z axis, the quaternion has z = sin(a/2) and w =
            // cos(a/2), so twice their arctangent gives a back in degrees. For example, a 90
            // degree turn gives z = w = 0.7071, atan2 gives 45, and the result shows as 90. Turns
            // about other axes are not read.
            var turn = 2 * Mathf.Atan2(o.transform.rotation.z, o.transform.rotation.w) * Mathf.Rad2Deg;
            var seen = o.GetComponents<Component>().Select(Seen).Where(s => s != null).ToList();
            // A button object has no component that Seen names, so it is labelled button to show
            // it can be used.
            if (seen.Count == 0 && Controls.Any(c => c.Shows == o)) seen.Add("button");
            Console.WriteLine($"  {o.name} at ({p.x:0.##}, {p.y:0.##}) turned {turn:0}{(seen.Count > 0 ? ": " : "")}{string.Join(", ", seen)}");
        }
    }

    /// <summary>
    /// Describes only the components that matter to a player, and the first matching case wins.
    /// TMP_Text covers both kinds of text; any other component gives null and is left out.
    /// </summary>
    static string Seen(Component c) => c switch
    {
        Image i => $"image {(i.enabled ? "shown" : "hidden")}, alpha {i.color.a:0.##}, fill {i.fillAmount:0.##}",
        TMP_Text t => $"text \"{t.text}\"",
        SpriteRenderer s => "sprite " + (s.sprite ? s.sprite.name : "blank"),
        Light2D l => $"light {l.intensity:0.##} {l.color}",
        Animator a => "animation " + a.State,
        Camera cam => $"lens {cam.orthographicSize:0.##}",
        TMP_Dropdown d => "dropdown " + d.options[d.value].text,
        Toggle t => "toggle " + (t.isOn ? "on" : "off"),
        _ => null
    };
}
