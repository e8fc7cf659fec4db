// The engine's part, played by a short host: it builds the scenes "MAIN MENU" and "1-N" from objects
// wired as the scenes would wire them (blank placeholders for art), runs frames of 1/60 s and turns the
// lines it reads into input, clicks and the calls other game scripts make.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Runs the program from static state: the name of the scene last built, one mixer, and the table
/// of clickable names, which Build empties and refills for each scene.
/// </summary>
public static class Host
{
    public const float Frame = 1 / 60f;
    public static string scene;
    /// <summary>
    /// MainMenu and Level both give this same mixer to their menus as BGMMix, and nothing resets
    /// it, so mixer values outlast a scene change.
    /// </summary>
    public static readonly AudioMixer mixer = new AudioMixer();
    // Each name's call, with the control that must be shown and unlocked to take a click (none for a script's call).
    static readonly Dictionary<string, (GameObject control, Action<int> call)> clicks = new Dictionary<string, (GameObject, Action<int>)>();

    /// <summary>
    /// Reads one command per line until input ends or Application.quitRequested is set; quit is
    /// tested first, so no further line is read after it.
    /// </summary>
    static void Main(string[] args)
    {
        Start();
        // Must come after Start, because Engine.Clear inside it resets PlayerPrefs.path to null;
        // the file is still read in time, since PlayerPrefs loads at first use.
        if (args.Length > 0) PlayerPrefs.path = args[0];
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            // Runs of spaces are dropped, so a blank line gives no words and Command ignores it.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Only a bad number (FormatException) or a missing argument (IndexOutOfRangeException)
            // is reported as "? line"; any other exception ends the program.
            try
            {
                Command(words);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("? " + line);
            }
        }
    }

    /// <summary>
    /// A display reporting the five preset sizes, standing at 1920 x 1080; "MAIN MENU" loads on the first frame.
    /// </summary>
    public static void Start()
    {
        // Clears objects, coroutines and static settings first, so Start can be called again to
        // begin afresh.
        Engine.Clear();
        Screen.resolutions = new[] { (800, 600), (1280, 720), (1366, 768), (1600, 900), (1920, 1080) }
            .Select(r => new Resolution { width = r.Item1, height = r.Item2 }).ToArray();
        Screen.currentResolution = Screen.resolutions[4];
        // Loading only marks the scene as pending; Build runs on the first Engine.Step, so nothing
        // exists until a command steps a frame.
        Engine.sceneBuilder = Build;
        SceneManager.LoadSceneAsync("MAIN MENU");
    }

    /// <summary>
    /// Steps Math.Round(seconds * 60) frames and stops early on quit: 0.5 gives 30 frames, 0.01
    /// gives 1 (0.6 rounds up), and 0.005 gives none.
    /// </summary>
    public static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Frame) && !Application.quitRequested; i++) Engine.Step(Frame);
    }

    /// <summary>
    /// press and release each step one frame, because Input forgets both at the end of a frame, so
    /// a press is seen as down only by that frame's Update calls.
    /// </summary>
    static void Command(string[] words)
    {
        switch (words.Length == 0 ? "" : words[0])
        {
            case "":
                break;
            case "wait":
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "press":
                Input.Press(words[1]);
                Engine.Step(Frame);
                break;
            case "release":
                Input.Release(words[1]);
                Engine.Step(Frame);
                break;
            case "click":
                // A missing value clicks with 0; click steps no frame, so the call's effect shows
                // at once and any coroutine it starts goes on only in later frames.
                Click(words[1], words.Length > 2 ? int.Parse(words[2]) : 0);
                break;
            case "show":
                // Finds the first object of that name among all that exist, hidden ones included;
                // in the main menu two objects are named Back, and the settings page's comes
                // first.
                GameObject o = Engine.objects.FirstOrDefault(g => g.name == words[1]);
                Console.WriteLine(o == null ? "no " + words[1] + " here" : o.name + " at " + o.transform.position + (o.activeInHierarchy ? ", shown" : ", hidden"));
                break;
            default:
                Console.WriteLine("? " + string.Join(" ", words));
                break;
        }
    }

    /// <summary>
    /// A script's call, with no control, always runs; a control's call runs only while the control
    /// is shown in the hierarchy and its Selectable is interactable.
    /// </summary>
    public static void Click(string name, int value = 0)
    {
        if (!clicks.TryGetValue(name, out var click)) Console.WriteLine("no " + name + " here");
        else if (click.control != null && (!click.control.activeInHierarchy || !click.control.GetComponent<Selectable>().interactable)) Console.WriteLine(name + " is locked");
        else click.call(value);
    }

    /// <summary>
    /// Engine.Step calls this while its output is muted, so the shown and hidden messages produced
    /// while building are not printed.
    /// </summary>
    static void Build(string name)
    {
        scene = name;
        clicks.Clear();
        // These three look up the Manager when clicked, so they reach whichever one is active then
        // and do nothing when none is.
        clicks["FadeOut"] = (null, _ => Music(m => m.FadeOutMusic(2)));
        clicks["FadeUp"] = (null, _ => Music(m => m.FadeUp(2, 1)));
        clicks["StopMusic"] = (null, _ => UnityEngine.Object.FindObjectOfType<Manager>()?.Exit());
        if (name == "MAIN MENU") MainMenu();
        else Level();
    }

    static void Music(Func<Manager, System.Collections.IEnumerator> call)
    {
        Manager music = UnityEngine.Object.FindObjectOfType<Manager>();
        music?.StartCoroutine(call(music));
    }

    static void MainMenu()
    {
        GameObject events = Make("EventSystem");
        events.AddComponent<EventSystem>();
        events.AddComponent<Initialise_Button>();

        GameObject music = Make("Music");
        Sound(music, "intro", 4);
        // The intro is 4 s long and not looped; the 30 s loop is a child of Music and repeats.
        AudioSource loop = Sound(Make("Loop", music), "loop", 30);
        loop.loop = true;
        music.AddComponent<Manager>().loopSource = loop;

        MainMenuManager menu = Make("MainMenuManager").AddComponent<MainMenuManager>();
        menu.BGMMix = mixer;
        menu.transitionAnim = Make("Transition").AddComponent<Animator>();
        menu.title = Make("Title", null, 30);
        menu.mainMenu = Make("MainMenu", null, -20);
        menu.resumeButton = AddButton("NewGame", menu.mainMenu, _ => menu.StartGame());
        Make("NewGameLabel", menu.resumeButton).AddComponent<TextMeshProUGUI>();
        AddButton("Stages", menu.mainMenu, _ => menu.StageSelection());
        AddButton("Settings", menu.mainMenu, _ => menu.Settings());
        AddButton("Quit", menu.mainMenu, _ => menu.Quit());

        menu.settingsMenu = Make("SettingsMenu", null, -20);
        menu.BGMSlider = Make("BGMSlider", menu.settingsMenu);
        GameObject resolution = Make("Resolution", menu.settingsMenu);
        ResolutionDropdown sizes = resolution.AddComponent<ResolutionDropdown>();
        sizes.resolutionDropdown = resolution.AddComponent<TMP_Dropdown>();
        // Clicking Resolution with n sets the dropdown's value to n before calling SetResolution,
        // so "click Resolution 2" picks entry 2.
        clicks["Resolution"] = (resolution, n => { sizes.resolutionDropdown.value = n; sizes.SetResolution(); });
        GameObject fullscreen = Make("Fullscreen", menu.settingsMenu);
        fullscreen.AddComponent<Toggle>();
        Sound(fullscreen, "knob slide");
        FullScreenKnob knob = fullscreen.AddComponent<FullScreenKnob>();
        knob.knob = Make("Knob", fullscreen).AddComponent<RectTransform>();
        knob.fakeKnob = Make("FakeKnob", fullscreen);
        clicks["Fullscreen"] = (fullscreen, _ => knob.OnTriggerClick(knob.knob));
        AddButton("Back", menu.settingsMenu, null);

        menu.stageMenu = Make("StageMenu", null, -20);
        StageSelectManager stages = menu.stageMenu.AddComponent<StageSelectManager>();
        stages.transitionAnim = menu.transitionAnim;
        stages.click = Sound(Make("Click", menu.stageMenu), "click");
        stages.error = Sound(Make("Error", menu.stageMenu), "error");
        // Each AddButton("Back") overwrites the entry before it, and the line after replaces both
        // with a call that has no control, so Back is never locked here.
        AddButton("Back", menu.stageMenu, null);
        // Either page's Back closes the page open, as Cancel does.
        clicks["Back"] = (null, _ => menu.Return());
        for (int i = 1; i <= 5; i++)
        {
            Button stage = null;
            // stage is declared inside the loop and assigned before any click, so each button's
            // call passes that button itself; the null start only lets the lambda name it.
            stage = AddButton("Stage" + i, menu.stageMenu, _ => stages.SceneLoader(stage)).GetComponent<Button>();
            stage.gameObject.tag = "UI";
            Make("Stage" + i + "Label", stage.gameObject).AddComponent<TextMeshProUGUI>();
        }

        Make("Lever", null, -30, "Through").AddComponent<LeverMove>().destination = new Vector3(0, -10, 0);
        menu.returnToMain = Make("ReturnNotice");
        menu.returnToMain.SetActive(false);
        GameObject player = Make("Player", null, -5);
        player.AddComponent<Player>();
        player.AddComponent<PlayerMenu>();
    }

    static void Level()
    {
        Make("EventSystem").AddComponent<EventSystem>();
        // Tagged MainCamera so that Camera.main picks this one and not the effects camera.
        GameObject camera = Make("Main Camera", null, 0, "MainCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<BlurOptimized>().enabled = false;
        GameObject effects = Make("Effects Camera", null, 0, "ECamera");
        effects.AddComponent<Camera>();
        effects.AddComponent<BlurOptimized>().enabled = false;

        PauseMenu pause = Make("PauseMenu").AddComponent<PauseMenu>();
        Sound(pause.gameObject, "click");
        pause.BGMMix = mixer;
        pause.transitionAnim = Make("Transition").AddComponent<Animator>();
        pause.transitionAnim.state = "Base Layer.hidden";
        pause.mainMenu = Make("PausePage");
        AddButton("Resume", pause.mainMenu, _ => pause.Resume());
        AddButton("Settings", pause.mainMenu, _ => pause.SettingsMenu());
        AddButton("QuitToMenu", pause.mainMenu, _ => pause.WarningMenu(false));
        AddButton("QuitGame", pause.mainMenu, _ => pause.WarningMenu(true));
        pause.settingsMenu = Make("SettingsPage");
        AddButton("Back", pause.settingsMenu, null);
        // Back is the pause menu's back control, on any of its pages.
        clicks["Back"] = (null, _ => pause.ReturnButton());
        pause.warningsMenu = Make("WarningPage");
        Make("Message", pause.warningsMenu).AddComponent<TextMeshProUGUI>();
        AddButton("Yes", pause.warningsMenu, _ => pause.Exit());
        AddButton("No", pause.warningsMenu, _ => pause.Return());
        // Hidden after wiring, so their buttons are locked until the pause menu shows a page;
        // Pause itself has no control and always runs.
        foreach (GameObject page in new[] { pause.mainMenu, pause.settingsMenu, pause.warningsMenu }) page.SetActive(false);
        clicks["Pause"] = (null, _ => pause.Pause());

        LaserShutOff lasers = Make("Lasers").AddComponent<LaserShutOff>();
        lasers.visibleItems = new[] { Make("Laser1", lasers.gameObject), Make("Laser2", lasers.gameObject) };
        clicks["Laser"] = (null, _ => lasers.StartCoroutine(lasers.LaserShutter()));
        GameObject platform = Make("Platform");
        PlatformController controller = platform.AddComponent<PlatformController>();
        CyclicMovement cycle = platform.AddComponent<CyclicMovement>();
        // StartCoroutine runs SwitchState up to its first yield at once, so the flag printed is
        // its value after that first step.
        clicks["Platform"] = (null, _ =>
        {
            cycle.StartCoroutine(cycle.SwitchState());
            Console.WriteLine("platform may start: " + controller.enabledToStart);
        });
    }

    /// <summary>
    /// The parent is set first and localPosition after, so y is relative to the parent: a child at
    /// y 0 of MainMenu (y -20) sits at world y -20.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float y = 0, string tag = "Untagged")
    {
        GameObject o = new GameObject(name) { tag = tag };
        o.transform.parent = parent?.transform;
        o.transform.localPosition = new Vector3(0, y, 0);
        return o;
    }

    /// <summary>
    /// Registers the click under the button's name; a later button with the same name replaces the
    /// earlier entry.
    /// </summary>
    static GameObject AddButton(string name, GameObject parent, Action<int> call)
    {
        GameObject o = Make(name, parent);
        o.AddComponent<Button>();
        clicks[name] = (o, call);
        return o;
    }

    static AudioSource Sound(GameObject o, string clip, float length = 0.2f)
    {
        AudioSource source = o.AddComponent<AudioSource>();
        source.clip = new AudioClip(clip, length);
        return source;
    }
}
