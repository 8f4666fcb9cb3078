using UnityEngine;

public class ShowHideRoomScripts : MonoBehaviour
{
    // Use this for initialization
	void Start ()
    {
        // Calling this in Start flips every child renderer, so rooms that begin visible in the
        // editor start hidden.
        toggleShowRoom();
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void toggleShowRoom()
    {
        Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renderers)
        {
            r.enabled = !r.enabled;
        }
    }
}
