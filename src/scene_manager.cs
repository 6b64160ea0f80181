/*
 * Restarts the match once every connected client has asked to replay, or sends everyone to "Player
 * Builder" on any single request. Both loads go through the Netcode scene manager on the server,
 * so clients follow.
 */
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;

public class scene_manager : NetworkBehaviour
{
    /// <summary>
    /// playerReady stops one client from counting twice, and playersReady counts requests on the
    /// server.
    /// </summary>
    private bool playerReady = false;
    private int playersReady = 0;
    public void Replay()
    {
        if (!playerReady)
        {
            ReplayServerRpc();
            playerReady = true;
        }
    }

    [ServerRpc(RequireOwnership = false)]
    private void ReplayServerRpc()
    {
        playersReady++;
        // Example: with two clients connected, the reload happens on the second request.
        if (playersReady == NetworkManager.Singleton.ConnectedClientsList.Count)
        {
            NetworkManager.SceneManager.LoadScene(SceneManager.GetActiveScene().name, LoadSceneMode.Single);
        }
    }
    public void Rebuild()
    {
        RebuildServerRpc();
    }

    [ServerRpc(RequireOwnership = false)]
    private void RebuildServerRpc()
    {
        // No vote is needed here, so one call from any client moves everyone.
        NetworkManager.SceneManager.LoadScene("Player Builder", LoadSceneMode.Single);
    }
}
