/*
 * Shows a bold on-screen hint while the player is inside a sphere trigger around this object, with
 * the text trailing a point above the player. Start builds the GUIText object hidden; Update adds
 * the trigger collider lazily and eases the text toward its target; enter and exit show or hide
 * it, and ForceDisable suppresses both.
 */
using UnityEngine;

public class TutorialHint : MonoBehaviour 
{
	private SphereCollider sc;
	private GameObject _guiText;
    private bool _inRange;
    private bool _forceDisable;
    private Font _arial;
    private Camera _gameCamera;
    private GameObject _player;

    public float _hintRadius = 2f;
    public string _hintText = "Press 'E' to use";
    public int _textSize = 20;
    public Vector3 _textOffset = new Vector3(0f,1.5f,0f);
    public float _damping = 3.0f;

    private bool _firstEnter = true;

	// Use this for initialization
	void Start () 
	{
		_guiText = new GameObject();
        _guiText.AddComponent<GUIText>();
        _guiText.name = "TutorialHint";

        _guiText.GetComponent<GUIText>().font = _arial;
        _guiText.GetComponent<GUIText>().fontSize = _textSize;
        _guiText.GetComponent<GUIText>().fontStyle = FontStyle.Bold;
        _guiText.GetComponent<GUIText>().text = _hintText;
        _guiText.GetComponent<GUIText>().anchor = TextAnchor.MiddleCenter;
        _guiText.GetComponent<GUIText>().enabled = false;

        _gameCamera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
        _player = GameObject.FindWithTag("Player");
	}

    public void ForceDisable(bool disable)
    {
        // While disabled, enter and exit are ignored, so the hint stays hidden until
        // ForceDisable(false) and a fresh enter.
        _forceDisable = disable;
        if(disable && _inRange)
        {
            _inRange = false;
            if(_guiText != null)
            {
                _guiText.GetComponent<GUIText>().enabled = false;
            }
        }
    }
    
	// Update is called once per frame
	void Update () 
	{
        // A SphereCollider already on the object is reused with its own radius; only a newly added
        // one gets _hintRadius.
        if(sc == null)
        {
            sc = gameObject.GetComponent<SphereCollider>();
            if(sc == null)
            {
                sc = gameObject.AddComponent<SphereCollider>();
                sc.radius = _hintRadius;
                sc.isTrigger = true;
            }
        }

        if(_inRange && !_forceDisable)
        {
            UpdateTextPosition();
        }
	}

    void OnTriggerEnter(Collider other)
    {
        if(other.tag != "Player" || _forceDisable)
        {
            return;
        }

        if(_firstEnter)
        {
            // The first appearance snaps into place instead of easing in from where the text
            // object started.
            UpdateTextPosition(true);
            _firstEnter = false;
        }

        _inRange = true;
        if(_guiText != null)
        {
            _guiText.GetComponent<GUIText>().enabled = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if(other.tag != "Player" || _forceDisable)
        {
            return;
        }

        _inRange = false;
        if(_guiText != null)
        {
            _guiText.GetComponent<GUIText>().enabled = false;
        }
    }

    void UpdateTextPosition(bool noLerp = false)
    {
        if(_guiText == null)
        {
            return;
        }

        Vector3 pTop = _gameCamera.WorldToScreenPoint(_player.transform.position + _textOffset);
        // GUIText positions are in viewport units, so pixels are divided by screen size: 960, 540
        // on a 1920 by 1080 screen becomes 0.5, 0.5.
        pTop.x = pTop.x/Screen.width;
        pTop.y = pTop.y/Screen.height;

        if(noLerp)
        {
            _guiText.GetComponent<GUIText>().transform.position = pTop;
        }
        else
        {
            // Each frame closes _damping * deltaTime of the gap, about 5 percent at the default 3
            // and 60 frames per second.
            _guiText.GetComponent<GUIText>().transform.position = Vector3.Lerp(_guiText.GetComponent<GUIText>().transform.position, pTop, _damping*Time.deltaTime);
        }
    }
}
