/*
 * Lets the player drag a room around a grid view with the mouse once the player holds the staff,
 * then commits or rejects where it lands. Mouse down lifts the room toward the camera and frees it
 * from its Dortal links. Drag follows the cursor and decides placement from the cursor's screen
 * height. Mouse up lowers the room, undoes the move if it was colliding, then calls checkPlaced
 * and snaps to the nearest Dortal link. checkPlaced sets the scale, swaps cover-plane layers and
 * notifies GridSystem. OnMouseUp, LateUpdate and Update pass flags along so that collision
 * callbacks see a one-frame "just dropped" window; Update also relayers children and retextures
 * the cover plane each frame.
 */
using System.Collections;
using UnityEngine;

public class GridSystemRoom : MonoBehaviour
{
    private Vector3 _mouseDownPosition = Vector3.zero;
    /// <summary>
    /// Screen point of the lifted room; its z is reused as the depth for every ScreenToWorldPoint
    /// call during the drag.
    /// </summary>
    private Vector3 _objectScreenPoint = Vector3.zero;
    /// <summary>
    /// World offset from cursor to room at mouse down; the drag applies it divided by the camera's
    /// orthographicSize.
    /// </summary>
    private Vector3 _offset = Vector3.zero;
    /// <summary>
    /// Last position reached while not colliding; OnMouseUp falls back to it when the drop overlaps
    /// a placed room.
    /// </summary>
    private Vector3 _previousPosition;
    private bool _isColliding;
    public bool _roomIsUnlocked;
    public bool _roomIsPlaced;
    public bool _roomIsPlacedAtTop;
    /// <summary>
    /// Uniform scale of an unplaced room; hovering grows it to twice this, so 0.3 becomes 0.6.
    /// </summary>
    public float _roomNotPlacedSize = 0.3f;
    /// <summary>
    /// Lerp rate: at 60 fps, 3 * (1/60) moves the scale 5% of the remaining gap each frame.
    /// </summary>
    public float _damping = 3f;
    private Bounds _thisRoomBounds;
    /// <summary>
    /// Position at mouse down, before the forward jump; collision snap-back and checkPlaced return
    /// the room here.
    /// </summary>
    private Vector3 _positionBeforeMovement;
    private LayerMask _lastLayerMask;
    private GridSystem _gridSystem;
    private bool _isHovering;
    /// <summary>
    /// First direct child tagged RoomCoverPlane; Update sets its texture every frame, so a missing
    /// one fails there.
    /// </summary>
    private GameObject _myRoomPlane;
    /// <summary>
    /// Set the first frame the room is on the ActiveRoom layer and never cleared; it chooses the
    /// visited texture over the new one.
    /// </summary>
    private bool _hasBeenExplored;
    private Texture2D _roomActive;
    private Texture2D _roomVisited;
    private Texture2D _roomNew;
    private Vector3 _proposedPosition;
    /// <summary>
    /// The two vectors cancel: the room moves 10 toward the camera on mouse down and back on mouse
    /// up.
    /// </summary>
    private Vector3 _jumpForwardVec = new Vector3(0, 0, -10);
    private Vector3 _jumpBackVec = new Vector3(0, 0, 10);
    private bool _isBeingDragged;
    /// <summary>
    /// Set by OnMouseUp and turned into _hasJustFinishedDragging in LateUpdate. Update clears that
    /// flag the next frame, after that frame's physics callbacks have read it.
    /// </summary>
    private bool _setFinishedDrag;
    private bool _hasJustFinishedDragging;
    private bool _isConnectedByDortal;
    /// <summary>
    /// Requested from outside; LateUpdate turns it into a forced placement plus
    /// _placementVerificationLoop. If a placed room collides during that frame, OnCollisionEnter
    /// unplaces this room instead of shaking it.
    /// </summary>
    private bool _needsVerifiedPlacement;
    private bool _placementVerificationLoop;



    /// <summary>
    /// Seconds elapsed in the current shake; a shared field, so overlapping shakes advance the same
    /// counter.
    /// </summary>
    private float _animationShakeCount;
    private float _animationRotCount;
    private Vector3 _savedPosition;


    //adjust these values for improved shakiness/accuracy of shakiness
    private float _shake = 1.4f;
    private float _shakeDecay = 0.004f;


    private PlayerUnlocking _playerUnlocking;
    /// <summary>
    /// Latched true once PlayerUnlocking reports the staff; nothing here sets it back to false.
    /// </summary>
    private bool _playerHasStaff;
    private GridMultiSelect _gridMultiSelect;

    /// <summary>
    /// Textures for the cover plane's active, visited and new states, and the multi-select that is
    /// told a room consumed the click.
    /// </summary>
    public void Init(Texture2D roomActive, Texture2D roomVisited, Texture2D roomNew, GridMultiSelect gridMultiSelect) {
        _roomActive = roomActive;
        _roomVisited = roomVisited;
        _roomNew = roomNew;
        _gridMultiSelect = gridMultiSelect;
    }

    public void setGridView(GridSystem gridSystem) {
        _gridSystem = gridSystem;
    }

    public bool isRoomPlaced() {
        return _roomIsPlaced;
    }

    public void setPlaced(bool value) {
        _roomIsPlaced = value;
    }

    /// <summary>
    /// Unlocking or locking always clears placement and shows or hides the whole object.
    /// </summary>
    public void setUnlocked(bool value) {
        _roomIsUnlocked = value;
        setPlaced(false);
        gameObject.SetActive(_roomIsUnlocked);
    }

    public bool isUnlocked() {
        return _roomIsUnlocked;
    }

    public Bounds getBounds() {
        return _thisRoomBounds;
    }

    public bool isConnectedByDortal() {
        return _isConnectedByDortal;
    }

    public void setConnectedByDortal(bool isConnected) {
        _isConnectedByDortal = isConnected;
    }

    // Use this for initialization
    void Start()
    {
        _previousPosition = transform.position;
        _positionBeforeMovement = _previousPosition;

        // Computed once here; later moves reach it only through offsetBounds.
        _thisRoomBounds = FindBounds();

        gameObject.SetActive(_roomIsUnlocked);
        gameObject.AddComponent<MeshRenderer>();
        renderer.material.shader = Shader.Find("Custom/OutlineShader");
        _lastLayerMask = gameObject.layer;
        // checkPlaced calls _gridSystem.UpdateManager, so setGridView must run before Start.
        checkPlaced();

        foreach (Transform childTrans in transform) {
            if (childTrans.gameObject.tag == "RoomCoverPlane") {
                _myRoomPlane = childTrans.gameObject;
                break;
            }
        }

        //temp method of getting staff issue
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        _playerUnlocking = player.GetComponent<PlayerUnlocking>();
    }

    /// <summary>
    /// Runs for about half a second of frame time. Each frame the jitter radius shrinks by
    /// _shakeDecay, so after 0.5 s at 60 fps it falls by about 30 × 0.004 = 0.12. _shake is restored
    /// at the end, so every shake starts alike.
    /// </summary>
    IEnumerator AnimateRoomShake() {
        float shake = _shake;
        while (_animationShakeCount < 0.5f) {
            transform.position = _savedPosition + Random.insideUnitSphere * _shake;
            _shake -= _shakeDecay;

            _animationShakeCount += Time.deltaTime;
            yield return 0;
        }
        _animationShakeCount = 0;
        _shake = shake;
        transform.position = _savedPosition;
    }


    /// <summary>
    /// Reacts only when this room and the other room are both placed and this room is not held by a
    /// Dortal link. During placement verification the room is unplaced and shrunk, and both flags
    /// are cleared. Otherwise it is marked colliding, and a hit in the frame after a drop sends it
    /// back to its pre-drag x and y at z 2 and starts a shake.
    /// </summary>
    void OnCollisionEnter(Collision c) {
        //Room 1 = this script
        //Room 2 = the collider - c.gameObject.GetComponent<GridSystemRoom>() 
        if (c.gameObject.tag == "Room" && c.gameObject.GetComponent<GridSystemRoom>()._roomIsPlaced
            && _roomIsPlaced && !_isConnectedByDortal) {
            if (_placementVerificationLoop) {
                _roomIsPlaced = false;
                checkPlaced();
                _placementVerificationLoop = false; //break out of infinite loop
                _hasJustFinishedDragging = false;
                return;
            }

            _isColliding = true;
            if (!_isBeingDragged && _hasJustFinishedDragging) {
                _hasJustFinishedDragging = false;
                transform.position = new Vector3(_positionBeforeMovement.x, _positionBeforeMovement.y, 2);
                _savedPosition = transform.position;
                StartCoroutine(AnimateRoomShake());
            }
        }
    }

    void OnCollisionExit(Collision c) {
        if (c.gameObject.tag == "Room" && c.gameObject.GetComponent<GridSystemRoom>()._roomIsPlaced) {
            _isColliding = false;
        }
    }

    /// <summary>
    /// Only in grid view with the staff. Rotation and z are frozen so the physics body stays on the
    /// lifted plane. _previousPosition is taken before the jump and the offset after it. Dortal
    /// links are closed first so the room can move, and the cleared flag lets collisions count
    /// again.
    /// </summary>
    void OnMouseDown()
    {
        if (_gridSystem.inGridView() && _playerHasStaff) {
            rigidbody.constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ
                                    | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezePositionZ;
            _previousPosition = transform.position;
            _positionBeforeMovement = _previousPosition;
            gameObject.transform.position += _jumpForwardVec;
            _objectScreenPoint = Camera.main.WorldToScreenPoint(gameObject
                                                                    .transform.position);
            _offset = gameObject.transform.position -
                      Camera.main.ScreenToWorldPoint(
                          new Vector3(Input.mousePosition.x, Input.mousePosition.y
                                                             , _objectScreenPoint.z));

            _mouseDownPosition = new Vector3(Input.mousePosition.x,
                                             Input.mousePosition.y, 0);
            DisconnectDortals();
            _gridMultiSelect.clickWasHandled();
            _isBeingDragged = true;
            _isConnectedByDortal = false;
        }
    }

    void OnMouseDrag()
    {
        if (_gridSystem.inGridView() && _playerHasStaff) {
            Vector3 mousePoint = new Vector3(
                Input.mousePosition.x,
                Input.mousePosition.y, _objectScreenPoint.z);
            // Cursor bands set placement: with a screen height of 800, y between 200 and 600
            // counts as placed and y above 600 as placed at top. Below 200, neither flag is set.
            _roomIsPlaced = mousePoint.y > Screen.height * 0.25f &&
                            mousePoint.y < Screen.height * 0.75f;
            _roomIsPlacedAtTop = mousePoint.y > Screen.height * 0.75f;

            // While colliding, _previousPosition keeps the last free spot instead of following the
            // cursor.
            if (!_isColliding) {
                _previousPosition = gameObject.transform.position;
            }

            Vector3 curWorldPoint =
                Camera.main.ScreenToWorldPoint(mousePoint);
            if (gameObject.transform.localScale !=
                Vector3.one) {
                // An unplaced, scaled room corrects the world point by orthographicSize / 80; for
                // a size of 40 this divides by 0.5, doubling the point.
                curWorldPoint = curWorldPoint / (Camera.main.orthographicSize / 80);
            }
            Vector3 curPosition = curWorldPoint + _offset /
                                  Camera.main.orthographicSize;
            gameObject.transform.position = curPosition;
        }
    }

    void OnMouseUp()
    {
        if (_gridSystem.inGridView() && _playerHasStaff) {
            // A room still scaled at release is repositioned without the /80 correction used
            // during the drag.
            if (gameObject.transform.localScale !=
                Vector3.one) {
                Vector3 mousePoint = new Vector3(
                    Input.mousePosition.x,
                    Input.mousePosition.y, _objectScreenPoint.z);
                Vector3 curWorldPoint =
                    Camera.main.ScreenToWorldPoint(mousePoint);
                Vector3 curPosition = curWorldPoint + _offset /
                                      Camera.main.orthographicSize;
                gameObject.transform.position = curPosition;
            }

            // The collision fallback comes first, since _previousPosition was recorded at drag depth.
            if (_isColliding) {
                // Reverting happens before the +10 jump back, because _previousPosition was
                // recorded at the lifted depth.
                transform.position = _previousPosition;
            }
            gameObject.transform.position += _jumpBackVec;
            // Between drags the body is fully frozen, so physics contacts do not push a dropped
            // room.
            rigidbody.constraints = RigidbodyConstraints.FreezeAll;

            checkPlaced();
            doDortalConnectionCheck();

            _isBeingDragged = false;
            _setFinishedDrag = true;
        }
    }

    /// <summary>
    /// Runs on every frame the cursor stays over the room, so a new DoMouseOver coroutine starts
    /// each of those frames.
    /// </summary>
    void OnMouseOver() {
        if (!_roomIsPlaced) {
            _isHovering = true;
            StartCoroutine(DoMouseOver());
        }
    }

    void OnMouseExit() {
        if (!_roomIsPlaced && !_isBeingDragged) {
            _isHovering = false;
            StartCoroutine(DoMouseLeave());
        }
    }

    /// <summary>
    /// Grows an unplaced room toward twice its unplaced size. It stops on reaching it, when
    /// hovering ends, when placement happens, or immediately if a drag is under way.
    /// </summary>
    private IEnumerator DoMouseOver() {
        if (!_isBeingDragged) {
            Vector3 desiredSize = new Vector3(_roomNotPlacedSize * 2, _roomNotPlacedSize * 2,
                                              _roomNotPlacedSize * 2);
            while (gameObject.transform.localScale != desiredSize && _isHovering && !_roomIsPlaced) {
                //If in gridview and has not been placed correctly yet
                gameObject.transform.localScale = Vector3.Lerp(
                    gameObject.transform.localScale, desiredSize,
                    _damping * Time.deltaTime);
                yield return 0;
            }
        }
    }

    /// <summary>
    /// Shrinks back to the unplaced size and stops if hovering starts again or the room becomes
    /// placed.
    /// </summary>
    private IEnumerator DoMouseLeave() {
        Vector3 desiredSize = new Vector3(_roomNotPlacedSize, _roomNotPlacedSize, _roomNotPlacedSize);
        while (gameObject.transform.localScale != desiredSize && !_isHovering && !_roomIsPlaced) {
            //If in gridview and has not been placed correctly yet
            gameObject.transform.localScale = Vector3.Lerp(
                gameObject.transform.localScale, desiredSize,
                _damping * Time.deltaTime);
            yield return 0;
        }
    }

    void LateUpdate() {
        if (_setFinishedDrag) {
            _setFinishedDrag = false;
            _hasJustFinishedDragging = true;
        }

        // Verification waits for the drop window, so the forced placement only happens after the
        // room has been released.
        if (_needsVerifiedPlacement && _hasJustFinishedDragging) {
            _placementVerificationLoop = true;
            _needsVerifiedPlacement = false;
            _roomIsPlaced = true;
        }
    }

    void FixedUpdate() {
    }

    // Update is called once per frame
    void Update()
    {
        //Reset hasJustFinishedDragging on the "frame after dragging finished"
        if (_hasJustFinishedDragging) {
            // The drop window lasts from LateUpdate until this Update, which spans the next
            // frame's physics callbacks.
            _hasJustFinishedDragging = false;
        }

        //Reset hasJustFinishedDragging on the "frame after dragging finished" verification that it has been placed in the correct spot
        if (_placementVerificationLoop) {
            // If no collision cancelled verification during that frame, placement is confirmed
            // here.
            _placementVerificationLoop = false;
            _roomIsPlaced = true;
        }

        // Polled every frame until the staff is reported.
        if (!_playerHasStaff && _playerUnlocking.GetStaffStatus(false)) {
            _playerHasStaff = true;
        }

        // The layer is the signal for the room the player is in; all descendants are relayered to
        // match each frame.
        if (gameObject.layer == LayerMask.NameToLayer("ActiveRoom")) {
            changeLayerToggle(true, gameObject.transform);
            if (_myRoomPlane == null) {
                Debug.Log("myRoomPlane: " + _myRoomPlane);
                Debug.Log("New plane: " + _roomActive);
            }
            _myRoomPlane.renderer.material.mainTexture =
                _roomActive;
            if (!_hasBeenExplored) {
                _hasBeenExplored = true;
            }
        } else {
            changeLayerToggle(false, gameObject.transform);
            if (_hasBeenExplored) {
                _myRoomPlane.renderer.material.mainTexture =
                    _roomVisited;
            } else {
                _myRoomPlane.renderer.material.mainTexture =
                    _roomNew;
            }
        }
        _lastLayerMask = gameObject.layer;
    }

    /// <summary>
    /// Walks the whole hierarchy. Objects on the CoverPlane, NonePlacedRoom, PlayerMarker or Dortal
    /// layers, or named SteamVent, keep their layer, but their children are still visited.
    /// </summary>
    private void changeLayerToggle(bool isActiveRoom, Transform trans) {
        if (isActiveRoom) {
            //Collider excluded below = The _roomIsPlaced = false coverPlane
            // "NonePlacedRoom" = that new coverPlane layer
            if (trans.gameObject.layer != LayerMask.NameToLayer("CoverPlane") &&
                trans.gameObject.layer != LayerMask.NameToLayer("NonePlacedRoom") &&
                trans.gameObject.layer != LayerMask.NameToLayer("PlayerMarker") &&
                trans.gameObject.layer != LayerMask.NameToLayer("Dortal") &&
                trans.gameObject.name != "SteamVent") {
                trans.gameObject.layer = LayerMask.NameToLayer("ActiveRoom");
            }
        } else if (trans.gameObject.layer != LayerMask.NameToLayer("CoverPlane") &&
                   trans.gameObject.layer != LayerMask.NameToLayer("NonePlacedRoom") &&
                   trans.gameObject.layer != LayerMask.NameToLayer("PlayerMarker") &&
                   trans.gameObject.layer != LayerMask.NameToLayer("Dortal") &&
                   trans.gameObject.name != "SteamVent") {
            trans.gameObject.layer = LayerMask.NameToLayer("Room");
        }

        foreach (Transform childTrans in trans) {
            changeLayerToggle(isActiveRoom, childTrans);
        }
    }

    /// <summary>
    /// Swaps CoverPlane and NonePlacedRoom layers. Once an object is swapped its children are not
    /// visited; any other object passes the call on to its children.
    /// </summary>
    private void changeCoverPlane(bool isPlacedRoom, Transform trans) {
        if (isPlacedRoom) {
            if (trans.gameObject.layer ==
                LayerMask.NameToLayer("NonePlacedRoom")) {
                trans.gameObject.layer =
                    LayerMask.NameToLayer("CoverPlane");
                return;
            }
        } else if (trans.gameObject.layer ==
                   LayerMask.NameToLayer("CoverPlane")) {
            trans.gameObject.layer = LayerMask.NameToLayer("NonePlacedRoom");
            return;
        }

        foreach (Transform childTrans in trans) {
            changeCoverPlane(isPlacedRoom, childTrans);
        }
    }

    /// <summary>
    /// The room the player is in can never end unplaced: it is moved back to its pre-drag spot and
    /// marked placed. Placed rooms get scale 1, and unplaced rooms the shrunken size.
    /// </summary>
    public void checkPlaced() {
        if (!_roomIsPlaced && gameObject.layer == LayerMask.NameToLayer("ActiveRoom")) {
            transform.position = _positionBeforeMovement;
            _roomIsPlaced = true;
        }
        if (_roomIsPlaced) {
            gameObject.transform.localScale = Vector3.one;
        } else {
            gameObject.transform.localScale = new Vector3(
                _roomNotPlacedSize, _roomNotPlacedSize,
                _roomNotPlacedSize);
        }

        changeCoverPlane(_roomIsPlaced, gameObject.transform);
        _gridSystem.UpdateManager();
    }

    /// <summary>
    /// Every Dortal in the hierarchy, including inactive-free children found by
    /// GetComponentsInChildren, is closed with true.
    /// </summary>
    public void DisconnectDortals() {
        Dortal[] dortals = GetComponentsInChildren<Dortal>();
        foreach (Dortal dortal in dortals) {
            dortal.CloseConnection(true);
        }
    }

    /// <summary>
    /// Among child Dortals whose checkConnections is true and that have a connection, the one
    /// nearest its partner wins; on equal distances the first found is kept. The whole room is
    /// moved by that gap, less one unit per SpawnPoint under the partner, along the direction from
    /// that spawn point to this Dortal. For example, a gap of (4,0,0) and one spawn point in line
    /// along x give a move of (3,0,0).
    /// </summary>
    public void doDortalConnectionCheck() {
        Dortal[] dortals = GetComponentsInChildren<Dortal>();
        float closestDist = float.MaxValue;
        Dortal closestDortal = null;

        foreach (Dortal dortal in dortals) {
            bool isPortalled = dortal.checkConnections();

            if (isPortalled && dortal.getConnection()) {
                float dist = (dortal.getConnectedDortalPos() - (dortal.gameObject.transform.position)).magnitude;
                if (dist < closestDist) {
                    closestDortal = dortal;
                    closestDist = dist;
                }
            }
        }

        if (closestDortal != null) {
            Vector3 portalDistance = (closestDortal.getConnectedDortalPos() -
     (closestDortal.gameObject.transform.position));
            Transform[] partnerTransforms = closestDortal.getDortal().GetComponentsInChildren<Transform>();
            foreach (Transform thatTrans in partnerTransforms) {
                if (thatTrans.tag == "SpawnPoint") {
                    portalDistance -= (closestDortal.gameObject.transform.position -
     thatTrans.position).normalized;
                }
            }
            gameObject.transform.position += portalDistance;
            _isConnectedByDortal = true;
        }
    }
    /// <summary>
    /// The box starts as a point at the mean of the child renderer centres, then grows to enclose
    /// every direct child's renderer bounds.
    /// </summary>
    public Bounds FindBounds() {
        Vector3 center = Vector3.zero;
        int rendered = 0;
        foreach (Transform child in gameObject.transform) {
            if (child.gameObject.renderer) {
                center += child.gameObject.renderer.bounds.center;
                rendered++;
            }
        }

        // With no rendered children the result is a division by zero.
        center /= rendered;
        Bounds bounds = new Bounds(center, Vector3.zero);

        foreach (Transform child in gameObject.transform) {
            if (child.gameObject.renderer) {
                bounds.Encapsulate(child.gameObject.renderer.bounds);
            }
        }
        return bounds;
    }

    /// <summary>
    /// Shifts the cached bounds without recomputing them from renderers.
    /// </summary>
    public void offsetBounds(Vector3 offsetBy) {
        _thisRoomBounds.center += offsetBy;
    }

    public void setNeedsPlacementVerification(bool needsVerification) {
        _needsVerifiedPlacement = needsVerification;
    }
}
