using UnityEngine;

public class SteamTrigger : MonoBehaviour
{

    // Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter (Collider other) 
    {
        if (other.name == "Fireball")
        {
            // Only an object named exactly "Fireball" starts the steam; FireTrap renames its
            // spawns to that name.
            gameObject.GetComponentInChildren<SteamScript>().ActivateSteam(true);
        }
    }
}
