// Stand-in for Photon PUN (Photon.Pun, Photon.Realtime), which can't be had here: one room, kept in process.
// The host puts the player in a room with others and has another leave.
using System.Collections.Generic;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Realtime
{
    public class Player
    {
        public string NickName;
    }

    public class Room
    {
        public List<Player> Players = new();
        public int PlayerCount => Players.Count;
    }
}

namespace Photon.Pun
{
    public static class PhotonNetwork
    {
        public static string NickName;
        public static Room CurrentRoom;
        static Room leftRoom;
        // once left, the room is still the current one until another is joined, but no longer "in"
        public static bool InRoom => CurrentRoom != null && CurrentRoom != leftRoom;

        public static void LeaveRoom(bool becomeInactive = true)
        {
            leftRoom = CurrentRoom;
            foreach (MonoBehaviourPunCallbacks callbacks in Object.FindObjectsOfType<MonoBehaviourPunCallbacks>()) callbacks.OnLeftRoom();
        }

        // another player leaves the room
        public static void PlayerLeft(Player otherPlayer)
        {
            CurrentRoom.Players.Remove(otherPlayer);
            foreach (MonoBehaviourPunCallbacks callbacks in Object.FindObjectsOfType<MonoBehaviourPunCallbacks>()) callbacks.OnPlayerLeftRoom(otherPlayer);
        }
    }

    public class MonoBehaviourPunCallbacks : MonoBehaviour
    {
        public virtual void OnLeftRoom() { }
        public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
    }
}
