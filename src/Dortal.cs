using UnityEngine;

/// <summary>
/// A doorway in a room. Connected to a dortal of another placed room, it passes the player and
/// steam through to that dortal.
/// </summary>
public class Dortal : MonoBehaviour {

    public float _connectionRange = 5f;

    private Dortal _connectedDortal;
    private GameObject _room;

    // Found lazily, since GridSystem.Start may ask before this dortal's Start has run.
    private GameObject getRoom() {
        if (_room == null) {
            Transform t = transform.parent;
            while (t != null && t.tag != "Room") {
                t = t.parent;
            }
            _room = t.gameObject;
        }
        return _room;
    }

    private bool isRoomPlaced() {
        return getRoom().GetComponent<GridSystemRoom>().isRoomPlaced();
    }

    public bool checkConnections() {
        if (isRoomPlaced()) {
            Dortal nearest = null;
            float nearestDist = _connectionRange;
            foreach (Dortal dortal in FindObjectsOfType<Dortal>()) {
                float dist = Vector3.Distance(dortal.transform.position, transform.position);
                if (dortal.getRoom() != getRoom() && dist <= nearestDist && dortal.isRoomPlaced()) {
                    nearest = dortal;
                    nearestDist = dist;
                }
            }
            if (nearest != null) {
                connect(nearest);
                nearest.connect(this);
            }
        }
        return getConnection();
    }

    private void connect(Dortal dortal) {
        _connectedDortal = dortal;
        getRoom().GetComponent<GridSystemRoom>().setConnectedByDortal(true);
    }

    public bool getConnection() {
        return _connectedDortal != null;
    }

    public Dortal getDortal() {
        return _connectedDortal;
    }

    public Vector3 getConnectedDortalPos() {
        return _connectedDortal.transform.position;
    }

    public void CloseConnection(bool closeOther) {
        if (_connectedDortal != null) {
            if (closeOther) {
                _connectedDortal.CloseConnection(false);
            }
            _connectedDortal = null;
            getRoom().GetComponent<GridSystemRoom>().setConnectedByDortal(false);
        }
    }

    /// <summary>
    /// Steam raised into this dortal comes out of the connected one, with the source's force.
    /// </summary>
    public void setSteam(bool on, SteamScript source) {
        if (_connectedDortal == null) {
            return;
        }
        SteamScript steam = _connectedDortal.GetComponentInChildren<SteamScript>();
        if (steam == null) {
            return;
        }
        if (on) {
            steam.SetSteamForce(source.GetSteamForce());
            steam.ActivateSteam(true);
        } else {
            steam.steamParticles.enableEmission = false;
        }
    }

    // The player comes out at the connected dortal's SpawnPoint, and that room becomes the active one.
    void OnTriggerEnter(Collider other) {
        if (other.tag == "Player" && getConnection()) {
            foreach (Transform child in _connectedDortal.transform) {
                if (child.tag == "SpawnPoint") {
                    other.GetComponent<CharacterMotor>().setTransformPosition(child.position);
                }
            }
            _connectedDortal.getRoom().layer = LayerMask.NameToLayer("ActiveRoom");
            getRoom().layer = LayerMask.NameToLayer("Room");
        }
    }
}
