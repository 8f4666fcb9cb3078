/*
 * Each frame sets closeToWall if a ray left or right along world x meets the Wall layer within
 * wallDistance units.
 */
using UnityEngine;

public class WallDistanceScript : MonoBehaviour {
    public bool closeToWall;
    public float wallDistance = 8;
    private int wallLayerMask;

	// Use this for initialization
	void Start ()
    {
        // Turns the layer index into a one-bit mask for the raycasts.
        wallLayerMask = 1 << LayerMask.NameToLayer("Wall");
	}
	
	// Update is called once per frame
	void Update ()
    {
        CheckWallDistance();
	}

    public void CheckWallDistance()
    {
        Ray rightRay = new Ray(this.transform.position, Vector3.right);
        Ray leftRay = new Ray(this.transform.position, -Vector3.right);

        // Reset first, so the flag clears once no wall is in range on either side.
        closeToWall = false;

        RaycastHit hit;
        if (Physics.Raycast(rightRay, out hit, wallDistance, wallLayerMask))
        {
            closeToWall = true;
        }

        if (Physics.Raycast(leftRay, out hit, wallDistance, wallLayerMask))
        {
            closeToWall = true;
        }
    }
}
