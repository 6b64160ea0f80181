/*
 * Turns upgrade levels into rocket physics, adding one fixed step to a base value for each level
 * above 1: data[0] sets fuel, data[1] thrust, data[3] turn force, and data[2] lowers the feet's
 * bounciness.
 */
using UnityEngine;

public class RocketStats : MonoBehaviour
{
    private float baseFuel = 100;
    private float baseForce = 0.65f;
    private float baseRotation = 0.025f;
    private float baseFriction = 1;
    private float baseBounce = 0.95f;
    private float fuelConsumption = 0.005f;

    private float fuelScaleAmount = 15;
    private float forceScaleAmount = 0.0175f;
    private float rotationScaleAmount = 0.005f;
    private float bounceScaleAmount = 0.05f;

    public void setStats(ulong[] data)
    {
        RocketMovement rm = gameObject.GetComponent<RocketMovement>();
        // Example: level 3 gives 100 + 15 × 2 = 130 fuel.
        rm.fuel.Value = baseFuel + (fuelScaleAmount * (data[0] - 1));
        // Example: level 2 gives 0.65 + 0.0175 = 0.6675 thrust.
        rm.force = baseForce + (forceScaleAmount * (data[1] - 1));
        rm.rotationForce = baseRotation + (rotationScaleAmount * (data[3] - 1));
        rm.fuelConsumption = fuelConsumption;

        // A new material on each call, shared by both feet colliders.
        PhysicsMaterial2D materialPhysics = new PhysicsMaterial2D();
        materialPhysics.friction = baseFriction;
        // Example: level 3 gives 0.95 − 0.05 × 2 = 0.85 bounciness.
        materialPhysics.bounciness = baseBounce - (bounceScaleAmount * (data[2] - 1));

        BoxCollider2D[] colliders = gameObject.GetComponentsInChildren<BoxCollider2D>();
        // Only child colliders named exactly "feet" or "feet (1)" get the material.
        foreach (BoxCollider2D collider in colliders) { if ((collider.gameObject.name == "feet") || (collider.gameObject.name == "feet (1)")) collider.sharedMaterial = materialPhysics; }
    }
}
