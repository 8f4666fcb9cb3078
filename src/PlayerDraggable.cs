using UnityEngine;

public class PlayerDraggable : MonoBehaviour {
    public float reach = 1.5f;

    private Transform _dragged;
    private float _offsetX;
    private Animator _anim;

    void Start() {
        _anim = GetComponentInChildren<Animator>();
    }

    void Update() {
        if (!Input.GetButton("Action")) {
            _dragged = null;
        } else if (_dragged == null) {
            // Grab the nearest Draggable within reach, keeping its x offset from the player while
            // Action is held.
            float nearest = reach;
            foreach (GameObject go in GameObject.FindGameObjectsWithTag("Draggable")) {
                float d = Vector3.Distance(go.transform.position, transform.position);
                if (d <= nearest) {
                    nearest = d;
                    _dragged = go.transform;
                    _offsetX = go.transform.position.x - transform.position.x;
                }
            }
        }

        if (_dragged != null) {
            Vector3 p = _dragged.position;
            _dragged.position = new Vector3(transform.position.x + _offsetX, p.y, p.z);
        }
        _anim.SetBool("Dragging", _dragged != null);
    }

    // From the player to the dragged object; WizardInputController picks push or pull from its x.
    public Vector3 getDirectionToDraggable() {
        if (_dragged == null) {
            return Vector3.zero;
        }
        return _dragged.position - transform.position;
    }

    // The motor lets the player walk into the box it pushes.
    public Transform getDragged() {
        return _dragged;
    }
}
