using UnityEngine;

/// <summary>
/// Lives on the grid camera. While the grid view is on, it lights the grid with its own light and
/// draws the grid graphic and the arrows that page the rows of waiting rooms.
/// </summary>
public class GridCamera : MonoBehaviour {

    // Arrow centres as screen fractions (y up): left and right of the rows GridRoomManager lays
    // out from 20% of the width, at 13.5% and 84.5% of the height.
    private const float ArrowLeftX = 0.1f;
    private const float ArrowRightX = 0.9f;
    public const float BottomRowY = 0.135f;
    public const float TopRowY = 0.845f;

    private Light[] _lights;
    private bool[] _lightsWereOn;
    private GameObject _directionalLight;
    private Texture2D _gridGraphic;
    private Texture2D _arrowLeft;
    private Texture2D _arrowRight;
    private GridRoomManager _gridRoomManager;
    private bool _guiOn;

    public void Init(int gridWidth, int gridHeight, Light[] lights, GameObject directionalLight,
                     GameObject[] rooms, Camera gameCamera, Texture2D gridGraphic, Shader mask,
                     Shader transparentDiffuse, Texture maskAlpha, Texture2D arrowLeft,
                     Texture2D arrowRight, GridRoomManager gridRoomManager) {
        _lights = lights;
        _directionalLight = directionalLight;
        _gridGraphic = gridGraphic;
        _arrowLeft = arrowLeft;
        _arrowRight = arrowRight;
        _gridRoomManager = gridRoomManager;
        // GridGLGrid draws in OnPostRender, so it must sit on this camera's object.
        gameObject.AddComponent<GridGLGrid>().Init(gridWidth, gridHeight);
    }

    public void toggleGUICam() {
        _guiOn = !_guiOn;
        if (_guiOn) {
            _lightsWereOn = new bool[_lights.Length];
        }
        for (int i = 0; i < _lights.Length; i++) {
            if (_guiOn) {
                _lightsWereOn[i] = _lights[i].enabled;
            }
            _lights[i].enabled = !_guiOn && _lightsWereOn[i];
        }
        _directionalLight.light.enabled = _guiOn;
    }

    public float getArrowDistance() {
        Camera cam = GetComponent<Camera>();
        return Vector3.Distance(cam.ScreenToWorldPoint(new Vector3(Screen.width * ArrowLeftX, Screen.height * BottomRowY, 0)),
                                cam.ScreenToWorldPoint(new Vector3(Screen.width * ArrowRightX, Screen.height * BottomRowY, 0)));
    }

    void OnGUI() {
        if (!_guiOn) {
            return;
        }
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), _gridGraphic);
        if (GUI.Button(ArrowRect(ArrowLeftX, BottomRowY), _arrowLeft)) {
            _gridRoomManager.moveRoomsLeft();
        }
        if (GUI.Button(ArrowRect(ArrowRightX, BottomRowY), _arrowRight)) {
            _gridRoomManager.moveRoomsRight();
        }
        if (GUI.Button(ArrowRect(ArrowLeftX, TopRowY), _arrowLeft)) {
            _gridRoomManager.moveTopRoomsLeft();
        }
        if (GUI.Button(ArrowRect(ArrowRightX, TopRowY), _arrowRight)) {
            _gridRoomManager.moveTopRoomsRight();
        }
    }

    // A square a tenth of the screen high, centred on the given screen fractions, in GUI space.
    private Rect ArrowRect(float x, float y) {
        float size = Screen.height * 0.1f;
        return new Rect(Screen.width * x - size / 2, Screen.height * (1 - y) - size / 2, size, size);
    }
}
