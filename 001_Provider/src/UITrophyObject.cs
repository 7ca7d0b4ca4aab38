/*
 * Holds the tournament name, team name and team logo UI references for one trophy entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITrophyObject : MonoBehaviour
{
    public Text tournamentName;
    public Text teamName;
    public Image teamLogo;
}
