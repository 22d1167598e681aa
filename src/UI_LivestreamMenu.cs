/*
 * Connects to a channel typed by the player through TwitchIrc and shows the connection status.
 * Pressing connect disconnects, starts a new connection and a 15-second failure timer. When the
 * server connection is up the channel is joined. The connection counts as made only when a user
 * with one fixed name joins, which cancels the timer and records the state in LivestreamGlobal.
 * TwitchIrc events are subscribed only while the menu is enabled.
 */
using UnityEngine;
using System;

public class UI_LivestreamMenu : MonoBehaviour {

    public event Action<UI_LivestreamMenu> onClose_evnt;

    public tk2dUIItem closeButton;

    public tk2dUIItem connectButton;
    public tk2dUITextInput channelInput;
    public GameObject waitingOverlay;
    public tk2dTextMesh statusTxt;

    // Use this for initialization
    void Start () {
        closeButton.OnUp += onCloseButton;
        connectButton.OnUp += onConnectButton;
        refresh();
    }

    void OnEnable()
    {
        TwitchIrc.Instance.OnUserJoined += OnUserJoined;
        TwitchIrc.Instance.OnConnected += onConnectedToServer;
    }

    void OnDisable()
    {
        TwitchIrc.Instance.OnUserJoined -= OnUserJoined;
        TwitchIrc.Instance.OnConnected -= onConnectedToServer;
    }

    private void onCloseButton() {
        if (onClose_evnt != null) {
            onClose_evnt(this);
        }
    }

    /// <summary>
    /// isConnected is cleared before reconnecting. TwitchIrc gets the lowercased channel, while
    /// channelName later stores the text as typed.
    /// </summary>
    private void onConnectButton() {
        TwitchIrc.Instance.Disconnect();
        LivestreamGlobal.getI.isConnected = false;
        TwitchIrc.Instance.Channel = channelInput.Text.ToLower();
        TwitchIrc.Instance.Connect();
        waitingOverlay.gameObject.SetActive(true);
        // If onConnected does not run within 15 seconds, onConnectFail shows FAILED and hides the
        // overlay.
        Invoke("onConnectFail", 15f);
    }
    private void onConnectedToServer()
    {
        TwitchIrc.Instance.JoinChannel();
    }
    private void onConnected()
    {
        CancelInvoke("onConnectFail");
        LivestreamGlobal.getI.channelName = channelInput.Text;
        statusTxt.gameObject.SetActive(true);
        statusTxt.text = "CONNECTED TO " + LivestreamGlobal.getI.channelName;
        statusTxt.color = Color.green;
        statusTxt.Commit();
        waitingOverlay.gameObject.SetActive(false);
        LivestreamGlobal.getI.isConnected = true;
    }
    private void onConnectFail()
    {
        statusTxt.gameObject.SetActive(true);
        statusTxt.text = "FAILED";
        statusTxt.color = Color.red;
        statusTxt.Commit();
        waitingOverlay.gameObject.SetActive(false);
    }
    private void OnUserJoined(Irc.UserJoinedEventArgs userJoinedArgs) {
        if (userJoinedArgs.User == "example_team_bot")
        {
            onConnected();
        }
    }

    /// <summary>
    /// Shows the stored status when LivestreamGlobal still flags an earlier connection, for example
    /// when the menu is opened again.
    /// </summary>
    private void refresh()
    {
        if(LivestreamGlobal.getI.isConnected) {
            statusTxt.gameObject.SetActive(true);
            statusTxt.text = "CONNECTED TO " + LivestreamGlobal.getI.channelName;
            statusTxt.color = Color.green;
            statusTxt.Commit();
        }
    }
}
