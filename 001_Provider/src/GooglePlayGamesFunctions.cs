/*
 * Signs the player in to Google Play Games, reports the best batting score, opens the achievement
 * and leaderboard screens, and caches daily leaderboard results for other code to read. Sign-in
 * reads and writes the AutoSignInDisabled setting, so a failed sign-in stops later automatic
 * attempts. Unless a failure shows scriptUnsuccessfull instead, sign-in moves on by invoking
 * Trigger on the assigned script. A leaderboard load sends two requests. Their callbacks fill the
 * static topPlayersToday and myHighScoreToday dictionaries, keyed by leaderboard id, and then run
 * the caller's completion actions. SignInAutomatically creates those dictionaries, so it has to
 * run before any leaderboard load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SceneManagement;

public class GooglePlayGamesFunctions : MonoBehaviour
{
    /// <summary>
    /// Pairs one loaded leaderboard entry with the profile fetched for its user id, so callers get
    /// both together.
    /// </summary>
    public class ScoreWithUser
    {
        public PlayGamesScore score;
        public IUserProfile profile;
    }
    /// <summary>
    /// Receives "Trigger" by name, 0.25 s later, to move on. scriptUnsuccessfull, when set, is
    /// shown instead whenever a sign-in did not succeed.
    /// </summary>
    public MonoBehaviour script;
    public GameObject scriptUnsuccessfull;

    /// <summary>
    /// Top daily entries per leaderboard id, filled by OnScoresLoad; null until SignInAutomatically
    /// runs, and replaced by an empty dictionary on each call to it.
    /// </summary>
    public static Dictionary<string, List<ScoreWithUser>> topPlayersToday;
    /// <summary>
    /// The local player's own daily entry per leaderboard id, filled by OnLoadMyScore; an id stays
    /// absent when the player is not found in the player-centred page.
    /// </summary>
    public static Dictionary<string, ScoreWithUser> myHighScoreToday;

    /// <summary>
    /// Completion actions stored by LoadWorldT20LeaderboardData and cleared after they run, so each
    /// fires at most once; a second load started before the first finishes overwrites them.
    /// </summary>
    static Action onLeaderboardWorldT20Load;
    static Action onLeaderboardWorldT20LoadMyPlayer;

    public void SignInAutomatically()
    {
        // Do first time login if needed
        if (SettingsOptions.GetSettingValue("AutoSignInDisabled", -99) == -99)
        {
            Debug.LogError("FIRST TIME SIGN IN");
            // The -99 default only comes back when the setting was never stored, so writing 0 here
            // sends later launches to the second branch.
            SettingsOptions.SetSettingValue("AutoSignInDisabled", 0);
            SignIn();
        }
        // Sign in unless auto sign in was turned off
        else if (SettingsOptions.GetSettingValue("AutoSignInDisabled", 0) != 1)
        {
            Debug.LogError("AUTO LOGIN ENABLED");
            SignIn();
        }
        // Pass the trigger straight to the load script
        else if (script != null)
        {
            // With auto sign-in off and no script assigned, nothing advances from here.
            Debug.LogError("AUTO SIGN IN DISABLED");
            script.Invoke("Trigger", 0.25f);
        }

        // Created fresh on every call, which discards leaderboard data already loaded; the load
        // callbacks write into these, so no load may start before this runs.
        topPlayersToday = new Dictionary<string, List<ScoreWithUser>>();
        myHighScoreToday = new Dictionary<string, ScoreWithUser>();
    }

    public void SignIn()
    {
        if (!PlayerData.signedInToGoogle)
        {
            PlayGamesPlatform.DebugLogEnabled = false;
            // Activate the Google Play Games platform
            PlayGamesPlatform.Activate();

            // authenticate user:
            PlayGamesPlatform.Instance.localUser.Authenticate((bool success) =>
            {
                // handle success or failure
                PlayerData.signedInToGoogle = success;

                if (success)
                {
                    SettingsOptions.SetSettingValue("AutoSignInDisabled", 0); // Succesfully signed in! NEVER NEED TO LOGIN SEPARATE AGAIN EVEN REMOTELY
                    Debug.Log("Succesfully signed in!");
                    // What was earned while signed out reaches Play Games now.
                    UploadBestScores();
                }
                else
                {
                    // Because 1 is stored here, the next SignInAutomatically skips sign-in and
                    // only triggers the script, until a manual SignIn succeeds and stores 0 again.
                    SettingsOptions.SetSettingValue("AutoSignInDisabled", 1); // Didn't sign in to Google Play Games, turn autosignin off
                    Debug.Log("Didn't sign in to Google Play Games, turn autosignin off");
                }

                if (success)
                {
                    if (script != null)
                    {
                        script.Invoke("Trigger", 0.25f);
                    }
                }
                // If login button was pressed from menu scene
                else if (scriptUnsuccessfull != null)
                {
                    scriptUnsuccessfull.SetActive(true);
                }
                // Just advance a scene because this attempt was automatic
                else if (script != null)
                {
                    script.Invoke("Trigger", 0.25f);
                }
            });
        }
        // Already signed in: advance as on success
        else if (script != null)
        {
            script.Invoke("Trigger", 0.25f);
        }
    }

    public void SignOut()
    {
        // Only clears the session flag and leaves AutoSignInDisabled as it is, so after a
        // successful sign-in the next SignInAutomatically signs in again.
        PlayGamesPlatform.Instance.SignOut();
        PlayerData.signedInToGoogle = false;
    }

    public static void UploadBestScores()
    {
        // The score tag joins highestScoreCricketer and highestScoreBalls with a hyphen; both
        // callbacks ignore the result, so nothing here retries a failed report.
        PlayGamesPlatform.Instance.ReportScore(PlayerData.statistics.highestScore, GPGStr.leaderboard_CWC_HighestBatterScore, PlayerData.statistics.highestScoreCricketer + "-" + PlayerData.statistics.highestScoreBalls, (bool success) =>
        {
        });
        PlayerData.SetLeaderboard(true, PlayerData.statistics.highestScore, GPGStr.leaderboard_CWC_HighestBatterScore, (bool success) =>
        {
        });

        PlayerData.ach.RetryAchievements();
    }

    public void ShowAchievementsUI()
    {
        Social.ShowAchievementsUI();
    }

    public void ShowLeaderboardUI()
    {
        Social.ShowLeaderboardUI();
    }

    public void ShowLeaderboardUI_CWCAverage()
    {
        PlayGamesPlatform.Instance.ShowLeaderboardUI(GPGStr.leaderboard_CWC_Average);
    }
    public void ShowLeaderboardUI_CWCRuns()
    {
        PlayGamesPlatform.Instance.ShowLeaderboardUI(GPGStr.leaderboard_Runs);
    }
    public void ShowLeaderboardUI_CWCHighscore()
    {
        PlayGamesPlatform.Instance.ShowLeaderboardUI(GPGStr.leaderboard_CWC_HighestBatterScore);
    }
    public void ShowLeaderboardUI_CWCXP()
    {
        PlayGamesPlatform.Instance.ShowLeaderboardUI(GPGStr.leaderboard_CWC_XP);
    }
    public void ShowLeaderboardUI_WT20Batters()
    {
        // Opens the board on its daily view, the same time span that LoadWorldT20LeaderboardData
        // requests.
        PlayGamesPlatform.Instance.ShowLeaderboardUI(GPGStr.leaderboard_WorldT20Batters, LeaderboardTimeSpan.Daily, null);
    }
    public void ShowLeaderboardUI_IPL2016Batters()
    {
        PlayGamesPlatform.Instance.ShowLeaderboardUI(GPGStr.leaderboard_IPL2016Batters, LeaderboardTimeSpan.Daily, null);
    }

    /// <summary>
    /// Starts two separate daily public loads on the same board: the top 25 entries, and a
    /// five-entry page centred on the local player. Nothing here orders their callbacks, so
    /// onComplete and onPlayerComplete run independently, each at most once.
    /// </summary>
    public static void LoadWorldT20LeaderboardData(string leaderboardID, Action onComplete = null, Action onPlayerComplete = null)
    {
        onLeaderboardWorldT20Load = onComplete;
        onLeaderboardWorldT20LoadMyPlayer = onPlayerComplete;

        PlayGamesPlatform.Instance.LoadScores(
            leaderboardID,
            LeaderboardStart.TopScores,
            25,
            LeaderboardCollection.Public,
            LeaderboardTimeSpan.Daily,
            OnScoresLoad);
        PlayGamesPlatform.Instance.LoadScores(
            leaderboardID,
            LeaderboardStart.PlayerCentered,
            5,
            LeaderboardCollection.Public,
            LeaderboardTimeSpan.Daily,
            OnLoadMyScore);
    }

    static void OnScoresLoad(LeaderboardScoreData data)
    {
        var scores = (PlayGamesScore[])(data.Scores);
        // A failed or empty load takes the else branch, which leaves any earlier entry for this id
        // untouched but still runs the completion action.
        if (scores != null && scores.Length > 0)
        {
            // Retrieve just the user ids from the scores
            List<string> listOfUserIds = new List<string>();
            for (int i = 0; i < scores.Length; i++)
            {
                listOfUserIds.Add(scores[i].userID);
            }

            // Reset before the profiles arrive, so until LoadUsers calls back the entry for this
            // id reads as an empty list.
            topPlayersToday[data.Id] = new List<ScoreWithUser>();

            // Load the users portraits from id
            Social.LoadUsers(listOfUserIds.ToArray(), (users) =>
            {
                // Pairs by position, users[i] with scores[i], so this relies on the profiles
                // coming back in the order of listOfUserIds.
                for (int i = 0; i < users.Length; i++)
                {
                    Debug.LogWarning("LEADERBOARD TOP: Add " + scores[i].value);
                    topPlayersToday[data.Id].Add(new ScoreWithUser() { score = scores[i], profile = users[i] });
                }
                
                Debug.LogWarning("LEADERBOARD TOP: COMPLETE");
                if (onLeaderboardWorldT20Load != null)
                {
                    onLeaderboardWorldT20Load();
                    onLeaderboardWorldT20Load = null;
                }
            });
        }
        else
        {
            Debug.LogError("LEADERBOARD TOP: FAILED");
            if (onLeaderboardWorldT20Load != null)
            {
                onLeaderboardWorldT20Load();
                onLeaderboardWorldT20Load = null;
            }
        }
    }

    static void OnLoadMyScore(LeaderboardScoreData data)
    {
        // Fetch my score out of the list
        var scores = (PlayGamesScore[])(data.Scores);
        PlayGamesScore myScore = null;

        // A failed load has no scores, and a player with no score today has no PlayerScore.
        for (int i = 0; scores != null && data.PlayerScore != null && i < scores.Length; i++)
        {
            Debug.LogWarning("LEADERBOARD check mine ID: " + scores[i].userID + " vs " + data.PlayerScore.userID);
            // Matches on user id against PlayerScore, because the five-entry page also holds the
            // entries ranked around the player.
            if (scores[i].userID == data.PlayerScore.userID)
            {
                myScore = scores[i];
                break;
            }
        }

        if (myScore != null)
        {
            // The profile is the local user itself, with no LoadUsers round trip, so this entry is
            // complete once stored.
            myHighScoreToday[data.Id] = new ScoreWithUser() { score = myScore, profile = PlayGamesPlatform.Instance.localUser};
            Debug.LogWarning("LEADERBOARD MINE: COMPLETE");
        }
        else
        {
            Debug.LogError("LEADERBOARD MINE: FAILED");
        }

        // Runs whether or not a score was found, so callers must check myHighScoreToday for the
        // id; a miss leaves any earlier entry in place.
        if (onLeaderboardWorldT20LoadMyPlayer != null)
        {
            onLeaderboardWorldT20LoadMyPlayer();
            onLeaderboardWorldT20LoadMyPlayer = null;
        }
    }
}
