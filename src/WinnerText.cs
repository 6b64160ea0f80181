/*
 * Shows one end-of-game message and activates its parent panel; GameEnded makes each call after
 * the first do nothing.
 */
using UnityEngine;
using TMPro;

public class WinnerText : MonoBehaviour
{
    private bool GameEnded = false;
    public TextMeshProUGUI winnerText;
    public void DisplayMessage(string message)
    {
        if (!GameEnded)
        {
            GameEnded = true;
            transform.parent.gameObject.SetActive(true);
            winnerText.enabled = true;
            winnerText.SetText(message);
        }
    }
}
