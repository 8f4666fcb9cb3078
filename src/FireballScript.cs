/*
 * Moves a fireball along direction each frame; one not marked playerFriendly takes damage from the
 * player it touches and is then destroyed.
 */
using UnityEngine;

public class FireballScript : MonoBehaviour {

    public float speed = 10f;
    public bool playerFriendly;
    public Vector3 direction;
    public int damage;

    void Update() {
        // direction is not normalized here, so its length multiplies the speed.
        transform.position += direction * speed * Time.deltaTime;
    }

    void OnTriggerEnter(Collider other) {
        if (!playerFriendly && other.tag == "Player") {
            other.GetComponent<HealthManager>().RemoveHealth(damage);
            Destroy(gameObject);
        }
    }

    // A FireTrap's trigger box is its range; leaving it ends the fireball.
    void OnTriggerExit(Collider other) {
        if (other.GetComponent<FireTrap>() != null) {
            Destroy(gameObject);
        }
    }
}
