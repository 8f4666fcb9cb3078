/*
 * Tests of the grid view's room handling: each test builds the example level, usually opens the
 * view through Open, drives the mouse through SceneRunner and steps frames. It then checks where
 * rooms end up, their scale, and whether GridSystemRoom reports them placed or joined by a dortal.
 * Mouse turns world points into screen points through the main camera, and Drag is a three-frame
 * press, move and release. Tests run one at a time, and SceneTest clears the scene before and
 * after each.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The rooms in the grid view: Room1 (active) at x=0 and Room2 at x=20 joined by their dortals,
// plus n waiting rooms W0.. (the last `locked` of them locked); rows start at (-86,-73|69,15).
public class GridRoomTests : SceneTest
{
    static GridSystemRoom R(GameObject g) { return g.GetComponent<GridSystemRoom>(); }
    static Vector3 V(float x, float y, float z = 0) { return new Vector3(x, y, z); }
    /// <summary>
    /// Passes only when the object is active and its distance from e, z included, is under one
    /// unit; a room at the right x and y but a different depth fails.
    /// </summary>
    static void At(Vector3 e, GameObject g) { Assert.True(g.activeSelf && (g.transform.position - e).magnitude < 1, g.name + " at " + g.transform.position); }

    /// <summary>
    /// Returns Level.Rooms first and then W0..W(n-1) in order, so tests index the added waiting
    /// rooms from 2 onward.
    /// </summary>
    GameObject[] Open(int n = 0, int locked = 0, bool staff = true)
    {
        Level.Build();
        player = Level.Player;
        var rooms = new List<GameObject>(Level.Rooms);
        for (int i = 0; i < n; i++)
        {
            // Waiting rooms sit 30 apart from y=40 upward; each gets a child with a 10x10 scale, a
            // collider and a renderer, plus a tagged cover-plane child with its own renderer.
            GameObject r = Obj("W" + i, V(0, 40 + 30 * i), "Room"), f = Obj("F", V(0, 40 + 30 * i), null, r);
            f.transform.localScale = V(10, 10, 1);
            f.AddComponent<BoxCollider>();
            f.AddComponent<MeshRenderer>();
            Obj("C", f.transform.position, "RoomCoverPlane", r).AddComponent<MeshRenderer>();
            rooms.Add(r);
        }
        // Leaves the last `locked` rooms out of the enabled list. For example, n=1 and locked=1
        // gives three rooms and enables only the first two, so W0 is excluded.
        Level.GridSystem._enabledRooms = rooms.GetRange(0, rooms.Count - locked).ToArray();
        // Each setup change gets its own frame. The view button is then held for one frame and
        // released, with one more frame after so the opened view takes effect before the test
        // acts.
        SceneRunner.Step();
        if (staff) player.transform.position = V(3, 1);
        SceneRunner.Step();
        Hold("GridView", 1);
        SceneRunner.Step();
        return rooms.ToArray();
    }

    static void Mouse(Vector3 world, bool held, int frames = 1)
    {
        MouseAt(Camera.main.WorldToScreenPoint(world), held, frames);
    }

    static void MouseAt(Vector3 screen, bool held, int frames = 1)
    {
        SceneRunner.SetMouse(screen, held);
        SceneRunner.Step(frames);
    }

    /// <summary>
    /// Presses half a unit below the room's origin, moves there while still held, and releases in
    /// place, taking one frame per step.
    /// </summary>
    static void Drag(GameObject r, Vector3 to)
    {
        Mouse(r.transform.position - V(0, .5f), true);
        Mouse(to, true);
        Mouse(to, false);
    }

    // World y 0, 80, -80 are 50%, 90%, 10% of the screen's height; Room1 is the active room.
    [Theory]
    [InlineData(1, 0, -117, 0, 0, 1)]
    [InlineData(1, 80, -86, 69, 15, .3f)]
    [InlineData(1, -80, -86, -73, 15, .3f)]
    [InlineData(0, -80, 0, 0, 0, 1)]
    public void DropHeightPlacesOrQueuesTheRoom(int room, float y, float ex, float ey, float ez, float scale)
    {
        // Trace of the second row: Room2 dropped at y=80 lands at (-86,69,15) with scale .3 and is
        // not placed. The last check ties a scale of 1 to being placed.
        GameObject r = Open()[room];
        Drag(r, V(-117, y));
        At(V(ex, ey, ez), r);
        Assert.Equal(scale, r.transform.localScale.x, 1);
        Assert.Equal(scale == 1, R(r).isRoomPlaced());
    }

    [Theory]
    [InlineData(false, true)]
    [InlineData(true, false)]
    public void NoDragWithoutStaffOrOutsideTheView(bool staff, bool view)
    {
        // Without staff the player is never moved; without the view, the second Hold closes it.
        // Either way Room2 must stay at (20,0).
        GameObject r = Open(0, 0, staff)[1];
        if (!view) Hold("GridView", 1);
        Drag(r, r.transform.position + V(-30, -20));
        At(V(20, 0), r);
    }

    [Fact]
    public void DropOntoPlacedRoomShakesBack()
    {
        GameObject r = Open()[1];
        // Drops Room2 onto Room1. One frame later it has left x=20 but stays within 1.5 of
        // (20,0,2), and 40 frames later it is exactly back at x=20, y=0.
        Drag(r, V(0, -.5f));
        SceneRunner.Step();
        Vector3 p = r.transform.position;
        Assert.True(p.x != 20 && (p - V(20, 0, 2)).magnitude < 1.5f, "shaking at " + p);
        SceneRunner.Step(40);
        Assert.True(r.transform.position.x == 20 && r.transform.position.y == 0);
    }

    [Fact]
    public void HoverGrowsAndLeavingShrinksAWaitingRoom()
    {
        // W0 is hovered for 30 frames, then the mouse rests away from it for 60 frames, so the
        // scale read in between is the grown one.
        GameObject w = Open(1)[2];
        Mouse(w.transform.position, false, 30);
        float grown = w.transform.localScale.x;
        Mouse(V(-120, 0), false, 60);
        Assert.True(grown > .55f && w.transform.localScale.x < .32f, grown + " " + w.transform.localScale.x);
    }

    // A box from corner (sx,sy) to the opposite one crosses Room1 and W0's row slot, not Room2.
    [Theory]
    [InlineData(-1, 1)]
    [InlineData(1, 1)]
    [InlineData(-1, -1)]
    [InlineData(1, -1)]
    public void BoxSelectMovesThePlacedRoomsItCrosses(int sx, int sy)
    {
        GameObject[] rs = Open(1);
        // The start corner uses x=-100 when sx<0 and y=-80 when sy<0, and the end is the opposite
        // corner. For (-1,1) the box runs from (-100,20) to (5,-80).
        Vector3 end = V(sx > 0 ? -100 : 5, sy > 0 ? -80 : 20);
        Mouse(V(sx < 0 ? -100 : 5, sy < 0 ? -80 : 20), true);
        Mouse(end, false);
        // Moving two units after release makes selected rooms follow: Room1 goes to (2,0), while
        // W0 keeps its row slot.
        Mouse(end + V(2, 0), false);
        At(V(2, 0), rs[0]);
        At(V(-86, -73, 15), rs[2]);
        // Pressing at end+2 and releasing at end moves Room1 back by two, to exactly the origin
        // and onto its dortal.
        Mouse(end + V(2, 0), true);
        Mouse(end, false);
        Assert.True(rs[0].transform.position == Vector3.zero && R(rs[0]).isConnectedByDortal());
        At(V(20, 0), rs[1]);
    }

    // A box over the spot a room was dragged from selects nothing; one over its new spot takes it.
    [Fact]
    public void BoxSelectFindsADraggedRoomWhereItIsNow()
    {
        GameObject r = Open()[1];
        // Drags Room2 out to about (80,30). The first box covers only its old spot and must not
        // move it; the second covers the new spot and moves it +2.
        Drag(r, V(80, 30));
        Vector3 p = r.transform.position;
        Assert.True(R(r).isRoomPlaced() && p.x > 70);
        Mouse(V(12, -10), true);
        Mouse(V(28, 10), false);
        Mouse(V(58, 10), false);
        Assert.True(r.transform.position == p);
        Mouse(V(60, 10), true);
        Mouse(V(100, 50), false);
        Mouse(V(102, 50), false);
        At(p + V(2, 0), r);
    }

    // Closing the view settles Room1 back onto its dortal, and the next box moves it once.
    [Fact]
    public void ClosingTheViewSettlesBoxSelectedRooms()
    {
        // Run twice so the second box proves the offset is applied once per selection and does not
        // carry over from the first pass.
        GameObject r = Open()[0];
        for (int i = 0; i < 2; i++)
        {
            Mouse(V(-5, -10), true);
            Mouse(V(5, 10), false);
            Mouse(V(7, 10), false);
            At(V(2, 0), r);
            Hold("GridView", 1);
            SceneRunner.Step();
            Assert.True(r.transform.position == Vector3.zero && R(r).isConnectedByDortal());
            Hold("GridView", 1);
        }
    }

    // Room1 stands at the drag depth: Room2 touches it while placed and leaves it while not.
    [Fact]
    public void ARoomThatLeftAPlacedRoomDropsWhereItIs()
    {
        // Room2 is held over Room1 for two frames and then away for two before Drag, which presses
        // again and releases it at (-117,0).
        GameObject r = Open()[1];
        Level.Rooms[0].transform.position = V(0, 0, -10);
        Mouse(r.transform.position - V(0, .5f), true);
        Mouse(V(0, -.5f), true, 2);
        Mouse(V(-117, -80), true, 2);
        Drag(r, V(-117, 0));
        At(V(-117, 0), r);
    }

    [Fact]
    public void ARoomTakingTheClickStartsNoBox()
    {
        GameObject[] rs = Open();
        // The press that grabs Room2 must not also start a box, so moving afterwards leaves Room1
        // at the origin.
        Drag(rs[1], V(-40, -20));
        Mouse(V(-30, -20), false);
        Assert.True(rs[0].transform.position == Vector3.zero);
    }

    [Fact]
    public void WaitingRoomsFillSixtyPercentOfTheArrowDistance()
    {
        // Seven of eight waiting rooms fit the row, 20 apart from x=-86 (the seventh at 34); the
        // eighth is hidden.
        GameObject[] rs = Open(8);
        for (int i = 0; i < 7; i++) At(V(-86 + 20 * i, -73, 15), rs[i + 2]);
        Assert.False(rs[9].activeSelf);
    }

    [Theory]
    [InlineData(-117, 0, -117, 0, 2)]
    [InlineData(0, -.5f, -66, -73, 15)]
    public void DroppedWaitingRoomLeavesItsRowUnlessItOverlaps(float x, float y, float ex, float ey, float ez)
    {
        // Dropped at (-117,0), W0 is placed at depth 2 with scale 1 and W1 takes the first slot.
        // Dropped onto Room1, W0 returns to the second slot at -66. The z value picks the expected
        // scale.
        GameObject[] rs = Open(2);
        Drag(rs[2], V(x, y));
        SceneRunner.Step(2);
        At(V(ex, ey, ez), rs[2]);
        Assert.Equal(ez < 5 ? 1 : .3f, rs[2].transform.localScale.x, 3);
        At(V(-86, -73, 15), rs[3]);
    }

    [Fact]
    public void ARoomUnlockedByAChestJoinsItsRow()
    {
        // W0 starts locked; the view is closed, a chest listing W0 is opened with E, and the
        // reopened view must show W0 in the first slot.
        GameObject w = Open(1, 1)[2];
        Hold("GridView", 1);
        KeyChest c = Obj("Chest", player.transform.position).AddComponent<KeyChest>();
        c._roomsToUnlock = new[] { w };
        c._chestOpenParticles = SceneRunner.Prefab(new GameObject("P"));
        SceneRunner.Step(2);
        SceneRunner.SetKey(KeyCode.E, true);
        SceneRunner.Step(3);
        Hold("GridView", 1);
        SceneRunner.Step();
        At(V(-86, -73, 15), w);
    }

    [Fact]
    public void PagingTheBottomRowLeavesTheTopRowAndOneRoom()
    {
        GameObject[] rs = Open(3);
        // A click on the empty top row's left arrow, then, with W0 on the top row, two on the bottom
        // row's.
        for (int i = 0; i < 3; i++)
        {
            if (i == 1) Drag(rs[2], V(-117, 80));
            // Screen-space clicks, each pressed for one frame and released for one. The first uses
            // y=519 and the next two use y=81.
            Vector3 arrow = V(96, i > 0 ? 81 : 519);
            SceneRunner.SetMouse(arrow, true);
            SceneRunner.Step();
            SceneRunner.SetMouse(arrow, false);
            SceneRunner.Step();
        }
        At(V(-86, 69, 15), rs[2]);
        Assert.False(rs[3].activeSelf);
        At(V(-86, -73, 15), rs[4]);
        // Placing the room in view leaves one in the row, which comes into view.
        Drag(rs[4], V(-117, 0));
        At(V(-86, -73, 15), rs[3]);
    }

    [Fact]
    public void RoomDroppedOntoPlacedRoomEndsBackAtItsDepth()
    {
        // Uses raw screen points; the dragged room must end exactly at (20,0,0), depth included.
        BuildLevel();
        GameObject.Find("Staff").transform.position = player.transform.position;
        Hold("GridView", 1);
        // Room one stands at the drag depth, so room two collides while dragged over it.
        Level.Rooms[0].transform.position = new Vector3(0, 0, -10);
        MouseAt(new Vector3(510, 299, 0), true);
        MouseAt(new Vector3(450, 299, 0), true, 2);
        MouseAt(new Vector3(450, 299, 0), false, 2);
        Assert.True(Level.Rooms[1].transform.position == new Vector3(20, 0, 0));
    }

    [Fact]
    public void RoomClickedInPlayStillGrowsOnHover()
    {
        BuildLevel();
        Transform room = Level.Rooms[1].transform;
        // Past the staff to the doorway, where the camera shows room two.
        SceneRunner.SetAxis("Horizontal", 1);
        // Walks right for 140 frames, then waits 60 for movement to stop before clicking through
        // the game camera.
        SceneRunner.Step(140);
        SceneRunner.SetAxis("Horizontal", 0);
        SceneRunner.Step(60);
        Vector3 at = Level.GameCamera.WorldToScreenPoint(new Vector3(15, -.5f, 0));
        MouseAt(at, true);
        MouseAt(at, false);
        // A chest that lists room two takes it out of its place.
        KeyChest chest = Obj("Chest", player.transform.position).AddComponent<KeyChest>();
        chest._roomsToUnlock = new[] { room.gameObject };
        chest._chestOpenParticles = SceneRunner.Prefab(new GameObject());
        SceneRunner.Step();
        SceneRunner.SetKey(KeyCode.E, true);
        SceneRunner.Step(2);
        Hold("GridView", 1);
        // Hovers just below Room2's origin in the grid camera for 30 frames after the chest has
        // taken Room2 out of its place.
        MouseAt(Level.GridCamera.WorldToScreenPoint(room.position - new Vector3(0, .1f, 0)), false, 30);
        Assert.True(room.localScale.x > .4f);
    }

    [Fact]
    public void RoomBoundsCoverJustRenderedParts()
    {
        Level.Build();
        Level.Rooms[1].transform.position = new Vector3(100, 0, 0);
        SceneRunner.Step(2);
        // Bounds are read two frames after Room2 moves to x=100, so they reflect its new position.
        Assert.Equal(89.5f, Level.Rooms[1].GetComponent<GridSystemRoom>().getBounds().min.x, 3);
    }
}
