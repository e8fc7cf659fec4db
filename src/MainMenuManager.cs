/*
 * Drives the animated main menu. At session start it slides the main panel and title into place;
 * it then slides them aside to reveal the settings or stage panel, and back again on Return or the
 * Cancel button. Each panel moves between two stored points by coroutines that ease a 0-to-1
 * percentage over time. mainMenuHidden records which end the main panel is at and flips after each
 * MoveMenu, and currentMenu records which sub-panel is open. Buttons of panels out of view are
 * made non-interactable, and the EventSystem selection moves to the panel being shown.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using TMPro;

public class MainMenuManager : MonoBehaviour {

    public GameObject mainMenu;
    public GameObject title;
    public GameObject settingsMenu;
    public GameObject stageMenu;
    public GameObject resumeButton;
    public GameObject BGMSlider;
    public Animator transitionAnim;
    public Animator quitanim;

    Button[] buttonsMainMenu;
    Button[] buttonsSettingsMenu;
    Button[] buttonsStageMenu;

    bool mainMenuHidden = false;

    public AudioMixer BGMMix;

    /// <summary>
    /// Two points per list: the title moves between its scene position and 20 units below it, the
    /// main panel between 20 units above and its scene position, and the settings and stage panels
    /// between their scene position and 20 units above.
    /// </summary>
    List<Vector3> qavoLocationPoints = new List<Vector3>();
    List<Vector3> mainMenuLocationPoints = new List<Vector3>();
    List<Vector3> settingsMenuLocationPoints = new List<Vector3>();
    List<Vector3> stageMenuLocationPoints = new List<Vector3>();
    /// <summary>
    /// Rate per second used only by OpenUpMenu; at 1.25 a panel slide lasts 0.8 s.
    /// </summary>
    float speed;
    /// <summary>
    /// -1 means the main panel is in view, 0 the settings panel, 1 the stage panel.
    /// </summary>
    int currentMenu = -1;
    public GameObject returnToMain;
    /// <summary>
    /// Static, so it keeps its value across the scene load; PauseMenu.Exit sets it when leaving a
    /// level for this menu.
    /// </summary>
    public static bool returnToMainBool = false;

    EventSystem eventSystem;

    // Use this for initialization
    void Start () {

        // A first run stores stage 1, so only a saved stage above 1 switches the label to RESUME
        // GAME.
        if (!PlayerPrefs.HasKey("currentStage"))
        {
            PlayerPrefs.SetInt("currentStage", 1);
        }

        if(PlayerPrefs.GetInt("currentStage") > 1)
        {
            resumeButton.GetComponentInChildren<TextMeshProUGUI>().SetText("RESUME GAME");
        }
        else
        {
            resumeButton.GetComponentInChildren<TextMeshProUGUI>().SetText("NEW GAME");
        }



        qavoLocationPoints.Add(title.transform.position + new Vector3(0, -20, 0));
        qavoLocationPoints.Add(title.transform.position);

        mainMenuLocationPoints.Add(mainMenu.transform.position + new Vector3(0, 20, 0));
        mainMenuLocationPoints.Add(mainMenu.transform.position);

        settingsMenuLocationPoints.Add(settingsMenu.transform.position);
        settingsMenuLocationPoints.Add(settingsMenuLocationPoints[0] + new Vector3(0, 20, 0));

        stageMenuLocationPoints.Add(stageMenu.transform.position);
        stageMenuLocationPoints.Add(stageMenuLocationPoints[0] + new Vector3(0, 20, 0));

        buttonsMainMenu = mainMenu.GetComponentsInChildren<Button>();
        buttonsSettingsMenu = settingsMenu.GetComponentsInChildren<Button>();
        buttonsStageMenu = stageMenu.GetComponentsInChildren<Button>();

        eventSystem = GameObject.Find("EventSystem").GetComponent<EventSystem>();

        StartCoroutine("StartSession");

    }

    void Update()
    {
        if(Input.GetButtonDown("Cancel"))
        {
            // Cancel backs out only when a sub-panel is open and the main panel has finished
            // moving aside.
            if(mainMenuHidden && currentMenu >= 0)
            {
                Return();
                
            }
            
        } 
    }

    public IEnumerator StartSession () {

        // Leaving a paused level keeps timeScale at 0 and the music filtered, so both are reset
        // before returnToMain is shown for 1.4 s.
        if(returnToMainBool)
        {
            Time.timeScale = 1f;
            BGMMix.SetFloat("LowPassFreq", 20000f);
            returnToMain.SetActive(true);
            yield return new WaitForSeconds(1.4f);
            returnToMain.SetActive(false);
        }

        foreach(Button b in buttonsMainMenu)
        {
            b.interactable = false;
        }

        // Set to true so this first MoveMenu runs from the scene positions to the offset points;
        // MoveMenu then leaves mainMenuHidden false.
        mainMenuHidden = true;
        speed = 2;
        yield return new WaitForSeconds(0.3f);
        // Yielding on the nested coroutine waits for the slide to finish before the buttons are
        // enabled.
        yield return StartCoroutine("MoveMenu", true);

        foreach (Button b in buttonsMainMenu)
        {
            b.interactable = true;
        }

        eventSystem.SetSelectedGameObject(buttonsMainMenu[0].gameObject);
        // Rate for later panel slides.
        speed = 1.25f;
        yield return new WaitForSeconds(1f);
        // One second after the menu is ready, starts MoveLocation by name on the LeverMove of the
        // object tagged Through.
        GameObject.FindGameObjectWithTag("Through").GetComponent<LeverMove>().StartCoroutine("MoveLocation");
    }

    public void Settings()
    {
        // The title stays put for settings; only StageSelection slides it as well.
        StartCoroutine("MoveMenu", false);
        StartCoroutine(OpenUpMenu(settingsMenuLocationPoints, settingsMenu, false));

        foreach (Button b in buttonsMainMenu)
        {
            b.interactable = false;
        }

        foreach(Button b in buttonsSettingsMenu)
        {
            b.interactable = true;
        }

        eventSystem.SetSelectedGameObject(BGMSlider);
        currentMenu = 0;

    }

    public void StageSelection()
    {
        StartCoroutine("MoveMenu", true);
        StartCoroutine(OpenUpMenu(stageMenuLocationPoints, stageMenu, false));

        foreach (Button b in buttonsMainMenu)
        {
            b.interactable = false;
        }

        foreach (Button b in buttonsStageMenu)
        {
            b.interactable = true;
        }

        // Selects the second stage button, so the stage panel needs at least two buttons.
        eventSystem.SetSelectedGameObject(buttonsStageMenu[1].gameObject);
        currentMenu = 1;
    }

    public void Quit()
    {
        PlayerPrefs.Save();
        Application.Quit();
    }

    public void StartGame()
    {
        // The saved stage picks the scene: currentStage 3 loads scene 1-3.
        StartCoroutine("LoadSceneAnimation", "1-" + PlayerPrefs.GetInt("currentStage").ToString());

        
    }

    public IEnumerator LoadSceneAnimation(string level)
    {
        transitionAnim.SetTrigger("end");

        yield return new WaitForSeconds(2.5f);

        SceneManager.LoadSceneAsync(level);
    }



    public void Return()
    {
        if(currentMenu == 0)
        {
            // Runs the opening slides in reverse: close=true swaps the point order, and MoveMenu
            // goes the other way because mainMenuHidden is now true.
            StartCoroutine(OpenUpMenu(settingsMenuLocationPoints, settingsMenu, true));
            StartCoroutine(MoveMenu(false));

            foreach(Button b in buttonsSettingsMenu)
            {
                b.interactable = false;
            }

        }
        else if(currentMenu == 1)
        {
            StartCoroutine(OpenUpMenu(stageMenuLocationPoints, stageMenu, true));
            StartCoroutine(MoveMenu(true));

            foreach (Button b in buttonsStageMenu)
            {
                b.interactable = false;
            }
        }

        foreach (Button b in buttonsMainMenu)
        {
            b.interactable = true;
        }

        eventSystem.SetSelectedGameObject(buttonsMainMenu[0].gameObject);

        currentMenu = -1;

    }

    public IEnumerator MoveMenu(bool moveTitle)
    {
        float percentage = 0;

        while(!Mathf.Approximately(percentage, 1f))
        {
            // mainMenuHidden sets the direction: true slides from point 1 to point 0, false from
            // point 0 to point 1; the title follows the same rule when moveTitle is set.
            mainMenu.transform.position = Vector3.Lerp(mainMenuLocationPoints[mainMenuHidden ? 1 : 0], mainMenuLocationPoints[mainMenuHidden ? 0 : 1], transform.Ease(percentage, 1.2f));

            if (moveTitle)
            {
                title.transform.position = Vector3.Lerp(qavoLocationPoints[mainMenuHidden ? 1 : 0], qavoLocationPoints[mainMenuHidden ? 0 : 1], transform.Ease(percentage, 1.2f));
            }

            // At 1.2 per second a slide lasts about 0.83 s; the clamp lets Approximately reach 1
            // and end the loop.
            percentage += Time.deltaTime * 1.2f;
            percentage = Mathf.Clamp01(percentage);
            yield return null;
        }

        // Flipped only after the slide ends, so the next MoveMenu runs in the opposite direction.
        mainMenuHidden = !mainMenuHidden;
        yield return null;

    }

    public IEnumerator OpenUpMenu(List<Vector3> pos, GameObject obj, bool close)
    {
        float percentage = 0;

        while (!Mathf.Approximately(percentage, 1f))
        {
            // close=true runs from point 1 back to point 0; the settings panel, for example,
            // returns from 20 units above to its scene position.
            obj.transform.position = Vector3.Lerp(pos[close ? 1 : 0], pos[close ? 0 : 1], transform.Ease(percentage, 1.2f));

            // speed is 2 during StartSession and 1.25 after it.
            percentage += Time.deltaTime * speed;
            percentage = Mathf.Clamp01(percentage);
            yield return null;
        }

        yield return null;
    }

}
