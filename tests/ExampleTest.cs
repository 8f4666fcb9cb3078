/*
 * Builds the example level and passes three input strings to Program.Run, which walk the player
 * right. The player must end more than 10 units past its start, and the last report must name
 * Room2.
 */
using UnityEngine;
using Xunit;

public class ExampleTest : SceneTest
{
    [Fact]
    public void TheExampleWalksThePlayerIntoTheSecondRoom()
    {
        Level.Build();
        float start = Level.Player.transform.position.x;
        Program.Run("10");
        Program.Run("100 Horizontal=1");
        string report = Program.Run("60 Horizontal=1");
        Assert.True(Level.Player.transform.position.x > start + 10);
        Assert.Contains("room Room2", report);
    }
}
