using UnityEngine;

/// <summary>
/// Adds ground movement to EnemyAI. At start the enemy drops onto the surface below and can hold a
/// weapon in its right-hand bone. It patrols its waypoints, chases the player along x only while
/// between the first two waypoints, and on attack turns to the player and removes 1 health.
/// </summary>
public class GroundEnemy : EnemyAI {

    bool errorLogged;

    public GameObject giveWeapon;

    void Start()
    {
        base.Start();

        //Currently the game objects are placed in the same height, this will allow them to be on the ground
        RaycastHit hit;
        if (Physics.Raycast(transform.position, Vector3.down, out hit)) {
            transform.position = new Vector3(hit.point.x, hit.point.y, 0);
        }


        //Can add weapon to ground enemy if set in scene

        if (giveWeapon != null) {
            Transform weaponSlot = gameObject.transform.FindChild("Skelle_Walk/Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand");

            GameObject newWeapon = (GameObject)Instantiate(giveWeapon, weaponSlot.position, Quaternion.identity);
            // Parenting to the hand bone makes the weapon follow the animation, and the local
            // rotation is reset to line up with the bone.
            newWeapon.transform.parent = weaponSlot;
            newWeapon.transform.localRotation = Quaternion.identity;
        }
    }

    void Update()
    {
        base.Update();
    }

    protected override void Attack() {
        base.Attack();

        transform.LookAt(player.transform.position, Vector3.up);
        // LookAt points forward at the player, then the half turn leaves the transform's forward
        // axis facing away from the player; Move does the same for waypoints.
        transform.Rotate(Vector3.up, 180);
        anim.SetBool("Attack", true);
        player.SendMessage("RemoveHealth", 1);
    }

    protected override void ChasePlayer() {
        // Between is inclusive and order-sensitive, so chasing needs waypoint 0's x at or below
        // waypoint 1's. With x values 2 and 8, an enemy at 5 chases; with 8 and 2, it never does.
        if (wayPoints.Length >= 2 && Between(transform.position.x, wayPoints[0].transform.position.x, wayPoints[1].transform.position.x)){
            Vector3 playerPosXOnly = new Vector3(player.transform.position.x, transform.position.y, transform.position.z);
            transform.position = Vector3.MoveTowards(transform.position, playerPosXOnly, speed * Time.deltaTime);   
        }
    }

    public bool Between(float num, float value1, float value2) {
        return (num >= value1 && num <= value2);
    }

    protected override void ReturnToPath() { }

    protected override void Move()
    {
        if (wayPoints.Length == 0 || wayPoints[0] == null) {
            // The warning is logged once per enemy rather than every frame.
            if (!errorLogged) {
                Debug.LogWarning("This enemy doesn't have any valid waypoint data", gameObject);
                errorLogged = true;
            }
            return;
        }

        anim.SetBool("Attack", false);

        transform.position = Vector3.MoveTowards(transform.position, wayPoints[targetWayPoint].transform.position, speed * Time.deltaTime);

        transform.LookAt(wayPoints[targetWayPoint].transform.position, Vector3.up);
        transform.Rotate(Vector3.up, 180);

        // Exact comparison works because MoveTowards lands on the target. With 3 waypoints, index
        // 2 wraps back to 0.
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
