/*
 * Acts as a water trigger zone. It sets its buoyancy density from the player's fill state and
 * marks the player as in water. It refills the bottle when the player leaves. While the player is
 * inside, it points every collected fish's Attack at the player.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pool : MonoBehaviour {
    bool enteredEmpty;
    [SerializeField]
    float poolPower;
    public List<Collider2D> fish;
    private void Start()
    {
        GetFish(fish);
    }
    private void OnTriggerEnter2D(Collider2D c)
    {
        if (c.tag == "Player")
        {
            // Density 0 gives a full bottle no buoyancy. An empty bottle gets density 1 on entry.
            if (c.GetComponent<PlayerController>().isFull)
            {
                enteredEmpty = false;
                this.gameObject.GetComponent<BuoyancyEffector2D>().density = 0;
            }
            if (!c.GetComponent<PlayerController>().isFull)
            {
                enteredEmpty = true;
                this.gameObject.GetComponent<BuoyancyEffector2D>().density = 1;
            }
            // Entering while squirting counts as entering empty.
            if (c.GetComponent<PlayerController>().isSquirting)
            {
                enteredEmpty = true;
            }

            foreach (Collider2D fishi in fish)
            {
                fishi.GetComponent<Attack>().target = c.transform;
            }
        }
    }
    private void OnTriggerStay2D(Collider2D c)
    {
        if (c.tag == "Player")
        {
            c.GetComponent<PlayerController>().isInWater = true;
            if (c.GetComponent<PlayerController>().isFull)
            {
                this.gameObject.GetComponent<BuoyancyEffector2D>().density = 0;
                enteredEmpty = false;
            }
            else if (!enteredEmpty || c.GetComponent<PlayerController>().isSquirting)
            {
                this.gameObject.GetComponent<BuoyancyEffector2D>().density = poolPower;
            }
        }
    }
    private void OnTriggerExit2D(Collider2D c)
    {
        if (c.tag == "Player")
        {
            c.GetComponent<PlayerController>().isInWater = false;
            // Leaving the water always refills the bottle.
            c.GetComponent<PlayerController>().Fill();
            foreach(Collider2D fishi in fish)
            {
                fishi.GetComponent<Attack>().target = null;
            }
        }
    }

    void GetFish(List<Collider2D> f)
    {
        // Searches the box spanned by position ± localScale/2 and keeps colliders named exactly
        // "Fish". Results are added to any list entries already present.
        Collider2D[] whatweFound = Physics2D.OverlapAreaAll((Vector2)this.transform.position + ((Vector2)this.transform.localScale/2), (Vector2)this.transform.position - ((Vector2)this.transform.localScale / 2));

        foreach(Collider2D c in whatweFound)
        {
            if (c.name.Equals("Fish"))
            {
                f.Add(c);
            }
        }
    }
}
