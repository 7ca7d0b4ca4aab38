/*
 * Settles the end of a tournament when the celebration scene starts. The tournament is marked
 * complete, and the saved winner is compared with the player's team by team ID. A loss can grant
 * one achievement. A win sets the static champion flag, records a tournament ID and a timestamped
 * Trophy, and picks the achievements for that tournament by matching its name against a fixed
 * list. Each reward callback adds credits, and most of them also set the PlayerData.ach flag that
 * forms part of that achievement's condition. The trophy-count achievement is checked after the
 * win is recorded, and SaveLoad.Save runs last on every start, whatever the tournament type.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GooglePlayGames;

public class ChampionsCelebrate : MonoBehaviour
{
    /// <summary>
    /// Static, so the value outlives this scene for other code to read. It is set only when the
    /// player's team wins, and nothing here sets it back to false.
    /// </summary>
    public static bool justBecameChampions = false;

    public void Start()
    {
        // Only tournament-type play is settled here; every other type goes straight to the save at
        // the end.
        if (PlayerData.currentTournamentType == PlayerData.TournamentType.Tournament)
        {
            // The tournament is marked complete whether the player won or lost.
            TournamentData.saveData.tournament.tournamentComplete = true;

            // Winner and player are compared by team ID, not by object, so separate Team instances
            // of the same side still count as a match.
            if (TournamentData.saveData.tournament.tournamentWinner.team.ID != TournamentData.saveData.tournament.myTeam.ID)
            {
                // The condition is just "not yet lost before", and the callback sets that same
                // flag. The callback ignores the success argument and always adds 15 credits.
                PlayerData.SetAchievement(!PlayerData.ach.hasLostCWC, GPGStr.ach_hasLostCWC, 100, (success) =>
                {
                    PlayerData.credits += 15;
                    PlayerData.ach.hasLostCWC = true;
                });
            }
            else
            {
				Debug.LogWarning("WE ARE THE WORLD CHAMPIONS!!");

                justBecameChampions = true;

                // Branches use exact, case-sensitive name comparison. A name that matches none of
                // them falls through to the final else, which only records the trophy.
                if (TournamentData.saveData.tournament.name == "Cricket World Championship 2015")
                {
                    // These first two branches record fixed IDs 0 and 1, while the later ones use
                    // tournament.ID.
                    PlayerData.tournamentsWon.Add(0);
                    // ToFileTimeUtc gives the current moment as a long count of 100-nanosecond
                    // intervals in UTC, which is stored with the trophy.
                    PlayerData.trophies.Add(new Trophy(0, TournamentData.saveData.tournament.GetMyTeam().team.ID, System.DateTime.Now.ToFileTimeUtc()));

					PlayerData.SetAchievement(!PlayerData.ach.hasWonCWC, GPGStr.ach_WorldChampions, 100, (success) =>
                    {
                        PlayerData.credits += 50;
                        PlayerData.ach.hasWonCWC = true;
                    });

					// Unbeaten is judged from saveData.GetMyTeam().losses, so a single recorded
					// loss (losses 1) rules it out for this win.
					PlayerData.SetAchievement(!PlayerData.ach.hasWonCWCUnbeaten && TournamentData.saveData.GetMyTeam().losses == 0, GPGStr.ach_UnbeatableWorldChampions, 100, (success) =>
                    {
                        PlayerData.credits += 75;
                        PlayerData.ach.hasWonCWCUnbeaten = true;
                    });


                    // The difficulty is read from PlayerPrefs, which returns 0 when the key was
                    // never set. The achievement applies only when the stored value equals the
                    // Legend enum's integer.
                    PlayerData.SetAchievement(!PlayerData.ach.hasWonCWCFinalLegendary && PlayerPrefs.GetInt("nextmatchdifficulty") == (int)Match.DifficultyMode.Legend, GPGStr.ach_hasWonCWCFinalLegendary, 100, (success) =>
                    {
                        PlayerData.credits += 100;
                        PlayerData.ach.hasWonCWCFinalLegendary = true;
                    });

                    // Each team counts once toward this achievement, so winning again with a team
                    // already in the list skips the whole block.
                    if (!PlayerData.ach.teamsWonCWCWith.Contains(TournamentData.saveData.tournament.GetMyTeam().team.ID))
                    {
                        PlayerData.ach.teamsWonCWCWith.Add(TournamentData.saveData.tournament.GetMyTeam().team.ID);
                        // This sends one increment straight to Play Games, separate from the
                        // progress value in the next call, and its callback does nothing.
                        PlayGamesPlatform.Instance.IncrementAchievement(GPGStr.ach_ChampionOfChampions, 1, (success) => { });

                        // Progress is a percentage of 14 teams: for example, 7 teams gives 7 / 14f
                        // * 100f = 50. The condition is met at 14 or more. This callback adds 250
                        // credits and sets no flag.
                        PlayerData.SetAchievement(PlayerData.ach.teamsWonCWCWith.Count >= 14, GPGStr.ach_ChampionOfChampions, PlayerData.ach.teamsWonCWCWith.Count / 14f * 100f, (success) =>
                        {
                            PlayerData.credits += 250;
                        });
                    }


                }
                else if (TournamentData.saveData.tournament.name == "Tri Series AUS vs ENG vs IND")
                {
                    PlayerData.tournamentsWon.Add(1);
                    PlayerData.trophies.Add(new Trophy(1, TournamentData.saveData.tournament.GetMyTeam().team.ID, System.DateTime.Now.ToFileTimeUtc()));

					PlayerData.SetAchievement(!PlayerData.ach.hasWonAUSENGINDTriangular, GPGStr.ach_hasWonAUSENGINDTriangular, 100, (success) =>
                    {
                        PlayerData.credits += 50;
                        PlayerData.ach.hasWonAUSENGINDTriangular = true;
                    });

					PlayerData.SetAchievement(!PlayerData.ach.hasWonAUSENGINDTriangularFinalLegendary && PlayerPrefs.GetInt("nextmatchdifficulty") == (int)Match.DifficultyMode.Legend, GPGStr.ach_hasWonAUSENGINDTriangularFinalLegendary, 100, (success) =>
                    {
                        PlayerData.credits += 100;
                        PlayerData.ach.hasWonAUSENGINDTriangularFinalLegendary = true;
                    });
                }
                else if (TournamentData.saveData.tournament.name == "IPL")
                {
                    // From this branch on, the tournament's own ID is recorded.
                    PlayerData.tournamentsWon.Add(TournamentData.saveData.tournament.ID);
                    PlayerData.trophies.Add(new Trophy(TournamentData.saveData.tournament.ID, TournamentData.saveData.tournament.GetMyTeam().team.ID, System.DateTime.Now.ToFileTimeUtc()));
                
					PlayerData.SetAchievement(!PlayerData.ach.hasWonNPL, GPGStr.ach_NPLWin, 100, (success) =>
                    {
                        PlayerData.credits += 100;
                        PlayerData.ach.hasWonNPL = true;
                    });

					// Besides Legend difficulty, the player's team ID must equal 20.
					PlayerData.SetAchievement(!PlayerData.ach.hasWonNPLMumbaiLegend && PlayerPrefs.GetInt("nextmatchdifficulty") == (int)Match.DifficultyMode.Legend && TournamentData.saveData.tournament.GetMyTeam().team.ID == 20, GPGStr.ach_NPLWinMumbaiLegend, 100, (success) =>
                    {
                        PlayerData.credits += 250;
                        PlayerData.ach.hasWonNPLMumbaiLegend = true;
                    });
                }
                else if (TournamentData.saveData.tournament.name == "AsiaCup")
                {
                    PlayerData.tournamentsWon.Add(TournamentData.saveData.tournament.ID);
                    PlayerData.trophies.Add(new Trophy(TournamentData.saveData.tournament.ID, TournamentData.saveData.tournament.GetMyTeam().team.ID, System.DateTime.Now.ToFileTimeUtc()));
                
					PlayerData.SetAchievement(!PlayerData.ach.hasWonAsiaCup, GPGStr.ach_AsiaCupWin, 100, (success) =>
                    {
                        PlayerData.credits += 75;
                        PlayerData.ach.hasWonAsiaCup = true;
                    });

					// Besides Legend difficulty, the player's team ID must equal 14.
					PlayerData.SetAchievement(!PlayerData.ach.hasWonAsiaCupAfgLegend && PlayerPrefs.GetInt("nextmatchdifficulty") == (int)Match.DifficultyMode.Legend && TournamentData.saveData.tournament.GetMyTeam().team.ID == 14, GPGStr.ach_AsiaCupWinAfgLegend, 100, (success) =>
                    {
                        PlayerData.credits += 150;
                        PlayerData.ach.hasWonAsiaCupAfgLegend = true;
                    });
                }
                else if (TournamentData.saveData.tournament.name == "World T2")
                {
                    PlayerData.tournamentsWon.Add(TournamentData.saveData.tournament.ID);
                    PlayerData.trophies.Add(new Trophy(TournamentData.saveData.tournament.ID, TournamentData.saveData.tournament.GetMyTeam().team.ID, System.DateTime.Now.ToFileTimeUtc()));
                
					PlayerData.SetAchievement(!PlayerData.ach.hasWonWorldT2, GPGStr.ach_WorldT2Win, 100, (success) =>
                    {
                        PlayerData.credits += 35;
                        PlayerData.ach.hasWonWorldT2 = true;
                    });
                }
                else if (TournamentData.saveData.tournament.name == "AussieBash")
                {
                    PlayerData.tournamentsWon.Add(TournamentData.saveData.tournament.ID);
                    PlayerData.trophies.Add(new Trophy(TournamentData.saveData.tournament.ID, TournamentData.saveData.tournament.GetMyTeam().team.ID, System.DateTime.Now.ToFileTimeUtc()));
                
					PlayerData.SetAchievement(!PlayerData.ach.hasWonAussieBash, GPGStr.ach_AussieBash, 100, (success) =>
                    {
                        PlayerData.credits += 45;
                        PlayerData.ach.hasWonAussieBash = true;
                    });
                }
                else if (TournamentData.saveData.tournament.name == "IPL2016")
                {
                    PlayerData.tournamentsWon.Add(TournamentData.saveData.tournament.ID);
                    PlayerData.trophies.Add(new Trophy(TournamentData.saveData.tournament.ID, TournamentData.saveData.tournament.GetMyTeam().team.ID, System.DateTime.Now.ToFileTimeUtc()));
                
					PlayerData.SetAchievement(!PlayerData.ach.hasWonIPL2016, GPGStr.ach_IPL2016, 100, (success) =>
                    {
                        PlayerData.credits += 45;
                        PlayerData.ach.hasWonIPL2016 = true;
                    });
                }
                else if (TournamentData.saveData.tournament.name == "W Bash")
                {
                    PlayerData.tournamentsWon.Add(TournamentData.saveData.tournament.ID);
                    PlayerData.trophies.Add(new Trophy(TournamentData.saveData.tournament.ID, TournamentData.saveData.tournament.GetMyTeam().team.ID, System.DateTime.Now.ToFileTimeUtc()));

					PlayerData.SetAchievement(!PlayerData.ach.hasWonWBash, GPGStr.ach_WBash, 100, (success) =>
                    {
                        PlayerData.credits += 35;
                        PlayerData.ach.hasWonWBash = true;
                    });
                }
                else
                {
                    // Unlisted tournaments earn a trophy and a tournamentsWon entry but no
                    // tournament-specific achievement.
                    PlayerData.tournamentsWon.Add(TournamentData.saveData.tournament.ID);
                    PlayerData.trophies.Add(new Trophy(TournamentData.saveData.tournament.ID, TournamentData.saveData.tournament.GetMyTeam().team.ID, System.DateTime.Now.ToFileTimeUtc()));
                }

                // Progress is kept as a 0 to 1 fraction, for example 3 trophies gives 0.6, capped at
                // 1 (Play Games gets it as a percentage when achievements are retried); the unlock
                // and its credits come at 5 trophies.
                PlayerData.ach.SetAchievement(GPGStr.ach_5Trophies, Mathf.Min(1, PlayerData.trophies.Count / 5f));
                // This runs after the trophy for this win has been added, so the fifth win itself
                // meets the count of 5.
                PlayerData.SetAchievement(!PlayerData.ach.won5Trophies && PlayerData.trophies.Count >= 5, GPGStr.ach_5Trophies, 100, (success) =>
                {
                    PlayerData.credits += 135;
                    PlayerData.ach.won5Trophies = true;
                });
            }
        }

        // The save runs on every Start, including non-tournament play and losses.
        SaveLoad.Save();


    }
}
