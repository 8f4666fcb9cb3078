using UnityEngine;

/// <summary>
/// A hit by an object named Fireball damages the boss when inflictDamage is set and stuns it
/// otherwise.
/// </summary>
public class BossWeakPoint : MonoBehaviour {

	public BossAI bossScript;
	public bool inflictDamage;

	void Start () {

	}

	void Update () {
	
	}

	void OnTriggerEnter(Collider c)	{
		if (c.name == "Fireball") {
			if (inflictDamage) {
				bossScript.TakeDamage ();
			}
			else {
				bossScript.Stun();
			}
		}
	}
}
