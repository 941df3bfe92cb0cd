/*
 * Catches a player who enters while squirting. It holds them at a constant velocity along their
 * squirt's push direction. On exit it restores their entry velocity, refills the bottle and clears
 * isInCloud.
 */
using UnityEngine;

public class WaterCloud : MonoBehaviour {
    [HideInInspector]
    public bool isEnteredSquirting;
    [HideInInspector]
    public Vector2 enteredDir;
    [HideInInspector]
    public Vector2 enteredVel;
    public float cloudSpeed;
    private void OnTriggerEnter2D(Collider2D c)
    {
        if (c.GetComponent<PlayerController>().isSquirting)
        {
            isEnteredSquirting = true;
            enteredDir = c.GetComponent<PlayerController>().NavVector;
            enteredVel = c.attachedRigidbody.velocity;
        }
        
    }

    private void OnTriggerStay2D(Collider2D c)
    {
        if(isEnteredSquirting)
        {
            c.GetComponent<PlayerController>().isInCloud = true;
            // For example, NavVector (0, 1) with cloudSpeed 4 gives velocity (0, -4) on every stay
            // callback.
            c.attachedRigidbody.velocity = -enteredDir * cloudSpeed;
        }
    }
    private void OnTriggerExit2D(Collider2D c)
    {
        if(isEnteredSquirting)
        {
            c.GetComponent<PlayerController>().Fill();
            c.GetComponent<PlayerController>().isInCloud = false;
            c.attachedRigidbody.velocity = enteredVel;
        }
        // The flag is reset on every exit, so each entry is judged afresh.
        isEnteredSquirting = false;

    }
}
