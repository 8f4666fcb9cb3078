using UnityEngine;

public class CharacterMotor : MonoBehaviour {
    public Vector3 inputMoveDirection = Vector3.zero;
    public bool inputJump;

    public float speed = 6f;
    public float jumpSpeed = 8f;
    public float gravity = 20f;
    public float maxFallSpeed = 20f;

    // Rays start this far inside the collider's edges, so the floor is not taken for a wall.
    private const float _skin = 0.05f;

    private float _verticalSpeed;
    private bool _grounded;
    private Transform _platform;
    private Vector3 _platformLastPosition;
    private bool _ignorePlatform;
    private PlayerDraggable _draggable;

    public bool IsGrounded() {
        return _grounded;
    }

    // Moves the object there with nothing from before (fall speed, platform) acting on it.
    public void setTransformPosition(Vector3 position) {
        transform.position = position;
        _verticalSpeed = 0f;
        _platform = null;
    }

    public void ignoreMovingPlatformOnce() {
        _ignorePlatform = true;
    }

    void Start() {
        _draggable = GetComponent<PlayerDraggable>();
    }

    // Not sent while disabled, so the motor then does nothing.
    void Update() {
        // The raycasts start from the collider; an object without one (GridSettings) is not moved.
        if (collider == null) {
            return;
        }
        float dt = Time.deltaTime;
        Vector3 pos = transform.position;

        // Carried along with the platform stood on last frame.
        if (_platform != null && !_ignorePlatform) {
            pos += _platform.position - _platformLastPosition;
        }
        _ignorePlatform = false;
        _platform = null;

        Bounds b = collider.bounds;
        Vector3 toCenter = b.center - transform.position;

        // Horizontal move, stopped at a solid collider ahead.
        Vector3 move = new Vector3(inputMoveDirection.x, 0f, inputMoveDirection.z) * speed * dt;
        if (move.sqrMagnitude > 0f) {
            Vector3 dir = move.normalized;
            float half = b.extents.x * Mathf.Abs(dir.x) + b.extents.z * Mathf.Abs(dir.z);
            RaycastHit hit;
            if (Cast(pos + toCenter, dir, b.extents, half + move.magnitude, out hit)) {
                float free = hit.distance - half;
                move = dir * (free > 0f ? free : 0f);
            }
            pos += move;
        }

        // Jump from the ground, otherwise fall up to the maximum fall speed.
        if (_grounded && inputJump) {
            _verticalSpeed = jumpSpeed;
        } else {
            _verticalSpeed -= gravity * dt;
            if (_verticalSpeed < -maxFallSpeed) {
                _verticalSpeed = -maxFallSpeed;
            }
        }
        float dy = _verticalSpeed * dt;
        _grounded = false;

        RaycastHit vhit;
        Vector3 vdir = dy > 0f ? Vector3.up : Vector3.down;
        if (Cast(pos + toCenter, vdir, b.extents, b.extents.y + Mathf.Abs(dy) + 0.001f, out vhit)) {
            if (dy > 0f) {
                // Head against a ceiling.
                dy = vhit.distance - b.extents.y;
                _verticalSpeed = 0f;
            } else if (vhit.distance - b.extents.y <= -dy) {
                // Land on the top of what is below.
                dy = b.extents.y - vhit.distance;
                _verticalSpeed = 0f;
                _grounded = true;
                _platform = vhit.collider.transform;
                _platformLastPosition = _platform.position;
            }
        }
        pos.y += dy;

        transform.position = pos;
    }

    // Nearest solid collider (not a trigger, not the object's own, not a box being dragged, which
    // would block pushing) along dir from three rays across the collider's face.
    bool Cast(Vector3 center, Vector3 dir, Vector3 extents, float distance, out RaycastHit nearest) {
        nearest = new RaycastHit();
        bool found = false;
        Vector3 side = dir.y != 0f ? new Vector3(extents.x - _skin, 0f, 0f) : new Vector3(0f, extents.y - _skin, 0f);
        Collider[] own = GetComponentsInChildren<Collider>();
        for (int i = -1; i <= 1; i++) {
            foreach (RaycastHit h in Physics.RaycastAll(center + side * i, dir, distance)) {
                if (h.collider.isTrigger || System.Array.IndexOf(own, h.collider) >= 0
                    || (_draggable != null && h.collider.transform == _draggable.getDragged())) {
                    continue;
                }
                if (!found || h.distance < nearest.distance) {
                    nearest = h;
                    found = true;
                }
            }
        }
        return found;
    }
}
