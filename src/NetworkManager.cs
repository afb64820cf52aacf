/*
 * Moves the player into a court level, either at once in offline mode or through a lobby on the
 * Photon server for a two-player match. OnConnect checks the player's multiplayer allowance and
 * connects. Photon's named callbacks then show the room list and the wait panel, and load the
 * court once a second player arrives. OnLevelWasLoaded passes each loaded court to GameManager for
 * a tutorial, tournament or normal start. Disconnections during a network game set Global flags
 * and end the game through GameManager.
 */
using System.Collections;
using UnityEngine;

// Takes the player into the level of a game: a local room offline, or a room on the game's server (Photon)
// for a multiplayer match. It lives on GameManager's object, so the buttons' messages reach it too.
public class NetworkManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if there are several instances, the last one to wake is the one kept.
    /// </summary>
    public static NetworkManager instance;

    public bool isOffLineMode;
    public bool isInternetDisconnected;
    public int myRoomPrice;
    public string myRoomType = string.Empty;
    public UILabel playerName;
    public GameObject okCancelParent;
    public GameObject waitPanelGameObject;
    public GameObject roomSelectionGameObject;
    public GameObject requestDialogGameObject;
    // The rooms of the lobby and the XP each one stakes, set by the scene.
    public string[] roomTypes = { "Garage", "GaragePro", "Citypark", "ParkPro", "StreetAlley", "StreetAlleyPro" };
    public int[] roomPrices;

    void Awake()
    {
        instance = this;
        // Every session starts offline, which is also the path joinRoom takes for single-player
        // games.
        DoOffLineMode(true);
        playerName.text = "Player";
    }

    void OnEnable()
    {
        // This is paired with the unsubscribe in OnDisable so that re-enabling never adds the
        // handler twice and a disabled instance is not called.
        GameManager.onPowerUpToggle += OnPowerUpToggle;
    }

    void OnDisable()
    {
        GameManager.onPowerUpToggle -= OnPowerUpToggle;
    }

    public void DoOffLineMode(bool offline)
    {
        isOffLineMode = offline;
        PhotonNetwork.offlineMode = offline;
    }

    public void OnConnect()
    {
        // Connecting needs MultiplayerUnlocked equal to 1 or at least one remaining play. Keys
        // that were never saved read as 0, which blocks it.
        if (PlayerPrefs.GetInt("MultiplayerUnlocked") != 1 && PlayerPrefs.GetInt("MultiplayerPlaysRemaining") < 1)
        {
            GameManager._instance.ShowErrorMessage("You have no multiplayer games left for now.\nCome back later or unlock Multiplayer.", false, true);
            return;
        }
        // Offline mode must be cleared first: the shown PhotonNetwork drops its connect callback
        // while offlineMode is set.
        DoOffLineMode(false);
        GameManager._instance.ShowActivity("Connecting...");
        PhotonNetwork.ConnectUsingSettings("1.0");
    }

    void OnConnectedToMaster()
    {
        GameManager._instance.HideActivity();
        roomSelectionGameObject.SetActive(true);
        GameManager._instance.isNetworkBackEnabled = true;
    }

    // A room button of the lobby: its name is the room's type.
    void OnRoomSelect(GameObject button)
    {
        myRoomType = button.name;
        // The button's name must be one of roomTypes. For example, ParkPro is index 3, which gives
        // a price of 1000.
        myRoomPrice = roomPrices[System.Array.IndexOf(roomTypes, myRoomType)];
        roomSelectionGameObject.SetActive(false);
        GameManager._instance.isNetworkBackEnabled = false;
        joinRoom();
    }

    public void joinRoom()
    {
        if (isOffLineMode)
        {
            // A one-player local room, then the court saved under CurrentEnvironment loads
            // directly, with no wait for another player.
            PhotonNetwork.JoinOrCreateRoom("Local", 1);
            PhotonNetwork.LoadLevel(PlayerPrefs.GetString("CurrentEnvironment"));
        }
        else
        {
            GameManager._instance.ShowActivity("Joining Room...");
            // Online, two players per room; OnJoinedRoom and OnPhotonPlayerConnected continue the
            // flow.
            PhotonNetwork.JoinOrCreateRoom(myRoomType, 2);
        }
    }

    void OnJoinedRoom()
    {
        GameManager._instance.HideActivity();
        waitPanelGameObject.SetActive(true);
    }

    void OnPhotonPlayerConnected()
    {
        // StreetAlley and StreetAlleyPro load StreetAlley. Citypark and ParkPro contain "park"
        // once lowercased and load Citypark. Garage and GaragePro load Garage.
        if (myRoomType.StartsWith("Street"))
        {
            PhotonNetwork.LoadLevel("StreetAlley");
        }
        else
        {
            PhotonNetwork.LoadLevel(myRoomType.ToLower().Contains("park") ? "Citypark" : "Garage");
        }
    }

    void OnPhotonPlayerDisconnected()
    {
        // Only a network game in progress ends; a disconnect at any other time is ignored.
        if (Global.IS_GAME_PLAYING && Global.IS_NETWORK)
        {
            Global.PLAYER_DISCONNECTED = true;
            GameManager._instance.OnGameOver();
        }
    }

    void OnDisconnectedFromPhoton()
    {
        if (Global.IS_GAME_PLAYING && Global.IS_NETWORK)
        {
            // Marks this player's own connection as lost, then takes the same path as an opponent
            // leaving.
            Global.MY_PLAYER_DISCONNECTED = true;
            isInternetDisconnected = true;
            OnPhotonPlayerDisconnected();
        }
    }

    void OnLevelWasLoaded(int level)
    {
        // Returning to the menu needs none of the court start-up below.
        if (Application.loadedLevelName == "Room")
        {
            return;
        }
        GameManager._instance.HideLoading();
        // Tutorial takes priority over tournament; otherwise the missions list is shown.
        if (Global.IS_TUTORIAL)
        {
            GameManager._instance.OnTutorial();
        }
        else if (Global.IS_TOURNAMENT)
        {
            GameManager._instance.OnTournament();
        }
        else
        {
            GameManager._instance.ShowAchievementsGroupOnStart();
        }
    }

    public void StartShowStarting()
    {
        StartCoroutine("ShowStarting");
    }

    IEnumerator ShowStarting()
    {
        // Shows 3, 2 and 1 for one second each before the game starts.
        for (int i = 3; i > 0; i--)
        {
            GameManager._instance.ShowActivity(i + string.Empty);
            yield return new WaitForSeconds(1);
        }
        GameManager._instance.HideActivity();
        GameManager._instance.OnLevelLoadComplete();
    }

    // The back key in the lobby.
    public void BackNetwork()
    {
        roomSelectionGameObject.SetActive(false);
        PhotonNetwork.Disconnect();
        DoOffLineMode(true);
        GameManager._instance.OnBackHome();
    }

    public void LeaveRoom()
    {
        PhotonNetwork.LeaveRoom();
    }

    public void ShowOkCancelDialog()
    {
        okCancelParent.SetActive(true);
    }

    public void HideDialogs()
    {
        okCancelParent.SetActive(false);
        waitPanelGameObject.SetActive(false);
        requestDialogGameObject.SetActive(false);
    }

    // A rematch: another room of the same type.
    public void Restart()
    {
        // A rematch rejoins a room of the same myRoomType, or the local room when offline.
        HideDialogs();
        PhotonNetwork.LeaveRoom();
        joinRoom();
    }

    public void ShowRequestDialog()
    {
        requestDialogGameObject.SetActive(true);
    }

    void OnPowerUpToggle()
    {
        // Always draws from the arcade list, whatever the mode, with an equal chance of 2x or 4x.
        Global.ACTIVE_POWERUP = Global.POWERUPS_ARCADE[Random.Range(0, Global.POWERUPS_ARCADE.Length)];
    }
}
