/*
 * Each test builds a fire trap in a room of its own and counts the live FireballScript objects as
 * frames step. The trap fires only while its room is on the ActiveRoom layer. A ball is gone once
 * it hits the player or passes the trap's range.
 */
using UnityEngine;
using Xunit;

public class FireTests : SceneTest
{
    /// <summary>
    /// The trap's room; a test moves it between layers to switch the trap on.
    /// </summary>
    GameObject room;

    // A trap at `at` in a room of its own, firing fireballs that deal 2.
    void Trap(Vector3 at, bool left, float range, string layer = "ActiveRoom")
    {
        BuildLevel();
        room = Obj("TrapRoom", at);
        // The room's layer decides whether the trap fires: "Room" keeps it idle, and the default
        // ActiveRoom arms it.
        room.layer = LayerMask.NameToLayer(layer);
        GameObject ball = Box("Fireball", at, Vector3.one * 0.5f, true);
        ball.AddComponent<FireballScript>();
        FireTrap t = Box("Trap", at, Vector3.one, true, null, room).AddComponent<FireTrap>();
        t.fireBallPrefab = SceneRunner.Prefab(ball);
        t.isFiringLeft = left;
        t.range = range;
        t.damage = 2;
    }

    /// <summary>
    /// Counts fireballs in the scene, so each assertion reads the balls alive at that frame.
    /// </summary>
    static int Balls => Object.FindObjectsOfType<FireballScript>().Length;

    [Fact]
    public void TrapFiresEveryResetTimeOnlyInTheActiveRoom()
    {
        Trap(new Vector3(0, 50, 0), false, 100, "Room");
        // 130 frames in a room that is not active must produce no ball at all.
        SceneRunner.Step(130);
        Assert.Equal(0, Balls);
        room.layer = LayerMask.NameToLayer("ActiveRoom");
        // One frame after the room turns active, the first ball is out.
        SceneRunner.Step();
        Assert.Equal(1, Balls);
        // The count stays at 1 for the next 110 frames, then reaches 2 within 20 more, so the
        // reset time falls between those marks.
        SceneRunner.Step(110);
        Assert.Equal(1, Balls);
        SceneRunner.Step(20);
        Assert.Equal(2, Balls);
    }

    [Fact]
    public void FireballHurtsThePlayerAndIsGone()
    {
        // The trap sits 4 units right of the player's start at x -6 and fires left, well within
        // its range of 10.
        Trap(new Vector3(-2, 1, 0), true, 10);
        SceneRunner.Step(30);
        // 3 is the full health of 5 less the trap's damage of 2, and the ball that hit is
        // destroyed.
        Assert.Equal(3, player.GetComponent<HealthManager>().health);
        Assert.Equal(0, Balls);
    }

    [Theory, InlineData(true), InlineData(false)]
    public void FireballIsGonePastTheRange(bool left)
    {
        // The trap is high up at y 50, so nothing stops the ball but its range of 5, checked in
        // both directions.
        Trap(new Vector3(0, 50, 0), left, 5);
        SceneRunner.Step(20);
        Assert.Equal(1, Balls);
        SceneRunner.Step(25);
        Assert.Equal(0, Balls);
    }
}
