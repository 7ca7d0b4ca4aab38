/*
 * Simulates the first innings instead of playing it. StartNewFirstInning picks a total from team
 * skills, difficulty and overs, plus a random wicket count. After waitTime seconds, Update counts
 * the shown score up toward that total. It then displays the chase target, stores the result in
 * the match, saves it into the current tournament slot when one exists, and disables itself.
 */
using UnityEngine;


public class FirstInning : MonoBehaviour {

    public int inningScore;
    public TextMesh textScore;
    public GameObject targetGameObjectLayout;
    public TextMesh textTargetScore;
    public int overs = 20;
    private float countupScore;
    public float baseRunRate =10;
    private int wickets;
    private float countupWickets;

    public float waitTime = 5;

    void Start () {
        StartNewFirstInning();
    }

    public void StartNewFirstInning()
    {
        // Setup first inning options
        overs = MatchData.match.overs;

        Debug.Log("Target range: " + GetTargetScore(MatchData.match, 0) + "-" + GetTargetScore(MatchData.match, 1));
        inningScore = GetTargetScore(MatchData.match, -1);
        countupScore = 0;
        // Gives 0 to 9, or 10 when Random.value returns exactly 1.
        wickets = (int)(Random.value * 10);
        countupWickets = 0;
    }

    public static int GetTargetScore(Match m, float randomValue = -1)
    {
        float battingMu = m.defending.team.CalculateBattingSkill() / 100f;
        float bowlingMu = m.chasing.team.CalculateBowlingSkill() / 100f;
        if (m.difficultyMultiplier == 0)
        {
            // A zero multiplier is replaced in the match object itself, so the change persists.
            m.difficultyMultiplier = 1;
        }

        float battingFirstMultiplier = (m.difficultyMultiplier * (1 + battingMu - bowlingMu));

        switch (m.difficulty)
        {
            case Match.DifficultyMode.Amateur:
                battingFirstMultiplier *= 0.8f;
                break;
            case Match.DifficultyMode.Professional:
                battingFirstMultiplier *= 1.35f;
                break;
            case Match.DifficultyMode.Legend:
                battingFirstMultiplier *= 1.9f;
                break;
        }

        float baseMultiplier = 5;
        if(m.overs >= 50)
        {
            baseMultiplier = 4;
        }
        else if(m.overs >= 20)
        {
            baseMultiplier = 4.8f;
        }
        else if (m.overs >= 10)
        {
            baseMultiplier = 4.8f;
        }
        else if (m.overs >= 5)
        {
            baseMultiplier = 7.4f;
        }
        else
        {
            baseMultiplier = 7f;
        }
        // -1 means a random value in [0, 1] is drawn. StartNewFirstInning logs the results for 0
        // and 1 as the range.
        if(randomValue == -1)
        {
            randomValue = Random.value;
        }
        // The result is base times multiplier times overs times (1 + randomValue), truncated and
        // capped at overs×36−1. Example: skills 60 and 50 give 1.1, Professional makes 1.485 and
        // 20 overs use 4.8, so randomValue 0 gives 142 and 1 gives 285, under the cap of 719.
        return Mathf.Min((int)(baseMultiplier * battingFirstMultiplier * m.overs + randomValue * battingFirstMultiplier * baseMultiplier * m.overs), (m.overs) * 36-1);


    }

    void Update () {
        if(waitTime <= 0)
        {

            // Lerp closes a fixed fraction of the gap each frame and never quite arrives, so the
            // count snaps to the total once it is within 5 runs.
            if (countupScore >= inningScore - 5)
            {
                countupScore = inningScore;
                textScore.text = (inningScore) + "";
                targetGameObjectLayout.SetActive(true);
                // The chase needs one more run than the first-innings total.
                textTargetScore.text = "Need " + (inningScore + 1) + " runs\nto win\nfrom " + (overs * 6) + " balls";
                MatchData.match.SetupFirstInning(inningScore, wickets);
                if(TournamentData.saveData != null && TournamentData.saveData.tournament != null)
                {
                TournamentData.saveData.tournament.groups[TournamentData.saveData.currentGroup].matches[TournamentData.saveData.currentMatch] = MatchData.match;
                        SaveLoad.Save();
                }
                this.enabled = false;
            }
            else
            {
                countupScore = Mathf.Lerp(countupScore, inningScore, 1.55f*Time.deltaTime);
                countupWickets= Mathf.Lerp(countupWickets, wickets, 1.55f * Time.deltaTime);
                textScore.text = (int)countupScore + "/" + (int)countupWickets;
            }
        }
        else
        {
            waitTime -= Time.deltaTime;
        }
    }
}
