/*
 * Gives the player a one-time staff upgrade. A trigger sphere added at start tracks whether an
 * object tagged Player is inside it. Pressing Action while inside spawns the upgrade prefab at
 * that player's position, and after that the altar does nothing more.
 */
using UnityEngine;

public class Altar : MonoBehaviour
{
    public GameObject _staffUpgradePrefab;

    private bool _inRange = false;
    private bool _hasBeenUsed = false;

    private SphereCollider sc;

    private GameObject _player;

    // Use this for initialization
    void Start () {
        sc = gameObject.AddComponent<SphereCollider>();
        sc.radius = 2.0f;
        sc.isTrigger = true;
	}
	
	// Update is called once per frame
	void Update () {
	    if (_inRange && !_hasBeenUsed && Input.GetButtonDown("Action")) {
	        UpgradeStaff();
	    }
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            _inRange = true;

            if (_player==null) {
               _player  = other.gameObject; 
            }

        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            _inRange = false;
        }
    }

    private void UpgradeStaff() {
        GameObject staff = (GameObject) Instantiate(_staffUpgradePrefab);
        staff.transform.position = _player.transform.position;
        // Strips the suffix that Instantiate adds to copies, so "X(Clone)" becomes "X" and lookups
        // by the prefab's own name still match.
        staff.name = staff.name.Replace("(Clone)", string.Empty);
        _hasBeenUsed = true;
    }
}
