using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

public class spawn_flag : NetworkBehaviour
{
    public GameObject flag;
    public LayerMask exclude_layer;


    public override void OnNetworkSpawn()
    {
        StartCoroutine(raycast());
    }

    IEnumerator raycast()
    {
        // The cast runs half a second after spawn rather than at once.
        yield return new WaitForSeconds(.5f);
        // Casts down up to 10 units, ignoring exclude_layer. On a miss the flag stays where it is.
        RaycastHit2D hit = Physics2D.Raycast(flag.gameObject.transform.position, Vector2.down, 10, ~exclude_layer);

        if (hit.collider != null) // if it hits something
        {
            Vector2 spawnposition = hit.point;
            // The offset uses this object's lossyScale, not the flag's.
            spawnposition.y += transform.lossyScale.y / 2; // move it up a little bit so it has no intersection
            flag.gameObject.transform.position = spawnposition;
        }
    }
}
