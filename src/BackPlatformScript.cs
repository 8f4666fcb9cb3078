/*
 * Moves a child named Platform back and forth between the positions of children named Back and
 * Front. Each leg ends within 0.1 units of its target, then flips direction and pauses for
 * pushCooldown seconds. Without repeat, the platform also stops after every leg until Activate is
 * called again.
 */
using UnityEngine;

public class BackPlatformScript : MonoBehaviour {

	public float speed = 2f;
	public float pushCooldown = 2f;

    private Transform back;
    private Transform front;
    private Transform platform;

    public bool active = true;
    private bool direction = true;

    public bool repeat;

    private float nextPush;

	// Use this for initialization
	void Start () {
        back = transform.FindChild("Back");
        front = transform.FindChild("Front");
        platform = transform.FindChild("Platform");

        nextPush = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
        if (active && Time.time > nextPush) {
            // MoveTowards never overshoots. At speed 2 and 60 frames per second the platform
            // advances about 0.033 units a frame and lands exactly on the target.
            float distance = speed*Time.deltaTime;

            Vector3 p = platform.position;

            if (direction) {
                platform.position = Vector3.MoveTowards(p, front.position, distance);
            } else {
                platform.position = Vector3.MoveTowards(p, back.position, distance);
            }

            if (direction && Vector3.Distance(platform.position, front.position) < 0.1f) {
                direction = false;

                if (!repeat) {
                    active = false;
                }

                nextPush = Time.time + pushCooldown;
            }
            if (!direction && Vector3.Distance(platform.position, back.position) < 0.1f) {
                direction = true;

                if (!repeat) {
                    active = false;
                }

                nextPush = Time.time + pushCooldown;
            }
        }
	}

    /// <summary>
    /// While moving, this reverses the current leg. While stopped, it resumes in the direction
    /// already set by the last arrival.
    /// </summary>
    void Activate() {
        if (active) {
            direction = !direction;
        }
        else {
            active = true;
        }
    }
}
