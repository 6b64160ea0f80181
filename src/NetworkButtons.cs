/*
 * Starts the session as host or client on port 54321. The host then moves all peers to the builder
 * scene through the network scene manager.
 */
using UnityEngine;
using Unity.Netcode;
using Unity.Netcode.Transports.UTP;
using UnityEngine.SceneManagement;
using TMPro;
public class NetworkButtons : NetworkBehaviour
{    
    public void Host()
    {
        NetworkManager.GetComponent<UnityTransport>().ConnectionData.Address = "0.0.0.0";
        NetworkManager.GetComponent<UnityTransport>().ConnectionData.Port = 54321;
        NetworkManager.Singleton.StartHost();
        NetworkManager.SceneManager.LoadScene("Player Builder", LoadSceneMode.Single);
    }
    public void Client()
    {
        string IP = GameObject.Find("IP").GetComponent<TMP_InputField>().text;
        // A blank field keeps whatever address the transport already holds.
        if(IP != "")
        {
            NetworkManager.GetComponent<UnityTransport>().ConnectionData.Address = IP;
        }
        NetworkManager.GetComponent<UnityTransport>().ConnectionData.Port = 54321;
        NetworkManager.Singleton.StartClient();
    }
}
