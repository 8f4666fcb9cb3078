using System.Collections.Generic;
using UnityEngine;

// The one small level of the example, built in code as the scene would hold it: two rooms joined
// by their dortals, the player in the first with the staff on its way to the doorway.
public static class Level
{
    public static GameObject Player;
    public static GameObject[] Rooms;
    public static GridSystem GridSystem;
    public static Camera GameCamera;
    public static Camera GridCamera;

    public static void Build()
    {
        Player = new GameObject("Player");
        Player.tag = "Player";
        Player.transform.position = new Vector3(-6, 1, 0);
        Player.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        Player.AddComponent<CharacterMotor>();
        Player.AddComponent<WizardInputController>();
        AudioScript audio = Player.AddComponent<AudioScript>();
        audio._audioClips = new List<AudioClip>();
        foreach (string clip in new[] { "movement", "jump", "death", "locked" })
            audio._audioClips.Add(new AudioClip { name = clip });
        Player.AddComponent<HealthManager>();
        Player.AddComponent<PlayerUnlocking>();
        Player.AddComponent<PlayerDraggable>();
        Player.AddComponent<PlayerSteamHandler>();
        Player.AddComponent<WallDistanceScript>();
        GameObject model = new GameObject("Wizard");
        model.transform.parent = Player.transform;
        model.transform.localPosition = Vector3.zero;
        model.AddComponent<Animator>();

        // CameraScript moves the rig; CameraShake shakes the camera within it.
        GameObject rig = new GameObject("Main Camera");
        rig.AddComponent<CameraScript>().player = Player;
        GameObject cam = new GameObject("Camera");
        cam.tag = "MainCamera";
        cam.transform.parent = rig.transform;
        GameCamera = cam.AddComponent<Camera>();
        cam.AddComponent<CameraShake>().cam = GameCamera;

        GameObject gridCam = new GameObject("GridCamera");
        gridCam.transform.position = new Vector3(10, 0, -100);
        GridCamera = gridCam.AddComponent<Camera>();
        GridCamera.orthographic = true;
        GridCamera.orthographicSize = 100;
        GridCamera.enabled = false;

        new GameObject("GameUI").tag = "GameUI";

        GameObject room1 = Room("Room1", new Vector3(0, 0, 0), "ActiveRoom", 1, 10, new Vector3(-3, 0, 0));
        GameObject room2 = Room("Room2", new Vector3(20, 0, 0), "Room", -1, -11, new Vector3(4, 0, 0));
        Rooms = new[] { room1, room2 };

        GameObject staff = new GameObject("Staff");
        staff.transform.position = new Vector3(3, 1.1f, 0);
        staff.transform.localScale = new Vector3(0.3f, 2, 0.3f);
        staff.AddComponent<BoxCollider>().isTrigger = true;

        GameObject settings = new GameObject("GridSettings");
        GridSystem = settings.AddComponent<GridSystem>();
        GridSystem._gridCamera = GridCamera;
        GridSystem._gameCamera = GameCamera;
        GridSystem._enabledRooms = Rooms;
        GridSystem._connectedAtStart = Rooms;
        GridSystem._gridGraphic = new Texture2D(1, 1);
        GridSystem._roomActive = new Texture2D(1, 1);
        GridSystem._roomVisited = new Texture2D(1, 1);
        GridSystem._roomNew = new Texture2D(1, 1);
        GridSystem._arrowLeft = new Texture2D(1, 1);
        GridSystem._arrowRight = new Texture2D(1, 1);
    }

    // A room 20 wide centred on at: floor, a wall on one side and a lintel over the doorway on the
    // door side (+1 right, -1 left), cover plane, and its dortal at dortalX from the centre with
    // the SpawnPoint at spawn from the dortal.
    static GameObject Room(string name, Vector3 at, string layer, int door, float dortalX, Vector3 spawn)
    {
        GameObject room = new GameObject(name);
        room.tag = "Room";
        room.layer = LayerMask.NameToLayer(layer);
        room.transform.position = at;
        Part("Floor", room, at + new Vector3(0, -0.5f, 0), new Vector3(19.8f, 1, 4), layer).AddComponent<BoxCollider>();
        Part("Wall", room, at + new Vector3(-door * 10.2f, 5, 0), new Vector3(0.4f, 12, 4), "Wall").AddComponent<BoxCollider>();
        Part("Lintel", room, at + new Vector3(door * 9.75f, 8, 0), new Vector3(0.4f, 8, 4), "Wall").AddComponent<BoxCollider>();
        Part("CoverPlane", room, at + new Vector3(0, 5, -3), new Vector3(21, 12, 0.1f), "CoverPlane").tag = "RoomCoverPlane";

        GameObject dortal = new GameObject("Dortal");
        dortal.tag = "Dortal";
        dortal.layer = LayerMask.NameToLayer("Dortal");
        dortal.transform.parent = room.transform;
        dortal.transform.position = at + new Vector3(dortalX, 1, 0);
        // The connection lines the dortals up one unit past each other, so each trigger box sits
        // in its own room at the doorway, where only a player leaving that room walks into it.
        BoxCollider box = dortal.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.center = new Vector3(door * 9.5f - dortalX, 0, 0);
        box.size = new Vector3(1, 2, 1);
        dortal.AddComponent<Dortal>();
        GameObject spawnPoint = new GameObject("SpawnPoint");
        spawnPoint.tag = "SpawnPoint";
        spawnPoint.transform.parent = dortal.transform;
        spawnPoint.transform.position = dortal.transform.position + spawn;
        return room;
    }

    static GameObject Part(string name, GameObject room, Vector3 position, Vector3 scale, string layer)
    {
        GameObject part = new GameObject(name);
        part.layer = LayerMask.NameToLayer(layer);
        part.transform.parent = room.transform;
        part.transform.position = position;
        part.transform.localScale = scale;
        part.AddComponent<MeshRenderer>();
        return part;
    }
}
