/*
 * Swings the parent back and forth by up to ±maxRotation degrees while counter-rotating this
 * object so it stays level. A Normal-state player landing on top is parented to it and carried
 * along.
 */
using UnityEngine;

public class Swing : MonoBehaviour
{
    Vector3 scale;
    public float speed = 5.0f;
    public float maxRotation = 75.0f;
    bool isPlayer;

    // Update is called once per frame
    void Update()
    {

        this.transform.parent.rotation = Quaternion.Euler(0, 0, maxRotation * Mathf.Sin(Time.time * speed));

        // Cancels the parent's angle: with the parent at 30°, the local rotation is -30°, so the
        // world angle is 0°.
        this.transform.localRotation = Quaternion.AngleAxis(-this.transform.parent.rotation.eulerAngles.z, Vector3.forward);
    }
	void OnCollisionEnter2D(Collision2D collision)
	{
        // Records the player's scale. It serves both the half-height "above" test and the restore
        // on exit.
        if (collision.transform.tag == "Player") scale = collision.transform.localScale;
        PlayerController player = collision.gameObject.GetComponent<PlayerController>();
        bool isNormal = player != null && player.bottleState == PlayerController.BottleState.Normal;
        bool isAbove = collision.transform.position.y - scale.y / 2 > transform.position.y;
        isPlayer = collision.transform.tag == "Player";
        if (isNormal && isAbove && isPlayer)
        {
            collision.transform.SetParent(this.transform);
        }
            
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        if(collision.transform.tag == "Player")
        {
            collision.transform.SetParent(null);
            // Restores the localScale recorded on contact, since the scale may have changed while
            // parented.
            collision.transform.localScale = scale;
        }

    }
}
