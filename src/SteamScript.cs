/*
 * Runs a steam vent: particle emission marks it as on, and a trigger box heightY tall lifts the
 * player inside it. ActivateSteam casts a ray upward to size the column and hands the vent to a
 * Dortal it hits, while UpdateHeight can set the height directly. The trigger callbacks keep the
 * player's height in dy, raise it by steamForce each physics step and write it back to the player,
 * with inSteam guarding re-entry.
 */
using UnityEngine;

public class SteamScript : MonoBehaviour {

    // Position of the highest platform
    private float heightY;
    public ParticleSystem steamParticles;
    private BoxCollider bc;
    private Vector3 currentPos;
    public float steamForce = 0.05f;
    //Height that has been climbed
    private float dy;
    private bool inSteam;
    private bool leavingSteam;
    private float counter;
    private float seconds;
    public float fall;
    private bool collide;

    private bool findDY;

	private RaycastHit hit;
    private float distance;

    

    // Use this for initialization
    void Start()
    {
        // Scales the inspector value down, so the default 0.05 becomes 0.0005 per step;
        // SetSteamForce stores its argument without this scaling.
        steamForce = steamForce/100;
        steamParticles = gameObject.GetComponentInChildren<ParticleSystem>();
        seconds = 0;
        steamParticles.transform.position = this.transform.position;
        // The system keeps playing with emission off, so later code only toggles enableEmission to
        // show or hide steam.
        steamParticles.Play();
        steamParticles.enableEmission = false;
        bc = gameObject.AddComponent<BoxCollider>();
        bc.isTrigger = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Every box collider on the object, including the one added in Start, is resized each
        // frame to the column height; until a height is set heightY is 0 and the box is flat.
        BoxCollider[] b = gameObject.GetComponents<BoxCollider>();
        foreach (BoxCollider c in b)
        {
            c.size = new Vector3(1.5f, heightY, 1.5f);
            c.isTrigger = true;   
        }
    }

    void TriggerSteam()
    {
        // Toggles emission: a call while emitting turns steam off, otherwise on.
        if (steamParticles.enableEmission == true)
        {
            steamParticles.enableEmission = false;
            return;
        }
        steamParticles.enableEmission = true;
    }

    public void UpdateHeight(float value)
    {
        print("Got into height" + value);
        heightY = value * 2;
        
    }

    public void SteamOn()
    {
        print("going into steam on");
        steamParticles = gameObject.GetComponentInChildren<ParticleSystem>();
        steamParticles.enableEmission = true;
    }

    public void SetSteamForce(float value)
    {
        steamForce = value;
    }

    void OnTriggerEnter(Collider other)
    {
        // Other steam boxes, including instantiated clones, are ignored.
        if(other.gameObject.name == "SteamBox" || other.gameObject.name == "SteamBox(Clone)")
        {
            return;
        }

        if (steamParticles.enableEmission == true && other.gameObject.tag == "Player" && inSteam == false)
        {
            inSteam = true;
            // A player entering above the vent has their height taken now; one entering from below
            // has it taken on the first stay step once they are above the vent.
            if (other.transform.position.y > this.transform.position.y)
            {
                dy = other.transform.position.y;
            }
            else
            {
                findDY = true;
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (steamParticles.enableEmission == true)
        {
            if (other.transform.position.y < this.transform.position.y)
            {
                return;
            }

            if (findDY)
            {
                dy = other.transform.position.y;
                findDY = false;
            }

            if (other.gameObject.name == "Player" && inSteam == true)
            {
                // While the player overlaps a collider named SteamVent within a sphere whose
                // radius is half their height, dy is lowered and the player is not moved, so the
                // next lift starts lower.
                Collider[] hitColliders = Physics.OverlapSphere(other.gameObject.collider.bounds.center, other.gameObject.collider.bounds.extents.y);
                foreach (Collider c in hitColliders)
                {
                    if (c.name == "SteamVent")
                    {
                        dy -= steamForce;
                        return;
                    }
                }

                // Each step adds steamForce to the stored height, not the player's current one, so
                // at the scaled default the player climbs 0.0005 per step from where they entered.
                dy += steamForce;
                other.transform.position = new Vector3(other.transform.position.x, dy, other.transform.position.z);
                other.gameObject.GetComponent<PlayerSteamHandler>().triggerAnim();
            }
        }
    }

    public void ActivateSteam(bool original)
    {
        if (original == true)
        {
            Vector3 origin = this.transform.position;
            if (this.transform.parent != null)
            {
                // Raises the ray origin by the parent's collider height when there is a parent.
                origin.y = origin.y + this.transform.parent.collider.bounds.size.y;
            }

            // Things it hits
            RaycastHit[] hits = Physics.RaycastAll(origin, Vector3.up, 200);
            // The hits come in no set order.
            System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));

            if (hits.Length != 0)
            {
                // First closest object
                hit = hits[0];

                // Remembers if we have found a dortal
                bool found = false;

                // See if there is any dortals
                foreach (RaycastHit h in hits)
                {
                    if (h.distance < hit.distance && h.collider.tag == "Dortal")
                    {
                        hit = h;
                        found = true;
                    }
                }

                // If we haven't found a dortal search the active room
                if (!found)
                {
                    RaycastHit[] activeRoomHits = Physics.RaycastAll(origin, Vector3.up, 200, 1 << LayerMask.NameToLayer("ActiveRoom"));

                    foreach (RaycastHit h in activeRoomHits)
                    {
                        // Any Dortal on the ActiveRoom layer farther than the closest hit replaces
                        // it; with several, the last one in that unsorted array wins.
                        if (h.distance > hit.distance && h.collider.tag == "Dortal")
                        {
                            hit = h;
                            found = true;
                        }
                    }
                }

                distance = hit.distance;
                Debug.Log("I hit: " + hit.collider.gameObject.name);
                if (hit.collider.gameObject.transform.parent != null)
                {
                    Debug.Log("My parent = " + hit.collider.gameObject.transform.parent.gameObject.name);
                }

                //manipulate the distance 
                float offset = 0f;

                // Example: distance 12 passes the 3 and 10 checks, giving offset 8 and heightY 24
                // + 8 = 32; distance 2 keeps offset 0 and heightY 4.
                if(distance > 3f)
                {
                    offset = -0.5f;
                }
                
                if(distance > 10f)
                {
                    offset = 8f;
                }
                if (distance > 15f)
                {
                    offset = 10f;
                }
                if (distance > 20f)
                {
                    offset = 36f;
                }


                heightY = (distance * 2f) + offset;

                if (hit.collider.tag == "Dortal")
                {
                    hit.collider.gameObject.GetComponent<Dortal>().setSteam(true,this);
                }
                else
                {
                    Debug.Log("Hit: " + hit.collider.name);
                }
            }
        }

        // Emission turns on even when nothing was hit or original is false.
        steamParticles.enableEmission = true;

    }

    public float GetSteamForce()
    {
        return steamForce;
    }

    void OnTriggerExit(Collider other)
    {
        if (steamParticles.enableEmission == true)
        {
            // Only the object named Player that is in the steam is released, and its handler is
            // looked up by name.
            if (other.gameObject.name == "Player" && inSteam == true)
            {
                inSteam = false;
                leavingSteam = true;
                GameObject.Find("Player").GetComponent<PlayerSteamHandler>().isFloating(true);
            }
        }
    }

    public void ForceLeave()
    {
        // Clears both flags without touching emission or the player, so a later OnTriggerEnter can
        // capture the player again.
        inSteam = false;
        leavingSteam = false;
    }
}
