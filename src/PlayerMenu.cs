using UnityEngine;

public class PlayerMenu : MonoBehaviour {

    Player player;

	// Use this for initialization
	void Start () {

        player = GetComponent<Player>();
        // Marks that input should drive the menu's player view.
        PlayerInput.playerView = true;

    }
	
	// Update is called once per frame
	void Update () {
	    
        // The "Block" button drives the player's jump in the menu scene.
        if(Input.GetButtonDown("Block"))
        {
            player.OnJumpInputDown();
        }
        else if(Input.GetButtonUp("Block"))
        {
            player.OnJumpInputUp();
        }


	}
}
