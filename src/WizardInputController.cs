using UnityEngine;

// Require a character controller to be attached to the same game object
[RequireComponent(typeof(CharacterMotor))]
public class WizardInputController : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake rather than Start, so the motor exists before any Start or Update of this
	/// object reads it.
	/// </summary>
	private CharacterMotor motor;
    private PlayerDraggable playerDraggable;
    private float zPos;
    private GridSystem gridSystem;
    private Animator anim;
    private AudioScript audioScript;

	public bool autoRotate = true;
	public float maxRotationSpeed = 360.0f;

    private Vector3 currentFacing = Vector3.zero;

	float _footstepCooldown = 0f;
	float _footstepDelay = 0.25f;

	/// <summary>
	/// Caches the starting depth; Update pins z to it every frame so the wizard stays on one plane.
	/// </summary>
	void Start() {
        zPos = transform.position.z;		
        // get a reference to our grid system
        gridSystem = GameObject.Find("GridSettings").GetComponent<GridSystem>();
        anim = gameObject.GetComponentInChildren<Animator>();
        playerDraggable = gameObject.GetComponent<PlayerDraggable>();
        // set motor and player to be facing to the right to start.
        currentFacing = Vector3.right;
        // Starts facing right so the first Slerp toward the input has a non-zero vector to turn
        // from.
        transform.rotation = Quaternion.LookRotation(currentFacing, Vector3.up);
        // get the audio script component
        audioScript = gameObject.GetComponent<AudioScript>();
	}
	
	void Awake () {
		motor = GetComponent<CharacterMotor>();
	}
	
	// Update is called once per frame
	void Update () {

        // don't update if we are in GridView
        if (gridSystem.inGridView())
        {
            // Returning here also leaves the motor's last input direction and jump flag in place
            // while the grid view is open.
            return;
        }

        // keep our z constant
        gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, zPos);

        // Get the input vector from kayboard or analog stick
        var directionVector = new Vector3(Input.GetAxis("Horizontal"), 0, 0);

        // update the speed variable for our animator
        anim.SetFloat("Running", Mathf.Abs(Input.GetAxis("Horizontal")));

        // update our footstep cooldown
        if (motor.IsGrounded() && directionVector.x != 0 && _footstepCooldown <= 0f)
        {
            audioScript.PlaySound("movement");
            // With a delay of 0.25 the step sound repeats at most four times a second while
            // grounded and moving.
            _footstepCooldown = _footstepDelay;
        }
        else
        {
            _footstepCooldown -= Time.deltaTime;
        }

        // While dragging, the box side and the input sign pick the clip: moving toward the box
        // pushes, moving away pulls.
        if (anim.GetBool("Dragging"))
        {
            autoRotate = false;
            float boxDirection = playerDraggable.getDirectionToDraggable().x;

            // A zero input counts as the "not left" branch, so standing still beside a box still
            // sets one of Push or Pull.
            if (boxDirection < 0)
            {
                if (directionVector.x < 0)
                {
                    anim.SetBool("Pull", false);
                    anim.SetBool("Push", true);
                }
                else
                {
                    anim.SetBool("Pull", true);
                    anim.SetBool("Push", false);
                }
            }
            else
            {
                if (directionVector.x < 0)
                {
                    anim.SetBool("Pull", true);
                    anim.SetBool("Push", false);
                }
                else
                {
                    anim.SetBool("Pull", false);
                    anim.SetBool("Push", true);
                }
            }
        }
        else
        {
            autoRotate = true;
        }

		motor.inputMoveDirection = directionVector;
		motor.inputJump = Input.GetButton("Jump");
        anim.SetBool("Grounded", motor.IsGrounded());

        if (motor.inputJump)
        {
            // Jump is only triggered outside the Double Jump and Levitate states and outside a
            // transition, so a held button does not retrigger it every frame.
            if (anim.GetCurrentAnimatorStateInfo(0).nameHash != Animator.StringToHash("Base Layer.Double Jump"))
            {
                if (anim.GetCurrentAnimatorStateInfo(0).nameHash != Animator.StringToHash("Base Layer.Levitate") && !anim.IsInTransition(0))
                {
                    anim.SetTrigger("Jump");
                    // play our jump sound
                    audioScript.PlaySound("jump");
                }

            }
        }

        // Auto-rotate - schwing!
        // If we are dragging something, don't auto rotate.
        if (autoRotate && directionVector.sqrMagnitude > 0.01)
        {
            // Slerp with a factor of 5 times deltaTime eases the facing toward the input instead
            // of snapping.
            currentFacing = Vector3.Slerp(currentFacing, directionVector, 5 * Time.deltaTime);
            transform.rotation = Quaternion.LookRotation(currentFacing, Vector3.up);
        }

	}
}
