using UnityEngine;

public class Steam : MonoBehaviour 
{
    public float _steamStrength = 0.2f;

	// Use this for initialization
	void Start () 
    {

	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    /// <summary>
    /// Fires every physics step while the player stays inside, so RideSteam is called repeatedly.
    /// </summary>
    void OnTriggerStay(Collider col)
    {
        if(col.tag == "Player")
        {
            col.GetComponent<PlayerSteamHandler>().RideSteam();
        }
    }
}
