using UnityEngine;

/// <summary>
/// Base enemy: attacks in range, chases in sight, returns to where a chase began, otherwise
/// patrols; subclasses supply movement and the attack.
/// </summary>
public class EnemyAI : MonoBehaviour {
    public GameObject[] wayPoints;

    public int health = 1;

    public bool spawnedAtStart;
    public GameObject spawnAtDeath;

    public float defaultSpeed = 3;
    public float dashSpeed = 5;
    public float slowedSpeed = 1.5f;

    public float slowDuration = 1f;

    protected Animator anim;

    protected GameObject player;
    protected Vector3 breakoffPoint = Vector3.zero;

    public int sightRadius = 2;
    public int attackRadius = 1;

    public float attackRate = 1f;

    public int healthPotionDropRate = 10;
    public int manaPotionDropRate = 10;

    protected int targetWayPoint;
    protected float speed = 3;
    protected float attackTimer;
    protected float slowedTimer;

    /////////////
    //Movement Methods
    /////////////
    protected virtual void Move() { }
    protected virtual void ReturnToPath() { }
    protected virtual void ChasePlayer() { }
    //////////////////////////////

    protected void Start() {
	    //Sets anim and player to correct gameObject
        anim = gameObject.GetComponentInChildren<Animator>();
        player = GameObject.Find("Player");

        // Starts full so the first attack in range happens at once.
        attackTimer = attackRate;

        //Move to initial waypoint if there is one
	    if (wayPoints.Length > 0) {
	        transform.position = wayPoints[0].transform.position;
	    }
	    else {
	        Debug.LogWarning("Invalid Waypoint data on: " + gameObject.name);
	    }

        //If there are at least two waypoints  and 2nd one is not null set targetWayPoint = 1 for enemies with patrol points in level data
	    if (wayPoints.Length >= 2 && wayPoints[1] != null) {
	        targetWayPoint = 1;
	    }

        //If enemy is not supposed to be spawned at start then deactivate it
	    if (!spawnedAtStart) {
	        gameObject.SetActive(false);
	    }
	}
	
    protected void Update() {
	    //If enemy is dead then exit
        if (health <= 0) return;

        // A hit slows the enemy until slowedTimer passes; that takes precedence over both normal
        // and chase speed.
        speed = (slowedTimer >= Time.time) ? slowedSpeed : defaultSpeed;

        // Distance uses only x and y, ignoring depth.
        float distanceToPlayer = Mathf.Sqrt(Mathf.Pow(transform.position.x - player.transform.position.x, 2) + Mathf.Pow(transform.position.y - player.transform.position.y, 2));

	    if (attackTimer < attackRate) {
	        attackTimer += Time.deltaTime;
	    }

        //If player is within attack distance and the attack timer is finished then attack
        //Elseif player is within sight radius then chase
        //Elseif the enemy has a breakoff point return to path
        //Else move as per patrol
	    if (distanceToPlayer <= attackRadius) {
	        if (attackTimer >= attackRate) {
	            Attack();
	        }
	    }
	    else if (distanceToPlayer <= sightRadius) {
	        speed = (slowedTimer >= Time.time) ? slowedSpeed : dashSpeed;
            ChasePlayer();
	    }
	    else if (breakoffPoint != Vector3.zero) {
	        ReturnToPath();
	    }
	    else {
	        Move();
	    }
	}

    void OnTriggerEnter(Collider collider) {
        //If collider is tagged as a damaging spell take damage and play death animation/ trigger the spawning of other objects
	    if (collider.tag == "DamagingSpell") {
	        Destroy(collider.gameObject);

	        health--;

	        slowedTimer = Time.time + slowDuration;
	        speed = slowedSpeed;

	        if (health <= 0) {
	            SpawnPickup();
	            player.GetComponent<AudioScript>().PlaySoundRandom("death");


                if (spawnAtDeath == null) {
                    anim.SetTrigger("Death");
                }
                else {
                    // With a death replacement set, the replacement plays the death animation,
                    // lowered by half the collider height to sit on the ground.
                    GameObject deathReplacement = (GameObject)Instantiate(spawnAtDeath);
                    Vector3 newPos = gameObject.transform.position;
                    newPos.y -= gameObject.collider.bounds.size.y* .5f;
                    deathReplacement.transform.position = newPos;
                    deathReplacement.transform.rotation = gameObject.transform.rotation;

                    deathReplacement.GetComponent<Animator>().SetTrigger("Death");

                    Destroy(gameObject);
                }
	        }
	        else {
                anim.SetTrigger("Flinch");
	        }
        }
    }

    ////////////
    //Resets the attack timer, subclasses carry out the attack
    ///////////
    protected virtual void Attack() {
        attackTimer = 0;
    }
    ///////////

    //Spawns health and mana pickups as per drop rates
    protected void SpawnPickup()
    {
        Destroy(gameObject);

        // The int overload excludes 100, so random is 1 to 99. With both rates at 10, 91 to 99
        // drops health and 81 to 90 drops mana.
        int random = Random.Range(1, 100);

        PrefabManager pm = GameObject.Find("PrefabManager").GetComponent<PrefabManager>();

        // Health is checked first, so the two rates share one roll and add up.
        if (random > 100 - healthPotionDropRate)
        {
            GameObject healthPickup = (GameObject)Instantiate(pm.healthPotionPrefab, transform.position, Quaternion.identity);
            healthPickup.name = "HealthPotionPickup";
        }
        else if (random > 100 - healthPotionDropRate - manaPotionDropRate)
        {
            GameObject manaPickup = (GameObject)Instantiate(pm.manaPotionPrefab, transform.position, Quaternion.identity);
            manaPickup.name = "ManaPotionPickup";
        }
    }
}
