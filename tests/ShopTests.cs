/*
 * Drives the shop and character screens for a fresh player, and the TMP dropdown sample. "btnBuy
 * k" clicks the buy button of the k-th listed item. Results are checked on screen and again after
 * a new log-in, which reads the player's money and skins back from the server.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

public class ShopTests : Host
{
    [Fact]
    public void BuyingASkinLowersTheMoneyHereAndOnTheServer()
    {
        string name = NewPlayer();
        Do("click to_shop", "wait 0.1");
        // A new account sees three items. The first is Ninja at 100, against 150 money.
        Assert.Equal(3, Count("Item(Clone)"));
        Assert.Equal(("Ninja", "100"), (Find<Text>("Ten").text, Find<Text>("Gia").text));
        Assert.Equal("150", Find<Text>("txtMoney").text);
        Do("click btnBuy 1", "wait 0.1");
        Assert.Equal("ĐÃ MUA", Find<Text>("Gia").text);
        // Buying item 1 marks it bought and leaves 150 - 100 = 50.
        Assert.Equal("50", Find<Text>("txtMoney").text);

        // Logging in again reads 50 back from the server. The shop then lists two items, with
        // Ninja gone.
        LogIn(name, "123");
        Assert.Equal("50", PlayerInfo.Instance.Money);
        Do("click to_shop", "wait 0.1");
        Assert.Equal(2, Count("Item(Clone)"));
        Assert.Equal("Hiệp sĩ", Find<Text>("Ten").text);
    }

    [Fact]
    public void ASkinTheServerRefusesIsNotPaidFor()
    {
        string name = NewPlayer();
        Do("click to_shop", "wait 0.1");
        // This post records skin 1 for the player before the click. The click then changes neither
        // the price label nor the money, here or after log-in.
        WWWForm form = new WWWForm(); // the same account buys Ninja on another device
        form.AddField("id_player", PlayerInfo.Instance.ID);
        form.AddField("skin", "1");
        UnityWebRequest.Post("http://localhost/gamechien/InsertPlayerSkin.php", form).SendWebRequest();
        Do("click btnBuy 1", "wait 0.1");
        Assert.Equal(("100", "150"), (Find<Text>("Gia").text, Find<Text>("txtMoney").text));
        LogIn(name, "123");
        Assert.Equal("150", PlayerInfo.Instance.Money);
    }

    [Fact]
    public void WithoutEnoughMoneyNothingIsBought()
    {
        string name = NewPlayer();
        Do("click to_shop", "wait 0.1", "click btnBuy 3", "wait 0.1");
        // Item 3 costs 300, above 150, so the NoMoney animator parameter is set to 1 and the third
        // price label stays "300".
        Assert.Equal(1, Find<Animator>("NoMoney").parameters["NoMoney"]);
        Assert.Equal("300", Find<Text>("Gia", 3).text);
        LogIn(name, "123");
        Assert.Equal("150", PlayerInfo.Instance.Money);
        Do("click to_skins", "wait 0.1");
        // Nothing was bought, so the skins screen holds no skin.
        Assert.Equal(0, Count("Skin(Clone)"));
    }

    [Fact]
    public void CharacterScreenShowsTheOwnedSkinsAndWearsTheOneClicked()
    {
        string name = NewPlayer();
        Do("click to_shop", "wait 0.1", "click btnBuy 1", "wait 0.1", "click to_menu", "click to_nhanvat", "wait 0.1");
        // After buying Ninja the character screen shows the name, level 1 and 50 money. It lists
        // one owned item, Ninja, whose icon texture is 32 wide.
        Assert.Equal((name, "1", "50"), (Find<TMP_Text>("ten").text, Find<TMP_Text>("level").text, Find<TMP_Text>("tien").text));
        Assert.Equal(1, Count("Item(Clone)"));
        Assert.Equal("Ninja", Find<Text>("Ten").text);
        Assert.Equal(32, Find<Image>("Icon").sprite.texture.width);
        // Clicking the item wears skin "1" and shows the same sprite object in imgInfo. The skin
        // is still "1" after logging in again.
        Do("click Item(Clone)", "wait 0.1");
        Assert.Equal("1", PlayerInfo.Instance.Skin);
        Assert.Same(Find<Image>("Icon").sprite, Find<Image>("imgInfo").sprite);
        LogIn(name, "123");
        Assert.Equal("1", PlayerInfo.Instance.Skin);
    }

    [Fact]
    public void SkinsListHoldsOneSkinPerOwnedSkin()
    {
        NewPlayer();
        Do("click to_shop", "wait 0.1", "click btnBuy 1", "wait 0.1", "click to_menu", "click to_skins", "wait 0.1");
        // One owned skin gives exactly one child under Skins, named "Skin(Clone)".
        Assert.Equal(1, Find<Skins>("Skins").transform.childCount);
        Assert.Equal("Skin(Clone)", Find<Skins>("Skins").transform.GetChild(0).gameObject.name);
    }

    [Fact]
    public void DropdownSampleShowsTheSelectionOrAnError()
    {
        NewPlayer();
        // Setting only the dropdown without a placeholder still reports the error. Once the
        // placeholder dropdown is set too, the text joins the two values 1 and 2.
        Do("select dropdownWithoutPlaceholder 1", "click btnDropdown");
        Assert.Equal("Error: Please make a selection", Find<TextMeshProUGUI>("text").text);
        Do("select dropdownWithPlaceholder 2", "click btnDropdown");
        Assert.Equal("Selected values:\n1 - 2", Find<TextMeshProUGUI>("text").text);
    }
}
