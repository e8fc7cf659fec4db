/*
 * Two static flags, readyToMove and playerView, shared through the class rather than an instance.
 */
using UnityEngine;

public class PlayerInput : MonoBehaviour {

    public static bool readyToMove, playerView;
}
