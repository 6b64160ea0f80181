/*
 * Decides how a rocket's round ends. Standing with both feet grounded inside a trigger named
 * "pole" starts a three-second countdown that names the rocket's parent as winner, and lifting a
 * foot or leaving the pole cancels it. On the owner, touching a "Ground"-tagged object or leaving
 * "Bounds" calls KillServerRpc, which destroys the rocket on the server and opens the game-over
 * panel on every client. Countdown holds the running coroutine, so only one runs at a time.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;
using TMPro;

public class rocket_HP : NetworkBehaviour
{
    public GameObject[] feet; 
    private Coroutine Countdown = null;

    /// <summary>
    /// Runs on every peer for each physics step of overlap, so each peer keeps its own countdown.
    /// </summary>
    void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.name == "pole") 
        {
            if (bothFeetGrounded() && Countdown == null)
            {
                startCountdown(gameObject);
            } else if (!bothFeetGrounded() && Countdown != null)
            {
                stopCountdown(gameObject);
            }
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        // Cancelling happens on every peer; only the owner goes on to the bounds check.
        if (other.gameObject.name == "pole" && Countdown != null) stopCountdown(gameObject);

        if (!IsOwner) { return; }
        // Skips the RPC once the network object is no longer spawned.
        if ((other.gameObject.name == "Bounds") && NetworkObject.IsSpawned)
        {
            KillServerRpc();
        }
    }

    public void startCountdown(GameObject rocket)
    {
        Countdown = StartCoroutine(countdown(rocket));
    }
    
    public void stopCountdown(GameObject rocket)
    {
        if (Countdown != null)
        {
            StopCoroutine(Countdown);
            Countdown = null;
            // Clears the countdown digits.
            rocket.GetComponentInChildren<TextMeshProUGUI>().SetText("");
        }
    }

    IEnumerator countdown(GameObject rocket)
    {
        rocket.GetComponentInChildren<TextMeshProUGUI>().SetText("3");
        yield return new WaitForSeconds(1);
        rocket.GetComponentInChildren<TextMeshProUGUI>().SetText("2");
        yield return new WaitForSeconds(1);
        rocket.GetComponentInChildren<TextMeshProUGUI>().SetText("1");
        yield return new WaitForSeconds(1);
        rocket.GetComponentInChildren<TextMeshProUGUI>().SetText("0");
        
        GameObject gameOver = GameObject.Find("GameOver UI");
        gameOver.transform.GetChild(0).gameObject.SetActive(true);
        // The winner shown is the name of the rocket's parent object.
        gameOver.GetComponentInChildren<WinnerText>().DisplayMessage(rocket.transform.parent.name);
    }

    [ServerRpc(RequireOwnership = false)]
    public void KillServerRpc()
    {
        // Destroy waits until the end of the frame, so the next line can still reach the parent's
        // RocketMovement to find the fuel bar.
        Destroy(transform.parent.gameObject);
        Destroy(transform.parent.gameObject.GetComponent<RocketMovement>().getFuelRef());
        KillClientRpc();
    }

    [ClientRpc]
    void KillClientRpc()
    {
        GameObject gameOver = GameObject.Find("GameOver UI");
        // Only opens the panel; any message shown earlier stays as it is.
        gameOver.transform.GetChild(0).gameObject.SetActive(true);
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if (!IsOwner) { return; }
        if (other.gameObject.tag == "Ground")
        {
            KillServerRpc();
        }
    }

    public bool bothFeetGrounded()
    {
        // Needs at least two feet entries, each with a rocketIsGrounded component.
        return (feet[0].GetComponent<rocketIsGrounded>().isGrounded && feet[1].GetComponent<rocketIsGrounded>().isGrounded);
    }
}
