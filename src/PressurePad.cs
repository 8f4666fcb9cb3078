using UnityEngine;
using System.Collections.Generic;

public class PressurePad : MonoBehaviour 
{
    /// <summary>
    /// Each platform receives the same "Activate" message on both press and release, so the
    /// receiver must treat it as a toggle.
    /// </summary>
    public GameObject[] platforms;
    public bool active;

    private bool messageSent;
    private SphereCollider sc;
    private int totalObjects;
    private List<string> currentTags;

	// Use this for initialization
	void Start () 
    {
        // The trigger sphere is added at runtime with radius 1; a non-trigger collider on the pad
        // would not fire these callbacks.
        sc = gameObject.AddComponent<SphereCollider>();
        sc.radius = 1f;
        sc.isTrigger = true;
        currentTags = new List<string>();
	}
	
	// Update is called once per frame
	void Update () 
    {
        // messageSent makes each change of active send exactly one round of messages instead of
        // one per frame.
        if (active && !messageSent)
        {
            foreach (GameObject go in platforms)
            {
                go.SendMessage("Activate");
            }

            messageSent = true;
        }

        if (!active && messageSent)
        {
            foreach (GameObject go in platforms)
            {
                go.SendMessage("Activate");
            }
            messageSent = false;
        }
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Draggable" || other.gameObject.tag == "Player" || other.gameObject.tag == "Enemy")
        {
            ObjectEntered(other.gameObject);
            if (totalObjects > 0)
            {
                active = true;
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Draggable" || other.gameObject.tag == "Player" || other.gameObject.tag == "Enemy")
        {
            ObjectLeft(other.gameObject);
            if (totalObjects == 0)
            {
                active = false;
            }
        }
    }

    /// <summary>
    /// Counting is per object: currentTags holds one tag for each object on the pad, so the pad
    /// stays down while a second box still sits on it.
    /// </summary>
    void ObjectEntered(GameObject go)
    {
        totalObjects++;
        currentTags.Add(go.tag);
    }

    void ObjectLeft(GameObject go)
    {
        if (currentTags.Contains(go.tag))
        {
            totalObjects--;
            currentTags.Remove(go.tag);
        }
    }
}
