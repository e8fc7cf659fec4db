/*
 * Keeps a single audio manager alive across scenes: it plays an intro clip, waits for it to end,
 * then starts the loop track and mutes the intro. Awake also locks and hides the cursor and
 * enables vSync. The fade coroutines step the volume of the object's first AudioSource each frame
 * toward a floor or ceiling.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Manager : MonoBehaviour
{
    /// <summary>
    /// Static, so they outlive scene loads; a Manager waking while lastExit is set clears both.
    /// </summary>
    public static bool isBoot = true, lastExit = false;
    AudioSource source;
    public AudioSource loopSource;

    private void Awake() {
        source = GetComponent<AudioSource>();

        Manager[] managers = FindObjectsOfType<Manager>();

        // A Manager that finds another already present destroys its own object and skips the rest
        // of setup.
        if (managers.Length > 1) {
            foreach (Manager manager in managers) {
                if (manager.gameObject != this.gameObject) {
                    Destroy(this.gameObject);
                    return;
                }
            }
        }

        StartCoroutine(InvokeRealTimeHelper("MuteSong"));

        source.Play();
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        DontDestroyOnLoad(transform.gameObject);
        QualitySettings.vSyncCount = 1;

        if (lastExit) {
            isBoot = lastExit = false;
        }
    }

    IEnumerator InvokeRealTimeHelper(string functionName) {
        // Waits a frame for the intro to start, then until it has played to its end (its time
        // goes back to 0 there, so only isPlaying tells).
        yield return null;
        while (source.isPlaying) {
            yield return null;
        }

        // Calls MuteSong by name on this object's components.
        SendMessage(functionName);
        yield return new WaitForSecondsRealtime(0.1f);
        source.mute = true;
    }

    private void MuteSong() {
        Debug.Log("muted");
        loopSource.Play();
        loopSource.mute = false;
    }

    public void Exit() {
        source.mute = !source.mute;
        Destroy(gameObject);
    }

    public IEnumerator FadeOutMusic(float seconds) {
        source = gameObject.GetComponent<AudioSource>();
        // The clamp makes the volume land exactly on 0.04 so the loop ends; with seconds 2 it
        // drops about 0.5 per second, so from 1 it takes about 1.9 s.
        while (!Mathf.Approximately(source.volume, 0.04f)) {
            source.volume -= Time.deltaTime / seconds;
            source.volume = Mathf.Clamp(source.volume, 0.04f, 1);
            yield return null;
        }

        Debug.Log(source.volume);
        yield return null;
    }

    public IEnumerator FadeUp(float seconds, float maxSound) {
        source = gameObject.GetComponent<AudioSource>();
        while (!Mathf.Approximately(source.volume, maxSound)) {
            source.volume += Time.deltaTime / seconds;
            source.volume = Mathf.Clamp(source.volume, 0, maxSound);
            yield return null;
        }

        Debug.Log(source.volume);
        yield return null;
    }
}
