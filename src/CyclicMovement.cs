/*
 * Flips the sibling PlatformController's enabledToStart flag each time the SwitchState coroutine
 * runs.
 */
using System.Collections;
using UnityEngine;

public class CyclicMovement : MonoBehaviour
{
    PlatformController controller;

    private void Start() {
        controller = GetComponent<PlatformController>();
    }

    public IEnumerator SwitchState() {
        controller.enabledToStart = !controller.enabledToStart;
        yield return 1f;
    }
}
