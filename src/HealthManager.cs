using UnityEngine;

public class HealthManager : MonoBehaviour {
    public int maxHealth = 5;
    public int health;

    private Vector3 _startPosition;
    private GameObject _startRoom;

    // In Start rather than Awake, so the start is where the player was placed.
    void Start() {
        health = maxHealth;
        _startPosition = transform.position;
        _startRoom = getActiveRoom();
    }

    private GameObject getActiveRoom() {
        foreach (GameObject room in GameObject.FindGameObjectsWithTag("Room")) {
            if (room.layer == LayerMask.NameToLayer("ActiveRoom")) {
                return room;
            }
        }
        return null;
    }

    // Called by BossAI directly and by the enemies through SendMessage.
    public void RemoveHealth(int amount) {
        health -= amount;

        // CameraShake lives on the game camera, the one tagged MainCamera during play.
        GameObject cam = GameObject.FindWithTag("MainCamera");
        if (cam != null && cam.GetComponent<CameraShake>() != null) {
            cam.GetComponent<CameraShake>().PlayerDamageShake();
        }

        // At zero the player goes back to the start with full health, and the room it started in
        // becomes the active one again, as after a dortal passage.
        if (health <= 0) {
            CharacterMotor motor = GetComponent<CharacterMotor>();
            if (motor != null) {
                motor.setTransformPosition(_startPosition);
            } else {
                transform.position = _startPosition;
            }
            health = maxHealth;
            GameObject activeRoom = getActiveRoom();
            if (activeRoom != null) {
                activeRoom.layer = LayerMask.NameToLayer("Room");
            }
            if (_startRoom != null) {
                _startRoom.layer = LayerMask.NameToLayer("ActiveRoom");
            }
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
