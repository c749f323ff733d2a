/*
 * NetworkManager subclass that logs each host, server and client lifecycle callback and then calls
 * the base implementation. Because each override ends with its base call, the default networking
 * behavior is kept and only the logging is added. Connection, scene change, ready, add-player and
 * disconnect events on server and client all follow this same pattern.
 */
using UnityEngine.Networking;

public class MyNetworkManager: NetworkManager
{

    public GameStatus gameStatus;

    private void Start()
    {
    }

    override public void OnStartHost()
    {
        UnityEngine.Debug.Log("_OnStartHost");
        base.OnStartHost();
    }

    override public void OnStartServer()
    {
        UnityEngine.Debug.Log("_OnStartServer");
        base.OnStartServer();
    }

    public override void OnServerConnect(NetworkConnection conn)
    {
        UnityEngine.Debug.Log("_OnServerConnect");
        // The base call is kept so the default server connect handling still runs.
        base.OnServerConnect(conn);
    }

    public override void OnStartClient(NetworkClient client)
    {
        UnityEngine.Debug.Log("_OnStartClient");
        base.OnStartClient(client);
    }

    public override void OnClientConnect(NetworkConnection conn)
    {
        UnityEngine.Debug.Log("_OnClientConnect");
        // The base call makes the client ready and adds a player when autoCreatePlayer is on;
        // dropping it would leave a connected client with no player.
        base.OnClientConnect(conn);
    }

    public override void OnServerSceneChanged(string sceneName)
    {
        UnityEngine.Debug.Log("_OnServerSceneChanged");
        base.OnServerSceneChanged(sceneName);
    }

    public override void OnServerReady(NetworkConnection conn)
    {
        UnityEngine.Debug.Log("_OnServerReady");
        // The base call marks the connection ready, so spawned objects are sent to it.
        base.OnServerReady(conn);
    }

    public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
    {
        UnityEngine.Debug.Log("_OnServerAddPlayer");
        // The base call spawns playerPrefab for the connection.
        base.OnServerAddPlayer(conn, playerControllerId);
    }

    public override void OnClientSceneChanged(NetworkConnection conn)
    {
        UnityEngine.Debug.Log("_OnClientSceneChanged");
        base.OnClientSceneChanged(conn);
    }

    public override void OnServerDisconnect(NetworkConnection conn)
    {
        UnityEngine.Debug.Log("_OnServerDisconnects");
        // The base call destroys the disconnected connection's player objects.
        base.OnServerDisconnect(conn);
    }

    override public void OnStopHost()
    {
        UnityEngine.Debug.Log("_OnStopHost");
        base.OnStopHost();
    }

    override public void OnStopServer()
    {
        UnityEngine.Debug.Log("_OnStopServer");
        base.OnStopServer();
    }

    override public void OnStopClient()
    {
        UnityEngine.Debug.Log("_OnStopClient");
        base.OnStopClient();
    }
}
