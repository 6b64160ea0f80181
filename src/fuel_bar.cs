/*
 * Keeps a bar beside a rocket and scales its height to that rocket's fuel, hiding itself when no
 * rocket is set.
 */
using UnityEngine;
using Unity.Netcode;

public class fuel_bar : NetworkBehaviour
{
    private GameObject rocketRef;
    Vector3 fuelAmount;
    // Update is called once per frame
    void Update()
    {
        if(rocketRef != null)
        {
            transform.position = rocketRef.transform.position + new Vector3(1, 0.5f, 0);
            fuelAmount = transform.localScale;
            // A fuel value of 50 gives a y scale of 0.5; x and z scale stay as set.
            fuelAmount.y = rocketRef.GetComponent<RocketMovement>().fuel.Value / 100f;
            transform.localScale = fuelAmount;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void setReference(GameObject rocketRef)
    {
        this.rocketRef = rocketRef;
    }
}
