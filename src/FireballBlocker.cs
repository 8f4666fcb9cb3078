using UnityEngine;

/// <summary>
/// Destroys any object named Fireball that enters this trigger.
/// </summary>
public class FireballBlocker : MonoBehaviour {

	void Start () {
	
	}

	void Update () {
	
	}

	void OnTriggerEnter(Collider c)	{
		if (c.name == "Fireball") {
			Destroy(c.gameObject);
		}
	}
}
