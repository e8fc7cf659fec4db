using UnityEngine;
using System.Collections;

public class LeverMove : MonoBehaviour {

    public Vector3 destination;

    /// <summary>
    /// Slides the object from where it stands to destination, eased like the menu slides.
    /// </summary>
    public IEnumerator MoveLocation()
    {
        Vector3 start = transform.position;
        float percentage = 0;

        while (!Mathf.Approximately(percentage, 1f))
        {
            percentage += Time.deltaTime * 1.2f;
            percentage = Mathf.Clamp01(percentage);
            transform.position = Vector3.Lerp(start, destination, transform.Ease(percentage, 1.2f));
            yield return null;
        }
    }
}
