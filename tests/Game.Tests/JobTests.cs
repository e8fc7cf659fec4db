/*
 * Checks each job by playing it through the engine. Every test starts the host, which opens the
 * main menu, or uses Level to open stage 1-1. It then moves simulated time forward with Host.Wait
 * or Engine.Step and works controls by object name through Host.Click and Input.Press. Finally it
 * asserts on what the scripts left behind: object heights, interactable flags, the selected
 * object, audio sources, time scale, the mixer, screen settings and saved preferences. The helpers
 * find objects by name among Engine.objects, so each name a test uses must be unique in the loaded
 * scenes.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;
using Object = UnityEngine.Object;

// One test a job of shared/jobs.md, through the scenes the example host builds; the engine's state is static,
// so the tests of this one class run one at a time.
public class JobTests
{
    /// <summary>
    /// Static fields keep their values between tests, so the return-to-menu flag is cleared before
    /// the host starts. A stage above zero is written after start, so it replaces the value the
    /// start stores (a plain start leaves currentStage at 1).
    /// </summary>
    static void Start(int stage = 0)
    {
        MainMenuManager.returnToMainBool = false;
        Host.Start();
        if (stage > 0) PlayerPrefs.SetInt("currentStage", stage);
    }

    /// <summary>
    /// Runs one frame after the load so the level's objects exist before a test looks them up by
    /// name.
    /// </summary>
    static void Level()
    {
        Start();
        SceneManager.LoadSceneAsync("1-1");
        Engine.Step(Host.Frame);
    }

    /// <summary>
    /// First throws when no object has the name, so a missing object fails the test instead of
    /// returning null.
    /// </summary>
    static GameObject Find(string name) => Engine.objects.First(o => o.name == name);
    static float Y(string name) => Find(name).transform.position.y;
    static bool Unlocked(string name) => Find(name).GetComponent<Selectable>().interactable;
    /// <summary>
    /// Null when nothing is selected.
    /// </summary>
    static string Selected => Object.FindObjectOfType<EventSystem>().currentSelectedGameObject?.name;
    /// <summary>
    /// Gives -1 when the mixer has no LowPassFreq value; the tests expect 20000 when open and 365
    /// when paused.
    /// </summary>
    static float Mixer => Host.mixer.GetFloat("LowPassFreq", out float value) ? value : -1;

    [Fact]
    public void Music_IntroThenLoop_SecondMusicObjectDestroysItself()
    {
        Start();
        Host.Wait(3.5f);
        Manager music = Object.FindObjectOfType<Manager>();
        AudioSource intro = music.GetComponent<AudioSource>();
        Assert.True(intro.isPlaying);
        Assert.False(music.loopSource.isPlaying);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);
        Assert.Equal(1, QualitySettings.vSyncCount);
        // By 4.05 s the loop source is playing while the intro is still audible; by 4.2 s the
        // intro is muted, so the two overlap briefly.
        Host.Wait(0.55f);
        Assert.True(music.loopSource.isPlaying);
        Assert.False(intro.mute);
        Host.Wait(0.15f);
        Assert.True(intro.mute);

        SceneManager.LoadSceneAsync("MAIN MENU");
        Host.Wait(1);
        // Loading the menu again must leave only the first music object, still looping.
        Assert.Same(music, Assert.Single(Object.FindObjectsOfType<Manager>()));
        Assert.True(music.loopSource.isPlaying);
    }

    [Fact]
    public void Music_FadesOutToFloor_FadesUp_ExitRemovesIt()
    {
        Start();
        Host.Wait(0.1f);
        AudioSource intro = Object.FindObjectOfType<Manager>().GetComponent<AudioSource>();
        Host.Click("FadeOut");
        Host.Wait(1);
        // One second into the fade the volume is about halfway; by 2.5 s it rests at the 0.04
        // floor rather than zero.
        Assert.InRange(intro.volume, 0.4f, 0.6f);
        Host.Wait(1.5f);
        Assert.Equal(0.04f, intro.volume);
        Host.Click("FadeUp");
        Host.Wait(2.5f);
        Assert.Equal(1f, intro.volume);
        // The music object is gone straight after the click, with no frame stepped.
        Host.Click("StopMusic");
        Assert.Null(Object.FindObjectOfType<Manager>());
    }

    [Fact]
    public void MainMenu_SlidesIn_UnlocksAndSelectsFirstButton_ThenMovesLever()
    {
        Start();
        Host.Wait(0.2f);
        Assert.Equal(1, PlayerPrefs.GetInt("currentStage"));
        Assert.Equal("NEW GAME", Find("NewGameLabel").GetComponent<TextMeshProUGUI>().text);
        // At 0.2 s the menu is still sliding in and its first button is locked.
        Assert.False(Unlocked("NewGame"));
        Host.Wait(1.8f);
        // By 2 s the menu sits at 0 and the title at 10. The first button is unlocked and
        // selected, and the lever starts at -30, reaching -10 1.5 s later.
        Assert.Equal(0, Y("MainMenu"), 0.3);
        Assert.Equal(10, Y("Title"), 0.3);
        Assert.True(Unlocked("NewGame"));
        Assert.Equal("NewGame", Selected);
        Assert.Equal(-30, Y("Lever"));
        Host.Wait(1.5f);
        Assert.Equal(-10, Y("Lever"), 0.001);
    }

    [Fact]
    public void LeavingToMainMenu_LocksWarning_LoadsAtTimeScaleZero_MainMenuResets()
    {
        Level();
        Host.Click("Pause");
        Host.Click("QuitToMenu");
        Host.Click("Yes");
        // Both warning buttons lock as soon as Yes is pressed.
        Assert.False(Unlocked("Yes"));
        Assert.False(Unlocked("No"));
        // At 2.4 s the level is still loaded with time stopped; by 2.6 s the menu is loaded, time
        // runs at 1, the mixer is open again and the return notice shows for about 1.5 s.
        Host.Wait(2.4f);
        Assert.Equal("1-1", Host.scene);
        Assert.Equal(0, Time.timeScale);
        Host.Wait(0.2f);
        Assert.Equal("MAIN MENU", Host.scene);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(20000, Mixer);
        Assert.True(Find("ReturnNotice").activeSelf);
        Host.Wait(1.5f);
        Assert.False(Find("ReturnNotice").activeSelf);
    }

    // The settings page leaves the title where it is; the stage page moves it away too.
    [Theory]
    [InlineData("Settings", 10, "SettingsMenu", "BGMSlider")]
    [InlineData("Stages", 30, "StageMenu", "Stage1")]
    public void Page_SlidesMenuAwayAndPageUp_SelectsItsFirstControl(string button, float title, string page, string first)
    {
        Start();
        Host.Wait(2);
        Host.Click(button);
        Host.Wait(1);
        // Within a second the main menu slides down to -20 and the chosen page rises to 0.
        Assert.Equal(-20, Y("MainMenu"), 0.3);
        Assert.Equal(title, Y("Title"), 0.3);
        Assert.Equal(0, Y(page), 0.3);
        Assert.Equal(first, Selected);
    }

    [Fact]
    public void BackAndCancel_CloseThePage_CancelWithNoPageDoesNothing()
    {
        Start();
        Host.Wait(0.5f);
        // Cancel with no page open; at 0.6 s New Game is still locked, as during the plain
        // slide-in.
        Input.Press("Cancel");
        Host.Wait(0.1f);
        Assert.False(Unlocked("NewGame"));
        Host.Wait(1.5f);
        Host.Click("Stages");
        Host.Wait(1);
        Host.Click("Back");
        Host.Wait(1);
        // Back sends the stage page down to -20, returns the title to 10 and selects New Game
        // again.
        Assert.Equal(-20, Y("StageMenu"), 0.3);
        Assert.Equal(10, Y("Title"), 0.3);
        Assert.Equal("NewGame", Selected);

        Host.Click("Settings");
        Host.Wait(1);
        // Cancel closes the settings page the same way Back does.
        Input.Press("Cancel");
        Host.Wait(1);
        Assert.Equal(-20, Y("SettingsMenu"), 0.3);
        Assert.Equal(0, Y("MainMenu"), 0.3);
        Assert.Equal("NewGame", Selected);
    }

    [Fact]
    public void ResumeGame_WithProgress_LoadsSavedStageAfterTransition()
    {
        Start(3);
        Host.Wait(2);
        // A saved stage above 1 turns New Game into Resume Game.
        Assert.Equal("RESUME GAME", Find("NewGameLabel").GetComponent<TextMeshProUGUI>().text);
        Host.Click("NewGame");
        // The click starts the transition's end state at once; the scene changes only between 2.4
        // s and 2.6 s, to 1-3 for stage 3.
        Assert.Equal("Base Layer.end", Find("Transition").GetComponent<Animator>().state);
        Host.Wait(2.4f);
        Assert.Equal("MAIN MENU", Host.scene);
        Host.Wait(0.2f);
        Assert.Equal("1-3", Host.scene);
    }

    [Fact]
    public void Quit_SavesProgressAndQuits()
    {
        Start();
        // The path is set after start, so only what Quit saves reaches this file: just the stage,
        // as one line.
        PlayerPrefs.path = Path.GetTempFileName();
        Host.Wait(2);
        Host.Click("Quit");
        Assert.True(Application.quitRequested);
        Assert.Equal("currentStage=1", File.ReadAllText(PlayerPrefs.path).Trim());
    }

    [Fact]
    public void StageButtons_ReachedStagesLoad_LaterOnesRefuse()
    {
        Start(2);
        Host.Wait(2);
        // With stage 2 reached, buttons 1 and 2 show their numbers and 3 to 5 show "!".
        Assert.Equal(new[] { "1", "2", "!", "!", "!" }, Enumerable.Range(1, 5).Select(i => Find("Stage" + i + "Label").GetComponent<TextMeshProUGUI>().text));
        Host.Click("Stage3");
        // A locked stage plays the error sound and the menu stays loaded 2 s later; a reached one
        // plays the click and loads 1-2.
        Assert.True(Find("Error").GetComponent<AudioSource>().isPlaying);
        Host.Wait(2);
        Assert.Equal("MAIN MENU", Host.scene);
        Host.Click("Stage2");
        Assert.True(Find("Click").GetComponent<AudioSource>().isPlaying);
        Host.Wait(2);
        Assert.Equal("1-2", Host.scene);
    }

    [Fact]
    public void Resolution_ListsPresets_ChoosingOneKeepsFullscreen()
    {
        Start();
        Host.Wait(0.1f);
        TMP_Dropdown dropdown = Find("Resolution").GetComponent<TMP_Dropdown>();
        // Five preset sizes, with the caption set to the current 1920 x 1080.
        Assert.Equal(5, dropdown.options.Count);
        Assert.Equal("1920 x 1080", dropdown.captionText);
        Screen.fullScreen = false;
        // The second argument is the option index. Choosing 1280 x 720 leaves fullscreen off, as
        // the test set it.
        Host.Click("Resolution", 1);
        Assert.Equal("1280 x 720", Screen.currentResolution.ToString());
        Assert.False(Screen.fullScreen);
    }

    [Fact]
    public void Resolution_SizeThatIsNoPreset_IsAddedAndShown()
    {
        Start();
        Screen.currentResolution = new Resolution { width = 1920, height = 1200 };
        Host.Wait(0.1f);
        TMP_Dropdown dropdown = Find("Resolution").GetComponent<TMP_Dropdown>();
        // 1920 x 1200 is no preset, so a sixth entry is added and selected; clicking that entry
        // applies it.
        Assert.Equal(6, dropdown.options.Count);
        Assert.Equal("1920 x 1200", dropdown.captionText);
        Host.Click("Resolution", dropdown.value);
        Assert.Equal("1920 x 1200", Screen.currentResolution.ToString());
    }

    // Entries stand for the sizes they show when the display omits presets or repeats one at another refresh rate.
    [Fact]
    public void Resolution_DisplayOmittingAndRepeatingPresets_AppliesTheSizeShown()
    {
        Start();
        Screen.resolutions = new[] { (1280, 720), (1280, 720), (1920, 1200) }.Select(r => new Resolution { width = r.Item1, height = r.Item2 }).ToArray();
        Screen.currentResolution = Screen.resolutions[2];
        Host.Wait(0.1f);
        TMP_Dropdown dropdown = Find("Resolution").GetComponent<TMP_Dropdown>();
        // The display's three modes give two entries: the repeated 1280 x 720 appears once, and
        // presets the display lacks are left out.
        Assert.Equal(new[] { "1280 x 720", "1920 x 1200" }, dropdown.options);
        Assert.Equal("1920 x 1200", dropdown.captionText);
        // Indexes follow the shown list: 1 gives 1920 x 1200, whereas in Screen.resolutions index
        // 1 is the second 1280 x 720.
        Host.Click("Resolution", 0);
        Assert.Equal("1280 x 720", Screen.currentResolution.ToString());
        Host.Click("Resolution", 1);
        Assert.Equal("1920 x 1200", Screen.currentResolution.ToString());
    }

    [Fact]
    public void Fullscreen_FlipsAndSlidesKnob_LockedUntilSlideEnds_NextClickSlidesBack()
    {
        Start();
        Host.Wait(0.1f);
        RectTransform knob = (RectTransform)Find("Knob").transform;
        float x = knob.anchoredPosition.x;
        Host.Click("Fullscreen");
        // The click turns fullscreen off, plays the toggle's sound and moves the selection to
        // FakeKnob while the knob slides.
        Assert.False(Screen.fullScreen);
        Assert.True(Find("Fullscreen").GetComponent<AudioSource>().isPlaying);
        Assert.Equal("FakeKnob", Selected);
        Host.Wait(0.1f);
        // The toggle stays locked at 0.1 s. By 0.3 s it is unlocked, the knob is 17.9 left of
        // where it started and the selection is back on the toggle.
        Assert.False(Unlocked("Fullscreen"));
        Host.Wait(0.2f);
        Assert.True(Unlocked("Fullscreen"));
        Assert.Equal(x - 17.9f, knob.anchoredPosition.x, 0.001);
        Assert.Equal("Fullscreen", Selected);
        // A second click turns fullscreen back on and returns the knob to its start within 0.3 s.
        Host.Click("Fullscreen");
        Host.Wait(0.3f);
        Assert.True(Screen.fullScreen);
        Assert.Equal(x, knob.anchoredPosition.x, 0.001);
    }

    [Fact]
    public void LostSelection_IsRestored()
    {
        Start();
        Host.Wait(2);
        // One frame after the selection is cleared, New Game is selected again.
        Object.FindObjectOfType<EventSystem>().SetSelectedGameObject(null);
        Engine.Step(Host.Frame);
        Assert.Equal("NewGame", Selected);
    }

    [Fact]
    public void MenuPlayer_Jumps_EarlyReleaseCutsJump_LandsWhereItStood()
    {
        Start();
        Host.Wait(0.1f);
        float ground = Y("Player");
        // Holding Block for 0.3 s gives the full jump height, and after 1.5 s more the player
        // lands exactly where it stood.
        Input.Press("Block");
        Host.Wait(0.3f);
        float full = Y("Player");
        Host.Wait(1.5f);
        Assert.Equal(ground, Y("Player"));
        Input.Press("Block");
        Host.Wait(0.05f);
        // Letting go after 0.05 s keeps the player above the ground but at least 1 below the full
        // jump at 0.3 s.
        Input.Release("Block");
        Host.Wait(0.25f);
        Assert.InRange(Y("Player"), ground + 0.01f, full - 1);
        Host.Wait(1.5f);
        Assert.Equal(ground, Y("Player"));
    }

    [Fact]
    public void Pause_StopsTimeBlursMufflesAndHoldsPlayer_SameCallRestores()
    {
        Level();
        PlayerInput.readyToMove = true;
        // A time scale of 0.5 before pausing shows that resuming restores the earlier scale, not
        // 1.
        Time.timeScale = 0.5f;
        Host.Click("Pause");
        Assert.Equal(0, Time.timeScale);
        // Pausing stops time, enables every blur, muffles the mixer to 365, shows the pause page,
        // selects Resume and holds the player.
        Assert.All(Object.FindObjectsOfType<BlurOptimized>(), b => Assert.True(b.enabled));
        Assert.Equal(365, Mixer);
        Assert.True(Find("PausePage").activeSelf);
        Assert.Equal("Resume", Selected);
        Assert.False(PlayerInput.readyToMove);
        Host.Click("Pause");
        Assert.Equal(0.5f, Time.timeScale);
        Assert.All(Object.FindObjectsOfType<BlurOptimized>(), b => Assert.False(b.enabled));
        Assert.Equal(20000, Mixer);
        Assert.False(Find("PausePage").activeSelf);
        Assert.True(PlayerInput.readyToMove);
    }

    [Fact]
    public void Pause_RefusedWhileTransitionIsNotHidden()
    {
        Level();
        // With the transition in its start state, the Pause click is refused: time keeps running
        // and no page opens.
        Find("Transition").GetComponent<Animator>().state = "Base Layer.start";
        Host.Click("Pause");
        Assert.Equal(1, Time.timeScale);
        Assert.False(PauseMenu.paused);
        Assert.False(Find("PausePage").activeSelf);
    }

    [Fact]
    public void PausePages_SettingsOpens_BackReturnsThenResumes()
    {
        Level();
        Host.Click("Pause");
        Host.Click("Settings");
        Assert.True(Find("SettingsPage").activeSelf);
        Assert.False(Find("PausePage").activeSelf);
        Host.Click("Back");
        Assert.False(Find("SettingsPage").activeSelf);
        Assert.True(Find("PausePage").activeSelf);
        Assert.Equal("Resume", Selected);
        // Back on the pause page resumes the game.
        Host.Click("Back");
        Assert.False(PauseMenu.paused);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void QuitGame_WarningDefaultsToNo_YesSavesAndQuits()
    {
        Level();
        PlayerPrefs.path = Path.GetTempFileName();
        PlayerPrefs.SetInt("currentStage", 2);
        Host.Click("Pause");
        Host.Click("QuitGame");
        Assert.True(Find("WarningPage").activeSelf);
        Assert.False(Find("PausePage").activeSelf);
        // The quit warning replaces the pause page with No selected; Yes saves the stage set above
        // and quits.
        Assert.Equal("No", Selected);
        Host.Click("Yes");
        Assert.True(Application.quitRequested);
        Assert.Equal("currentStage=2", File.ReadAllText(PlayerPrefs.path).Trim());
    }

    [Fact]
    public void Lasers_EachCallInvertsAll()
    {
        Level();
        Assert.True(Find("Laser1").activeSelf);
        // The first click turns off both lasers, and the second turns Laser2 back on.
        Host.Click("Laser");
        Assert.False(Find("Laser1").activeSelf);
        Assert.False(Find("Laser2").activeSelf);
        Host.Click("Laser");
        Assert.True(Find("Laser2").activeSelf);
    }

    [Fact]
    public void Platform_EachCallFlipsWhetherItMayStart()
    {
        Level();
        PlatformController platform = Object.FindObjectOfType<PlatformController>();
        // The platform may not start before the first click; each click flips that.
        Host.Click("Platform");
        Assert.True(platform.enabledToStart);
        Host.Click("Platform");
        Assert.False(platform.enabledToStart);
    }
}
