/*
 * Holds the logged-in player's data as strings in a singleton that Awake publishes through
 * Instance. Values change only through the Set methods. taikhoan, matkhau and kill have no getter.
 */
using UnityEngine;

public class PlayerInfo : MonoBehaviour
{
    public static PlayerInfo Instance;
    /// <summary>
    /// Holds whatever text DangNhap.php returned on a successful login.
    /// </summary>
    public string ID { get; private set; }
    public string Skin { get; private set; }
    public string Level { get; private set; }
    public string Win { get; private set; }
    public string Lose { get; private set; }
    private string taikhoan;
    private string matkhau;
    public string Money { get; private set; }
    private string kill;

    private void Awake()
    {
        Instance = this;
    }
    public void SetID(string id)
    {
        ID = id;
    }
    public void SetUser(string username,string password)
    {
        taikhoan = username;
        matkhau = password;
    }
    public void SetMoney(string m)
    {
        this.Money = m;
    }
    public void SetLevel(string l)
    {
        this.Level = l;
    }
    public void SetSkin(string s)
    {
        this.Skin = s;
    }
    public void SetWin(string w)
    {
        this.Win = w;
    }
    public void SetLose(string lose)
    {
        this.Lose = lose;
    }
}
