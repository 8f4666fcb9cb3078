/*
 * Unlocks the listed grid rooms from a chest. Start adds a trigger sphere of radius 2, and trigger
 * events track whether the Player is inside it. Pressing E inside runs the staff check: a pass
 * spawns opening particles parented to the chest and sets unlocked, and a fail plays the "locked"
 * sound. The next OnTriggerStay then unlocks every room in _roomsToUnlock and clears the flag, so
 * one press unlocks them once.
 */
using UnityEngine;

public class KeyChest : MonoBehaviour {
    private SphereCollider sc;
    public GameObject[] _roomsToUnlock;
    public GameObject _chestOpenParticles;
    public bool _requiredRedStaff;
    private int chargeLevel;
    private bool inChest;
    private bool unlocked = false;

    private int Chest1Start = 7;
    private int Chest1Finish = 15;

    // Use this for initialization
    void Start() {
        sc = gameObject.AddComponent<SphereCollider>();
        sc.radius = 2.0f;
        sc.isTrigger = true;
    }

    // Update is called once per frame
    void Update() {
        if(Input.GetKeyDown(KeyCode.E) && inChest) {
            if(GameObject.Find("Player").GetComponent<PlayerUnlocking>().GetStaffStatus(_requiredRedStaff)) {
                unlocked = true;
                GameObject g = Instantiate(_chestOpenParticles) as GameObject;
                g.transform.position = this.transform.position + Vector3.up * 0.5f;
                g.transform.parent = this.transform;
            } else {
                GameObject.FindGameObjectWithTag("Player").GetComponent<AudioScript>().PlaySoundRandom("locked");
            }
        }
    }

    void OnTriggerEnter(Collider other) {
        if(other.tag == "Player") {
            inChest = true;
        }
    }

    /// <summary>
    /// Fires for any collider inside the trigger, not only the player, and needs a staff charge of
    /// at least 0.
    /// </summary>
    void OnTriggerStay(Collider other) {
        chargeLevel = GameObject.Find("Player").GetComponent<PlayerUnlocking>().GetStaffCharge();
        if(chargeLevel >= 0 && unlocked) {
            foreach(GameObject o in _roomsToUnlock) {
                o.GetComponent<GridSystemRoom>().setUnlocked(true);
                print("Unlocked");
            }
            unlocked = false;
        }
    }

    void OnTriggerExit(Collider other) {
        if(other.tag == "Player") {
            inChest = false;
        }
    }
}
