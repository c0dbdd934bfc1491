// One test a job of shared/JOBS.md, then the rules they rest on, through the scenes that example/ builds.
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine is static, as Unity's is.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests : IDisposable
{
    /// <summary>
    /// Captures everything written to the console, so tests can count the Scene, Sound and Log
    /// lines.
    /// </summary>
    readonly StringWriter output = new();

    public GameTests()
    {
        // Each test gets a new prefs file, so a saved level or setting from one test never reaches
        // another; Dispose deletes it.
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
        Console.SetOut(output);
        Input.Buttons.Clear();
        Input.Axes.Clear();
        // Input and the build list are static and would otherwise carry over from the last test.
        Scenes.Register();
    }

    public void Dispose() => File.Delete(PlayerPrefs.FilePath);

    /// <summary>
    /// Runs one frame after queuing, so the scene is built and its scripts have had Awake and
    /// Start.
    /// </summary>
    static void Load(int scene)
    {
        SceneManager.LoadScene(scene);
        Run(1 / 60f);
    }

    static void Run(float seconds)
    {
        // Seconds become whole frames of 1/60: 2.6 s is 156 frames, and 1/60 s is exactly one.
        for (var frames = Math.Round(seconds * 60); frames > 0; frames--) Engine.Frame(1 / 60f);
    }

    /// <summary>A level, its preview played.</summary>
    static void Play(int scene)
    {
        Load(scene);
        // 10.5 seconds covers the preview, since the preview test finds control handed back within
        // 10.1 seconds.
        Run(10.5f);
    }

    static int Scene => SceneManager.GetActiveScene().buildIndex;
    /// <summary>
    /// Searches every object of the scene, hidden ones too, unlike GameObject.Find, and throws if
    /// none has the name.
    /// </summary>
    static GameObject Named(string name) => Engine.Objects.First(o => o.name == name);
    static T Get<T>(string name) => Named(name).GetComponent<T>();
    /// <summary>
    /// Counts whole output lines equal to the text, so a scene loaded twice counts as 2.
    /// </summary>
    int Count(string line) => output.ToString().Split(Environment.NewLine).Count(l => l == line);

    [Fact]
    public void MenuFadesInAndStartsLoadsAndGoesBack()
    {
        Load(0);
        Assert.True(Get<Image>("Fade").color.a < 1);
        Run(1);
        Assert.False(Get<Image>("Fade").enabled);
        Scenes.Use("New game");
        // New game saves 2, the first level's index, yet goes to scene 1, the intro, about two
        // seconds later: the screen is still fully dark at 1.9 s and the intro is loaded by 2.1 s.
        Assert.Equal(2, PlayerPrefs.GetInt("SavedLevel"));
        Run(1.9f);
        Assert.Equal((0, true), (Scene, Get<Image>("Fade").color.a >= 1));
        Run(0.2f);
        Assert.Equal(1, Scene);

        Load(5);
        Scenes.Use("Menu");
        Run(1.9f);
        Assert.Equal(5, Scene);
        Run(0.2f);
        Assert.Equal(0, Scene);
        Scenes.Use("Quit");
        Assert.True(Application.HasQuit);
    }

    [Fact]
    public void LoadButtonShowsOnlyWithASavedLevel()
    {
        Load(0);
        // With no saved level the Load game button is hidden, so Use finds nothing and returns
        // false.
        Assert.False(Scenes.Use("Load game"));
        PlayerPrefs.SetInt("SavedLevel", 3);
        // Reloading the menu lets it read the saved 3; after a second the button shows, and it
        // loads level 3 within 1.1 s.
        Load(0);
        Run(1);
        Assert.True(Scenes.Use("Load game"));
        Run(1.1f);
        Assert.Equal(3, Scene);
    }

    [Fact]
    public void IntroFollowsItsTimelineThenLoadsTheFirstLevel()
    {
        Load(1);
        Run(5.1f);
        Assert.Equal("Picture 1", Get<SpriteRenderer>("Intro").sprite.name);
        Run(2.1f);
        Assert.Null(Get<SpriteRenderer>("Intro").sprite);
        Run(20);
        Assert.Equal("Picture 5", Get<SpriteRenderer>("Intro").sprite.name);
        Run(1);
        Assert.Equal(2, Scene);
        var sounds = output.ToString().Split(Environment.NewLine).Where(l => l.StartsWith("Sound: ")).Select(l => l[7..]);
        // Lists the sounds in the order played, read from the Sound: lines that AudioSource.Play
        // writes.
        Assert.Equal(new[] { "Coffee", "Power cut", "Voice 1", "Power cut", "Voice 2", "Phone ring", "Voice 3", "Voice 4", "Voice 5" }, sounds);
    }

    [Fact]
    public void EscapeSkipsTheIntroOnce()
    {
        Load(1);
        Run(1.5f);
        for (var i = 0; i < 5; i++)
        {
            // Escape is pressed in five separate frames, yet the first level is built only once.
            Input.Press(KeyCode.Escape);
            Run(0.1f);
        }
        Run(1);
        Assert.Equal((2, 1), (Scene, Count("Scene 2 FirstLevel")));
    }

    [Fact]
    public void FadeLoadsByIndexAndEachSceneHasItsOwnInstance()
    {
        Load(6);
        var first = TransitionScript.Instance;
        Assert.Same(Named("Fade").GetComponent<TransitionScript>(), first);
        // LoadLevel takes a build index. The fade is back on halfway through, and the End scene's
        // own TransitionScript becomes Instance.
        first.LoadLevel(5);
        Run(0.5f);
        Assert.True(Get<Image>("Fade").enabled);
        Run(0.6f);
        Assert.Equal(5, Scene);
        Assert.Same(Named("Fade").GetComponent<TransitionScript>(), TransitionScript.Instance);
        Run(1.1f);
        Assert.False(Get<Image>("Fade").enabled);
    }

    [Fact]
    public void LevelPreviewShowsTheExitThenHandsBackControl()
    {
        Load(3);
        // The axis is pushed during the preview, yet the player must stay at x 0 because movement
        // is locked.
        Input.Axes["Horizontal"] = 1;
        Assert.Equal(3, PlayerPrefs.GetInt("SavedLevel"));
        Assert.False(PlayerController.PlayersCanMove || TimerScript.StartTime || EnemyBehaviour.EnemyCanMove);
        Run(2.1f);
        Assert.Equal(6, Get<Camera>("Main camera").transform.position.x, 1);
        Assert.Equal(6, Get<Camera>("Main camera").orthographicSize, 0);
        Assert.Equal(0, Named("Player").transform.position.x);
        Input.Axes.Clear();
        var (blinks, lit) = (0, false);
        for (var frames = 0; frames < 8 * 60; frames++)
        {
            Engine.Frame(1 / 60f);
            // (lit = !lit) flips lit and yields its new value, so blinks counts only the frames
            // where the light rises to 4 or more.
            if (lit != Get<Light2D>("Exit").intensity >= 4 && (lit = !lit)) blinks++;
        }
        Assert.Equal(3, blinks);
        Assert.True(PlayerController.PlayersCanMove && TimerScript.StartTime && EnemyBehaviour.EnemyCanMove);
        Assert.Equal((1f, Color.red), (Get<Light2D>("Exit").intensity, Get<Light2D>("Exit").color));
        Assert.False(Named("Level text").activeSelf);
        Named("Player").transform.position = new Vector3(2, 1, 0);
        Run(1 / 60f);
        // After the preview the camera follows the player, taking its x within one frame.
        Assert.Equal(2, Get<Camera>("Main camera").transform.position.x);
    }

    [Fact]
    public void PlayerWalksAndLightsThePhone()
    {
        Play(2);
        Input.Axes["Horizontal"] = 1;
        Input.Buttons.Add("Light");
        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height, 0);
        Run(1);
        // Speed 3 for one second gives an x of about 3.
        Assert.Equal(3, Named("Player").transform.position.x, 1);
        Assert.Equal("PlayerWalk", Get<Animator>("Player").State);
        Assert.True(Named("Phone light").activeSelf);
        Assert.Equal(1, Count("Sound: Flashlight click"));
        // With the mouse straight above the screen centre, the player turns 90 degrees, whose
        // quaternion z is sin 45 degrees, about 0.71.
        Assert.Equal(0.71, Named("Player").transform.rotation.z, 2);
        Input.Axes["Horizontal"] = 0;
        Input.Buttons.Clear();
        Run(0.1f);
        Assert.Equal("PlayerIdle", Get<Animator>("Player").State);
        Assert.False(Named("Phone light").activeSelf);
    }

    [Fact]
    public void BatteryBarStepsInSeventhsAndTheLightDiesWithTheBattery()
    {
        Play(2);
        Input.Buttons.Add("Light");
        Run(1 / 60f);
        Assert.Equal(1, Get<Image>("Battery bar").fillAmount);
        Run(2.6f);
        // After 2.6 s of light the bar has dropped two sevenths, to 5/7; after 8 s more it is
        // empty and the light is off.
        Assert.Equal(5 / 7f, Get<Image>("Battery bar").fillAmount, 4);
        Run(8);
        Assert.Equal(0, Get<Image>("Battery bar").fillAmount);
        Assert.False(Named("Phone light").activeSelf);
    }

    [Fact]
    public void CameraRotationTurnsTheAxes()
    {
        Play(2);
        Input.Axes["Horizontal"] = 1;
        Input.Axes["Vertical"] = 0.5f;
        // Input (1, 0.5) at speed 3 gives (3, 1.5), turned a further quarter turn for each
        // rotation step, where (x, y) becomes (-y, x).
        var expected = new[] { (3f, 1.5f), (-1.5f, 3f), (-3f, -1.5f), (1.5f, -3f) };
        for (var rotation = 0; rotation < 4; rotation++)
        {
            PlayerController.CameraRotation = rotation;
            Run(1 / 60f);
            var v = Get<Rigidbody2D>("Player").velocity;
            Assert.Equal(expected[rotation], (v.x, v.y));
        }
    }

    [Fact]
    public void TimerCountsDownThenFailsOnce()
    {
        Load(2);
        // Uses Load, not Play, so five seconds in, the preview still holds the timer at its full
        // 30.
        Run(5);
        Assert.Equal("30.0", Get<TextMeshProUGUI>("Timer").text);
        // Another 36 seconds runs out the rest of the preview and all 30 timer seconds. Failing
        // pauses the game, and three seconds later the fail sound has still played only once.
        Run(5.5f + 30.5f);
        Assert.True(Named("Restart panel").activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Get<GameController>("GameController").IsPaused);
        Run(3);
        Assert.Equal(1, Count("Sound: You fail"));
    }

    [Fact]
    public void EscapePausesAndResumeRunsAgain()
    {
        Play(2);
        // Escape and movement come in the same frame, yet the pause stops both the player and the
        // phone light.
        Input.Press(KeyCode.Escape);
        Input.Axes["Horizontal"] = 1;
        Input.Buttons.Add("Light");
        Run(1);
        Assert.Equal((0f, true, 0f), (Time.timeScale, Named("Pause panel").activeSelf, Named("Player").transform.position.x));
        Assert.False(Named("Phone light").activeSelf);
        Assert.True(Scenes.Use("Resume"));
        Run(1);
        Assert.Equal((1f, false), (Time.timeScale, Named("Pause panel").activeSelf));
        Assert.Equal(3, Named("Player").transform.position.x, 1);
    }

    [Fact]
    public void ExitLoadsTheNextLevelOnce()
    {
        Play(3);
        var player = Named("Player").transform;
        // The player steps into the exit, out, and back in, yet the next level is loaded and
        // logged only once.
        foreach (var x in new[] { 6f, 0, 6 })
        {
            player.position = new Vector3(x, 0, 0);
            Run(0.1f);
        }
        Run(1);
        Assert.Equal((4, 1, 1), (Scene, Count("Log: 4"), Count("Scene 4 ThirdLevel")));
    }

    [Fact]
    public void SceneButtonsLoadTheirScenesAndRunTimeAgain()
    {
        for (var level = 2; level <= 4; level++)
        {
            Load(level);
            // Each level is paused first, so Restart must set the time scale back to 1 as well as
            // reload the level.
            Input.Press(KeyCode.Escape);
            Run(0.1f);
            Scenes.Use("Restart");
            Run(1 / 60f);
            Assert.Equal((level, 1f), (Scene, Time.timeScale));
        }
        Input.Press(KeyCode.Escape);
        Run(0.1f);
        Scenes.Use("Settings");
        Run(1 / 60f);
        // The pause panel's Settings opens scene 6, Settings, and its Back goes to the menu, scene
        // 0.
        Assert.Equal((6, 1f), (Scene, Time.timeScale));
        Scenes.Use("Back");
        Run(1 / 60f);
        Assert.Equal(0, Scene);
        Load(5);
        Scenes.Use("Play again");
        Run(1 / 60f);
        Assert.Equal(2, Scene);
    }

    [Fact]
    public void SettingsApplySaveAndComeBack()
    {
        // The screen is first set to something else, so the menu's own choice shows: 1280x720
        // windowed, option 2, with no prefs saved.
        Screen.SetResolution(800, 600, true);
        Load(0);
        Assert.Equal((1280, 720, false, 2), (Screen.width, Screen.height, Screen.fullScreen, Get<TMP_Dropdown>("Resolution").value));
        Assert.True(Scenes.Use("Settings"));
        Assert.False(Named("Menu panel").activeSelf);
        Scenes.Use("Resolution", 3);
        Scenes.Use("Fullscreen");
        Assert.Equal((1920, 1080, true), (Screen.width, Screen.height, Screen.fullScreen));
        Scenes.Use("Back");
        Assert.Equal((true, false), (Named("Menu panel").activeSelf, Named("Settings panel").activeSelf));

        Screen.SetResolution(800, 600, false);
        // The Settings scene reads the saved choice back: option 3 and fullscreen.
        Load(6);
        Assert.Equal((1920, 1080, true), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.Equal((3, true), (Get<TMP_Dropdown>("Resolution").value, Get<Toggle>("Fullscreen").isOn));
    }

    [Fact]
    public void PhoneLightRampsBetweenItsLimits()
    {
        Load(2);
        var light = Get<Light2D>("Phone");
        var (low, high) = (1f, 0f);
        for (var frames = 0; frames < 4 * 60; frames++)
        {
            var before = light.intensity;
            Engine.Frame(1 / 60f);
            // The phone light moves by 1/60 each frame, one unit a second.
            Assert.Equal(1 / 60f, Math.Abs(light.intensity - before), 4);
            (low, high) = (Math.Min(low, light.intensity), Math.Max(high, light.intensity));
        }
        // Over four seconds the light reaches both its minimum of 0.2 and 1.
        Assert.Equal((0.2, 1), (Math.Round(low, 1), Math.Round(high, 1)));
    }

    [Fact]
    public void EyesStandOnThePlayer()
    {
        Load(2);
        Named("Player").transform.position = new Vector3(2, 3, 0);
        Run(1 / 60f);
        // The eyes take the player's x and y within one frame.
        Assert.Equal((2f, 3f), (Named("Eyes").transform.position.x, Named("Eyes").transform.position.y));
    }
}
