/*
 * Randomises a hill in a sprite-shape ground on the server, then spawns it on the network. Each
 * client then fetches the heights and replays the same point insertions. Only the server rolls
 * random values, and clients only receive mapData, so both sides end with matching splines when
 * they start from the same shape.
 */
using UnityEngine;
using UnityEngine.U2D;
using Unity.Netcode;

public class ProceduralGeneration : NetworkBehaviour
{
    private SpriteShapeController map;
    private int numberOfPoints = 3;
    private float distancePoint = 0.5f;
    private float[] mapData;
    void Start()
    {
        map = GetComponent<SpriteShapeController>();
        if (!NetworkManager.Singleton.IsServer)
        {
            return;
        }
        // Slot 0 holds the raised height of original point 2, and slots 1 and 2 hold the heights
        // of the later inserted points.
        mapData = new float[numberOfPoints+1];
        Vector3 pos = map.spline.GetPosition(2);
        pos.y += Random.Range(1.5f, 3f);
        map.spline.SetPosition(2, pos);
        mapData[0] = pos.y;
        // Each pass copies the point just before the insert slot and shifts it 0.5 right. After
        // the first pass it also raises the copy by 0.5 to 2, so heights climb step by step. The
        // original point 2 ends up at index 5.
        for (int i = 0; i < numberOfPoints; i++)
        {
            pos = map.spline.GetPosition(i+1);
            pos.x += distancePoint;
            if(i > 0)
            {
                pos.y += Random.Range(0.5f, 2);
                mapData[i] = pos.y;
            }
            map.spline.InsertPointAt(i+2, pos);
        }
        // Indices 2 to 4 are the inserted points; short horizontal handles keep the new curve
        // smooth.
        for(int i = 2; i < numberOfPoints+2; i++)
        {
            map.spline.SetTangentMode(i, ShapeTangentMode.Continuous);
            map.spline.SetLeftTangent(i, new Vector3(-0.1f, 0, 0));
            map.spline.SetRightTangent(i, new Vector3(0.1f, 0, 0));
        }
        gameObject.GetComponent<NetworkObject>().Spawn();
    }
    public override void OnNetworkSpawn()
    {
        if (IsServer)
        {
            return;
        }
        requestDataServerRpc();
    }

    [ServerRpc(RequireOwnership = false)]
    void requestDataServerRpc(ServerRpcParams serverRpcParams = default)
    {
        // Replies only to the client that asked.
        buildMapClientRpc(mapData, new ClientRpcParams { Send = new ClientRpcSendParams { TargetClientIds = new[] { serverRpcParams.Receive.SenderClientId } } });
    }
    
    [ClientRpc]
    void buildMapClientRpc(float[] mapData, ClientRpcParams clientRpcParams = default)
    {
        if (NetworkManager.Singleton.IsServer)
        {
            return;
        }
        Vector3 pos = map.spline.GetPosition(2);
        pos.y = mapData[0];
        map.spline.SetPosition(2, pos);
        for (int i = 0; i < numberOfPoints; i++)
        {
            pos = map.spline.GetPosition(i + 1);
            pos.x += distancePoint;
            if (i > 0)
            {
                pos.y = mapData[i];
            }
            map.spline.InsertPointAt(i + 2, pos);
        }
        for (int i = 2; i < numberOfPoints + 2; i++)
        {
            map.spline.SetTangentMode(i, ShapeTangentMode.Continuous);
            map.spline.SetLeftTangent(i, new Vector3(-0.1f, 0, 0));
            map.spline.SetRightTangent(i, new Vector3(0.1f, 0, 0));
        }
    }
}
