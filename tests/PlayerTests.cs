/*
 * Tests the player's movement, pickups, damage and motor in the example level. Small helpers read
 * the player's components and position and hold the horizontal axis for a number of frames, then
 * release it. Lift builds a repeating back platform that other tests ride. Most tests place an
 * object at or near the player, step frames, and check position, health, unlock state or animator
 * flags.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests : SceneTest
{
    /// <summary>
    /// Reads a component from the player that BuildLevel stored.
    /// </summary>
    T P<T>() where T : Component => player.GetComponent<T>();
    Vector3 At => player.transform.position;
    /// <summary>
    /// The animator sits on a child, so it is searched for below the player.
    /// </summary>
    Animator Anim => player.GetComponentInChildren<Animator>();

    /// <summary>
    /// Holds the axis for the given frames, then zeroes it so later steps do not keep walking.
    /// </summary>
    static void Walk(float x, int frames)
    {
        SceneRunner.SetAxis("Horizontal", x);
        SceneRunner.Step(frames);
        SceneRunner.SetAxis("Horizontal", 0);
    }

    // A repeating back platform: "Platform" (4x1x4) moves from at toward "Front" at to.
    internal static BackPlatformScript Lift(Vector3 at, Vector3 to)
    {
        // The lift's root is placed at the start point, with Back and Front children marking the
        // ends.
        GameObject root = Obj("Lift", at);
        Obj("Back", at, null, root);
        Obj("Front", to, null, root);
        Box("Platform", at, new Vector3(4, 1, 4), false, null, root);
        BackPlatformScript s = root.AddComponent<BackPlatformScript>();
        s.repeat = true;
        return s;
    }

    [Fact]
    public void WalksAndJumpsWithSounds()
    {
        BuildLevel();
        Walk(1, 30);
        // 30 frames of walking right take the player to x -3.1.
        Assert.Equal(-3.1f, At.x, 3);
        Hold("Jump", 1);
        SceneRunner.Step(10);
        Assert.True(At.y > 1.5f);
        // Compares the distinct one-shot clip names in the order they first played: movement, then
        // jump.
        Assert.Equal(new[] { "movement", "jump" }, P<AudioSource>().oneShots.Select(c => c.name).Distinct());
    }

    // Hit in Room2, the player restarts in Room1, which is the active room again.
    [Fact]
    public void EnemyHitsShakeCameraAndAtZeroRestartFull()
    {
        BuildLevel();
        // 160 frames of walking right bring the player into Room2.
        Walk(1, 160);
        FlyingEnemy bat = Obj("Bat", At).AddComponent<FlyingEnemy>();
        // Its only waypoint is itself, so the bat stays on the player and keeps hitting it.
        bat.wayPoints = new[] { bat.gameObject };
        bat.spawnedAtStart = true;
        SceneRunner.Step(2);
        // One hit takes health from 5 to 4 and shakes the game camera off its local origin.
        Assert.Equal(4, P<HealthManager>().health);
        Assert.True(Level.GameCamera.transform.localPosition != Vector3.zero);
        Assert.Equal(LayerMask.NameToLayer("ActiveRoom"), Level.Rooms[1].layer);
        // 250 frames of hits drain the health to zero, which triggers the full restart.
        SceneRunner.Step(250);
        Assert.Equal(5, P<HealthManager>().health);
        Assert.True(At == new Vector3(-6, 1, 0));
        Assert.Equal(LayerMask.NameToLayer("ActiveRoom"), Level.Rooms[0].layer);
        Assert.Equal(LayerMask.NameToLayer("Room"), Level.Rooms[1].layer);
    }

    [Fact]
    public void TakesStaffThenAltarUpgradeWithAction()
    {
        BuildLevel();
        PlayerUnlocking u = P<PlayerUnlocking>();
        // Moving to x 3 picks up the plain staff; the upgraded staff is not held yet.
        player.transform.position = new Vector3(3, 1, 0);
        SceneRunner.Step();
        Assert.True(u.GetStaffStatus(false) && !u.GetStaffStatus(true));
        // The altar sits on the player, and its upgrade prefab is a trigger box named RedStaff.
        Obj("Altar", At).AddComponent<Altar>()._staffUpgradePrefab = SceneRunner.Prefab(Box("RedStaff", Vector3.zero, Vector3.one, true));
        Hold("Action", 1);
        SceneRunner.Step();
        // The upgrade is held, the Staff object is gone, and no RedStaff is left in the scene.
        Assert.True(u.GetStaffStatus(true) && GameObject.Find("Staff") == null && GameObject.Find("RedStaff") == null);
    }

    [Fact]
    public void PotionsGiveHealthUpToFullAndStaffCharge()
    {
        BuildLevel();
        // Two health potions at health 4 stop at the full 5, and the mana potion gives a staff
        // charge of 1.
        P<HealthManager>().health = 4;
        string[] names = { "HealthPotionPickup", "HealthPotionPickup", "ManaPotionPickup" };
        foreach (string n in names) Box(n, At, Vector3.one, true);
        SceneRunner.Step();
        Assert.Equal(5, P<HealthManager>().health);
        Assert.Equal(1, P<PlayerUnlocking>().GetStaffCharge());
        // Each pickup is destroyed once taken.
        Assert.All(names, n => Assert.Null(GameObject.Find(n)));
    }

    [Fact]
    public void DashGemUnlocksDash()
    {
        BuildLevel();
        GameObject gem = Obj("DashGem", At);
        gem.AddComponent<DashGem>();
        SceneRunner.Step();
        // Unity's == reports a destroyed object as null, which shows the gem was removed on
        // pickup.
        Assert.True(P<PlayerUnlocking>().GetDashStatus() && gem == null);
    }

    // Taken at the edge of reach while walking up to it, the box is pushed, then pulled at its offset.
    [Fact]
    public void DragsBoxPushingThenPulling()
    {
        BuildLevel();
        Transform box = Box("Crate", new Vector3(-8.6f, .5f, 0), Vector3.one, false, "Draggable").transform;
        // Action is held through both walks, so the player keeps hold of the crate.
        SceneRunner.SetButton("Action", true);
        Walk(-1, 20);
        // Walking left into the crate pushes it, and it stays 1.4 to the left with Push set.
        Assert.Equal(-1.4f, box.position.x - At.x, 3);
        Assert.True(Anim.GetBool("Push") && !Anim.GetBool("Pull"));
        Walk(1, 20);
        Assert.Equal(-1.4f, box.position.x - At.x, 3);
        // Walking right pulls the crate at the same offset, moving the player past x -6.5 with
        // Pull set.
        Assert.True(At.x > -6.5f);
        Assert.True(Anim.GetBool("Dragging") && Anim.GetBool("Pull") && !Anim.GetBool("Push"));
        SceneRunner.SetButton("Action", false);
        // Releasing Action for one frame ends the drag.
        SceneRunner.Step();
        Assert.False(Anim.GetBool("Dragging"));
    }

    [Fact]
    public void RidesSteam()
    {
        BuildLevel();
        // A 1x4x1 trigger column on the player lifts it above y 1.5 within 20 frames and sets
        // Levitate.
        Box("Steam", At, new Vector3(1, 4, 1), true).AddComponent<Steam>();
        SceneRunner.Step(20);
        Assert.True(At.y > 1.5f && Anim.GetBool("Levitate"));
    }

    [Fact]
    public void MotorFallsAtMostMaxFallSpeedAndLands()
    {
        BuildLevel();
        player.transform.position = new Vector3(-6, 40, 0);
        // After 70 frames of falling from y 40 the speed has topped out. The next frame drops
        // 20/60, so the maximum fall speed is 20 per second.
        SceneRunner.Step(70);
        float y = At.y;
        SceneRunner.Step();
        Assert.Equal(20 / 60f, y - At.y, 3);
        // Another 120 frames land the player at y 1, grounded.
        SceneRunner.Step(120);
        Assert.Equal(1, At.y, 3);
        Assert.True(P<CharacterMotor>().IsGrounded());
    }

    [Fact]
    public void MotorStopsAtWallAhead()
    {
        BuildLevel();
        // Walking left for 60 frames stops the player at x -9.5 against the wall.
        Walk(-1, 60);
        Assert.Equal(-9.5f, At.x, 3);
    }

    Transform Ride()
    {
        BuildLevel();
        // A lift from x 40 to 60, away from the level, with the player dropped onto it.
        Transform p = Lift(new Vector3(40, 0, 0), new Vector3(60, 0, 0)).transform.FindChild("Platform");
        player.transform.position = new Vector3(40, 1.5f, 0);
        // 30 frames let the player land and start moving with the lift.
        SceneRunner.Step(30);
        return p;
    }

    // The player follows the platform one frame's move (2/60) behind.
    [Fact]
    public void MotorRidesMovingPlatform()
    {
        Transform p = Ride();
        Assert.Equal(p.position.x - 2 / 60f, At.x, 3);
    }

    [Fact]
    public void MotorIgnoresMovingPlatformOnce()
    {
        Transform p = Ride();
        P<CharacterMotor>().ignoreMovingPlatformOnce();
        // Over two frames the lag grows from 2/60 to 4/60, so exactly one frame's platform move is
        // not added to the player.
        SceneRunner.Step(2);
        Assert.Equal(p.position.x - 4 / 60f, At.x, 3);
    }
}
