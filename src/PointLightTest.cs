using UnityEngine;

public class PointLightTest : MonoBehaviour 
{
    public GameObject cubelet;
    public Camera camera;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (Input.GetButtonDown("Fire1"))
        {
            // Random.Range with int arguments returns -3 to 2, since the upper bound is exclusive
            // for ints.
            Instantiate(cubelet, camera.transform.position + camera.transform.forward*5 + new Vector3(Random.Range(-3,3), 0, Random.Range(-3,3)), Quaternion.identity);
        }
	}
}
