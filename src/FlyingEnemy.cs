using UnityEngine;

/// <summary>
/// Adds flying movement to EnemyAI's per-frame choice. The enemy loops through its waypoints, flies
/// straight at a player in sight, then returns to where the chase began. Each attack removes 1
/// health.
/// </summary>
public class FlyingEnemy : EnemyAI {
	// Use this for initialization
	void Start () {
	    base.Start();
	    health = 1;
	}
	
	// Update is called once per frame
	void Update () {
	    base.Update();
	}

    protected override void Attack()
    {
        base.Attack();
        player.SendMessage("RemoveHealth", 1);
    }

    protected override void ChasePlayer()
    {
        anim.SetBool("Attack", true);
        Debug.Log(anim);
        // The wider sight radius of 20 is kept from then on, so once a chase starts the player
        // stays in sight from much farther away.
        sightRadius = 20;
        if (breakoffPoint == Vector3.zero) {
	        breakoffPoint = transform.position;
	    }
        transform.position = Vector3.MoveTowards(transform.position, player.transform.position, speed * Time.deltaTime);
    }

    protected override void ReturnToPath()
    {
        transform.position = Vector3.MoveTowards(transform.position, breakoffPoint, speed * Time.deltaTime);
        // Arrival clears the breakoff point, because a zero vector means there is no chase to
        // return from.
        if (transform.position == breakoffPoint) {
            breakoffPoint = Vector3.zero;
        }
    }

    protected override void Move()
    {
        transform.position = Vector3.MoveTowards(transform.position, wayPoints[targetWayPoint].transform.position, speed * Time.deltaTime);

        if (transform.position.x == wayPoints[targetWayPoint].transform.position.x) {
            if (targetWayPoint + 1 >= wayPoints.Length)
            {
                targetWayPoint = 0;
            }
            else
            {
                targetWayPoint++;
            }
        }
    }
}
