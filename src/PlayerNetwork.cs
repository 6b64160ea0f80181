/*
 * Sets up the play scene: the server places the map prefab, and every peer asks the server to
 * spawn a player object that it owns.
 */
using Unity.Netcode;
using UnityEngine;

public class PlayerNetwork : NetworkBehaviour
{
    public GameObject playerPrefab;
    public GameObject map;

    void Start()
    {
        if(NetworkManager.Singleton.IsServer)
        {
            spawnMap();
        }
        requestSpawnServerRpc();
    }

    [ServerRpc(RequireOwnership = false)]
    private void requestSpawnServerRpc(ServerRpcParams serverRpcParams = default)
    {
        ulong clientId = serverRpcParams.Receive.SenderClientId;
        // Skips clients that already have a player object, so repeat requests spawn nothing extra.
        if (NetworkManager.Singleton.ConnectedClients.TryGetValue(clientId, out NetworkClient client) && client.PlayerObject != null)
        {
            return;
        }
        spawnPlayer(clientId);
    }
    public void spawnPlayer(ulong clientId)
    {
        GameObject PlayerSpawned = Instantiate(playerPrefab, new Vector3(-7.5f, -1.5f, -0.5f), Quaternion.identity);
        // The player belongs to the requesting client and is removed when the scene unloads.
        PlayerSpawned.GetComponent<NetworkObject>().SpawnAsPlayerObject(clientId, destroyWithScene:true);
    }

    public void spawnMap()
    {
        Instantiate(map, new Vector3(0, -4.56f, 0), Quaternion.identity);
    }
}
