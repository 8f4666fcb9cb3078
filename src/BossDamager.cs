using UnityEngine;

/// <summary>
/// Reports contact with an object named Player to the boss's DamagePlayer.
/// </summary>
public class BossDamager : MonoBehaviour {

	public BossAI boss;

	void Start () {
	
	}
	
	void Update () {
	
	}

	void OnTriggerEnter (Collider c) {
		if (c.name == "Player") {
			boss.DamagePlayer();
		}
	}
}
