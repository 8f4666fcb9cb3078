/*
 * Launches hostile fireballs sideways, RESET_TIME seconds apart, while the trap's parent room is
 * on the ActiveRoom layer, and stretches the trap's box collider over its firing range.
 */
using UnityEngine;

public class FireTrap : MonoBehaviour
{
    public float RESET_TIME = 2f;
    float timer;

    public bool isFiringLeft;
    public GameObject fireBallPrefab;
    public float range;
    public int damage;

    private GameObject myRoom;

    // Use this for initialization
	void Start () 
    {
        BoxCollider bc = collider as BoxCollider;
        // Offsets the box by half the range so it runs from the trap outward: range 6 firing left
        // gives center x -3, spanning local x -6 to 0.
        bc.center = new Vector3((range / 2) * (isFiringLeft ? -1 : 1), 0, 0);
        bc.size = new Vector3(range, 1.0f, 1.0f);

        myRoom = gameObject.transform.parent.gameObject;

	}
	
	// Update is called once per frame
	void Update () 
    {
        if (myRoom.layer == LayerMask.NameToLayer("ActiveRoom") && Time.time > timer)
        {
            int direction = (isFiringLeft) ? -1 : 1;
            Vector3 offsetDirection = new Vector3(direction, 0, 0);
            Vector3 spawnPosition = transform.position + offsetDirection*0.5f;

            GameObject fireBall = Instantiate(fireBallPrefab, spawnPosition, Quaternion.identity) as GameObject;
            // SteamTrigger matches on this exact name.
            fireBall.name = "Fireball";
            FireballScript fireBallScript = fireBall.GetComponent<FireballScript>();
            fireBallScript.playerFriendly = false;
            fireBallScript.direction = offsetDirection;
            fireBallScript.damage = damage;

            // timer starts at 0, so the first shot fires as soon as the room is active.
            timer = Time.time + RESET_TIME;
        }
	}
}
