/*
 * Drives the owning player's rocket from keyboard input each physics step, spending networked fuel
 * on every thrust or turn and asking the server to relay burner effects to every client. On spawn
 * the owner passes the "PlayerData" values to RocketStats, which writes force, rotationForce,
 * fuelConsumption and starting fuel back into this component, then creates a fuel bar that points
 * at this rocket. When fuel runs out, a one-shot flag sends a server RPC that fans out to a client
 * RPC, which runs a countdown and then opens the game-over panel. Non-owners skip setup and input.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;
using TMPro;

public class RocketMovement : NetworkBehaviour
{   
    private Rigidbody2D rb;
    /// <summary>
    /// Only the owner may write fuel, while every peer can read it.
    /// </summary>
    public NetworkVariable<float> fuel = new NetworkVariable<float>(100, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Owner);
    /// <summary>
    /// RocketStats.setStats fills this during OnNetworkSpawn, and NonSerialized keeps Inspector
    /// values out of it.
    /// </summary>
    [System.NonSerialized]
    public float force;
    [System.NonSerialized]
    public float rotationForce;
    [System.NonSerialized]
    public float fuelConsumption;
    private GameObject gameOver;
    /// <summary>
    /// Set locally before the RPC and again on each client when the ClientRpc arrives, so the
    /// countdown starts once.
    /// </summary>
    private bool noFuelCountdown = false;
    public ParticleSystem MainBurner;
    public ParticleSystem LeftBurner;
    public ParticleSystem RightBurner;

    public GameObject fuelBar;
    private GameObject fuelRef;

    public override void OnNetworkSpawn()
    {
        // rb is assigned only after this check, so it stays null on non-owners, which FixedUpdate
        // also skips.
        if (!IsOwner)
        {
            return;
        }
        // Runs inside the owner branch because setStats writes fuel.Value, which needs owner write
        // permission.
        gameObject.GetComponent<RocketStats>().setStats(GameObject.Find("PlayerData").gameObject.GetComponent<PlayerData>().getData());
        rb = GetComponent<Rigidbody2D>();

        MainBurner.Stop();
        LeftBurner.Stop();
        RightBurner.Stop();

        fuelRef = Instantiate(fuelBar, new Vector3(-7.5f, -1.5f, -0.5f), Quaternion.identity);
        fuelRef.GetComponent<fuel_bar>().setReference(gameObject);
    }
    
    void FixedUpdate()
    {
        if (!IsOwner)
        {
            return;
        }
        // Each held key takes fuelConsumption per step: at 0.005, 100 fuel gives 20000 steps with
        // one key held, or half that with two.
        if (fuel.Value > 0)
        {
            if (Input.GetKey(KeyCode.W) && fuel.Value > 0)
            {
                rb.AddForce((new Vector2(transform.up.x, transform.up.y)) * force);
                fuel.Value -= fuelConsumption;
                // Codes: 0 for W, 1 for A, 2 for D; an RPC goes out on every step the key is held.
                requestSpawnParticlesServerRpc(0);
            }
            if (Input.GetKey(KeyCode.A))
            {
                rb.AddTorque(rotationForce);
                fuel.Value -= fuelConsumption;
                requestSpawnParticlesServerRpc(1);
            }
            if (Input.GetKey(KeyCode.D))
            {
                rb.AddTorque(-rotationForce);
                fuel.Value -= fuelConsumption;
                requestSpawnParticlesServerRpc(2);
            }
        } 
        else
        {
            if (!noFuelCountdown)
            {
                noFuelCountdown = true;
                noFuelCountdownServerRpc();
            }
        }
    }
    
    [ServerRpc]
    void noFuelCountdownServerRpc()
    {
        noFuelCountdownClientRpc();
    }

    [ClientRpc]
    void noFuelCountdownClientRpc()
    {
        noFuelCountdown = true;
        StartCoroutine(outOfFuelGameOver());
        
    }
    
    IEnumerator outOfFuelGameOver()
    {
        // Shows 7 down to 0 on the rocket's child text, one second apart, so the panel opens about
        // eight seconds after fuel runs out.
        for (int i = 7; i >= 0; i--)
        {
            gameObject.GetComponentInChildren<TextMeshProUGUI>().SetText(i.ToString());
            yield return new WaitForSeconds(1);
        }
        gameOver = GameObject.Find("GameOver UI");
        gameOver.transform.GetChild(0).gameObject.SetActive(true);
        // WinnerText ignores this call if a message is already showing.
        gameOver.GetComponentInChildren<WinnerText>().DisplayMessage("Out of fuel");
    }

    [ServerRpc]
    void requestSpawnParticlesServerRpc(ushort i)
    {
        spawnParticlesClientRpc(i);
    }

    [ClientRpc]
    void spawnParticlesClientRpc(ushort i)
    {
        // Code 1 starts RightBurner and code 2 starts LeftBurner; the isEmitting checks keep a
        // running system from restarting on every RPC.
        if (!MainBurner.isEmitting && i == 0)
        {
            MainBurner.Play();
        }
        if (!RightBurner.isEmitting && i == 1)
        {
            RightBurner.Play();
        }
        if (!LeftBurner.isEmitting && i == 2)
        {
            LeftBurner.Play();
        }
    }

    /// <summary>
    /// rocket_HP.KillServerRpc uses this to destroy the fuel bar along with the rocket.
    /// </summary>
    public GameObject getFuelRef()
    {
        return fuelRef;
    }
}
