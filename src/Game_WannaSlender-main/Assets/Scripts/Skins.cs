/*
 * Spawns one Skin prefab under this object for each skin in the player's owned list. Start fetches
 * the list through DangNhap's callback overload. The routine then requests each skin's details in
 * turn and waits on isdone, which that request's callback sets, before instantiating.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using TMPro;
using System;
using SimpleJSON;

public class Skins : MonoBehaviour
{
    bool isdone;
    Action<string> createSkinsCallback;
    void Start()
    {
        createSkinsCallback = (jsonArrayString) => StartCoroutine(CreateSkinsRoutine(jsonArrayString));
        CreateSkins();
    }
    public void CreateSkins()
    {
        string id = PlayerInfo.Instance.ID;
        StartCoroutine(DangNhap.Instance.GetPlayerSkin(id, createSkinsCallback));
    }
    IEnumerator CreateSkinsRoutine(string jsonArrayString)
    {
        // Expects a top-level playerSkin array. If that key is missing, the cast yields null.
        var jsonArray = JSON.Parse(jsonArrayString)["playerSkin"] as JSONArray;
        for(int i = 0; i < jsonArray.Count; i++)
        {
            isdone = false;
            string skinId = jsonArray[i].AsObject["id_skin"];
            JSONObject skinInfoJson = new JSONObject();
            Action<string> callback = (skinInfo) =>
            {
                isdone = true;
                var skinArray = JSON.Parse(skinInfo)["playerSkin"] as JSONArray;
                skinInfoJson = skinArray[0].AsObject;
            };
            StartCoroutine(DangNhap.Instance.GetSkin(skinId, callback));
            // isdone is reset each pass, so the wait ends only after this skin's callback runs. A
            // failed request never calls it.
            yield return new WaitUntil(() => isdone == true);
            // The prefab is loaded from a Resources folder at Prefabs/Skin and reset to local
            // origin and unit scale.
            GameObject skinGo = Instantiate(Resources.Load("Prefabs/Skin") as GameObject);
            skinGo.transform.SetParent(transform);
            skinGo.transform.localScale = Vector3.one;
            skinGo.transform.localPosition = Vector3.zero;
        }
    }
}
