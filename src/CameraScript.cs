using UnityEngine;

/// <summary>
/// Follows the player at an offset. The camera always tracks the player's height, but tracks its
/// horizontal position only while the player is not close to a wall. Depth keeps its starting
/// value.
/// </summary>
public class CameraScript : MonoBehaviour {

    public GameObject player;
    private WallDistanceScript playerWallDistance;

    public Vector3 offset = new Vector3(0f,4f,-10f);
    private float _damping = 10f;

	// Use this for initialization
	void Start () {
        playerWallDistance = player.GetComponent<WallDistanceScript>();
        transform.position = player.transform.position + offset;
	}
	
	// Update is called once per frame
	void Update () {
        CameraFollowPlayer();
	}


    public void CameraFollowPlayer() {

        Vector3 targetCamPos = transform.position;

        if (!playerWallDistance.closeToWall)
        {
            targetCamPos.x = player.transform.position.x + offset.x;
        }

        targetCamPos.y = player.transform.position.y + offset.y;

        // A factor of 10 times deltaTime closes about a sixth of the gap each frame at 60 frames
        // per second.
        transform.position = Vector3.Lerp(transform.position, targetCamPos, _damping * Time.deltaTime);
    }
}
