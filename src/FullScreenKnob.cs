/*
 * Slides a toggle's knob sideways and flips fullscreen mode on each click. Start places the knob
 * to match the current mode and sets the sign of moveDistance. OnTriggerClick locks the toggle and
 * starts Move, which animates the knob and then unlocks the toggle and reverses moveDistance for
 * the next click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

public class FullScreenKnob : MonoBehaviour {

    Toggle toggle;
    public GameObject fakeKnob;
    public RectTransform knob;
    /// <summary>
    /// Signed x offset for the next slide; its sign alternates, so each click moves the knob the
    /// opposite way from the last.
    /// </summary>
    float moveDistance = 17.9f;
    AudioSource audio;
    EventSystem eventSystem;

	// Use this for initialization
	void Start () {
        toggle = GetComponent<Toggle>();
        audio = GetComponent<AudioSource>();
        eventSystem = FindObjectOfType<EventSystem>();

        if(Screen.fullScreen)
        {
            knob.anchoredPosition = new Vector3(knob.anchoredPosition.x + moveDistance, knob.anchoredPosition.y, 0);
        }

        // When already fullscreen the knob starts 17.9 to the right, so the first slide must be
        // -17.9; windowed keeps +17.9.
        moveDistance = Screen.fullScreen ? -moveDistance : moveDistance;
    }

    public void OnTriggerClick(RectTransform knob)
    {
        toggle.interactable = false;
        // Focus rests on fakeKnob while the toggle is non-interactable, and Move hands it back to
        // this object.
        eventSystem.SetSelectedGameObject(fakeKnob);
        StartCoroutine(Move(knob, moveDistance));
        Screen.fullScreen = !Screen.fullScreen;
    }

    public IEnumerator Move(RectTransform trans, float distanceX)
    {
        audio.Play();
        Vector3 startPos = trans.anchoredPosition;
        Vector3 endPos = new Vector3(trans.anchoredPosition.x + distanceX, trans.anchoredPosition.y, 0f);
        float percentage = 0;
        while (!Mathf.Approximately(trans.anchoredPosition.x, endPos.x))
        {
            // Rising 5 per second, percentage reaches 1 in about 0.2 s; the loop ends once the x
            // reaches endPos.x.
            percentage += Time.deltaTime * 5;
            percentage = Mathf.Clamp01(percentage);
            trans.anchoredPosition = Vector3.Lerp(startPos, endPos, transform.Ease(percentage, 1f));
            yield return null;
        }

        toggle.interactable = true;
        eventSystem.SetSelectedGameObject(gameObject);
        moveDistance = -moveDistance;

    }
}
