using UnityEngine;

public class LeverScript : MonoBehaviour {

	public GameObject[] platforms;
	private SphereCollider sc;
	public bool reactivate;
	public float reactivateTimer = 5.0f;
	private float lastPulled;
	private bool activated;

	// Use this for initialization
	void Start () {
		lastPulled = Time.time;
		sc = gameObject.AddComponent<SphereCollider>();
		sc.radius = 1.0f;
		sc.isTrigger = true;
	}
	
	// Update is called once per frame
	void Update () {
		// With reactivate set, platforms get Activate again once the timer passes, then the lever
		// rearms.
		if(lastPulled < Time.time && activated)
		{
			foreach(GameObject platform in platforms)
			{
				platform.SendMessage("Activate");
			}
			if(reactivate)
			{
				activated = false;
			}
		}
	}

	void OnTriggerStay(Collider other) {
		// Activate is sent once per press of the button.
		if (Input.GetButtonDown ("Action") && other.tag == "Player")
		{
			foreach (GameObject platform in platforms)
			{
				platform.SendMessage("Activate");
			}
			if(reactivate)
			{
				lastPulled = Time.time + reactivateTimer;
				activated = true;
			}
		}
	}
}
