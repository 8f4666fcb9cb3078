/*
 * Drives the grid view through its button, the axes and simulated mouse clicks. Toggling it swaps
 * which camera is main, disables the game camera, motor, game UI and any lit lamps, and enables
 * the grid light; toggling back restores them. While it is open, the axes pan the grid camera and
 * the scroll wheel zooms within clamps. Clicking the arrows pages through the waiting rooms of a
 * row. A final test checks that AutoScaleUV sets texture tiling from object scale.
 */
using UnityEngine;
using Xunit;

public class GridViewTests : SceneTest
{
    /// <summary>
    /// Presses GridView for one frame, then steps once more so the toggle is handled before a test
    /// checks the result.
    /// </summary>
    static void Toggle()
    {
        Hold("GridView", 1);
        SceneRunner.Step();
    }

    /// <summary>
    /// A bare light whose starting state shows whether the grid view restores what it switched off.
    /// </summary>
    static Light Lamp(bool on)
    {
        Light l = new GameObject("Lamp").AddComponent<Light>();
        l.enabled = on;
        return l;
    }

    [Fact]
    public void GridViewOpensAndClosesWithItsButton()
    {
        Level.Build();
        // One lamp starts lit and one dark, so the test can tell "restored" from "switched on".
        Light on = Lamp(true), off = Lamp(false);
        player = Level.Player;
        SceneRunner.Step();
        GameObject ui = GameObject.FindWithTag("GameUI");
        Light grid = GameObject.Find("GridDirectionalLight").light;
        Assert.NotNull(Level.GridCamera.GetComponent<GridGLGrid>());
        // The first pass opens the grid view and the second closes it, so every check holds in
        // both states.
        for (int i = 0; i < 2; i++)
        {
            Toggle();
            bool open = i == 0;
            // When open, the grid camera is main and the game camera is disabled and untagged;
            // when closed, the roles swap back.
            Assert.Same(open ? Level.GridCamera : Level.GameCamera, Camera.main);
            Assert.Equal(!open, Level.GameCamera.enabled);
            Assert.Equal("Untagged", (open ? Level.GameCamera : Level.GridCamera).tag);
            Assert.Equal(!open, player.GetComponent<CharacterMotor>().enabled);
            Assert.Equal(!open, ui.activeSelf);
            Assert.Equal(open, grid.enabled);
            // The lit lamp goes dark while the grid is open and comes back on, but the dark lamp
            // is never lit.
            Assert.Equal(!open, on.enabled);
            Assert.False(off.enabled);
        }
    }

    [Fact]
    public void GridViewPansAndClampsItsZoom()
    {
        BuildLevel();
        Toggle();
        Camera cam = Level.GridCamera;
        SceneRunner.SetAxis("Horizontal", 1);
        SceneRunner.SetAxis("Vertical", -1);
        // A negative scroll zooms out, giving an orthographic size of 120 after one frame.
        SceneRunner.SetAxis("Mouse ScrollWheel", -0.4f);
        SceneRunner.Step();
        Assert.True(cam.transform.position == new Vector3(11, -1, -100));
        Assert.Equal(120, cam.orthographicSize, 3);
        // Scrolls of -3 and 3 overshoot both ways, so the size is clamped to 180 when zooming out
        // and to 80 when zooming in.
        foreach (float s in new[] { -3f, 3f })
        {
            SceneRunner.SetAxis("Mouse ScrollWheel", s);
            SceneRunner.Step();
            Assert.Equal(s < 0 ? 180 : 80, cam.orthographicSize);
        }
    }

    /// <summary>
    /// Presses the mouse for one frame and releases it the next, so the click is taken on release.
    /// </summary>
    static void Click(float x, float y)
    {
        Vector3 m = new Vector3(x, y, 0);
        SceneRunner.SetMouse(m, true);
        SceneRunner.Step();
        SceneRunner.SetMouse(m, false);
        SceneRunner.Step();
    }

    // Four waiting rooms: two in the bottom row, two in the top one; the arrows sit at 10% and
    // 90% of the width (960), the rows at 13.5% and 84.5% of the height (600).
    [Theory, InlineData(81, 0), InlineData(507, 2)]
    public void ArrowsPageTheirRow(float y, int first)
    {
        Level.Build();
        GameObject[] w = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            w[i] = Obj("Waiting", new Vector3(100 + 30 * i, 0, 0), "Room");
            // Each waiting room gets a cover child tagged RoomCoverPlane with its own renderer.
            Obj("Cover", w[i].transform.position, "RoomCoverPlane", w[i]).AddComponent<MeshRenderer>();
        }
        // The enabled list holds the level's two rooms plus the four waiting rooms.
        Level.GridSystem._enabledRooms = new[] { Level.Rooms[0], Level.Rooms[1], w[0], w[1], w[2], w[3] };
        SceneRunner.Step();
        // Rooms 2 and 3 are marked for the top row only after the first frame has set up the
        // rooms.
        w[2].GetComponent<GridSystemRoom>()._roomIsPlacedAtTop = w[3].GetComponent<GridSystemRoom>()._roomIsPlacedAtTop = true;
        SceneRunner.Step();
        Toggle();
        GameObject a = w[first], b = w[first + 1];
        Vector3 start = a.transform.position;
        Assert.True(a.activeSelf && b.activeSelf);
        // x 96 is 10% of 960, the left arrow; y 81 or 507 is 13.5% or 84.5% of 600, the bottom or
        // top row. The click hides the row's first room and puts the second in its place.
        Click(96, y);
        Assert.False(a.activeSelf);
        Assert.True(b.transform.position == start);
        // x 864 is the right arrow at 90%, which brings the first room back to its old spot.
        Click(864, y);
        Assert.True(a.activeSelf && a.transform.position == start);
    }

    [Fact]
    public void AutoScaleUVFollowsItsScaleOnceGridSystemStarts()
    {
        Level.Build();
        GameObject box = Obj("Box", Vector3.zero);
        box.AddComponent<MeshRenderer>();
        box.AddComponent<AutoScaleUV>();
        box.transform.localScale = new Vector3(2, 1, 3);
        SceneRunner.Step();
        // Scale (2, 1, 3) gives tiling (20, 30), x and z each times 10.
        Assert.Equal(new Vector2(20, 30), box.renderer.material.mainTextureScale);
    }
}
