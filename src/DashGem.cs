using UnityEngine;

public class DashGem : MonoBehaviour {

	private SphereCollider sc;
	
	// Use this for initialization
	void Start () {
		// The trigger radius of 1 is the pickup range; the collider is added at runtime, so none
		// is needed on the prefab.
		sc = gameObject.AddComponent<SphereCollider>();
		sc.radius = 1.0f;
		sc.isTrigger = true;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider other) {
		if (other.gameObject.tag == "Player") {
			//enable dash for the player
			other.gameObject.SendMessage("ActivateDash");

			// The gem is destroyed on pickup, so the dash is granted once.
			Destroy(gameObject);
		}
	}

}
