// Stand-ins for the services the game calls and that cannot run here: Photon (the game's server),
// Facebook sign-in, the Mobilecore ad network, in-app billing and the leaderboard.
using System;
using UnityEngine;

// Photon, the game's server: a local room service. Callbacks reach every behaviour by name, as Photon's do:
// OnConnectedToMaster, OnJoinedRoom, OnPhotonPlayerConnected, OnPhotonPlayerDisconnected, OnDisconnectedFromPhoton.
// A room joined online gets its second player from here; the host makes that player leave or cuts the connection.
public class Room
{
    public string name;
    public int maxPlayers;
    public int playerCount;
}

public static class PhotonNetwork
{
    public static bool offlineMode;
    internal static bool connected;
    public static Room room;

    public static void ConnectUsingSettings(string gameVersion)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable) return;
        Engine.After(1, () =>
        {
            if (offlineMode) return;
            connected = true;
            Engine.Broadcast("OnConnectedToMaster");
        });
    }

    public static void Disconnect()
    {
        connected = false;
        room = null;
    }

    // Offline the room is made at once; online it is joined after a second and the other player comes two later.
    public static void JoinOrCreateRoom(string roomName, int maxPlayers)
    {
        if (offlineMode)
        {
            room = new Room { name = roomName, maxPlayers = maxPlayers, playerCount = 1 };
            return;
        }
        Engine.After(1, () =>
        {
            if (!connected) return;
            var joined = room = new Room { name = roomName, maxPlayers = maxPlayers, playerCount = 1 };
            Engine.Broadcast("OnJoinedRoom");
            Engine.After(2, () =>
            {
                if (room != joined) return;
                room.playerCount++;
                Engine.Broadcast("OnPhotonPlayerConnected");
            });
        });
    }

    public static void LeaveRoom() { room = null; }

    public static void LoadLevel(string level) { Application.LoadLevel(level); }

    // The host's controls: the other player leaves the room; the connection drops.
    public static void OtherPlayerLeaves()
    {
        if (room == null || room.playerCount < 2) return;
        room.playerCount--;
        Engine.Broadcast("OnPhotonPlayerDisconnected");
    }

    public static void DropConnection()
    {
        if (!connected) return;
        Disconnect();
        Engine.Broadcast("OnDisconnectedFromPhoton");
    }
}

// Facebook sign-in: nobody is ever logged in here.
public static class FB
{
    public static bool IsLoggedIn { get { return false; } }
}

// In-app billing: it answers unpaid, a second after each purchase.
public static class GameBillingManager
{
    public static event Action billingSupportedEvent;
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<string> queryInventoryFailedEvent;
    public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
    public static event Action<string> purchaseFailedEvent;

    public static void init() { billingSupportedEvent?.Invoke(); }

    public static void purchase(string id)
    {
        Engine.After(1, () => purchaseFailedEvent?.Invoke("Purchase of " + id + " was not paid"));
    }
}

namespace UnityAndroid
{
    // The Mobilecore ad network: an interstitial is a line on the console.
    public class MobilecoreAndroid
    {
        public MobilecoreAndroid(string devHash, int logLevel, GameObject receiver, string[] adUnits) { }
        public void ShowInterstitial() { Debug.Log("[ad] Mobilecore interstitial shown"); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    // The leaderboard service: asking for it is a line on the console.
    public static class Social
    {
        public static void ShowLeaderboardUI() { Debug.Log("[leaderboard] leaderboard UI shown"); }
    }
}
