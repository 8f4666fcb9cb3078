using UnityEngine;
using Xunit;

public class SlipTests : SceneTest
{
    static void M(Vector3 at, bool held, int frames = 1)
    {
        SceneRunner.SetMouse(at, held);
        SceneRunner.Step(frames);
    }

    [Fact]
    public void BackPlatformWaitsPushCooldownAtEachEnd()
    {
        Transform p = PlayerTests.Lift(Vector3.zero, Vector3.right).transform.FindChild("Platform");
        foreach (int n in new[] { 30, 20 })
        {
            SceneRunner.Step(n);
            float x = p.position.x;
            SceneRunner.Step(115);
            Assert.Equal(x, p.position.x);
            SceneRunner.Step(10);
            Assert.NotEqual(x, p.position.x);
        }
    }

    float Pace(Transform t)
    {
        float x = t.position.x;
        SceneRunner.Step();
        return t.position.x - x;
    }

    [Fact]
    public void HitEnemySlowedForSlowDuration()
    {
        BuildLevel();
        GameObject e = Box("Skeleton", new Vector3(100, 50, 0), Vector3.one);
        e.AddComponent<Animator>();
        GroundEnemy g = e.AddComponent<GroundEnemy>();
        g.wayPoints = new[] { Obj("A", e.transform.position), Obj("B", new Vector3(200, 50, 0)) };
        g.spawnedAtStart = true;
        g.health = 3;
        g.slowDuration = 2;
        SceneRunner.Step(2);
        Box("Bolt", e.transform.position, Vector3.one, true, "DamagingSpell");
        SceneRunner.Step(90);
        Assert.Equal(g.slowedSpeed / 60, Pace(e.transform), 4);
        SceneRunner.Step(60);
        Assert.Equal(g.defaultSpeed / 60, Pace(e.transform), 4);
    }

    [Fact]
    public void RoomDroppedOntoPlacedRoomEndsBackAtItsDepth()
    {
        BuildLevel();
        GameObject.Find("Staff").transform.position = player.transform.position;
        Hold("GridView", 1);
        // Room one stands at the drag depth, so room two collides while dragged over it.
        Level.Rooms[0].transform.position = new Vector3(0, 0, -10);
        M(new Vector3(510, 299, 0), true);
        M(new Vector3(450, 299, 0), true, 2);
        M(new Vector3(450, 299, 0), false, 2);
        Assert.True(Level.Rooms[1].transform.position == new Vector3(20, 0, 0));
    }

    [Fact]
    public void RoomClickedInPlayStillGrowsOnHover()
    {
        BuildLevel();
        Transform room = Level.Rooms[1].transform;
        // Past the staff to the doorway, where the camera shows room two.
        SceneRunner.SetAxis("Horizontal", 1);
        SceneRunner.Step(140);
        SceneRunner.SetAxis("Horizontal", 0);
        SceneRunner.Step(60);
        Vector3 at = Level.GameCamera.WorldToScreenPoint(new Vector3(15, -.5f, 0));
        M(at, true);
        M(at, false);
        // A chest that lists room two takes it out of its place.
        KeyChest chest = Obj("Chest", player.transform.position).AddComponent<KeyChest>();
        chest._roomsToUnlock = new[] { room.gameObject };
        chest._chestOpenParticles = SceneRunner.Prefab(new GameObject());
        SceneRunner.Step();
        SceneRunner.SetKey(KeyCode.E, true);
        SceneRunner.Step(2);
        Hold("GridView", 1);
        M(Level.GridCamera.WorldToScreenPoint(room.position - new Vector3(0, .1f, 0)), false, 30);
        Assert.True(room.localScale.x > .4f);
    }

    [Fact]
    public void RoomBoundsCoverJustRenderedParts()
    {
        Level.Build();
        Level.Rooms[1].transform.position = new Vector3(100, 0, 0);
        SceneRunner.Step(2);
        Assert.Equal(89.5f, Level.Rooms[1].GetComponent<GridSystemRoom>().getBounds().min.x, 3);
    }
}
