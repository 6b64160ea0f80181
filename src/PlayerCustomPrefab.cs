/*
 * Lets a player spend a pool of 18 skill points across four upgrade levels, each kept between 1
 * and 10. Levels show as lit images in bar objects, and the remaining pool shows in a text label.
 * goToWaitingRoom hands the chosen levels to the PlayerData object and enables the Loading
 * component, whose ready count startGame checks before loading the play scene.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Unity.Netcode;
using UnityEngine.SceneManagement;

public class PlayerCustomPrefab : NetworkBehaviour
{
    public int skillPoints = 18;
    private int fuelTank = 1; //fuel;
    private int thrusters = 1; //power
    private int suspension = 1; //weight
    private int rotation = 1; //power
    void Start()
    {
        GameObject.Find("Skill Points").GetComponent<TextMeshProUGUI>().SetText($"{skillPoints}");
    }

    /// <summary>
    /// A positive i spends points and a negative i refunds them; the change is rejected whole if
    /// the level would leave 1..10 or the pool would go negative. Each call recolours one image:
    /// raising to level n lights image n, and lowering to n whitens image n+1, the one just given
    /// up. For example, fuel at 3 with setFuel(-1) drops to 2, whitens image 3 and returns one
    /// point.
    /// </summary>
    public void setFuel(int i)
    {
        if(fuelTank + i > 0 && fuelTank + i <= 10 && skillPoints - i >= 0)
        {
            fuelTank += i;
            if(i > 0)
            {
                GameObject.Find("fuel lvl bar").GetComponentsInChildren<Image>()[fuelTank].color = Color.yellow;
            }
            else
            {
                GameObject.Find("fuel lvl bar").GetComponentsInChildren<Image>()[fuelTank+1].color = Color.white;
            }
            skillPoints -= i;
            GameObject.Find("Skill Points").GetComponent<TextMeshProUGUI>().SetText($"{skillPoints}");
        }
    }

    /// <summary>
    /// Same rules and bar indexing as setFuel, for thrusters.
    /// </summary>
    public void setThruster(int i)
    {
        if (thrusters + i > 0 && thrusters + i <= 10 && skillPoints - i >= 0)
        {
            thrusters += i;
            if (i > 0)
            {
                GameObject.Find("thrusters lvl bar").GetComponentsInChildren<Image>()[thrusters].color = Color.yellow;
            }
            else
            {
                GameObject.Find("thrusters lvl bar").GetComponentsInChildren<Image>()[thrusters+1].color = Color.white;
            }
            skillPoints -= i;
            GameObject.Find("Skill Points").GetComponent<TextMeshProUGUI>().SetText($"{skillPoints}");
        }
    }
    
    /// <summary>
    /// Same as setFuel, for suspension.
    /// </summary>
    public void setSuspension(int i)
    {
        if (suspension + i > 0 && suspension + i <= 10 && skillPoints - i >= 0)
        {
            suspension += i;
            if (i > 0)
            {
                GameObject.Find("suspension lvl bar").GetComponentsInChildren<Image>()[suspension].color = Color.yellow;
            }
            else
            {
                GameObject.Find("suspension lvl bar").GetComponentsInChildren<Image>()[suspension+1].color = Color.white;
            }
            skillPoints -= i;
            GameObject.Find("Skill Points").GetComponent<TextMeshProUGUI>().SetText($"{skillPoints}");
        }
    }
    
    /// <summary>
    /// Same as setFuel, for rotation.
    /// </summary>
    public void setRotation(int i)
    {
        if (rotation + i > 0 && rotation + i <= 10 && skillPoints - i >= 0)
        {
            rotation += i;
            if (i > 0)
            {
                GameObject.Find("rotation lvl bar").GetComponentsInChildren<Image>()[rotation].color = Color.yellow;
            }
            else
            {
                GameObject.Find("rotation lvl bar").GetComponentsInChildren<Image>()[rotation+1].color = Color.white;
            }
            skillPoints -= i;
            GameObject.Find("Skill Points").GetComponent<TextMeshProUGUI>().SetText($"{skillPoints}");
        }
    }

    public void goToWaitingRoom()
    {
        GameObject.Find("Waiting Room").transform.GetChild(0).gameObject.SetActive(true);
        GameObject.Find("Main Camera").SetActive(false);
        GameObject.Find("Player").SetActive(false);
        // Enabling Loading lets its Start run, which reports this client ready to the server.
        gameObject.GetComponent<Loading>().enabled = true;
        GameObject.Find("PlayerData").GetComponent<PlayerData>().setData(fuelTank, thrusters, suspension, rotation);
    }

    public void startGame()
    {
        GameObject Canvas = GameObject.Find("Canvas");
        // Loads only when getReady is zero, meaning every connected client has reported ready;
        // otherwise the press does nothing.
        if(Canvas.GetComponent<Loading>().getReady() == 0)
        {
            NetworkManager.SceneManager.LoadScene("Local", LoadSceneMode.Single);
        }
    }
}
