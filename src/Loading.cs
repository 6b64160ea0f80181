/*
 * Runs the waiting-room screen: a spinning sprite cycles colour each frame while the server keeps
 * a count of clients that reported ready. Each peer reports once on start. Every frame, each peer
 * asks the server for the connected count and the ready count, which the server broadcasts to all
 * clients for the label. getReady gives how many connected clients have not yet reported.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Unity.Netcode;
using TMPro;

public class Loading : NetworkBehaviour
{
    private SpriteRenderer sprite;
    private TextMeshProUGUI playerCount;
    /// <summary>
    /// Per-frame colour steps; each flips sign when the next step would reach 0 or 255, so every
    /// channel bounces between those bounds.
    /// </summary>
    private float redIncrement = 0.01f, greenIncrement = 0.02f, blueIncrement = 0.03f;
    private float Red, Green, Blue;
    private int CurrentPlayerCount, PreviousPlayerCount;
    private ushort ready = 0;
    // Start is called before the first frame update
    void Start()
    {
        if (NetworkManager.Singleton.IsHost)
        {
            GameObject.Find("Canvas (1)").transform.GetChild(0).gameObject.SetActive(true);
        }
        readyReportServerRpc();
        GameObject.Find("Loading").gameObject.GetComponent<Rigidbody2D>().AddTorque(-80);
        sprite = GameObject.Find("Loading").gameObject.GetComponent<SpriteRenderer>();
        // Starting at 200, blue rising 0.03 per frame needs about 1,830 frames to near 255 before
        // it turns back.
        Red = Green = Blue = 200;
        playerCount = GameObject.Find("PlayerCount").gameObject.GetComponent<TextMeshProUGUI>();
    }

    // Update is called once per frame
    void Update()
    {
        if(Red + redIncrement <= 0 || Red + redIncrement >= 255)
        {
            redIncrement = -redIncrement;
        }
        if (Blue + blueIncrement <= 0 || Blue + blueIncrement >= 255)
        {
            blueIncrement = -blueIncrement;
        }
        if (Green + greenIncrement <= 0 || Green + greenIncrement >= 255)
        {
            greenIncrement = -greenIncrement;
        }
        Red += redIncrement;
        Green += greenIncrement;
        Blue += blueIncrement;
        sprite.color = new Color(Red / 255, Green / 255, Blue / 255);
        requestPlayerCountServerRpc();
        if(IsServer)
        {
            CurrentPlayerCount = NetworkManager.Singleton.ConnectedClientsList.Count;
            // The ready count drops by one only in a frame where the connected count fell,
            // whatever the size of that fall.
            if (PreviousPlayerCount > CurrentPlayerCount && ready > 0)
            {
                ready--;
            }
            PreviousPlayerCount = CurrentPlayerCount;
        }
    }

    [ServerRpc(RequireOwnership = false)]
    void readyReportServerRpc()
    {
        // Capped at the connected count, so repeated reports cannot push getReady below zero.
        if (ready < NetworkManager.Singleton.ConnectedClientsList.Count)
        {
            ready++;
        }
    }
    [ServerRpc(RequireOwnership = false)]
    void readyDisconnectedServerRpc()
    {
        if (ready > 0)
        {
            ready--;
        }
        Debug.Log("called");
    }
    [ServerRpc(RequireOwnership = false)]
    void requestPlayerCountServerRpc()
    {
        clientUpdateReadyClientRpc((ushort)NetworkManager.Singleton.ConnectedClientsList.Count, ready);
    }
    [ClientRpc]
    void clientUpdateReadyClientRpc(ushort count, ushort ready)
    {
        if (this == enabled)
        {
            playerCount.SetText($"Players Joined: {count} || Ready[{ready}]");
        }
    }
    public int getReady()
    {
        // Zero means every connected client is counted as ready; startGame waits for that.
        return NetworkManager.Singleton.ConnectedClientsList.Count - ready;
    }
}
