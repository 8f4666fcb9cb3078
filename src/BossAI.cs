/*
 * Runs a boss fight as a per-frame state machine. The boss first rises 6.5 units into place. It
 * then turns to face the player's side and fires animator-triggered high and low attacks on
 * timers, showing its weak point only in the window after a low attack. Stun lowers it and shows a
 * damage point for stunCooldown seconds. TakeDamage costs health, and at zero the death animation
 * plays and the object is destroyed once the animator is back in Idle.
 */
using UnityEngine;

public class BossAI : MonoBehaviour {

	public GameObject player;
	public GameObject weakPoint;
	public GameObject damagePoint;

	private Vector3 loweredPosition;
	private Vector3 normalPosition;

	private Animator anim;

	public int health = 3;

	public float rotationSpeed = 10;
	private Vector3 direction = Vector3.left;
	public float rotationCooldown = 5.0f;
	public float lowAttackCooldown = 5.0f;
	public float highAttackCooldown = 5.0f;
	public float stunCooldown = 8.0f;

	private bool spawned;
	private bool stunned;
	private bool dying;
	private bool startedDeathAnim;

	private float rotationTimer;
	private float lowAttackTimer;
	private float highAttackTimer;
	private float stunTimer;

	void Start () {
		anim = gameObject.GetComponentInChildren<Animator>();
		spawned = false;

		normalPosition = transform.position;
		loweredPosition = normalPosition;
		loweredPosition.y -= 6.5f;
		transform.position = loweredPosition;
	}

	// Resets the timers
	private void InitialiseTimers () {
		rotationTimer = 0.0f;
		// The attack timers hold absolute game times, while rotationTimer at zero lets turning
		// toward the player resume at once.
		highAttackTimer = Time.time + highAttackCooldown;
		lowAttackTimer = Time.time + lowAttackCooldown;
	}

	private bool Idle () {
		if (anim.GetCurrentAnimatorStateInfo(0).IsName("Idle")) {
			return true;
		}
		return false;
	}

	private void CheckForDeathAnim() {
		if (anim.GetCurrentAnimatorStateInfo(0).IsName("Death")) {
			startedDeathAnim = true;
		}
	}

	void Update () {
		if (!Spawning()) {
			return;
		}

		bool idleAnim = Idle();

		// Death is detected in two steps: first wait until the animator leaves Idle and reaches
		// Death, then destroy once it returns to Idle. This keeps the Idle frames right after the
		// trigger from removing the boss early.
		if (dying && !idleAnim && !startedDeathAnim) {
			CheckForDeathAnim();
		}
		else if (startedDeathAnim && idleAnim) {
			Destroy(this.gameObject);
		}

		if (dying) {
			return;
		}

		// If stunned, lower and wait 'stunTimer' seconds for player to strike weak point
		if (Time.time < stunTimer) {
			transform.position = Vector3.MoveTowards(transform.position, loweredPosition, 4f*Time.deltaTime);
			if (transform.position == loweredPosition) {
				/* wait with weak point exposed for 'stunTimer' */
			}
			return;
		}
		// Once the stun time is over, UnStun raises the boss 4 units a second each frame, and
		// nothing else runs until it is back in place.
		if (stunned) {
			UnStun();
			return;
		}

		// Rotates towards the side of the arena the player is on
		if (Time.time > rotationTimer) {
			if (player.transform.position.x <= transform.position.x) {
				direction = Vector3.left;
			}
			else {
				direction = Vector3.right;
			}
			float step = rotationSpeed * Time.deltaTime;
			
			Vector3 newDir = Vector3.RotateTowards(transform.forward, direction, step, 0.0f);
			transform.rotation = Quaternion.LookRotation(newDir);
			// The boss keeps turning over several frames and skips attacks until its facing
			// matches the target direction.
			if (newDir != direction) {
				return;
			}	
			weakPoint.SetActive(false);
		}
		else {
			// Until rotationTimer, which LowAttack sets, the boss holds its facing with the weak
			// point exposed.
			weakPoint.SetActive(true);
		}

		// Does the high or low attack
		if (idleAnim && Time.time >= highAttackTimer) {
			HighAttack();
		}
		else if (idleAnim && Time.time >= lowAttackTimer) {
			LowAttack();
		}
	}

	public void DamagePlayer () {
		if (!stunned && !dying) {
			player.GetComponent<HealthManager>().RemoveHealth(1);
		}
	}

	// Waits for the boss to have completed its entrance animation
	private bool Spawning () {
		if (spawned) {
			return true;
		}
		transform.position = Vector3.MoveTowards(transform.position, normalPosition, 2f*Time.deltaTime);
		if (transform.position == normalPosition) {
			spawned = true;
			InitialiseTimers();
		}
		else {
			return false;
		}
		return true;
	}

	public void Stun () {
		if (!dying) {
			stunned = true;
			weakPoint.SetActive(false);
			damagePoint.SetActive(true);
			Flinch();
			stunTimer = Time.time + stunCooldown;
		}
	}

	public void UnStun () {
		if (!dying) {
			stunTimer = 0.0f;
			transform.position = Vector3.MoveTowards(transform.position, normalPosition, 4f*Time.deltaTime);
			if (transform.position == normalPosition) {
				damagePoint.SetActive(false);
				stunned = false;
			}
			else {
				return;
			}
		}
	}

	// Damage the boss, flinch if the boss still has health left,
	// or play death anim if not
	public void TakeDamage () {
		if (!dying) {
			health--;
			if (health <= 0) {
				dying = true;
				anim.SetTrigger("Death_t");
			}
			else {
				weakPoint.SetActive(false);
				InitialiseTimers();
				Flinch();
				UnStun();
			}
		}
	}

	private void LowAttack () {
		anim.SetTrigger("Attack1_t");
		
		// Both timers advance from their previous due times, not from now. A low attack due at 5 s
		// with a cooldown of 5 next falls due at 10 s.
		lowAttackTimer += lowAttackCooldown;
		highAttackTimer += highAttackCooldown;
		rotationTimer = Time.time + rotationCooldown;
	}

	private void HighAttack () {
		anim.SetTrigger("Attack2_t");

		highAttackTimer += highAttackCooldown;
	}

	// Either flinch left or right, depending on game time
	public void Flinch () {
		// Truncated seconds choose the side: 7.9 s gives 7, which is odd, so Flinch2_t plays.
		int time = (int)Time.time;
		if (time % 2 == 0) {
			anim.SetTrigger("Flinch1_t");
		}
		else {
			anim.SetTrigger("Flinch2_t");
		}
	}

}
