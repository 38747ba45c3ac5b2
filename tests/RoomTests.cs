/*
 * Checks how a room with other players ends. When the others leave with "leave PlayerN", the last
 * one left wins. When the local player leaves through the Escape panel, a loss is recorded. Each
 * result is read in the scene, from GameMenu panels, the notice text and KhoiChay.CheckWinOrLose,
 * and again from the server by logging in.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoomTests : Host
{
    [Fact]
    public void LastOneInTheRoomWinsOnceAndGoesBackWithoutALoss()
    {
        string name = NewPlayer();
        // With 3, the room holds Player2 and Player3 beside the local player. The win panel stays
        // hidden while either remains.
        Do("scene Game 3 gun", "wait 0.1");
        GameMenu menu = Find<GameMenu>("GameMenu");
        Assert.False(menu.ChienThangUI.activeSelf);
        Do("leave Player2");
        // Each departure spawns a red notice naming the player.
        Assert.Equal("Player2 bị đánh bại", Find<Text>("Nofi(Clone)").text);
        Assert.Equal(Color.red, Find<Text>("Nofi(Clone)").color);
        // Once Player3 also leaves, the win shows money as "3 đ". A log-in later reads money 3,
        // one win and no loss.
        Do("leave Player3", "wait 1");
        Assert.Equal("3 đ", menu.txtMoney.text);
        Do("click LeaveRoomWin", "wait 0.1");
        // Leaving after a win leaves CheckWinOrLose false. Leaving through LeaveRoom sets it true.
        Assert.False(KhoiChay.CheckWinOrLose);
        LogIn(name, "123");
        Assert.Equal(("3", "1", "0"), (PlayerInfo.Instance.Money, PlayerInfo.Instance.Win, PlayerInfo.Instance.Lose));
    }

    [Fact]
    public void EscapeTogglesTheLeavePanelAndLeavingRecordsALoss()
    {
        string name = NewPlayer();
        // Escape toggles RoiPhongUI, so a second press hides it again.
        Do("scene Game 2 sword", "key Escape");
        Assert.True(Find<GameMenu>("GameMenu").RoiPhongUI.activeSelf);
        Do("key Escape");
        Assert.False(Find<GameMenu>("GameMenu").RoiPhongUI.activeSelf);
        Do("key Escape", "click LeaveRoom", "wait 0.1");
        Assert.True(KhoiChay.CheckWinOrLose);
        // The log-in button shows the player is back on Main's log-in screen.
        Assert.True(Find<Button>("btnDangNhap").gameObject.activeInHierarchy);
        LogIn(name, "123");
        Assert.Equal(("0", "1"), (PlayerInfo.Instance.Win, PlayerInfo.Instance.Lose));
    }
}
