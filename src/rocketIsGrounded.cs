/*
 * Sets isGrounded while this trigger overlaps an object tagged Ground, and clears it when that
 * object leaves.
 */
using UnityEngine;

public class rocketIsGrounded : MonoBehaviour
{
    public bool isGrounded;
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Ground")
        {
            isGrounded = true;
        }
    }
    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag == "Ground")
        {
            isGrounded = false;
        }
    }
}
