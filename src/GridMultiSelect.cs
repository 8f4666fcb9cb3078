/*
 * Lets a player who has the staff drag a box in grid view to select rooms that are placed and
 * unlocked, then carry them with the mouse until the next click drops them. Update records
 * presses, and LateUpdate, which runs after every script's Update, starts a box only if no other
 * script called clickWasHandled that frame. On release the box and each room's bounds are compared
 * in GUI screen space, and hits are collected with their dortals disconnected. Dropping runs
 * placement and dortal checks on each carried room. Init must run before the first Update or
 * FixedUpdate.
 */
using UnityEngine;
using System.Collections.Generic;

public class GridMultiSelect : MonoBehaviour {
    private Vector3 _lastMousePosition = Vector3.zero;

    bool _wasClick;
    bool _clickHandled;
    bool _performingMultiSelect = false;
    bool _roomsAreMoving = false;

    GridSystem _gridSystem;
    GameObject[] _rooms;

    List<GameObject> _movingRooms;

    Vector3 mouseDownLocation;
    Vector3 mouseUpLocation;
    Vector3 mouseDownLocationUI;
    Vector3 mouseUpLocationUI;

    PlayerUnlocking _playerUnlocking;
    bool _playerHasStaff = false;

    Rect _debugRect;

	// Use this for initialization
	void Start () {
	
	}

    public void Init(GridSystem gridSystem){
        _gridSystem = gridSystem;
        _rooms = _gridSystem.getRooms();

        _movingRooms = new List<GameObject>();

        // This needs a GameObject tagged Player that has a PlayerUnlocking component.
        _playerUnlocking = GameObject.FindWithTag("Player").GetComponent<PlayerUnlocking>();
    }

    void FixedUpdate(){
        if (_gridSystem.inGridView()){
            _clickHandled = false;
        }
    }
	
	// Update is called once per frame
	void Update () {
        // The staff flag latches: once true, it is never queried again.
        if (!_playerHasStaff && _playerUnlocking.GetStaffStatus(false)){
            _playerHasStaff = true;
        }

        if (!_gridSystem.inGridView() && _roomsAreMoving){
            _roomsAreMoving = false;
            // Closing the view drops the moving rooms where they are, as a click does.
            foreach (var movingRoom in _movingRooms){
                movingRoom.GetComponent<GridSystemRoom>().checkPlaced();
                movingRoom.GetComponent<GridSystemRoom>().doDortalConnectionCheck();
            }
            _movingRooms.Clear();
        }

        if (_gridSystem.inGridView() && _playerHasStaff){
            if (Input.GetMouseButtonDown(0)){
                _wasClick = true;
            }

            if (_performingMultiSelect && Input.GetMouseButtonUp(0)){
                _performingMultiSelect = false;
                mouseUpLocationUI = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
                mouseUpLocation = Camera.main.ScreenToWorldPoint(mouseUpLocationUI);

                // Screen y counts up from the bottom, while GUI rects count down from the top.
                // With Screen.height 600, a press at (100,500) and a release at (300,400) give
                // x=100, y=100, w=200, h=100. Dragging left or up gives a negative size, which
                // Intersect normalizes.
                Rect selectionRect = new Rect(mouseDownLocationUI.x,
                                     Screen.height - mouseDownLocationUI.y,
                                     mouseUpLocationUI.x - mouseDownLocationUI.x,
                                     Screen.height - mouseUpLocationUI.y - (Screen.height - mouseDownLocationUI.y));

                _lastMousePosition = Input.mousePosition;

                foreach (var room in _rooms){
                    if (room.GetComponent<GridSystemRoom>().isRoomPlaced() && room.GetComponent<GridSystemRoom>().isUnlocked()){
                        Bounds roomBounds = room.GetComponent<GridSystemRoom>().FindBounds();
                        Rect roomRect = BoundsToScreenRect(roomBounds);
                        if (Intersect(selectionRect, roomRect)){                            
                            _movingRooms.Add(room);
                            room.GetComponent<GridSystemRoom>().DisconnectDortals();
                        }
                    }
                }

                if (_movingRooms.Count > 0){
                    _roomsAreMoving = true;
                    // The position is stored in world space, so the delta taken while moving is in
                    // the same units as the room transforms.
                    _lastMousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                }
            }
        }

        if (_roomsAreMoving){
            Vector3 currentMouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            Vector3 mouseDelta = currentMouse - _lastMousePosition;

            foreach (var movingRoom in _movingRooms){
                // The transform and the room's bounds move by the same x/y delta. Z is left
                // unchanged.
                movingRoom.transform.position += new Vector3(mouseDelta.x, mouseDelta.y, 0);
                movingRoom.GetComponent<GridSystemRoom>().offsetBounds(new Vector3(mouseDelta.x, mouseDelta.y, 0));
            }
            _lastMousePosition = currentMouse;
        }
	}

    void OnGUI(){
        if (_performingMultiSelect && _gridSystem.inGridView()){
            GUI.depth = -2;
            // A 1x1 tinted texture is made and destroyed on every GUI call. The rect follows the
            // live mouse, so the box stretches with the cursor.
            Texture2D normalTexture = new Texture2D(1, 1);
            Color boxColor = new Color(0.333f, 0.298f, 0.258f, 0.5f);
            normalTexture.SetPixel(0, 0, boxColor);
            normalTexture.Apply();

            GUI.DrawTexture(new Rect(mouseDownLocationUI.x,
                                     Screen.height - mouseDownLocationUI.y,
                                     Input.mousePosition.x - mouseDownLocationUI.x,
                                     Screen.height - Input.mousePosition.y - (Screen.height - mouseDownLocationUI.y)), normalTexture);
            Destroy(normalTexture);
        }
        GUI.depth = -2;
        Texture2D debugTexture = new Texture2D(1,1);
        Color debugGreen = new Color(0f, 0.698f, 0.000f, 0.5f);
        debugTexture.SetPixel(0, 0, debugGreen);
        debugTexture.Apply();

        GUI.DrawTexture(_debugRect, debugTexture);
        Destroy(debugTexture);
    }

    void LateUpdate(){
        if (_gridSystem.inGridView()){
            // _roomsAreMoving is still true here on the click that drops rooms, so that click
            // never also starts a new box.
            if (_wasClick && !_clickHandled && !_roomsAreMoving){
                _performingMultiSelect = true;
                mouseDownLocationUI = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
                mouseDownLocation = Camera.main.ScreenToWorldPoint(mouseDownLocationUI);
            }
            if (_wasClick && _roomsAreMoving){
                _roomsAreMoving = false;
                // Later rooms are checked repeatedly. With three rooms, room 2 is checked on every
                // pass, room 1 on two passes, and room 0 once. The final pass covers all rooms in
                // list order.
                for (int i = _movingRooms.Count - 1; i >= 0; i--){
                    for (int j = i; j < _movingRooms.Count; j++){
                        _movingRooms[j].GetComponent<GridSystemRoom>().checkPlaced();
						_movingRooms[j].GetComponent<GridSystemRoom>().doDortalConnectionCheck();
                    }
                }

                _gridSystem.UpdateManager();
                _movingRooms.Clear();
            }
            // Resetting the flags every grid-view frame means each press is acted on during one
            // frame only.
            _wasClick = false;
            _clickHandled = false;
        }
    }

    public void clickWasHandled() {
        _clickHandled = true;
    }

    /// <summary>
    /// The comparisons are strict, so rects that only share an edge do not intersect. For example,
    /// a spanning x 0..100 and b spanning x 100..200 give false.
    /// </summary>
    public static bool Intersect(Rect a, Rect b){
        FlipNegative(ref a);
        FlipNegative(ref b);

        // check for X intersect
        bool xIntersect = (a.xMin < b.xMax);    // x start
        xIntersect = xIntersect && (a.xMax > b.xMin); // x end

        // check for Y intersect
        bool yIntersect = (a.yMin < b.yMax); // y start
        yIntersect = yIntersect && (a.yMax > b.yMin); // y end

        return xIntersect && yIntersect;
    }

    /// <summary>
    /// A negative size moves the origin to the opposite edge. For example, x=300 with w=-200
    /// becomes x=100 with w=200.
    /// </summary>
    public static void FlipNegative(ref Rect r){
        if (r.width < 0f){
            r.x += r.width;
            r.width = -r.width;
        }
        if (r.height < 0f) {
            r.y += r.height;
            r.height = -r.height;
        }
    }

    /// <summary>
    /// This projects the top-left and bottom-right corners at z = 0 and converts them into the same
    /// top-down GUI space as the selection box. Height is v1.y - v2.y because v1 holds the larger
    /// world y.
    /// </summary>
    public Rect BoundsToScreenRect(Bounds bounds){
        Vector3 v1 = Camera.main.WorldToScreenPoint(new Vector3(bounds.min.x, bounds.max.y, 0));
        Vector3 v2 = Camera.main.WorldToScreenPoint(new Vector3(bounds.max.x, bounds.min.y, 0));
        return new Rect(v1.x, Screen.height - v1.y, v2.x - v1.x, v1.y - v2.y);
    }
}
