/*
 * Sets up the room grid at scene start and switches the game between normal play and a grid view.
 * Start finds the tagged rooms and gives each a GridSystemRoom component and a frozen Rigidbody.
 * It sets each room's unlocked and placed state, runs the connection checks, and then creates the
 * GridRoomManager and the GridCamera in that order. Each frame, Update toggles the view on the
 * GridView button, swapping cameras, UI and player control, and while in grid view it pans and
 * zooms the grid camera from the input axes.
 */
using UnityEngine;

/// <summary>
/// The player's CharacterMotor is looked up on the object tagged Player.
/// </summary>
[RequireComponent(typeof(CharacterMotor))]

public class GridSystem : MonoBehaviour
{
	
	public Camera _gridCamera;
	public Camera _gameCamera;
    public GameObject[] _enabledRooms;
    public GameObject[] _connectedAtStart;
	public Texture2D _gridGraphic;
    public Texture2D _roomActive;
    public Texture2D _roomVisited;
    public Texture2D _roomNew;
    public Texture2D _arrowLeft;
    public Texture2D _arrowRight;
	public Shader _transparentDiffuse;
	public Shader _mask;
	public Texture _maskAlpha;
	public bool _invertedGridMovement = false;
	 
	/// <summary>
	/// Grid size goes to GridCamera, and the UV tile counts go to every AutoScaleUV in the scene.
	/// </summary>
	public int _gridWidth = 30;
	public int _gridHeight = 30;
	public int _uvTileX = 10;
	public int _uvTileY = 10;
	
	/// <summary>
	/// Every object tagged Room, found once in Start.
	/// </summary>
	private GameObject[] _rooms;
	private Light[] _lights;
	private GameObject _directionalLight;
	
		
	private bool _inGridView;
	private LineRenderer _lineRenderer;
    private GameObject _player;
    private GameObject _currentActiveRoom;

    private GridRoomManager _gridRoomManager;

    private GameObject _gameUI;

    private GridMultiSelect _gridMultiSelect;
    
    public bool inGridView()
    {
        return _inGridView;
    }

    public GameObject[] getRooms()
    {
        return _rooms;
    }

	
	/// <summary>
	/// The order matters: GridRoomManager.Init reads the unlocked and placed flags, so it runs
	/// after they are set, and GridCamera.Init receives the manager, so it runs last.
	/// </summary>
	void Start ()
	{
        //find and get game objects
        _rooms = GameObject.FindGameObjectsWithTag("Room");        
		_lights = FindObjectsOfType<Light>();
		foreach (AutoScaleUV uv in FindObjectsOfType<AutoScaleUV>()) uv.Init(_uvTileX, _uvTileY);

        _gameUI = GameObject.FindGameObjectWithTag("GameUI");


        // Created disabled at the grid camera's position, and handed to GridCamera together with
        // the scene's lights.
        _directionalLight = new GameObject();
        _directionalLight.name = "GridDirectionalLight";
        _directionalLight.AddComponent<Light>();
        _directionalLight.light.type = LightType.Directional;
		_directionalLight.light.intensity = 0.5f;
		_directionalLight.light.transform.position = _gridCamera.transform.position;
		_directionalLight.light.enabled = false;

        _player = GameObject.FindGameObjectWithTag("Player");

        GameObject multiSelectObject = new GameObject();
        _gridMultiSelect = multiSelectObject.AddComponent<GridMultiSelect>();
        _gridMultiSelect.Init(this);

        foreach (GameObject room in _rooms)
        {
            // Gravity is off and all position and rotation axes are frozen, so the body does not
            // move the room on its own.
            GridSystemRoom g = room.AddComponent<GridSystemRoom>();
            g.Init(_roomActive, _roomVisited, _roomNew, _gridMultiSelect);
            g.setGridView(this);
            room.AddComponent<Rigidbody>();
            room.rigidbody.useGravity = false;
            room.rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
            // Every room starts locked; only rooms in _enabledRooms are unlocked below, and they
            // are set unplaced.
            g.setUnlocked(false);
        }


        foreach (GameObject room in _enabledRooms)
        {
            room.GetComponent<GridSystemRoom>().setUnlocked(true);
            room.GetComponent<GridSystemRoom>().setPlaced(false);
        }


        foreach (GameObject room in _connectedAtStart)
        {
            room.GetComponent<GridSystemRoom>().setPlaced(true);
        }

        // Passes over a shrinking prefix of the list: with three rooms, pass 0 checks rooms 0, 1
        // and 2 and pass 1 checks rooms 0 and 1, so five checks in all. With one room or none, no
        // check runs.
        for (int i = 0; i < _connectedAtStart.Length-1; i++)
        {
            for (int j = 0; j < _connectedAtStart.Length - i; j++)
            {
                _connectedAtStart[j].GetComponent<GridSystemRoom>().doDortalConnectionCheck();
            }
        }

        foreach (GameObject room in _enabledRooms)
        {
            room.GetComponent<GridSystemRoom>().doDortalConnectionCheck();
        }
		
        //Hide cover plane
        _gameCamera.cullingMask &= ~ (1 << LayerMask.NameToLayer("CoverPlane"));

        // setGridView is called before Init so the manager's Update can reach the grid camera.
        _gridRoomManager = gameObject.AddComponent<GridRoomManager>();
        _gridRoomManager.setGridView(this);
        _gridRoomManager.Init(_rooms);

		//Init Grid Camera
		_gridCamera.gameObject.AddComponent<GridCamera>().Init(_gridWidth, _gridHeight, 
                                                        _lights, _directionalLight, 
                                                        _rooms, _gameCamera, 
                                                        _gridGraphic, _mask, 
                                                        _transparentDiffuse, _maskAlpha, 
                                                        _arrowLeft, _arrowRight,
                                                        _gridRoomManager);
	}
	
	void Update ()
	{
		if (Input.GetButtonDown("GridView"))
		{   
            // While in grid view, the game UI is hidden and player movement is off. On leaving,
            // the motor is set to the player's current position and skips its moving-platform
            // handling once.
            _inGridView = !_inGridView;
            _gameUI.SetActive(!_inGridView);
            _player.GetComponent<CharacterMotor>().enabled = !_inGridView;
            
            //reset rigidbody on exiting grid view
            if(!_inGridView)
            {
                CharacterMotor charMotor = _player.GetComponent<CharacterMotor>();
                charMotor.setTransformPosition(_player.transform.position);
                charMotor.ignoreMovingPlatformOnce();
            }
            

            // Entering the view syncs the unplaced-room rows with rooms placed since the last
            // visit.
            if (_inGridView)
            {
                UpdateManager();
            }
            

			// Each camera's enabled state is flipped, not set from _inGridView.
			_gridCamera.enabled = !_gridCamera.enabled;
			_gridCamera.gameObject.GetComponent<GridCamera>().toggleGUICam();
			_gameCamera.enabled = !_gameCamera.enabled;
			
			// The MainCamera tag follows the enabled camera, so Camera.main resolves to the camera
			// in use.
			if (_gridCamera.enabled)
			{
				_gridCamera.tag = "MainCamera";
				_gameCamera.tag = "Untagged";
			}
			else
			{
				_gameCamera.tag = "MainCamera";
				_gridCamera.tag = "Untagged";
			}			
		}
		
		if (_inGridView)
		{
			bool hasChanged = false;
			
			// Each frame moves the camera by the raw axis value, not scaled by frame time.
			// Normally an input of 1 raises x by 1; inverted movement lowers it by 1 instead.
			if (Input.GetAxis("Horizontal") != 0.0f)
			{
				
				if (_invertedGridMovement)
				{
					_gridCamera.transform.position += new Vector3(-Input.GetAxis("Horizontal"), 0.0f, 0.0f);
				}
				else
				{
					_gridCamera.transform.position -= new Vector3(-Input.GetAxis("Horizontal"), 0.0f, 0.0f);
				}
				
				hasChanged = true;
				
			}
				
			if (Input.GetAxis("Vertical") != 0.0f)
			{
				if (_invertedGridMovement)
				{
					_gridCamera.transform.position += new Vector3( 0.0f, -Input.GetAxis("Vertical"), 0.0f);
				}
				else
				{
					_gridCamera.transform.position -= new Vector3( 0.0f, -Input.GetAxis("Vertical"), 0.0f);
				}
				
				hasChanged = true;
			}


            //zoom
            if (Input.GetAxis("Mouse ScrollWheel") != 0.0f)
            {
                // Scrolling up makes the size smaller and zooms in. From 100, a scroll of 0.1
                // gives 95; the result is clamped to between 80 and 180.
                _gridCamera.orthographicSize += (-Input.GetAxis("Mouse ScrollWheel") * 50.0f);
                if (_gridCamera.orthographicSize < 80.0f)
                {
                    _gridCamera.orthographicSize = 80.0f;
                }
                else if (_gridCamera.orthographicSize > 180.0f)
                {
                    _gridCamera.orthographicSize = 180.0f;
                }
                hasChanged = true;
            }
            			
		}
	}
    
	
    /// <summary>
    /// CheckForRoomChanges already lays the rows out; a second layout then runs on the final state.
    /// </summary>
    public void UpdateManager()
    {
        _gridRoomManager.CheckForRoomChanges();
        _gridRoomManager.UpdateNonePlacedRoomsPositions();
    }
	
	
}
