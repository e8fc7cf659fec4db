/*
 * Builds the stage select grid from child buttons tagged UI and numbers them from 1 in hierarchy
 * order. It then loads the chosen stage if that stage is unlocked. A stage is unlocked when its
 * number is at most the saved currentStage, which defaults to 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using TMPro;

public class StageSelectManager : MonoBehaviour {

    public Animator transitionAnim;
    public AudioSource click;
    public AudioSource error;

    List<Button> stages = new List<Button>();
	// Use this for initialization
	void Start () {
	    
        foreach(Button b in gameObject.GetComponentsInChildren<Button>())
        {
            if(b.tag == "UI")
            {
                stages.Add(b);
            }
        }

        foreach(Button s in stages)
        {
            int index = stages.IndexOf(s) + 1;

            // Locked stages show ! but stay interactable, so pressing one reaches SceneLoader and
            // plays the error sound; with currentStage 2, the third button (stage 3) is locked.
            if(PlayerPrefs.GetInt("currentStage", 1) < index)
            {
                s.GetComponentInChildren<TextMeshProUGUI>().SetText("!");
                s.interactable = true;
            }
            else
            {
                TextMeshProUGUI label = s.GetComponentInChildren<TextMeshProUGUI>();
                label.SetText(index.ToString());
                label.fontSize = 48f;
                s.interactable = true;
            }
        }

	}

    public void SceneLoader(Button stage)
    {
        // The button's list position gives its stage number, so the second UI button loads scene
        // 1-2.
        if(stages.IndexOf(stage) + 1 <= PlayerPrefs.GetInt("currentStage", 1))
        {
            click.Play();
            string level = "1-" + (stages.IndexOf(stage) + 1).ToString();

            StartCoroutine("LoadSceneAnimation", level);
        }
        else
        {
            error.Play();
        }
    }

    public IEnumerator LoadSceneAnimation(string level)
    {
        transitionAnim.SetTrigger("end");

        // Waits 1.85 s of scaled time for the end transition before loading the stage.
        yield return new WaitForSeconds(1.85f);

        SceneManager.LoadSceneAsync(level);
    }
}
