/*
 * Checks the player's AudioScript and the cameras. Solo sounds take over the source's clip,
 * one-shots and random picks add to its record, and unknown names play nothing and write a warning
 * to the console. The game camera follows the player at a fixed offset but holds its x when a
 * Wall-layer object is near. A standalone camera rig shows CameraShake reacting to lost health and
 * settling back.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static UnityEngine.SceneRunner;

public class SoundCameraTests : SceneTest
{
    [Fact]
    public void PlaysSoloOneShotAndRandomClipsAndWarnsOnUnknownNames()
    {
        BuildLevel();
        var a = player.GetComponent<AudioScript>();
        var src = player.audio;
        a.PlaySoundSolo("movement");
        a.PlaySoundSolo("death");
        // A second solo call replaces the first, so death is the clip playing.
        Assert.True(src.isPlaying && src.clip.name == "death");
        a.StopSoundSolo();
        Assert.False(src.isPlaying);
        Hold("Jump", 1);
        // Solo play adds no one-shots, so the jump is the only one recorded.
        Assert.Equal("jump", src.oneShots.Single().name);
        // A second clip named death2 lets random play choose between two death clips; 20 draws are
        // expected to hit both.
        a._audioClips.Add(new AudioClip { name = "death2" });
        for (int i = 0; i < 20; i++) a.PlaySoundRandom("death");
        Assert.Equal(new[] { "death", "death2", "jump" }, src.oneShots.Select(c => c.name).Distinct().OrderBy(n => n));
        var log = new StringWriter();
        var o = System.Console.Out;
        // Console output is captured so the warnings from unknown names can be counted.
        System.Console.SetOut(log);
        a.PlaySound("x");
        a.PlaySoundSolo("x");
        a.PlaySoundRandom("x");
        System.Console.SetOut(o);
        // 21 one-shots are the jump plus the 20 random plays; the unknown name added none.
        Assert.Equal(21, src.oneShots.Count);
        Assert.False(src.isPlaying);
        // Splitting on ": x" gives 4 pieces, so each of the three calls warned once.
        Assert.Equal(4, log.ToString().Split(": x").Length);
    }

    static void Walk(float h, int frames) { SetAxis("Horizontal", h); Step(frames); SetAxis("Horizontal", 0); }

    [Fact]
    public void CameraFollowsThePlayerButKeepsItsXNearAWall()
    {
        BuildLevel();
        var cam = Level.GameCamera.transform;
        foreach (float s in new[] { 1f, -1f })
        {
            Walk(s, 60);
            Step(100);
            Vector3 p = player.transform.position;
            // Once the camera has caught up, it sits at the player plus (0, 4, -10).
            Assert.True(cam.position == p + new Vector3(0, 4, -10));
            // The wall is 6 units ahead in the walking direction, on the Wall layer.
            var wall = Box("Wall", p + new Vector3(6 * s, 0, 0), Vector3.one, true);
            wall.layer = LayerMask.NameToLayer("Wall");
            // The player walks back toward the wall, yet the camera keeps the x it had there.
            Walk(-s, 20);
            Step(30);
            Assert.Equal(p.x, cam.position.x, 3);
            // The wall is removed so the next direction starts clear.
            Object.Destroy(wall);
        }
    }

    [Fact]
    public void DamageShakesTheCameraWhichComesBackToRest()
    {
        var rig = Obj("Rig", new Vector3(3, 4, -10));
        var cam = Obj("Cam", rig.transform.position, "MainCamera", rig);
        cam.AddComponent<CameraShake>().cam = cam.AddComponent<Camera>();
        // The health manager is on its own object, with no player needed for the shake.
        var hm = new GameObject("P").AddComponent<HealthManager>();
        Step();
        hm.RemoveHealth(1);
        Step();
        float off = cam.transform.localPosition.magnitude;
        // One frame after the hit, the camera is offset by more than 0 and at most 0.7.
        Assert.True(off > 0 && off <= 0.7f);
        Step(12);
        // Within 12 frames the camera is back on its rig.
        Assert.True(cam.transform.position == rig.transform.position);
    }
}
