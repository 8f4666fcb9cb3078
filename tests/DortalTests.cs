/*
 * Tests the dortal links between the example level's two rooms. Build shifts the second room
 * before its first frame, and the helpers reach each room's Dortal, its GridSystemRoom and its
 * CoverPlane texture. The tests check pairing and line-up at start, disconnecting and
 * reconnecting, the player walking through only a connected dortal, and steam passed from one
 * dortal to the other.
 */
using UnityEngine;
using Xunit;

public class DortalTests : SceneTest
{
    // The example level with the second room moved right by shift before its first frame.
    void Build(float shift)
    {
        Level.Build();
        player = Level.Player;
        Level.Rooms[1].transform.position += Vector3.right * shift;
        SceneRunner.Step();
    }

    static Dortal D(int i) => Level.Rooms[i].GetComponentInChildren<Dortal>();
    static GridSystemRoom R(int i) => Level.Rooms[i].GetComponent<GridSystemRoom>();
    static Texture Cover(int i) => Level.Rooms[i].transform.FindChild("CoverPlane").renderer.material.mainTexture;
    static int Layer(string name) => LayerMask.NameToLayer(name);

    [Fact]
    public void PlacedRoomsConnectAndLineUpAtStart()
    {
        Build(2);
        Assert.Same(D(1), D(0).getDortal());
        Assert.Same(D(0), D(1).getDortal());
        // Even after a 2-unit shift, the rooms must end exactly 20 units apart in x.
        Assert.Equal(20, Level.Rooms[1].transform.position.x - Level.Rooms[0].transform.position.x, 4);
    }

    [Fact]
    public void DisconnectDortalsDropsBothSidesAndACheckJoinsBoth()
    {
        Build(0);
        R(0).DisconnectDortals();
        // Disconnecting from room 0 alone clears both dortals and both rooms, and a check from
        // D(0) joins both sides again.
        Assert.False(D(0).getConnection() || D(1).getConnection());
        Assert.False(R(0).isConnectedByDortal() || R(1).isConnectedByDortal());
        Assert.True(D(0).checkConnections());
        Assert.True(D(1).getConnection() && R(1).isConnectedByDortal());
    }

    // Out of range (shift 10) the dortals stay unconnected and the player goes nowhere.
    [Theory, InlineData(0, true), InlineData(10, false)]
    public void PlayerPassesOnlyAConnectedDortal(float shift, bool passes)
    {
        Build(shift);
        GridSystem g = Level.GridSystem;
        SceneRunner.SetAxis("Horizontal", 1);
        // 160 frames of right input is about 2.7 s. Passing means ending with x past 12 and with
        // the two rooms' layers and cover textures swapped.
        SceneRunner.Step(160);
        Assert.Equal(passes, D(0).getConnection());
        Assert.Equal(passes, player.transform.position.x > 12);
        Assert.Equal(Layer(passes ? "Room" : "ActiveRoom"), Level.Rooms[0].layer);
        Assert.Equal(Layer(passes ? "ActiveRoom" : "Room"), Level.Rooms[1].layer);
        Assert.Same(passes ? g._roomVisited : g._roomActive, Cover(0));
        Assert.Same(passes ? g._roomActive : g._roomNew, Cover(1));
    }

    static SteamScript Steam(Vector3 at, GameObject parent)
    {
        GameObject go = Obj("Steam", at, null, parent);
        go.AddComponent<ParticleSystem>();
        return go.AddComponent<SteamScript>();
    }

    [Fact]
    public void SteamIntoADortalComesOutOfTheOther()
    {
        Build(0);
        // The source's ray starts on its parent's collider top, under the first dortal.
        SteamScript src = Steam(new Vector3(9.5f, -1, 0), Level.Rooms[0].transform.FindChild("Floor").gameObject);
        // The outlet is a child of the second dortal, and the assertions expect steam entering the
        // first dortal to come out there with the source's force.
        SteamScript outlet = Steam(new Vector3(10.5f, 0, 0), D(1).gameObject);
        src.steamForce = 3;
        SceneRunner.Step();
        Assert.False(outlet.steamParticles.enableEmission);
        src.ActivateSteam(true);
        Assert.True(outlet.steamParticles.enableEmission);
        Assert.Equal(src.GetSteamForce(), outlet.GetSteamForce());
        D(0).setSteam(false, src);
        Assert.False(outlet.steamParticles.enableEmission);
    }
}
