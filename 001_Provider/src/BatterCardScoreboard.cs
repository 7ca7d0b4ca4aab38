using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This script controls how the leader board prefab updates the texts on the card for each individual batter
/// 
/// </summary>

public class BatterCardScoreboard : MonoBehaviour
{

    public Text name;
    public Text howOut;
    public Text score;
    public Text index;

    /// <summary>
    /// Fills the four card texts with the given strings and does not format them.
    /// </summary>
    public void SetPlayer(string playerName, string howOutText, string scoreText, string indexText)
    {
        name.text = playerName;
        howOut.text = howOutText;
        score.text = scoreText;
        index.text = indexText;
    }
}
