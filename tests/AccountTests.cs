/*
 * Checks log-in and registration on the Main scene by typing into fields and clicking buttons
 * through Host's command helpers, then reading the message labels and PlayerInfo.Instance.
 * NewPlayer gives a test its own registered, logged-in account, so tests never compete for the
 * same name.
 */
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AccountTests : Host
{
    [Fact]
    public void LogInLoadsThePlayerAndOpensTheMenu()
    {
        // A fresh account comes back as level 1 with 150 money and no wins or losses, all held as
        // strings. The open shop button shows that log-in moved on to the menu.
        NewPlayer();
        Assert.NotNull(PlayerInfo.Instance.ID);
        Assert.Equal(("1", "150", "0", "0"), (PlayerInfo.Instance.Level, PlayerInfo.Instance.Money, PlayerInfo.Instance.Win, PlayerInfo.Instance.Lose));
        Assert.True(Find<Button>("to_shop").gameObject.activeInHierarchy);
    }

    [Fact]
    public void LogInTellsAWrongPasswordAnUnknownAccountAndSendsNothingWithAnEmptyField()
    {
        Register("an", "123", "123");
        // "an" was registered on the line before, so only the password is wrong here. "ai" on the
        // next call was never registered.
        LogIn("an", "999");
        Assert.Equal("Sai Mật Khẩu", Find<Text>("message").text);
        LogIn("ai", "123");
        Assert.Equal("Tài khoản không tồn tại", Find<Text>("message").text);
        // "type password" has nothing after it, so the password field stays empty. The message
        // still reads the unknown-account reply from the attempt before.
        Do("type username an", "type password", "click btnDangNhap", "wait 4");
        Assert.Equal("Tài khoản không tồn tại", Find<Text>("message").text);
        // A null ID shows that none of the three attempts logged anyone in.
        Assert.Null(PlayerInfo.Instance.ID);
    }

    [Fact]
    public void RegisterClearsTheFieldsAndOpensLogIn()
    {
        Register("binh", "1", "1");
        Assert.Equal("Đăng Ký Thành Công", Find<Text>("message").text);
        Assert.True(Find<Button>("btnDangNhap").gameObject.activeInHierarchy);
        // Reopening the register panel shows the username field was cleared after success. The
        // test expects null, not an empty string.
        Do("click to_dangky");
        Assert.Null(Find<TMP_InputField>("dkusername").text);
    }

    [Fact]
    public void RegisterTellsATakenAccountAndPasswordsThatDiffer()
    {
        Register("chi", "1", "1");
        // Registering the same name twice gives the taken reply on message2, the register panel's
        // own label.
        Register("chi", "1", "1");
        Assert.Equal("Tài khoản này đã được dùng", Find<Text>("message2").text);
        Register("dung", "1", "2");
        Assert.Equal("Mật khẩu nhập lại không đúng", Find<Text>("message2").text);
        // Passwords that differ must not create the account, so logging in as "dung" reports an
        // unknown account.
        LogIn("dung", "1");
        Assert.Equal("Tài khoản không tồn tại", Find<Text>("message").text);
    }

    [Fact]
    public void WebSiteOpens()
    {
        Do("scene Main", "click DangKy");
        // Opening the site is seen only through the console, which Host sends to output.
        Assert.Contains("http://localhost:5000/", output.ToString());
    }

    [Fact]
    public void AccountListIsSaved()
    {
        string name = NewPlayer();
        Do("scene Main", "click Show", "wait 0.1");
        // "Show" writes the account list to TestJson.json under the temporary data path. The test
        // looks for the JSON pair holding the new player's name.
        Assert.Contains($"\"tai_khoan\":\"{name}\"", File.ReadAllText(Application.dataPath + "/TestJson.json"));
    }
}
