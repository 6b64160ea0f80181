// Stand-in for Netcode for GameObjects (Unity.Netcode) and its Unity transport: one machine and no
// sockets. An RPC is a plain call; remote players are ids that the host is told of (Join, Leave,
// ReceiveServerRpc).
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Unity.Netcode
{
    public class ServerRpcAttribute : System.Attribute
    {
        public bool RequireOwnership = true;
    }

    public class ClientRpcAttribute : System.Attribute { }

    public struct ServerRpcReceiveParams
    {
        public ulong SenderClientId;
    }

    public struct ServerRpcParams
    {
        public ServerRpcReceiveParams Receive;
    }

    public struct ClientRpcSendParams
    {
        public IReadOnlyList<ulong> TargetClientIds;
    }

    public struct ClientRpcParams
    {
        public ClientRpcSendParams Send;
    }

    public enum NetworkVariableReadPermission { Everyone, Owner }
    public enum NetworkVariableWritePermission { Server, Owner }

    public class NetworkVariable<T>
    {
        public T Value;
        /// <summary>
        /// Read and write permissions are ignored and Value is a plain field, unlike Netcode, which
        /// enforces the permissions and syncs the value.
        /// </summary>
        public NetworkVariable(T value, NetworkVariableReadPermission read, NetworkVariableWritePermission write) => Value = value;
        public override string ToString() => $"{Value}";
    }

    public class NetworkClient
    {
        public ulong ClientId;
        public NetworkObject PlayerObject;
        public override string ToString() => $"{ClientId}";
    }

    public class NetworkSceneManager
    {
        /// <summary>
        /// Loads locally only, unlike Netcode, which also tells connected clients to load the
        /// scene.
        /// </summary>
        public void LoadScene(string name, UnityEngine.SceneManagement.LoadSceneMode mode) => UnityEngine.SceneManagement.SceneManager.LoadScene(name, mode);
    }

    public class NetworkManager : MonoBehaviour
    {
        ulong nextClientId;
        public static NetworkManager Singleton { get; private set; }
        public bool IsHost { get; private set; }
        public bool IsServer { get; private set; }
        public bool IsClient { get; private set; }
        public ulong LocalClientId { get; private set; }
        public Dictionary<ulong, NetworkClient> ConnectedClients { get; } = new Dictionary<ulong, NetworkClient>();
        public List<NetworkClient> ConnectedClientsList => ConnectedClients.Values.ToList();
        public NetworkSceneManager SceneManager { get; } = new NetworkSceneManager();

        void Awake()
        {
            Singleton = this;
            DontDestroyOnLoad(gameObject);
        }

        public bool StartHost()
        {
            IsHost = IsServer = IsClient = true;
            LocalClientId = Join();
            return true;
        }

        /// <summary>
        /// Only sets IsClient: no connection is made and LocalClientId and ConnectedClients stay as
        /// they were. Netcode instead connects through the transport.
        /// </summary>
        public bool StartClient() => IsClient = true;

        public ulong Join()
        {
            ConnectedClients[nextClientId] = new NetworkClient { ClientId = nextClientId };
            return nextClientId++;
        }

        public void Leave(ulong clientId)
        {
            if (ConnectedClients.Remove(clientId, out var client) && client.PlayerObject) Destroy(client.PlayerObject.gameObject);
        }

        // A ServerRpc that a remote player sends to a script on target, refused where it must own it.
        public void ReceiveServerRpc(ulong sender, GameObject target, string method)
        {
            var rpcParams = new ServerRpcParams { Receive = new ServerRpcReceiveParams { SenderClientId = sender } };
            foreach (var script in target.GetComponents<NetworkBehaviour>())
            {
                var m = script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                var rpc = m?.GetCustomAttribute<ServerRpcAttribute>();
                if (rpc == null || rpc.RequireOwnership && script.NetworkObject.OwnerClientId != sender) continue;
                m.Invoke(script, m.GetParameters().Select(p => p.ParameterType == typeof(ServerRpcParams) ? rpcParams : p.DefaultValue).ToArray());
            }
        }
    }

    public class NetworkObject : MonoBehaviour
    {
        public bool IsSpawned { get; private set; }
        public ulong OwnerClientId { get; private set; }

        /// <summary>
        /// destroyWithScene is ignored, unlike Netcode, where it ties the object to its scene.
        /// </summary>
        public void Spawn(bool destroyWithScene = false) => Spawned(0);

        public void SpawnAsPlayerObject(ulong clientId, bool destroyWithScene = false)
        {
            NetworkManager.Singleton.ConnectedClients[clientId].PlayerObject = this;
            Spawned(clientId);
        }

        void Spawned(ulong owner)
        {
            OwnerClientId = owner;
            IsSpawned = true;
            foreach (var script in GetComponentsInChildren<NetworkBehaviour>()) script.OnNetworkSpawn();
        }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public NetworkManager NetworkManager => NetworkManager.Singleton;
        public NetworkObject NetworkObject => GetComponentInParent<NetworkObject>();
        public bool IsServer => NetworkManager.IsServer;
        public bool IsOwner => NetworkObject.OwnerClientId == NetworkManager.LocalClientId;
        public virtual void OnNetworkSpawn() { }
    }
}

namespace Unity.Netcode.Transports.UTP
{
    public class UnityTransport : MonoBehaviour
    {
        public ConnectionAddressData ConnectionData = new ConnectionAddressData { Address = "127.0.0.1", Port = 7777 };

        public struct ConnectionAddressData
        {
            public string Address;
            public ushort Port;
            public override string ToString() => $"{Address}:{Port}";
        }
    }
}
