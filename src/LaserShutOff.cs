/*
 * Shows or hides visibleItems together; each LaserShutter call inverts them all and isVisible.
 */
using UnityEngine;
using System.Collections;

public class LaserShutOff : MonoBehaviour {
	public GameObject[] visibleItems;
	public bool isVisible = true;

	// Use this for initialization
	void Start () {
		for (int i = 0; i < visibleItems.Length; i++) {
			visibleItems [i].SetActive (isVisible);
		}
	}


	public IEnumerator LaserShutter() {
		for (int i = 0; i < visibleItems.Length; i++) {
			visibleItems [i].SetActive (!isVisible);
		}

		// Updated after the loop, which used the old value.
		isVisible = !isVisible;

		yield return null;
	}

}
