using UnityEngine;

/// <summary>
/// Activates the assigned object in any frame where Space is pressed.
/// </summary>
public class BossSpawner : MonoBehaviour {

	public GameObject prefab;
	
	void Start () {
	
	}


	void Update () {
		if (Input.GetKeyDown(KeyCode.Space)) {
			prefab.SetActive(true);
		}
	}
}
