/*
 * Keeps the EventSystem from staying without a selection: each frame it records the selected
 * object and reselects the last one whenever the selection is cleared.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Initialise_Button : MonoBehaviour {

    EventSystem eventSystem;
    GameObject lastselect;
    // Use this for initialization
    void Start () {

        lastselect = new GameObject();
    }
	
	// Update is called once per frame
	void Update () {

        eventSystem = FindObjectOfType<EventSystem>();

        if(eventSystem.currentSelectedGameObject == null)
        {
            eventSystem.SetSelectedGameObject(lastselect);
        }
        else
        {
            lastselect = eventSystem.currentSelectedGameObject;
        }

	}


}
