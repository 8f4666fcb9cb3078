using UnityEngine;

public class PickupScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Turns 5 degrees every frame, so the spin speed depends on the frame rate.
		transform.Rotate(0, 5, 0);
	}
}
