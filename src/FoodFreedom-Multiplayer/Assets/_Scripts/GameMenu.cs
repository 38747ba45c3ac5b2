/*
 * Runs the in-match menu for a Photon room: Escape toggles the leave-room panel, the win panel
 * shows while the local client is the only one left, and a red notice is added to a board each
 * time another player leaves. Results go through DangNhap coroutines using PlayerInfo.Instance.ID,
 * and winorlose lets only one result per match be sent: a loss on leaving or a win with money when
 * alone. Leaving destroys RoomManager's object, sets KhoiChay.CheckWinOrLose, and waits until
 * Photon reports the client out of the room before loading the Main scene.
 */
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameMenu : MonoBehaviourPunCallbacks
{   
    public GameObject RoiPhongUI;
    public GameObject ChienThangUI;
    public Text txtMoney;
    private int playercount;
    /// <summary>
    /// Tracks whether RoiPhongUI is showing, so each Escape press flips it.
    /// </summary>
    private bool Off = false;

    public GameObject PlayerNofi;
    public GameObject BoardNofi;

    public Text textPlayer;

    /// <summary>
    /// Set once any win or loss has been sent, blocking a second report.
    /// </summary>
    private bool winorlose = false;

    // Start is called before the first frame update
    void Start()
    {
        // The room size at Start becomes the money reward: a room of 4 at start shows and sends "4
        // đ".
        playercount = PhotonNetwork.CurrentRoom.PlayerCount;
    }

    // Update is called once per frame
    void Update()
    {
        CheckRoiPhong();
        CountPlayerInRoom();
    }

    public void CheckRoiPhong()
    {
        if (Off == true && Input.GetKeyDown(KeyCode.Escape))
        {
            RoiPhongUI.SetActive(false);
            Off = false;
        }
        else if (Off == false && Input.GetKeyDown(KeyCode.Escape))
        {
            RoiPhongUI.SetActive(true);
            Off = true;
        }
    }

    public  void LeaveRoom()
    {
        if (winorlose == false)
        {
            // A loss is sent as 0, only if no result has been sent yet.
            StartCoroutine(DangNhap.Instance.UpdateWinOrLose(PlayerInfo.Instance.ID, 0));
            winorlose = true;
        }
        Destroy(RoomManager.Instance.gameObject);
        KhoiChay.CheckWinOrLose = true;
        StartCoroutine(Disconnect());      
    }

  public void LeaveRoomWin()
    {
        Destroy(RoomManager.Instance.gameObject);
        KhoiChay.CheckWinOrLose = false;
        StartCoroutine(Disconnect());
    }

    public override void OnLeftRoom()
    {
        Debug.Log("OnLeftGM");
    }

    public IEnumerator Disconnect()
    {
        PhotonNetwork.LeaveRoom(true);

        // Polls once per frame until InRoom is false, so Main loads only after the leave has
        // finished.
        while (PhotonNetwork.InRoom)
        {
            yield return null;
        }
        SceneManager.LoadScene("Main"); 
    }

    IEnumerator IEBackToLobby()
    {
         // Unlike Disconnect, this loads Main right after asking to leave, without waiting for the
         // leave to finish.
         if (PhotonNetwork.InRoom)
        {
            PhotonNetwork.LeaveRoom();
            Destroy(RoomManager.Instance.gameObject);          
        }
        else
        {
            yield return null;
        }
        SceneManager.LoadScene("Main");
    }

    public void CountPlayerInRoom()
    {
        // Checked every frame; when only this client remains it shows the win panel and, the first
        // time only, sends the money and a win (1).
        if (PhotonNetwork.CurrentRoom.PlayerCount == 1)
        {           
            ChienThangUI.SetActive(true);
            txtMoney.text = playercount.ToString() + " đ";
            if (winorlose == false)
            {

                StartCoroutine(DangNhap.Instance.UpdateMoney(PlayerInfo.Instance.ID, playercount.ToString()));
                StartCoroutine(DangNhap.Instance.UpdateWinOrLose(PlayerInfo.Instance.ID, 1));
                winorlose = true;
            }
        }
        else
        {
            ChienThangUI.SetActive(false);
        }
    }

    /// <summary>
    /// Photon calls this for each remote player who leaves; each call adds a new text entry under
    /// BoardNofi, so entries pile up.
    /// </summary>
    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        GameObject Notifi = Instantiate(PlayerNofi, new Vector2(0, 0), Quaternion.identity);
        // Passing false makes the entry take its layout from the board instead of keeping its
        // spawn position.
        Notifi.transform.SetParent(BoardNofi.transform, false);
        Notifi.GetComponent<Text>().text = otherPlayer.NickName + " bị đánh bại";
        Notifi.GetComponent<Text>().color = Color.red;
    }
}
