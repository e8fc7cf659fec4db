using UnityEngine;

public class Player : MonoBehaviour {

    public float maxJumpVelocity = 12f;
    public float minJumpVelocity = 4f;
    public float gravity = -30f;

    float groundY;
    float velocityY;
    bool grounded = true;

    void Start () {
        groundY = transform.position.y;
    }

    void Update () {
        if (grounded)
        {
            return;
        }

        // Gravity brings the player back down to the height it jumped from.
        velocityY += gravity * Time.deltaTime;
        Vector3 position = transform.position;
        position.y += velocityY * Time.deltaTime;
        if (position.y <= groundY)
        {
            position.y = groundY;
            velocityY = 0;
            grounded = true;
        }
        transform.position = position;
    }

    public void OnJumpInputDown()
    {
        if (grounded)
        {
            velocityY = maxJumpVelocity;
            grounded = false;
        }
    }

    // Releasing the jump early cuts the rise to the minimum speed.
    public void OnJumpInputUp()
    {
        if (velocityY > minJumpVelocity)
        {
            velocityY = minJumpVelocity;
        }
    }
}
