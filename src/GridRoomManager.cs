/*
 * Lays out the rooms that are unlocked but not yet placed as two horizontal rows in front of the
 * grid camera, one along the top of the screen and one along the bottom. Init works out each row's
 * world-space starting point and collects the unplaced rooms into one list.
 * UpdateNonePlacedRoomsPositions lays the rows out again from that list and two per-row skip
 * counts. The move methods shift those counts, and CheckForRoomChanges syncs the list with the
 * rooms' current state. setGridView must run before the first Update, which reads the grid camera
 * through the stored GridSystem.
 */
using UnityEngine;
using System.Collections;

public class GridRoomManager : MonoBehaviour {

    /// <summary>
    /// World-space x step between the starting points of neighbouring shown rooms; it also counts
    /// toward each row's width limit.
    /// </summary>
    public float _jumpDistance = 20.0f;

    private GameObject[] _rooms;

	/// <summary>
	/// Rooms found unlocked and unplaced. A room's _roomIsPlacedAtTop flag picks its row, and list
	/// order sets its order within the row.
	/// </summary>
	private ArrayList _nonePlaced;
	/// <summary>
	/// Count of _nonePlaced at the last layout made by CheckForRoomChanges or Init, used to spot a
	/// change in size.
	/// </summary>
	private int _nonePlacedLastSize;
	/// <summary>
	/// World-space left ends of the bottom row and, below, the top row, both at z 15.
	/// </summary>
	private Vector3 _leftMost;
    private Vector3 _leftMostTop;
	private GridSystem _gridSystem;
	
	/// <summary>
	/// Reused by Init as scratch space for both screen-space anchor points.
	/// </summary>
	public Vector3 _screenPosition = Vector3.zero;

    /// <summary>
    /// How many leading rooms of the bottom and top row are hidden, which scrolls each row; the
    /// move methods keep each one from 0 to the row size minus 1.
    /// </summary>
    private int _roomsToSkip;
    private int _roomsToSkipTop;

    /// <summary>
    /// Stays 0 until Update reads it from the grid camera; while it is 0 the width limit is 0 and
    /// every row room is hidden.
    /// </summary>
    private float _maxDisplayRooms;

    private GridCamera _gridCamera;

    public void setGridView(GridSystem gridSystem)
    {
        _gridSystem = gridSystem;
    }

    void Start()
    {
        
    }

    /// <summary>
    /// The anchors sit at 20% of screen width and at the camera's bottom and top row heights. Rooms
    /// must already carry GridSystemRoom, or the filter below fails.
    /// </summary>
    public void Init(GameObject[] rooms)
    {
        _rooms = rooms;
        _screenPosition = new Vector3(Screen.width * 0.2f, Screen.height * GridCamera.BottomRowY, 0.0f);
        _leftMost = GameObject.Find("GridCamera").GetComponent<Camera>().ScreenToWorldPoint(_screenPosition);
        // Only x and y come from the conversion; depth is forced to 15 for every anchor.
        _leftMost = new Vector3(_leftMost.x, _leftMost.y, 15.0f);

        _screenPosition = new Vector3(Screen.width * 0.2f, Screen.height * GridCamera.TopRowY, 0.0f);
        _leftMostTop = GameObject.Find("GridCamera").GetComponent<Camera>().ScreenToWorldPoint(_screenPosition);
        _leftMostTop = new Vector3(_leftMostTop.x, _leftMostTop.y, 15.0f);

        _nonePlaced = new ArrayList();

        foreach (GameObject room in _rooms)
        {
            if (!room.GetComponent<GridSystemRoom>().isRoomPlaced() && room.GetComponent<GridSystemRoom>().isUnlocked())
            {
                _nonePlaced.Add(room);
            }
        }
        _nonePlacedLastSize = _nonePlaced.Count;

        

        // The first layout can run before Update has set _maxDisplayRooms, so it may hide every
        // row room.
        UpdateNonePlacedRoomsPositions();        
    }

    void Update()
    {
        // Retried every frame while the value is not positive, so a 0 from getArrowDistance is
        // read again next frame.
        if (_maxDisplayRooms <= 0.0f)
        {
            _maxDisplayRooms = _gridSystem._gridCamera.GetComponent<GridCamera>().getArrowDistance();
        }
    }

    /// <summary>
    /// For each row, skips the leading rooms, then shows rooms while the row's total width is under
    /// 60% of _maxDisplayRooms. With a limit of 100, a step of 20 and rooms 10 wide, the total goes
    /// 0, then 30, then 60, so two rooms show, at offsets 0 and 20, and the rest are hidden.
    /// </summary>
    public void UpdateNonePlacedRoomsPositions()
    {
        float topOffset = 0.0f;
        float bottomOffset = 0.0f;

        float bottomWidth = 0.0f;
        float topWidth = 0.0f;

        int skip = 0;
        int skipTop = 0;

        foreach (GameObject room in _nonePlaced)
        {
            if (room.GetComponent<GridSystemRoom>()._roomIsPlacedAtTop)
            {
                // The first _roomsToSkipTop top rooms in list order are deactivated and not
                // counted toward the width.
                if (_roomsToSkipTop != skipTop)
                {
                    room.SetActive(false);
                    skipTop++;
                    continue;
                }
                if (topWidth < _maxDisplayRooms * 0.6f)
                {
                    room.SetActive(true);
                    room.transform.position = _leftMostTop + new Vector3(topOffset, 0.0f, 0.0f);
                    float size = room.GetComponent<GridSystemRoom>()._roomNotPlacedSize;
                    room.transform.localScale = new Vector3(size, size, size);
                    topOffset += _jumpDistance;

                    // The offset steps by _jumpDistance alone, but the width adds each room's
                    // bounds too, so the limit is reached sooner than the offsets alone would
                    // suggest.
                    topWidth += _jumpDistance + room.GetComponent<GridSystemRoom>().getBounds().size.x;
                }
                else
                {
                    room.SetActive(false);
                }
                continue;
            }
            if (_roomsToSkip != skip)
            {
                room.SetActive(false);
                skip++;
                continue;
            }
            if (bottomWidth < _maxDisplayRooms * 0.6f)
            {
                room.SetActive(true);

                room.transform.position = _leftMost + new Vector3(bottomOffset, 0.0f, 0.0f);
                float size = room.GetComponent<GridSystemRoom>()._roomNotPlacedSize;
                room.transform.localScale = new Vector3(size, size, size);
                bottomOffset += _jumpDistance;

                bottomWidth += _jumpDistance + room.GetComponent<GridSystemRoom>().getBounds().size.x;

            }
            else
            {
                room.SetActive(false);
            }
        }
    }


	//this method is to check if any new rooms have been placed since the grid was last open
	public void CheckForRoomChanges()
    {
		// Stepping i back after RemoveAt keeps the element that shifts into slot i from being
		// skipped.
		for (int i = 0; i < _nonePlaced.Count; i++)
		{
			// A room that is now placed is moved to depth 2, flagged for placement verification
			// and dropped from the list.
			if (((GameObject)_nonePlaced[i]).GetComponent<GridSystemRoom>().isRoomPlaced())
			{
				((GameObject)_nonePlaced[i]).transform.position = new Vector3(((GameObject)_nonePlaced[i]).transform.position.x, ((GameObject)_nonePlaced[i]).transform.position.y, 2.0f);
				((GameObject)_nonePlaced[i]).GetComponent<GridSystemRoom>().setNeedsPlacementVerification(true);			
				_nonePlaced.RemoveAt(i);
				i--;
			}
		}
        // The Contains test stops a room still in the list from being added twice.
        foreach (GameObject room in _rooms)
        {
            if (!room.GetComponent<GridSystemRoom>().isRoomPlaced() && room.GetComponent<GridSystemRoom>().isUnlocked() && !_nonePlaced.Contains(room))
            {
                _nonePlaced.Add(room);
            }
        }
		// The layout is redone here on a net size change; the cap below lays the rows out again in
		// any case, so one room placed and another added in one check are laid out too.
		if (_nonePlacedLastSize != _nonePlaced.Count)
		{			
			UpdateNonePlacedRoomsPositions();
			_nonePlacedLastSize = _nonePlaced.Count;
		}
        // A row that lost rooms gets the arrows' cap again: one step back, then one step on.
        _roomsToSkip--;
        moveRoomsLeft();
        _roomsToSkipTop--;
        moveTopRoomsLeft();
    }

    public Vector3 getLeftMost()
    {
        return _leftMost;
    }

    /// <summary>
    /// With three bottom rooms and a skip of 2, the increment gives 3, which the cap sets back to
    /// 2.
    /// </summary>
    public void moveRoomsLeft()
    {
        _roomsToSkip++;
        int count = 0;

        foreach (GameObject room in _nonePlaced)
        {
            if (!room.GetComponent<GridSystemRoom>()._roomIsPlacedAtTop)
            {
                count++;
            }
        }

        // The skip count is capped at count minus 1, and at 0 for an empty row, so one room always
        // stays visible.
        if (_roomsToSkip >= count)
        {
            _roomsToSkip = Mathf.Max(count - 1, 0);
        }
        UpdateNonePlacedRoomsPositions();
    }

    /// <summary>
    /// Shows one more leading bottom room, clamped at 0, then lays out again.
    /// </summary>
    public void moveRoomsRight()
    {
        _roomsToSkip--;
        if (_roomsToSkip < 0)
        {
            _roomsToSkip = 0;
        }
        UpdateNonePlacedRoomsPositions();
    }

    /// <summary>
    /// Same as moveRoomsLeft, but counts and caps only rooms marked for the top row.
    /// </summary>
    public void moveTopRoomsLeft()
    {
        _roomsToSkipTop++;
        int count = 0;

        foreach (GameObject room in _nonePlaced)
        {
            if (room.GetComponent<GridSystemRoom>()._roomIsPlacedAtTop)
            {
                count++;
            }
        }

        if (_roomsToSkipTop >= count)
        {
            _roomsToSkipTop = Mathf.Max(count - 1, 0);
        }
        UpdateNonePlacedRoomsPositions();
    }

    public void moveTopRoomsRight()
    {
        _roomsToSkipTop--;
        if (_roomsToSkipTop < 0)
        {
            _roomsToSkipTop = 0;
        }
        UpdateNonePlacedRoomsPositions();
    }


}
