using UnityEngine;

public class PlayerUnlocking : MonoBehaviour {
    private bool _hasStaff;
    private bool _hasRedStaff;
    private bool _hasDash;
    private int _staffCharge;

    // Whether the player holds the staff, and the red staff upgrade where that is asked.
    public bool GetStaffStatus(bool redStaffRequired) {
        return _hasStaff && (!redStaffRequired || _hasRedStaff);
    }

    // One charge for each mana potion taken.
    public int GetStaffCharge() {
        return _staffCharge;
    }

    // Sent by DashGem.
    public void ActivateDash() {
        _hasDash = true;
    }

    public bool GetDashStatus() {
        return _hasDash;
    }

    // Pickups are found by name; Altar keeps its prefab's name for "RedStaff".
    void OnTriggerEnter(Collider other) {
        string pickup = other.gameObject.name;
        if (pickup == "Staff") {
            _hasStaff = true;
        } else if (pickup == "RedStaff") {
            _hasRedStaff = true;
        } else if (pickup == "ManaPotionPickup") {
            _staffCharge++;
        } else {
            return;
        }
        Destroy(other.gameObject);
    }
}
