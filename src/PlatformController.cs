/*
 * A component with a single public bool, enabledToStart, and no behaviour of its own.
 */
using UnityEngine;

public class PlatformController : MonoBehaviour {

    public bool enabledToStart;
}
