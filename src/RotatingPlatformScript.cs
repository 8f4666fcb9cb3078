/*
 * Swings the platform about its local z axis between startAngle and endAngle, one leg per
 * activation: an Activate message, as PressurePad sends, starts a swing, and reaching the far
 * angle stops it and reverses the target for the next one.
 */
using UnityEngine;

public class RotatingPlatformScript : MonoBehaviour {
    public bool active;
    public float spinCooldown = 1;
    private float nextSpin;
    public float speed = 3f;
    public float startAngle;
    public float endAngle = 90f;

    private float minAngle;
    private float maxAngle;
    private Vector3 angle;

    private bool direction = true;
	// Use this for initialization
	void Start ()
    {
        nextSpin = Time.time;
        // The half-degree margins let a swing count as finished, since Slerp only approaches its
        // target; with 0 and 90 the stops are 0.5 and 89.5.
        minAngle = startAngle + .5f;
        maxAngle = endAngle - .5f;
        angle = new Vector3(0, 0, endAngle);
	}
	
	// Update is called once per frame
	void Update ()
    {
        
        if (active)
        {
            this.transform.localEulerAngles = Vector3.Slerp(this.transform.localEulerAngles, angle, Time.deltaTime * speed);
            if (this.transform.localEulerAngles.z >= maxAngle && direction == true)
            {
                angle = new Vector3(0, 0, startAngle);
                direction = false;
                active = false;
            }
            if (this.transform.localEulerAngles.z <= minAngle && direction == false)
            {
                angle = new Vector3(0, 0, endAngle);
                direction = true;
                active = false;
            }
            
        }
    }

    void Activate()
    {
        active = true;
    }
}
