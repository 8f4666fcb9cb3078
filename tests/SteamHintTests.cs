/*
 * Tests steam vents, tutorial hints and small helper scripts. A fireball on a vent starts the
 * steam. The column's collider height then comes from what lies above the vent, and the column
 * lifts the player only while it emits. Hints are placed in viewport space and show near the
 * player. The marker and renderer toggles are checked after one or a few frames.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static UnityEngine.SceneRunner;

public class SteamHintTests : SceneTest
{
    static Vector3 V(float x, float y, float z = 0) => new Vector3(x, y, z);

    // Room one's vent with its steam on a child, a ceiling d above the ray's start, a roof higher
    // up that the scene lists first, and room one's dortal at y dortal if given.
    SteamScript Vent(float d, string by = "Fireball", float dortal = 0)
    {
        BuildLevel();
        // The steam script lives on a child of the vent, with the particle system it switches.
        GameObject v = Box("SteamVent", V(0, 0.5f), Vector3.one), s = Obj("S", V(0, 0.5f), null, v);
        v.AddComponent<SteamTrigger>();
        s.AddComponent<ParticleSystem>();
        Box("Roof", V(0, 150), Vector3.one);
        // A dortal is added only when a height is given, tagged Dortal and parented to room one.
        if (dortal > 0) Box("D", V(0, dortal), Vector3.one, false, "Dortal", Level.Rooms[0]).AddComponent<Dortal>();
        Box("C", V(0, 2 + d), Vector3.one);
        // The steam script is added last, after the roof, dortal and ceiling exist.
        SteamScript t = s.AddComponent<SteamScript>();
        Step();
        // The trigger box is dropped onto the vent, and two frames let the vent react.
        Box(by, V(0, 0.5f), Vector3.one, true);
        Step(2);
        return t;
    }

    [Theory]
    [InlineData(2, 4), InlineData(8, 15.5f), InlineData(12, 32), InlineData(18, 46), InlineData(25, 86)]
    [InlineData(8, 0, "Rock"), InlineData(8, 92, "Fireball", 30)]
    public void FireballStartsVentWithColumnUpToWhatLiesAbove(float d, float height, string by = "Fireball", float dortal = 0)
    {
        SteamScript s = Vent(d, by, dortal);
        Assert.Equal(height > 0, s.steamParticles.enableEmission);
        Assert.Equal(height, s.GetComponent<BoxCollider>().size.y);
    }

    [Theory, InlineData(true), InlineData(false)]
    public void PlayerInColumnIsLiftedOnlyWhileEmittingAndFloatsOnLeaving(bool on)
    {
        // Emission is forced on or off after the vent has started, so only emission decides the
        // lift.
        Vent(8).steamParticles.enableEmission = on;
        Animator a = player.GetComponentInChildren<Animator>();
        // y 4 is inside the column above the vent.
        player.transform.position = V(0, 4);
        // The motor's fall speed tops out after 60 steps; from then on each lift shows in full.
        Step(60);
        float y = player.transform.position.y;
        Step();
        Assert.Equal(on, a.GetBool("Levitate"));
        // While emitting, one frame lifts the player 0.0005; otherwise the player rests at y 2.
        Assert.Equal(on ? y + 0.0005f : 2, player.transform.position.y, 0.0001f);
        SetAxis("Horizontal", 1);
        // Walking out of the column for 15 frames sets Floating only if the player was lifted.
        Step(15);
        Assert.Equal(on, a.GetBool("Floating"));
    }

    [Fact]
    public void HintShowsNearThePlayerHidesAwayAndOnForceDisable()
    {
        BuildLevel();
        TutorialHint h = Obj("H", player.transform.position).AddComponent<TutorialHint>();
        Step(2);
        GUIText t = GameObject.Find("TutorialHint").GetComponent<GUIText>();
        // The hint's position is the screen point of the player plus the offset, divided by 960
        // and 600.
        Vector3 p = Camera.main.WorldToScreenPoint(player.transform.position + h._textOffset);
        Assert.Equal(V(p.x / 960, p.y / 600, p.z), t.transform.position);
        // Walking right for 60 frames hides the hint; walking back for 60 shows it again.
        for (int i = 0; i < 2; i++)
        {
            SetAxis("Horizontal", 1 - 2 * i);
            Step(60);
            Assert.Equal(i == 1, t.enabled);
        }
        // ForceDisable hides the text at once, without a frame.
        h.ForceDisable(true);
        Assert.False(t.enabled);
    }

    [Fact]
    public void MarkerFollowsThePlayerFiveUnitsTowardTheCamera()
    {
        BuildLevel();
        GameObject m = new GameObject();
        m.AddComponent<PlayerMarker>().Player = player;
        SetAxis("Horizontal", 1);
        Step(10);
        // The marker sits at the player moved 5 toward the camera on z.
        Assert.Equal(player.transform.position + V(0, 0, -5), m.transform.position);
    }

    [Fact]
    public void RoomRenderersStartFlippedAndToggle()
    {
        GameObject g = new GameObject();
        Renderer a = Obj("A", default, null, g).AddComponent<MeshRenderer>(), b = Obj("B", default, null, g).AddComponent<MeshRenderer>();
        b.enabled = false;
        ShowHideRoomScripts s = g.AddComponent<ShowHideRoomScripts>();
        Step();
        // On start, each renderer's state is flipped, and toggleShowRoom flips both again.
        Assert.Equal((false, true), (a.enabled, b.enabled));
        s.toggleShowRoom();
        Assert.Equal((true, false), (a.enabled, b.enabled));
    }

    [Fact]
    public void Fire1SpawnsOneCubeletInFrontOfTheCamera()
    {
        BuildLevel();
        PointLightTest t = new GameObject().AddComponent<PointLightTest>();
        t.cubelet = Prefab(new GameObject("Cube"));
        Transform c = (t.camera = Camera.main).transform;
        Step();
        // Seeding 3 before the expected draws and again before firing makes both sets of draws
        // give the same x and z offsets.
        Random.seed = 3;
        Vector3 at = c.position + c.forward * 5 + V(Random.Range(-3, 3), 0, Random.Range(-3, 3));
        Random.seed = 3;
        Hold("Fire1", 2);
        // Holding Fire1 for 2 frames yields exactly one clone, at that position.
        Assert.Equal(new[] { at }, Object.FindObjectsOfType<Transform>().Where(x => x.name == "Cube(Clone)").Select(x => x.position));
    }
}
