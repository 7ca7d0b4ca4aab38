/*
 * Picks the scoreboard material for the current match's tournament whenever the object is enabled,
 * falling back to a default entry.
 */
using UnityEngine;

public class SetScoreboardImage : MonoBehaviour
{
    public ScoreboardMaterial[] scoreboardMaterials;

    void OnEnable()
    {
        foreach(ScoreboardMaterial scoreboardMat in scoreboardMaterials)
        {
            if (MatchData.match != null && MatchData.match.tournamentName.Equals(scoreboardMat.tournamentName))
            {
                GetComponent<MeshRenderer>().sharedMaterial = scoreboardMat.material;
                return;
            }
        }

        // Fallback pass: an entry with an empty tournament name is used; if there is none, the
        // material is left as it was.
        foreach (ScoreboardMaterial scoreboardMat in scoreboardMaterials)
        {
            if (scoreboardMat.tournamentName == string.Empty)
            {
                GetComponent<MeshRenderer>().sharedMaterial = scoreboardMat.material;
                return;
            }
        }
    }
}

[System.Serializable]
public class ScoreboardMaterial
{
    public Material material;
    public string tournamentName;
}
