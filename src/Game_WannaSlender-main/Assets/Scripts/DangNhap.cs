/*
 * Logs in and registers accounts by posting form fields to PHP endpoints on a local server, then
 * fills the PlayerInfo singleton from the replies. After a successful login the reply text becomes
 * the player ID, and three coroutines download player info, shop data and owned-skin data into
 * JSON files under Application.dataPath/Json. A three-second Wait coroutine then has LoadFromJson
 * parse PlayerInfo.json and opens the "menu" menu. The serializable classes mirror that JSON, with
 * PlayerModel as the root. Other scripts start these coroutines through the static Instance, so a
 * DangNhap must have run Awake first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using TMPro;
using UnityEngine.UI;
using System.IO;
using Photon.Pun;

/// <summary>
/// Holds one account row from PlayerInfo.json. Every field is a string, so callers parse numeric
/// values such as level, tien and the win and loss counts themselves.
/// </summary>
[System.Serializable]
public class PlayerList

{
    /// <summary>
    /// JsonUtility matches field names to JSON keys exactly, so renaming any of these fields stops
    /// that value from loading.
    /// </summary>
    public string tai_khoan;
    public string mat_khau;
    public string level;
    public string tien;
    public string skin;
    public string so_tran_thang;
    public string so_tran_thua;
    public string so_nguoi_giet;
}

/// <summary>
/// Holds one shop entry from CuaHang.json. hinh_anh is the path posted to GetSkinIcon.php, and
/// hinhanh is the sprite that Shop builds from the reply.
/// </summary>
[System.Serializable]
public class CuaHang
{
    public string id_skin;
    public string ten_skin;
    public string gia;
    public string hinh_anh;
    public Sprite hinhanh;
}

/// <summary>
/// Same shape as CuaHang but without a price. NhanVat sets hinhanh after downloading the icon.
/// </summary>
[System.Serializable]
public class PlayerSkin
{
    public string id_skin;
    public string ten_skin;
    public string hinh_anh;
    public Sprite hinhanh;
}

/// <summary>
/// Root type for all three JSON files. Each reader uses only the list whose key its file contains.
/// </summary>
[System.Serializable]
public class PlayerModel
{
    public List<PlayerList> playerList;
    public List<CuaHang> cuaHang;
    public List<PlayerSkin> playerSkin;
}



public class DangNhap : MonoBehaviour
{
    /// <summary>
    /// Login inputs. btnDangNhap requires both to be non-empty.
    /// </summary>
    [SerializeField] private TMP_InputField username;
    [SerializeField] private TMP_InputField password;
    /// <summary>
    /// Registration inputs. dkpassword2 must equal dkpassword before anything is posted.
    /// </summary>
    [SerializeField] private TMP_InputField dkusername;
    [SerializeField] private TMP_InputField dkpassword;
    [SerializeField] private TMP_InputField dkpassword2;
    [SerializeField] private TMP_InputField dkemail;
    /// <summary>
    /// message is written by Login errors and by a successful registration. message2 is written by
    /// registration errors.
    /// </summary>
    [SerializeField] private Text message;
    [SerializeField] private Text message2;
    [SerializeField] private GameObject m;
    [SerializeField] private GameObject m2;
    /// <summary>
    /// Active only while Wait runs after a successful login.
    /// </summary>
    [SerializeField] private GameObject wait;
    /// <summary>
    /// Set in Awake, so the last DangNhap to wake replaces any earlier one. Shop and Skins start
    /// their requests through it.
    /// </summary>
    public static DangNhap Instance;
    
    private void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// Fetches GetUser.php. GetRequest logs the reply and saves it to TestJson.json.
    /// </summary>
    public void Show()
    {
        StartCoroutine(GetRequest("http://localhost/gamechien/GetUser.php"));
    }

    /// <summary>
    /// Copies each row of PlayerInfo.json into PlayerInfo. With several rows the last one wins, and
    /// an empty list changes nothing. so_nguoi_giet is not copied. A missing file makes
    /// File.ReadAllText throw.
    /// </summary>
    public void LoadFromJson()
    {
        string jsonString = File.ReadAllText(Application.dataPath + "/Json/PlayerInfo.json");
        PlayerModel playerInfo = JsonUtility.FromJson<PlayerModel>(jsonString);
        foreach (PlayerList i in playerInfo.playerList)
        {
            PlayerInfo.Instance.SetLevel(i.level);
            PlayerInfo.Instance.SetMoney(i.tien);
            
            Debug.Log("tien " + i.tien);
            Debug.Log("Money " + PlayerInfo.Instance.Money);
            PlayerInfo.Instance.SetSkin(i.skin);
            PlayerInfo.Instance.SetWin(i.so_tran_thang);
            PlayerInfo.Instance.SetLose(i.so_tran_thua);
        }
    }
    /// <summary>
    /// Opens the registration page in the system browser. btnDangKy is the in-game registration
    /// path.
    /// </summary>
    public void DangKy()
    {
        Application.OpenURL("http://localhost:5000/");
    }
    /// <summary>
    /// An empty field simply ignores the click, with no message shown.
    /// </summary>
    public void btnDangNhap()
    {
        if (string.IsNullOrEmpty(username.text) || string.IsNullOrEmpty(password.text))
        {
            return;
        }
        StartCoroutine(Login(username.text, password.text));
    }
    /// <summary>
    /// All four fields must be non-empty. Mismatched passwords show a message on the registration
    /// panel without contacting the server.
    /// </summary>
    public void btnDangKy()
    {
        if (string.IsNullOrEmpty(dkusername.text) || string.IsNullOrEmpty(dkpassword.text) || string.IsNullOrEmpty(dkpassword2.text) || string.IsNullOrEmpty(dkemail.text))
        {
            return;
        }
        if (dkpassword.text == dkpassword2.text)
        {
            StartCoroutine(DangKy(dkusername.text, dkpassword.text, dkemail.text));
        }
        else
        {
            message2.text = "Mật khẩu nhập lại không đúng";
            m2.SetActive(true);
        }
    }
    IEnumerator GetRequest(string uri)
    {
        using (UnityWebRequest webRequest = UnityWebRequest.Get(uri))
        {
            // Request and wait for the desired page.
            yield return webRequest.SendWebRequest();

            string[] pages = uri.Split('/');
            int page = pages.Length - 1;

            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                case UnityWebRequest.Result.DataProcessingError:
                    Debug.LogError(pages[page] + ": Error: " + webRequest.error);
                    break;
                case UnityWebRequest.Result.ProtocolError:
                    Debug.LogError(pages[page] + ": HTTP Error: " + webRequest.error);
                    break;
                case UnityWebRequest.Result.Success:
                    Debug.Log(pages[page] + ":\nReceived: " + webRequest.downloadHandler.text);
                    // Only a successful reply is saved, and it overwrites the file. On an error
                    // the file keeps its previous contents.
                    File.WriteAllText(Application.dataPath + "/TestJson.json", webRequest.downloadHandler.text);
                    break;
            }
        }
    }

    /// <summary>
    /// Writes the owned-skin list to PlayerSkin.json, which NhanVat reads when enabled. Called
    /// after login and again after a purchase in Shop. A failure only logs.
    /// </summary>
    public IEnumerator GetPlayerSkin(string idPlayer)
    {
        WWWForm form = new WWWForm();
        form.AddField("id_player", idPlayer);
        using (UnityWebRequest www = UnityWebRequest.Post("http://localhost/gamechien/GetPlayerSkin.php", form))
        {
            yield return www.SendWebRequest();

            if (www.result != UnityWebRequest.Result.Success)
            {
                Debug.Log(www.error);
            }
            else
            {
                string data = www.downloadHandler.text;
                File.WriteAllText(Application.dataPath + "/Json/PlayerSkin.json", data);
            }
        }
    }
    /// <summary>
    /// Posts the player ID and writes the reply to CuaHang.json, which Shop.Start reads. Called
    /// after login and after a purchase.
    /// </summary>
    public IEnumerator GetCuaHang(string idPlayer)
    {
        WWWForm form = new WWWForm();
        form.AddField("id_player", idPlayer);
        using (UnityWebRequest www = UnityWebRequest.Post("http://localhost/gamechien/CuaHang.php", form))
        {
            yield return www.SendWebRequest();

            if (www.result != UnityWebRequest.Result.Success)
            {
                Debug.Log(www.error);
            }
            else
            {
                string data = www.downloadHandler.text;
                File.WriteAllText(Application.dataPath + "/Json/CuaHang.json", data);
            }
        }
    }
    /// <summary>
    /// Writes the player's row to PlayerInfo.json, the file LoadFromJson parses.
    /// </summary>
    public IEnumerator GetPlayerInfo(string idPlayer)
    {
        WWWForm form = new WWWForm();
        form.AddField("id_player", idPlayer);
        using (UnityWebRequest www = UnityWebRequest.Post("http://localhost/gamechien/GetPlayerInfo.php", form))
        {
            yield return www.SendWebRequest();

            if (www.result != UnityWebRequest.Result.Success)
            {
                Debug.Log(www.error);
            }
            else
            {
                string data = www.downloadHandler.text;
                File.WriteAllText(Application.dataPath + "/Json/PlayerInfo.json", data);
            }
        }
    }
    /// <summary>
    /// The reply decides the outcome. Two fixed strings show a login message. Any other successful
    /// reply, whatever its text, is taken as the player ID.
    /// </summary>
    IEnumerator Login(string taikhoan, string matkhau)
    {
        WWWForm form = new WWWForm();
        form.AddField("taikhoan", taikhoan);
        form.AddField("matkhau", matkhau);
        using (UnityWebRequest www = UnityWebRequest.Post("http://localhost/gamechien/DangNhap.php", form))
        {
            yield return www.SendWebRequest();

            if (www.result != UnityWebRequest.Result.Success)
            {
                Debug.Log(www.error);
            }
            else
            {
                Debug.Log(www.downloadHandler.text);
                // The comparison is exact, so a reply with extra whitespace matches neither error
                // string and reaches the success branch.
                if (www.downloadHandler.text == "Sai Mật Khẩu")
                {
                    message.text = "Sai Mật Khẩu";
                    m.SetActive(true);
                }
                else if (www.downloadHandler.text == "Tài khoản không tồn tại")
                {
                    message.text = "Tài khoản không tồn tại";
                    m.SetActive(true);
                }
                else
                {
                    // The Photon nickname is set to the account name, and NhanVat later shows this
                    // nickname as the player name.
                    PhotonNetwork.NickName = taikhoan;
                    Debug.Log(www.downloadHandler.text);
                    PlayerInfo.Instance.SetID(www.downloadHandler.text);
                    PlayerInfo.Instance.SetUser(taikhoan, matkhau);
                    // Read back from PlayerInfo so all three requests use the same ID.
                    string id = PlayerInfo.Instance.ID;
                    // These three requests run side by side and are not awaited. Wait starts in
                    // the same frame.
                    StartCoroutine(GetPlayerInfo(id));
                    StartCoroutine(GetCuaHang(id));
                    StartCoroutine(GetPlayerSkin(id));
                    StartCoroutine(Wait());
                }
            }
        }
    }
    /// <summary>
    /// Shows wait and pauses three seconds of scaled game time. It then loads PlayerInfo.json as it
    /// stands at that moment and opens the menu.
    /// </summary>
    IEnumerator Wait()
    {
        Debug.Log("Started Coroutine at timestamp : " + Time.time);
        wait.SetActive(true);
        yield return new WaitForSeconds(3);
        Debug.Log("Finished Coroutine at timestamp : " + Time.time);
        LoadFromJson();
        wait.SetActive(false);
        MenuManager.Instance.OpenMenu("menu");
        
    }
    /// <summary>
    /// Any reply other than the two fixed strings is shown as-is on the registration panel.
    /// </summary>
    IEnumerator DangKy(string taikhoan, string matkhau, string email)
    {
        WWWForm form = new WWWForm();
        form.AddField("taikhoan", taikhoan);
        form.AddField("matkhau", matkhau);
        form.AddField("email", email);
        using (UnityWebRequest www = UnityWebRequest.Post("http://localhost/gamechien/DangKy.php", form))
        {
            yield return www.SendWebRequest();

            if (www.result != UnityWebRequest.Result.Success)
            {
                Debug.Log(www.error);
            }
            else
            {
                Debug.Log(www.downloadHandler.text);
                if (www.downloadHandler.text == "Tài khoản này đã được dùng")
                {
                    message2.text = "Tài khoản này đã được dùng";
                    m2.SetActive(true);
                }
                else if (www.downloadHandler.text == "Đăng Ký Thành Công")
                {
                    message.text = "Đăng Ký Thành Công";
                    m.SetActive(true);
                    // The chained assignment clears all four inputs and message2 before switching
                    // to the login menu.
                    dkusername.text = dkpassword.text = dkpassword2.text = dkemail.text = message2.text = null;
                    m2.SetActive(false);
                    MenuManager.Instance.OpenMenu("login");
                }
                else
                {
                    message2.text = www.downloadHandler.text;
                    m2.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Overload that passes the raw reply to callback instead of writing a file. On failure
    /// callback is not called.
    /// </summary>
    public IEnumerator GetPlayerSkin(string idPlayer, System.Action<string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("id_player", idPlayer);
        using (UnityWebRequest www = UnityWebRequest.Post("http://localhost/gamechien/GetPlayerSkin.php", form))
        {
            yield return www.SendWebRequest();

            if (www.result != UnityWebRequest.Result.Success)
            {
                Debug.Log(www.error);
            }
            else
            {
                Debug.Log(www.downloadHandler.text);
                string data = www.downloadHandler.text;
                callback(data);
            }
        }
    }
    /// <summary>
    /// Posts to the same endpoint as GetPlayerSkin. Skins passes a skin ID as idPlayer here.
    /// </summary>
    public IEnumerator GetSkin(string idPlayer,System.Action<string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("id_player", idPlayer);
        using (UnityWebRequest www = UnityWebRequest.Post("http://localhost/gamechien/GetPlayerSkin.php", form))
        {
            yield return www.SendWebRequest();

            if (www.result != UnityWebRequest.Result.Success)
            {
                Debug.Log(www.error);
            }
            else
            {
                Debug.Log(www.downloadHandler.text);
                string data = www.downloadHandler.text;
                callback(data);
                
            }
        }
    }

    /// <summary>
    /// win_or_lose 1 counts a win, and any other value counts a loss. The local counter changes
    /// only when the server replies exactly "1".
    /// </summary>
    public IEnumerator UpdateWinOrLose(string idPlayer, int win_or_lose)
    {
        WWWForm form = new WWWForm();
        form.AddField("id_player", idPlayer);
        form.AddField("win_or_lose", win_or_lose);
        using (UnityWebRequest www = UnityWebRequest.Post("http://localhost/gamechien/UpdateWinLose.php", form))
        {
            yield return www.SendWebRequest();

            if (www.result != UnityWebRequest.Result.Success)
            {
                Debug.Log(www.error);
            }
            else
            {
                if(www.downloadHandler.text == "1")
                {
                    if(win_or_lose == 1)
                    {
                        // A non-numeric or null Win parses as 0. So "7" becomes "8", while null
                        // becomes "1".
                        int.TryParse(PlayerInfo.Instance.Win, out int win);
                        PlayerInfo.Instance.SetWin((win + 1).ToString());
                    }
                    else
                    {
                        int.TryParse(PlayerInfo.Instance.Lose, out int lose);
                        PlayerInfo.Instance.SetLose((lose + 1).ToString());
                    }
                    Debug.Log(win_or_lose);
                }
            }
        }
    }
    /// <summary>
    /// Sends the new total rather than a difference, and mirrors it into PlayerInfo only on reply
    /// "1".
    /// </summary>
    public IEnumerator UpdateMoney(string idPlayer, string money)
    {
        WWWForm form = new WWWForm();
        form.AddField("id_player", idPlayer);
        form.AddField("tien", money);
        using (UnityWebRequest www = UnityWebRequest.Post("http://localhost/gamechien/UpdateMoney.php", form))
        {
            yield return www.SendWebRequest();

            if (www.result != UnityWebRequest.Result.Success)
            {
                Debug.Log(www.error);
            }
            else
            {
                if (www.downloadHandler.text == "1")
                {
                    PlayerInfo.Instance.SetMoney(money);
                }
            }
        }
    }
}
