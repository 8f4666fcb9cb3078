using UnityEngine;

public class PlayerMarker : MonoBehaviour 
{
    public GameObject Player;

	// Use this for initialization
	void Start ()
    {
 
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Keeps the marker 5 units toward the camera side of the player on z so it draws in front.
        transform.position = Player.transform.position + new Vector3(0f, 0f, -5f);
	}
}
