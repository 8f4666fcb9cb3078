/*
 * Plays a one-time prison cutscene driven by an Animator on a child object. Start stops all four
 * particle systems, and when the scene is enabled it freezes player input and turns the player
 * around. Update starts the animation, then each frame reads the animator floats CamFade, Lights
 * and CamMove to set the black overlay, light thresholds and camera position. The scene ends at a
 * Lights value of 4.95, or earlier when space is held, and either way control and UI are handed
 * back.
 */
using UnityEngine;

public class CrystalScene : MonoBehaviour {
    public GameObject _prison;
    public GameObject _lightBurst;
    public GameObject _lightOne;
    public GameObject _lightTwo;
    public GameObject _lightThree;
    public GameObject _player;
    public GameObject _mainCamera;
    public GameObject _UIObject;
    public GameObject _UIGemObject;
    public GameObject _GridSettings;

    public bool _enabledAtStart = true;
    public bool _soundEnabled = true;
    /// <summary>
    /// Seconds over which the burst fades out; Update counts it down, and its starting value is
    /// kept in _initLightBurstTime.
    /// </summary>
    public float _lightBurstTime = 1f;

    private Animator _anim;
    private float _camFadeAlpha;
    private Texture2D _blackTexture;
    private float _lightBurstEmitRate;
    private float _initLightBurstTime;
    // Use this for initialization
	void Start () 
    {
        // The burst's configured rate is saved before anything changes so that Update can scale
        // the rate down from it later.
        _lightBurst.GetComponent<ParticleSystem>().enableEmission = false;
        _lightBurstEmitRate = _lightBurst.GetComponent<ParticleSystem>().emissionRate;
        _initLightBurstTime = _lightBurstTime;

        _lightOne.GetComponent<ParticleSystem>().enableEmission = false;
        _lightTwo.GetComponent<ParticleSystem>().enableEmission = false;
        _lightThree.GetComponent<ParticleSystem>().enableEmission = false;

        if (_enabledAtStart == false)
        {
            // Disabling the component stops Update, so none of the cutscene steps run.
            enabled = false;

            Destroy(_prison);
        }
        else
        {
            _anim = gameObject.GetComponentInChildren<Animator>();
            // A one-pixel black texture that OnGUI stretches over the whole screen to draw the
            // fade.
            _blackTexture = new Texture2D(1, 1);
            _blackTexture.SetPixel(0, 0, Color.black);
            _blackTexture.Apply();

            _inputController = _player.GetComponent<WizardInputController>();
            // Input is turned off and the player rotated 180 degrees; both are undone on skip and
            // at the end, so these steps must stay paired.
            _inputController.enabled = false;

            _player.transform.Rotate(Vector3.up, 180);
        }
	}
    bool _animationStarted = false;
    private Vector3 _mainCamStartPoint;
    private Vector3 _mainCamEndPoint;
    WizardInputController _inputController;
    /// <summary>
    /// Gates the three small lights; it is cleared at the burst or on skip so the lower thresholds
    /// cannot switch them back on.
    /// </summary>
    bool _inEnableSmallPhase = true;
    bool hasSoundPlayed;
    GUIStyle topMiddle;
    void OnGUI()
    {
        if (topMiddle == null)
        {
            topMiddle = GUI.skin.GetStyle("Label");
            topMiddle.alignment = TextAnchor.UpperCenter;

        }
        
        

        // Alpha comes from CamFade: 0 leaves the screen clear and 1 makes it fully black.
        GUI.color = new Color(0.0f, 0.0f, 0.0f, _camFadeAlpha);
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), _blackTexture);

        // The skip hint appears only once the overlay is fully transparent.
        if (_camFadeAlpha <= 0.0f)
        {
            GUI.color = Color.white;

            GUI.Label(new Rect(0, 40, Screen.width, 100), "Press space to skip", topMiddle);
        }
    }
	// Update is called once per frame
	void Update () 
    {
        // Skipping applies the same restore steps as the normal ending, and also removes the
        // prison, stops the small lights and the sound, and fires the exit trigger.
        if (Input.GetKey(KeyCode.Space))
        {
            _inputController.enabled = true;

            _player.transform.Rotate(Vector3.up, 180);
            _mainCamera.GetComponent<CameraScript>().enabled = true;
            _UIObject.SetActive(true);
            _UIGemObject.SetActive(true);
            _GridSettings.SetActive(true);

            // The end point is only recorded once the cutscene has moved the camera.
            if (_animationStarted)
            {
                _mainCamera.transform.position = _mainCamEndPoint;
            }
            _anim.SetTrigger("PrisonCutsceneExit");

            enabled = false;

            Destroy(_prison);

            _inEnableSmallPhase = false;
            _lightOne.GetComponent<ParticleSystem>().enableEmission = false;
            _lightTwo.GetComponent<ParticleSystem>().enableEmission = false;
            _lightThree.GetComponent<ParticleSystem>().enableEmission = false;
            GetComponent<AudioScript>().StopSoundSolo();
            return;
        }
        if (_animationStarted == false)
        {
            _anim.SetTrigger("PrisonCutscene");
            _animationStarted = true;

            // The camera's current gameplay position becomes the target, and the camera is moved 2
            // units behind and 0.5 above this object. CameraScript is disabled so it does not
            // fight the lerp.
            _mainCamEndPoint = _mainCamera.transform.position;
            _mainCamera.GetComponent<CameraScript>().enabled = false;
            _mainCamera.transform.position = gameObject.transform.position + Vector3.forward * -2.0f + Vector3.up * 0.5f;
            _mainCamStartPoint = _mainCamera.transform.position;

            _UIObject.SetActive(false);
            _UIGemObject.SetActive(false);
            _GridSettings.SetActive(false);
        }

        _camFadeAlpha = _anim.GetFloat("CamFade");
        float lightTimer = _anim.GetFloat("Lights");

        // CamMove 0 keeps the camera at the start point and 1 puts it at the end point; a value of
        // 0.5 places it halfway.
        _mainCamera.transform.position = Vector3.Lerp(_mainCamStartPoint, _mainCamEndPoint, _anim.GetFloat("CamMove"));
        // At Lights values of 1, 2 and 3 the small lights turn on in turn, and the sound plays
        // once at 1.
        if (lightTimer >= 1.0f && _inEnableSmallPhase == true)
        {
            if (hasSoundPlayed == false && _soundEnabled == true)
            {
                GetComponent<AudioScript>().PlaySoundSolo("Crystal Shattering");
                hasSoundPlayed = true;
            }

            if (_lightOne.GetComponent<ParticleSystem>().enableEmission == false)
            {
                _lightOne.GetComponent<ParticleSystem>().enableEmission = true;
            }
        }
        if (lightTimer >= 2.0f && _inEnableSmallPhase == true &&
            _lightTwo.GetComponent<ParticleSystem>().enableEmission == false)
        {
            _lightTwo.GetComponent<ParticleSystem>().enableEmission = true;
        }
        if (lightTimer >= 3.0f && _inEnableSmallPhase == true &&
            _lightThree.GetComponent<ParticleSystem>().enableEmission == false)
        {
            _lightThree.GetComponent<ParticleSystem>().enableEmission = true;
        }
        
        // From 4 on, the burst starts once, the prison is destroyed and the small lights stop.
        if (lightTimer >= 4.0f)
        {
            if (_lightBurst.GetComponent<ParticleSystem>().enableEmission == false &&
                _lightBurstTime > 0.0f)
            {
                _lightBurst.GetComponent<ParticleSystem>().enableEmission = true;

                Destroy(_prison);

                _inEnableSmallPhase = false;
                _lightOne.GetComponent<ParticleSystem>().enableEmission = false;
                _lightTwo.GetComponent<ParticleSystem>().enableEmission = false;
                _lightThree.GetComponent<ParticleSystem>().enableEmission = false;
            }
            
            if (_lightBurstTime > 0.0f)
            {
                _lightBurstTime -= Time.deltaTime;
                // The rate falls linearly: with a time of 1 and a rate of 100, after 0.25 seconds
                // the rate becomes 100 × 0.75 = 75.
                _lightBurst.GetComponent<ParticleSystem>().emissionRate = _lightBurstEmitRate * (_lightBurstTime / _initLightBurstTime);


            }
            else
            {
                _lightBurst.GetComponent<ParticleSystem>().enableEmission = false;
            }
        }
        //start
        if (lightTimer >= 4.95f)
        {
            _inputController.enabled = true;

            _player.transform.Rotate(Vector3.up, 180);
            _mainCamera.GetComponent<CameraScript>().enabled = true;
            _UIObject.SetActive(true);
            _UIGemObject.SetActive(true);
            _GridSettings.SetActive(true);

            enabled = false;
        }
	}
}
