using UnityEngine;

/// <summary>
/// Shakes the camera by moving its local position to a random point within shakeAmount each frame.
/// Each frame also counts the duration down by decreaseFactor per second, and the camera snaps back
/// to zero when the time runs out. A new request replaces any time left.
/// </summary>
public class CameraShake : MonoBehaviour {

    public Camera cam;
    private float shakeDuration;

    public float shakeAmount = 0.7f;
    public float decreaseFactor = 1.0f;


    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (shakeDuration > 0) {
            cam.transform.localPosition = Random.insideUnitSphere * shakeAmount;
            shakeDuration -= Time.deltaTime * decreaseFactor;

            if (shakeDuration <= 0) {
                shakeDuration = 0f;
                cam.transform.localPosition = Vector3.zero;
            }
        }
	}

    public void SetScreenShake(float duration) {
        shakeDuration = duration;
    }
    public void PlayerDamageShake()
    {
        shakeDuration = 0.2f;
    }
}
