/*
 * Runs the skin shop. Start reads CuaHang.json and downloads each entry's icon in turn. It then
 * clones the scroll view's first child per entry with sprite, name and price, and destroys the
 * template. Update shows PlayerInfo.Money each frame and parses it into money, which BuySkin
 * compares with the price. A purchase posts to InsertPlayerSkin.php. On reply "1" the button is
 * disabled and relabelled, the price is subtracted, the total goes to DangNhap.UpdateMoney, and
 * the shop and owned-skin files are fetched again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using UnityEngine.Networking;
using UnityEngine.EventSystems;

public class Shop : MonoBehaviour
{
    private GameObject ItemTemplate;
    private GameObject g;
    [SerializeField] private Transform ShopScrollView;
    [SerializeField] private Animator NoMoney;
    [SerializeField] private Text txtMoney;
    private int money;
    private Sprite sprite;
    private string json;
    private PlayerModel data;
    private Button btnBuy;
    private void Start()
    {
        json = File.ReadAllText(Application.dataPath + "/Json/CuaHang.json");

        data = JsonUtility.FromJson<PlayerModel>(json);
        StartCoroutine(GetSkinIcon());
    }
    private void Update()
    {
        string Tien = PlayerInfo.Instance.Money;
        txtMoney.text = Tien;
        // int.Parse throws if Money is null or non-numeric, for example before login data has
        // loaded.
        money = int.Parse(Tien);
    }
    void DrawUI()
    {
        ItemTemplate = ShopScrollView.GetChild(0).gameObject;
        int count = data.cuaHang.Count;
        for (int i = 0; i < count; i++)
        {
            g = Instantiate(ItemTemplate, ShopScrollView);

            g.transform.GetChild(0).GetComponent<Image>().sprite = data.cuaHang[i].hinhanh;
            g.transform.GetChild(1).GetComponent<Text>().text = data.cuaHang[i].ten_skin;
            btnBuy = g.transform.GetChild(2).GetComponent<Button>();
            btnBuy.transform.GetChild(0).GetComponent<Text>().text = data.cuaHang[i].gia;
            // The index i is captured per button. It selects the data.cuaHang entry and later the
            // child in InsertPlayerSkin.
            btnBuy.AddEventListener<int>(i, BuySkin);
        }
        Destroy(ItemTemplate);
    }
    void BuySkin(int i)
    {
        int gia = int.Parse(data.cuaHang[i].gia);
        // Equal amounts are enough, so 100 against a price of 100 buys and leaves 0.
        if (money >= gia)
        {
            StartCoroutine(InsertPlayerSkin(PlayerInfo.Instance.ID, data.cuaHang[i].id_skin, i, gia));
        }
        else
        {
            NoMoney.SetTrigger("NoMoney");
            Debug.Log("khong du tien");
        }
    }
    IEnumerator GetSkinIcon()
    {
        foreach (CuaHang item in data.cuaHang)
        {
            WWWForm form = new WWWForm();
            form.AddField("path", item.hinh_anh);
            using (UnityWebRequest www = UnityWebRequest.Post("http://localhost/gamechien/GetSkinIcon.php", form))
            {
                yield return www.SendWebRequest();
                if (www.result != UnityWebRequest.Result.Success)
                {
                    Debug.Log(www.error);
                }
                else
                {
                    byte[] bytes = www.downloadHandler.data;
                    // LoadImage replaces this size. The sprite uses a bottom-left pivot and 8
                    // pixels per unit.
                    Texture2D tex = new Texture2D(2, 4);
                    tex.LoadImage(bytes);
                    item.hinhanh = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero, 8);
                }
            }
        }
        DrawUI();
    }

    IEnumerator InsertPlayerSkin(string idPlayer, string skin, int i, int gia)
    {
        WWWForm form = new WWWForm();
        form.AddField("id_player", idPlayer);
        form.AddField("skin", skin);
        using (UnityWebRequest www = UnityWebRequest.Post("http://localhost/gamechien/InsertPlayerSkin.php", form))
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
                    // Once the deferred template destroy has happened, entry i sits at child index
                    // i.
                    btnBuy = ShopScrollView.GetChild(i).GetChild(2).GetComponent<Button>();
                    btnBuy.interactable = false;
                    btnBuy.transform.GetChild(0).GetComponent<Text>().text = "ĐÃ MUA";
                    // PlayerInfo is updated at once, so the next Update reads the reduced total
                    // back.
                    money -= gia;
                    PlayerInfo.Instance.SetMoney(money.ToString());
                    StartCoroutine(DangNhap.Instance.UpdateMoney(PlayerInfo.Instance.ID, money.ToString()));
                    StartCoroutine(DangNhap.Instance.GetCuaHang(idPlayer));
                    StartCoroutine(DangNhap.Instance.GetPlayerSkin(idPlayer));
                }
            }
        }
    }
}
