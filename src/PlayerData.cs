using UnityEngine;

public class PlayerData : MonoBehaviour
{
    private int fuelTank; //fuel;
    private int thrusters; //power
    private int suspension; //weight
    private int rotation; //power
    // Start is called before the first frame update
    void Start()
    {
        // Kept across scene changes so the chosen stats reach the match scene.
        DontDestroyOnLoad(this.gameObject);
    }

    public void setData(int fuelTank, int thrusters, int suspension, int rotation)
    {
        this.fuelTank = fuelTank;
        this.thrusters = thrusters;
        this.suspension = suspension;
        this.rotation = rotation;
    }
    /// <summary>
    /// Returns the stored levels in the order fuel, thrusters, suspension, rotation.
    /// </summary>
    public ulong[] getData()
    {
        return new ulong[] { (ulong)fuelTank, (ulong)thrusters, (ulong)suspension, (ulong)rotation };
    }
}
