/*
 * Tests the level's switches and moving platforms. A recorder component counts Activate messages.
 * Levers and pressure pads send these to their listed platforms when the player or tagged objects
 * use them. Back and rotating platforms are checked by their position or angle after a number of
 * frames.
 */
using UnityEngine;
using Xunit;
using static UnityEngine.SceneRunner;

public class PlatformTests : SceneTest
{
    /// <summary>
    /// Counts the Activate messages it receives, standing in for a platform.
    /// </summary>
    class Rec : MonoBehaviour { public int n; void Activate() { n++; } }

    static Vector3 V(float x, float y, float z = 0) => new Vector3(x, y, z);

    /// <summary>
    /// Uses dynamic because levers and pads both have a platforms array but share no type that
    /// declares it.
    /// </summary>
    static T Add<T>(Vector3 at, out Rec r) where T : MonoBehaviour
    {
        r = new GameObject().AddComponent<Rec>();
        dynamic s = Obj("S", at).AddComponent<T>();
        s.platforms = new[] { r.gameObject };
        return s;
    }

    [Theory, InlineData(false, 1), InlineData(true, 2)]
    public void LeverSendsActivateOnActionAndAgainAfterTimer(bool reactivate, int sent)
    {
        BuildLevel();
        // The lever sits at x -5, close to where the player stands after BuildLevel.
        Add<LeverScript>(V(-5, 1), out Rec r).reactivate = reactivate;
        Step();
        // Holding Action for 3 frames sends exactly one Activate.
        Hold("Action", 3);
        Assert.Equal(1, r.n);
        // Nothing more arrives within 290 frames; by 350 frames the lever has sent a second
        // message only when reactivate is set.
        Step(290);
        Assert.Equal(1, r.n);
        Step(60);
        Assert.Equal(sent, r.n);
    }

    [Fact]
    public void PadSendsActivateWhenPlayerStepsOnAndOff()
    {
        BuildLevel();
        Add<PressurePad>(V(-3, 0.5f), out Rec r);
        // Walking right carries the player onto the pad at x -3 within 20 frames and off it within
        // 40 more, one message each time.
        SetAxis("Horizontal", 1);
        Step(20);
        Assert.Equal(1, r.n);
        Step(40);
        Assert.Equal(2, r.n);
    }

    [Fact]
    public void PadCountsEachObject()
    {
        // Runs with no level, so only the boxes moved here can touch the pad at the origin.
        Add<PressurePad>(default, out Rec r);
        GameObject B(string t) => Box(t, V(9, 0), Vector3.one, false, t);
        GameObject u = B("Untagged"), a = B("Draggable"), b = B("Draggable"), e = B("Enemy");
        // The untagged box never presses the pad. The second Draggable and the Enemy arrive while
        // it is already down, so only the last Draggable leaving sends the second message.
        GameObject[] moved = { u, a, b, e, a, e, b };
        int[] sent = { 0, 1, 1, 1, 1, 1, 2 };
        for (int i = 0; i < sent.Length; i++)
        {
            // Mirrors x about 4.5, moving a box from x 9 onto the pad at 0, or from 0 back to 9.
            moved[i].transform.position = V(9 - moved[i].transform.position.x, 0);
            Step();
            Assert.Equal(sent[i], r.n);
        }
    }

    [Theory, InlineData(false, 2f), InlineData(true, 0f)]
    public void BackPlatformGoesToFrontAndStopsOrTurnsBackWithRepeat(bool repeat, float z)
    {
        GameObject g = new GameObject();
        Obj("Back", default, null, g);
        Obj("Front", V(0, 0, 2), null, g);
        Transform p = Obj("Platform", default, null, g).transform;
        g.AddComponent<BackPlatformScript>().repeat = repeat;
        // Front is 2 units ahead in z. After 300 frames, a platform without repeat rests at 2, and
        // a repeating one is back at 0.
        Step(300);
        Assert.Equal(z, p.position.z, 0.1f);
    }

    [Fact]
    public void RotatingPlatformSwingsToEndAngleAndBackOnActivate()
    {
        GameObject g = new GameObject();
        g.AddComponent<RotatingPlatformScript>();
        // The platform holds 0 until activated, swings to 90, holds there, and swings back to 0 on
        // the next Activate.
        float[] z = { 0, 90, 90, 0 };
        for (int i = 0; i < 4; i++)
        {
            if (i % 2 == 1) g.SendMessage("Activate");
            Step(150);
            Assert.Equal(z[i], g.transform.eulerAngles.z, 0.5f);
        }
    }

    [Fact]
    public void BackPlatformWaitsPushCooldownAtEachEnd()
    {
        // A repeating lift that goes 1 unit right. At the platform speed of 2/60 per frame, the
        // first 30 frames reach the end.
        Transform p = PlayerTests.Lift(Vector3.zero, Vector3.right).transform.FindChild("Platform");
        foreach (int n in new[] { 30, 20 })
        {
            SceneRunner.Step(n);
            float x = p.position.x;
            // The platform holds still for at least 115 frames at an end and moves again within 10
            // more.
            SceneRunner.Step(115);
            Assert.Equal(x, p.position.x);
            SceneRunner.Step(10);
            Assert.NotEqual(x, p.position.x);
        }
    }
}
