using UnityEngine;
using Xunit;

public class MatchTests : Host
{
    [Fact]
    public void PlayerMovesWithTheAxesAndFacesTheMouse()
    {
        Do("scene Game 1 gun", "mouse 5 0", "move 1 0", "wait 1");
        Controller player = Find<Controller>("Player");
        Assert.True(player.transform.position.x > 0.4f);
        Assert.Equal(true, player.anim.parameters["walking"]);
        Assert.Equal(0f, player.transform.eulerAngles.y);

        Do("move 0 0", "mouse -5 0", "wait 0.1");
        Assert.Equal(false, player.anim.parameters["walking"]);
        Assert.Equal(180f, player.transform.eulerAngles.y, 0.01f);
    }
}
