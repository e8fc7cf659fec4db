/*
 * Runs the in-level pause menu. Pausing freezes scaled time, blurs one or two cameras, muffles the
 * music through a low-pass filter and blocks player movement, and Resume undoes each of these. The
 * main, settings and warning panels are switched with SetActive, and the EventSystem selection
 * moves to each panel's first control. The warning panel confirms Exit, which either quits the
 * application or plays the transition and loads the main menu scene; after that, leaving blocks
 * further pause input.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.ImageEffects;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.Audio;

public class PauseMenu : MonoBehaviour {

    /// <summary>
    /// Static, so its value outlives this instance; Start resets it to false.
    /// </summary>
    public static bool paused = false;

    public GameObject mainMenu;
    public GameObject settingsMenu;
    public GameObject warningsMenu;

    GameObject mainMenuFirstButton;
    GameObject settingsMenuFirstButton;
    GameObject warningMenuFirstButton;
     
    /// <summary>
    /// Blur on the main camera and, if found, on the camera tagged ECamera; enabled only while
    /// paused.
    /// </summary>
    [HideInInspector]public List<BlurOptimized> blur;

    public Animator transitionAnim;

    /// <summary>
    /// Hash of the transition animator state in which pausing is allowed.
    /// </summary>
    int hiddenHash = Animator.StringToHash("Base Layer.hidden");

    bool applicationQuit = false;

    AudioSource click;
    public AudioMixer BGMMix;

    float savedTimeScale;

    /// <summary>
    /// Set by Exit; from then on Pause and ReturnButton do nothing.
    /// </summary>
    bool leaving = false;

    /// <summary>
    /// readyToMove as it was when pausing began, restored by Resume.
    /// </summary>
    bool playerReadyToMove;

    EventSystem eventSystem;

	// Use this for initialization
	void Start () {

        blur.Add(Camera.main.GetComponent<BlurOptimized>());

        try
        {
            blur.Add(GameObject.FindGameObjectWithTag("ECamera").GetComponent<BlurOptimized>());
        }
        catch
        {
            // Any exception from the lookup, such as no object with that tag, is only logged and
            // leaves just the main camera's blur.
            Debug.Log("No secondary camera with BlurOptimized attached found");
        }

        mainMenuFirstButton = mainMenu.GetComponentInChildren<Button>().gameObject;
        settingsMenuFirstButton = settingsMenu.GetComponentInChildren<Button>().gameObject;
        // The warning panel's first selection is its third child, not the result of a Button
        // lookup.
        warningMenuFirstButton = warningsMenu.transform.GetChild(2).gameObject;
        click = GetComponent<AudioSource>();
        paused = false;
        transitionAnim.updateMode = AnimatorUpdateMode.Normal;

        eventSystem = GameObject.Find("EventSystem").GetComponent<EventSystem>();
    }

    public void ReturnButton()
    {
        if(paused && !leaving)
        {
            // On the main pause panel this resumes play; on a sub-panel it goes back to the main
            // panel.
            if(mainMenu.activeSelf)
            {
                Resume();
            }
            else
            {
                Return();
            }
        }
    }

    public void Pause()
    {
        if (!leaving)
        {
            if (!paused)
            {
                Debug.Log("Pause Func Start");
                PauseGame();
            }
            else
            {
                Resume();
            }
        }
    }

    void PauseGame()
    {
        playerReadyToMove = PlayerInput.readyToMove;
        PlayerInput.readyToMove = false;


        AnimatorStateInfo stateInfo = transitionAnim.GetCurrentAnimatorStateInfo(0);

        Debug.Log(stateInfo.fullPathHash == hiddenHash);

        // Pausing goes ahead only while the transition animator is in its hidden state.
        if (!paused && stateInfo.fullPathHash == hiddenHash)
        {
            savedTimeScale = Time.timeScale;
            Debug.Log(savedTimeScale);
            Time.timeScale = 0f;
            paused = true;

            foreach (BlurOptimized b in blur)
            {
                b.enabled = true;
            }
            AbleMainMenu(true);
            // A 365 cutoff muffles the music; Resume sets it back to 20000.
            BGMMix.SetFloat("LowPassFreq", 365f);

            // With timeScale at 0, the animator runs on unscaled time so the exit transition can
            // still play while paused.
            transitionAnim.updateMode = AnimatorUpdateMode.UnscaledTime;
        }
    }

    void AbleMainMenu(bool enable)
    {
        if (enable)
        {
            mainMenu.SetActive(true);
            eventSystem.SetSelectedGameObject(mainMenuFirstButton);
        }
        else
        {
            mainMenu.SetActive(false);
        }
    }

    public void Resume()
    {
        click.Play();
        mainMenu.SetActive(false);
        warningsMenu.SetActive(false);
        settingsMenu.SetActive(false);

        foreach (BlurOptimized b in blur)
        {
            b.enabled = false;
        }

        BGMMix.SetFloat("LowPassFreq", 20000f);
        transitionAnim.updateMode = AnimatorUpdateMode.Normal;
        // Restores the scale saved on pause; before any pause it is still 0.
        Time.timeScale = savedTimeScale;
        eventSystem.SetSelectedGameObject(null);
        paused = false;

        PlayerInput.readyToMove = playerReadyToMove;

    }

    public void WarningMenu(bool exitGame)
    {
        click.Play();
        // Picks what Exit will do: true quits the application, false returns to the main menu.
        applicationQuit = exitGame;

        AbleMainMenu(false);

        warningsMenu.SetActive(true);
        eventSystem.SetSelectedGameObject(warningMenuFirstButton);
    }

    public void Exit()
    {
        leaving = true;
        click.Play();
        if (applicationQuit)
        {
            PlayerPrefs.Save();
            Application.Quit();
        }
        else
        { 
            foreach(Button b in warningsMenu.GetComponentsInChildren<Button>())
            {
                b.interactable = false;
            }

            // timeScale is still 0 here; MainMenuManager.StartSession sees this flag and restores
            // it to 1 and the filter to 20000.
            MainMenuManager.returnToMainBool = true;
            StartCoroutine("LoadSceneAnimation", "MAIN MENU");
        }
    }

    public IEnumerator LoadSceneAnimation(string level)
    {
        transitionAnim.SetTrigger("end");

        // Realtime wait, because timeScale is 0 while paused and a scaled wait would never end.
        yield return new WaitForSecondsRealtime(2.5f);

        SceneManager.LoadSceneAsync(level);
    }

    public void Return()
    {
        click.Play();
        warningsMenu.SetActive(false);
        settingsMenu.SetActive(false);

        AbleMainMenu(true);
    }

    public void SettingsMenu()
    {
        click.Play();
        AbleMainMenu(false);
        settingsMenu.SetActive(true);
        eventSystem.SetSelectedGameObject(settingsMenuFirstButton);
    }


}
