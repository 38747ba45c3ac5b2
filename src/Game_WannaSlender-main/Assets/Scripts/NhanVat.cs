/*
 * Builds the character screen's list of owned skins and lets the player choose one. On enable it
 * shows name, level and money, reads PlayerSkin.json and downloads each skin's icon one request at
 * a time. It then clones the scroll view's first child once per skin and destroys that template.
 * Clicking an entry previews its sprite and posts the choice, and PlayerInfo.Skin changes only
 * after the server replies "1". ButtonExtension lets a click handler receive a value fixed when
 * the listener is added.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using TMPro;
using System.IO;
using UnityEngine.EventSystems;
using System;
using Photon.Pun;

public static class ButtonExtension
{
    /// <summary>
    /// param is captured by the closure, so each button keeps the value it was given, such as one
    /// loop item or index.
    /// </summary>
    public static void AddEventListener<T>(this Button button, T param, Action<T> OnClick)
    {
        button.onClick.AddListener(delegate ()
        {
            OnClick(param);
        });
    }
}

public class NhanVat : MonoBehaviour
{
    private GameObject ItemTemplate;
    private GameObject g;
    [SerializeField] private Transform SkinScrollView;
    [SerializeField] private Image imgInfo;
    [SerializeField] private TMP_Text ten;
    [SerializeField] private TMP_Text level;
    [SerializeField] private TMP_Text tien;
    private Sprite sprite;
    private string idSkin;

    private void OnDisable()
    {
        // Starts at 1 so one entry survives, and the next DrawUI uses it as the template. Destroy
        // is deferred, so childCount does not shrink during the loop.
        for (int i = 1; i < SkinScrollView.childCount; i++)
        {
            Destroy(SkinScrollView.GetChild(i).gameObject);
        }
    }

    private void OnEnable()
    {
        ten.text = PhotonNetwork.NickName;
        level.text = PlayerInfo.Instance.Level;
        tien.text = PlayerInfo.Instance.Money;
        string json = File.ReadAllText(Application.dataPath + "/Json/PlayerSkin.json");

        PlayerModel data = JsonUtility.FromJson<PlayerModel>(json);
        StartCoroutine(GetSkinIcon(data));
    }

    /// <summary>
    /// Copied every frame so GetSkinIcon can show the equipped skin's sprite as icons arrive.
    /// </summary>
    private void Update()
    {
        idSkin = PlayerInfo.Instance.Skin;
    }
    void DrawUI(PlayerModel data)
    {
        // Child 0 must be the template.
        ItemTemplate = SkinScrollView.GetChild(0).gameObject;

        foreach (PlayerSkin item in data.playerSkin)
        {
            g = Instantiate(ItemTemplate, SkinScrollView);

            // Template layout: child 0 holds the Image, child 1 the Text, and the root the Button.
            g.transform.GetChild(0).GetComponent<Image>().sprite = item.hinhanh;
            g.transform.GetChild(1).GetComponent<Text>().text = item.ten_skin;

            g.GetComponent<Button>().AddEventListener<PlayerSkin>(item, SkinClicked);
        }
        Destroy(ItemTemplate);
    }

    void SkinClicked(PlayerSkin p)
    {
        imgInfo.sprite = p.hinhanh;
        StartCoroutine(UpdateSkin(PlayerInfo.Instance.ID, p.id_skin));
    }

    /// <summary>
    /// Requests run one after another. A failed icon leaves hinhanh null, and DrawUI still runs
    /// after the loop.
    /// </summary>
    IEnumerator GetSkinIcon(PlayerModel data)
    {
        foreach (PlayerSkin item in data.playerSkin)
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
                    // LoadImage replaces this initial size. The sprite covers the decoded texture
                    // with a centred pivot.
                    Texture2D tex = new Texture2D(1, 2);
                    tex.LoadImage(bytes);
                    item.hinhanh = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                    if(item.id_skin == idSkin)
                    {
                        imgInfo.sprite = item.hinhanh;
                    }
                }
            }
        }
        DrawUI(data);
    }
    /// <summary>
    /// Posts the chosen skin. PlayerInfo changes only on reply "1", while the preview image has
    /// already changed.
    /// </summary>
    IEnumerator UpdateSkin(string idPlayer, string skin)
    {
        WWWForm form = new WWWForm();
        form.AddField("id_player", idPlayer);
        form.AddField("skin", skin);
        using (UnityWebRequest www = UnityWebRequest.Post("http://localhost/gamechien/UpdateSkin.php", form))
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
                    PlayerInfo.Instance.SetSkin(skin);
                }
            }
        }
    }
}
