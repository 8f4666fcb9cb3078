using UnityEngine;

public class HealthManager : MonoBehaviour {
    public int maxHealth = 5;
    public int health;

    private Vector3 _startPosition;

    // In Start rather than Awake, so the start is where the player was placed.
    void Start() {
        health = maxHealth;
        _startPosition = transform.position;
    }

    // Called by BossAI directly and by the enemies through SendMessage.
    public void RemoveHealth(int amount) {
        health -= amount;

        // CameraShake lives on the game camera, the one tagged MainCamera during play.
        GameObject cam = GameObject.FindWithTag("MainCamera");
        if (cam != null && cam.GetComponent<CameraShake>() != null) {
            cam.GetComponent<CameraShake>().PlayerDamageShake();
        }

        // At zero the player goes back to the start with full health.
        if (health <= 0) {
            CharacterMotor motor = GetComponent<CharacterMotor>();
            if (motor != null) {
                motor.setTransformPosition(_startPosition);
            } else {
                transform.position = _startPosition;
            }
            health = maxHealth;
        }
    }

    void OnTriggerEnter(Collider other) {
        // EnemyAI names its health drops so.
        if (other.gameObject.name == "HealthPotionPickup") {
            if (health < maxHealth) {
                health++;
            }
            Destroy(other.gameObject);
        }
    }
}
