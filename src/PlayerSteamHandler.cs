using UnityEngine;

public class PlayerSteamHandler : MonoBehaviour {
    // Height lifted by each RideSteam call (one per physics step in the steam).
    public float rideStep = 0.05f;

    private bool _floating;
    private Animator _anim;
    private CharacterMotor _motor;

    void Start() {
        _anim = GetComponentInChildren<Animator>();
        _motor = GetComponent<CharacterMotor>();
    }

    // Floating lasts until the motor is grounded again.
    void Update() {
        if (_floating && _motor.IsGrounded()) {
            isFloating(false);
        }
    }

    // SteamScript calls this every step the steam lifts the player.
    public void triggerAnim() {
        _anim.SetTrigger("Levitate");
    }

    // SteamScript calls this as the player leaves the steam.
    public void isFloating(bool floating) {
        _floating = floating;
        _anim.SetBool("Floating", floating);
    }

    // Steam.cs: one step up through the motor, so no fall speed builds up while riding.
    public void RideSteam() {
        _motor.setTransformPosition(transform.position + Vector3.up * rideStep);
        triggerAnim();
    }
}
