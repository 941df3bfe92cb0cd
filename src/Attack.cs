using UnityEngine;

public class Attack : MonoBehaviour {
    public Transform target;
    public float attackSpeed;
    // Update is called once per frame
    void Update() {
        if (target != null) {
            Debug.DrawLine(target.position, transform.position, Color.red);
            // Scaling by deltaTime makes attackSpeed units per second. MoveTowards stops at the
            // target and never overshoots it.
            float step = attackSpeed * Time.deltaTime; // calculate distance to move
            transform.position = Vector2.MoveTowards(transform.position, target.position, step);
        }
    }
}
