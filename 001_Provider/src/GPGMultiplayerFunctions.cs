/*
 * Runs a two-seat turn-based chase match on Google Play Games. HostMatch and CheckInvites open a
 * match through the platform screens and both hand it to OnMatchStarted. OnMatchStarted reads the
 * chase from the match's XML data, or builds a new one when it is the player's turn, and then
 * loads a gameplay scene. When Awake runs with the "Multiplayer5overComplete" pref at 1, it stores
 * the innings just played under the player's seat, serializes the chase and takes the turn. Once
 * both seats are filled it finishes the match with win, loss or tie results. The static
 * receivedMatch, chase and debuglog fields carry this state across the scene loads.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine.UI;

using System.Xml.Serialization;
using System.IO;

public class GPGMultiplayerFunctions : MonoBehaviour
{
	/// <summary>
	/// One opponent at minimum and at most gives exactly two players, matching the two seats that
	/// OnMatchStarted builds in participantIDs and chasingTeams.
	/// </summary>
	private const int MinOpponents = 1;
	private const int MaxOpponents = 1;
	private const int Variant = 0;

	/// <summary>
	/// Only indexes 0 and 1 are read, as the two sides of a new match, so at least two teams must
	/// be assigned.
	/// </summary>
	public Team[] chaseTeams;

	public Text matchDetails;
	/// <summary>
	/// Static, so the match survives the scene loads started from OnMatchStarted, and Awake can
	/// read it when this scene is opened again.
	/// </summary>
	static TurnBasedMatch receivedMatch;

	static MultiplayerMatchChase chase;
	/// <summary>
	/// Static as well, so the log keeps growing across scene loads and new instances of this
	/// component.
	/// </summary>
	static string debuglog = "";

	/// <summary>
	/// Rewrites matchDetails with the whole accumulated log on every call, so matchDetails must be
	/// assigned before any logging, including in Awake.
	/// </summary>
	void AppendLog(string text)
	{
		debuglog += text;
		matchDetails.text = debuglog;
	}

	void Awake()
	{
		AppendLog("\n CHECK FOR MATCHES: " + PlayerPrefs.GetInt("Multiplayer5overComplete"));

		if (PlayerPrefs.GetInt("Multiplayer5overComplete") == 1)
		{
			// The flag is cleared before the try block, so a later Awake won't submit the same
			// turn again, even if the steps below throw.
			PlayerPrefs.SetInt("Multiplayer5overComplete", 0);
			AppendLog("\n LAST MATCH : " + chase.match.ToString());

			// IF MATCH IS NOT OVER, THEN CONTINUE IT:
			try{

			// Update chase data with stats
			AppendLog("\n What's my index? ");
			// Seats are matched by position: participantIDs[i] owns chasingTeams[i], so the index
			// found here picks which stats entry this player overwrites.
			int myIndex = chase.participantIDs.IndexOf(receivedMatch.SelfParticipantId);
			// An auto-matched opponent who joined after the match was made takes the seat kept for them.
			if (myIndex < 0)
			{
				// If no seat is null, IndexOf returns -1 and the indexer throws, which the catch
				// below logs.
				myIndex = chase.participantIDs.IndexOf(null);
				chase.participantIDs[myIndex] = receivedMatch.SelfParticipantId;
			}
			AppendLog("\n    my index is " + myIndex);
			AppendLog("\n My Chase was as follows: \n" + chase.match.chasingStats.CalculateTotalScore() + ", balls: " + chase.match.GetInning().GetBallsBowled());
			AppendLog("\n Now set chasing stats");
			// For example, with participantIDs ["A", null], player "B" takes seat 1 at the line
			// above, and their stats land in chasingTeams[1].
			chase.chasingTeams[myIndex] = chase.match.chasingStats;
			// The next seat chases the same target afresh.
			chase.match.isMatchStarted = false;
			// Dropping the last inning removes the one just played, which puts the innings list
			// back to its state before this chase. This throws if the list is empty.
			chase.match.innings.RemoveAt(chase.match.innings.Count - 1);
			

			AppendLog("\n Get all the mmc data");

			AppendLog("\n Now trying to serialize data");
			// Serialized only after the seat update and the reset, so the bytes sent with the turn
			// already hold this player's result.
			byte[] myData = SerializeObject<MultiplayerMatchChase>(chase);

			AppendLog("\n\n\n TIME TO TAKE A TURN!");

			// The chase is finished once every seat has played.
			bool finished = !chase.chasingTeams.Contains(null);

			// TAKE TURN
			string nextParticipantId = finished ? receivedMatch.SelfParticipantId : null;
			// With two players this ends on the one who is not self. A finished match keeps the
			// turn on self, who finishes it; with the opponent still to be auto-matched, null passes
			// the turn to that seat.
			foreach (Participant p in receivedMatch.Participants)
			{
				// Only runs while unfinished, so a finished match keeps nextParticipantId as self.
				if (!finished && !p.ParticipantId.Equals(receivedMatch.SelfParticipantId))
				{
					nextParticipantId = p.ParticipantId;
				}
			}
			AppendLog("\n Other player: " + nextParticipantId);
			// The callback runs later and reads the finished flag and myData captured here. The
			// outcome step inside it runs whether or not the submission succeeded.
			PlayGamesPlatform.Instance.TurnBased.TakeTurn(receivedMatch, myData, nextParticipantId, 
			                                              (bool success) =>
			{
				if (success)
				{
				    AppendLog("\n SUCCESSFULLY SUBMITTED TURN!!");
				}
				else
				{
				    AppendLog("\nERRR:R SUBMITTING TURN");
				}

				// CHECK IF CHASE IS FINISHED
				AppendLog("\n Take Turn complete, now check if chasefinished");
				int winner = 0;
				AppendLog("\n chasefinished check complete");

				if(finished)
				{
					// The higher score wins; level scores tie.
					int first = chase.chasingTeams[0].CalculateTotalScore(), second = chase.chasingTeams[1].CalculateTotalScore();
					// For example, 120 against 118 gives winner 0, 118 against 120 gives 1, and
					// 120 against 120 gives -1.
					winner = first == second ? -1 : (first > second ? 0 : 1);
					AppendLog("\n MATCH OVER! NOW TO UPLOAD DATA");

					// DEFINE SCORES
					MatchOutcome mOutcome = new MatchOutcome();
					// Seat i's result goes to participantIDs[i]. With winner 1, seat 0 gets Loss
					// and seat 1 gets Win; with -1, every seat gets Tie.
					for(int i = 0; i < chase.participantIDs.Count; i++)
					{
						if(i == winner)
						{
							mOutcome.SetParticipantResult(chase.participantIDs[i], MatchOutcome.ParticipantResult.Win);
						}
						else if(winner == -1)
						{
							mOutcome.SetParticipantResult(chase.participantIDs[i], MatchOutcome.ParticipantResult.Tie);
						}

						else
						{
							mOutcome.SetParticipantResult(chase.participantIDs[i], MatchOutcome.ParticipantResult.Loss);
						}
					}
		
					// TELL GOOGLE MATCH IS OVER ----------------------
					PlayGamesPlatform.Instance.TurnBased.Finish(receivedMatch, myData, mOutcome,
				                                            (bool sc) =>
					    {
							if(sc)
							{
					        	AppendLog("\n MATCH COMPLETE!: \n" + chase.chasingTeams[0].ToString() + "\n VERSUS \n" + chase.chasingTeams[1].ToString());
							}
							else
							{
								AppendLog("\n ERROR! MATCH COMPLETE");
							}
					    }
					);
				}

			});

			}catch(System.Exception ex){ AppendLog("\n ERROR CALCULATING MATCH TURN DATA FOR REASON: " + ex.Message);
				// Both the outer and inner messages go to the on-screen log; the exception is not
				// rethrown.
				if (ex.InnerException != null) AppendLog ("\n\t InnerException: " + ex.InnerException.Message); }

		}

	}

	public void HostMatch () 
	{
		// The invitation screen calls OnMatchStarted when the player has set up or cancelled the
		// match.
		PlayGamesPlatform.Instance.TurnBased.CreateWithInvitationScreen(MinOpponents, MaxOpponents, Variant, OnMatchStarted);
	}

	public void CheckInvites()
	{
		// Sends inbox matches down the same OnMatchStarted path, so hosted and accepted matches
		// are handled alike.
		PlayGamesPlatform.Instance.TurnBased.AcceptFromInbox(OnMatchStarted);
	}

	/// <summary>
	/// Chooses between playing a stored turn, acknowledging a completed match and starting a new
	/// chase, based on match status, turn status and whether stored data holds a match.
	/// </summary>
	void OnMatchStarted(bool success, TurnBasedMatch match) 
	{
		if (success)
		{
			receivedMatch = match;
			AppendLog("\n\n\n WE HAVE GOT A MATCH! " + receivedMatch.MatchId + " with " + receivedMatch.Participants.Count + " players");

			// This fresh object with a null match is the fallback. If the data is null, or
			// deserialization throws before assigning, the branch below treats the match as new.
			chase = new MultiplayerMatchChase();
			chase.match = null;

			AppendLog("\n Setup match data");

			// Try reading the chase from the received match data
			try{
			AppendLog("\n Try downloading data");
			// XmlSerializer throws on empty or malformed bytes, and the catch below leaves the
			// fresh chase in place.
			byte[] matchData = receivedMatch.Data;

			if(matchData != null)
			{
				AppendLog("\n MNC has data!");
				
				chase = DeserializeObject<MultiplayerMatchChase>(matchData);
			}

			AppendLog("\n Loaded data");
			}catch(System.Exception ex){ AppendLog("\n Matchdata is null, so it's a new match: " + ex.Message);   }

			if(chase.match != null)
			{
				AppendLog("\n The chasing match is " + chase.match.ToString());

				AppendLog("\n Match status is " + receivedMatch.Status.ToString());
				if(receivedMatch.Status == TurnBasedMatch.MatchStatus.Active)
				{
					AppendLog("\n Whose turn is it? " + receivedMatch.TurnStatus.ToString());
					// Publishes the stored match through MatchData and clears
					// TournamentData.saveData before loading the scene. The return skips
					// everything after it.
					if(receivedMatch.TurnStatus == TurnBasedMatch.MatchTurnStatus.MyTurn)
					{
                        TournamentData.saveData = null;
                        PlayerData.currentTournamentType = PlayerData.TournamentType.Tournament;
                        MatchData.match = chase.match;
                        UnityEngine.SceneManagement.SceneManager.LoadScene("AdvertisementBeforeGame");
                        return; 
					}
				}

				else if(receivedMatch.Status == TurnBasedMatch.MatchStatus.Complete)
				{
					AppendLog("\n turn complete so we acknowledge that");
					
					// For a completed match, the player only acknowledges it with the platform; no
					// scene is loaded.
					PlayGamesPlatform.Instance.TurnBased.AcknowledgeFinished(receivedMatch, (bool sc) =>
					                                                         {
						if(sc)
						{
							AppendLog("\n MATCH COMPLETE!: \n" + chase.chasingTeams[0].ToString() + "\n VERSUS \n" + chase.chasingTeams[1].ToString());
						}
						else
						{
							AppendLog("\n ERROR! MATCH COMPLETE");
						}
					});
				}
			}

			else
			{
				AppendLog("\n The chasing match is null");

				AppendLog("\n Match status is " + receivedMatch.Status.ToString());
				if(receivedMatch.Status == TurnBasedMatch.MatchStatus.Active)
				{
					AppendLog("\n Whose turn is it? " + receivedMatch.TurnStatus.ToString());
					if(receivedMatch.TurnStatus == TurnBasedMatch.MatchTurnStatus.MyTurn)
					{
						AppendLog("\n\t START A NEW MATCH YO! \n\n");
                        chase = new MultiplayerMatchChase();
                        // The constructor arguments are passed as they stand; the two sides come
                        // from chaseTeams[0] and chaseTeams[1].
                        chase.match = new Match("Multiplayer_Chase_5", new TournamentTeam(chaseTeams[0]), new TournamentTeam(chaseTeams[1]), 1, 0, 0, true, false, 1, true);
                        chase.match.difficulty = Match.DifficultyMode.Legend;
                        chase.chasingTeams = new System.Collections.Generic.List<BattingStats>();
                        // Both seats start out pointing at the same stats object; Awake later
                        // replaces the entry for the seat that played.
                        chase.chasingTeams.Add(chase.match.chasingStats);
                        chase.chasingTeams.Add(chase.match.chasingStats);
                        chase.participantIDs = new System.Collections.Generic.List<string>();
                        // Seat 0 belongs to the first participant listed by the platform.
                        chase.participantIDs.Add(match.Participants[0].ParticipantId);
                        // An auto-matched opponent who has not joined yet has no id: their seat is kept as null.
                        chase.participantIDs.Add(match.Participants.Count > 1 ? match.Participants[1].ParticipantId : null);

                        // Adds the inning to be played; Awake removes this last inning after the
                        // turn.
                        chase.match.innings.Add(new Inning(chase.match.chasing.team, chase.match.defending.team));

                        TournamentData.saveData = null;
                        PlayerData.currentTournamentType = PlayerData.TournamentType.Tournament;
                        MatchData.match = chase.match;
                        // A new chase goes straight to MatchFirstInning, whereas a stored turn
                        // first opens AdvertisementBeforeGame.
                        UnityEngine.SceneManagement.SceneManager.LoadScene("MatchFirstInning");
                        return;
					}
				}
			}
		}

		else
		{
			// A failure is only logged, and no state changes.
			AppendLog("\n couldn't start match for some error reason");
		}
	}

	/// <summary>
	/// Writes the object as XML through XmlSerializer. T must be public with a parameterless
	/// constructor, and ToArray copies the bytes out before the stream is disposed.
	/// </summary>
	public static byte[] SerializeObject<T> (T serializableObject) {
		
		using (MemoryStream stream = new MemoryStream()) {
			XmlSerializer serializer = new XmlSerializer(typeof(T));
			serializer.Serialize(stream, serializableObject);
			return stream.ToArray();
		}
	}

	/// <summary>
	/// Throws ArgumentNullException for null bytes and InvalidOperationException for empty or
	/// malformed XML; callers here catch both.
	/// </summary>
	public static T DeserializeObject<T>(byte[] serializedBytes) {

		XmlSerializer serializer = new XmlSerializer(typeof (T));

		using (MemoryStream stream = new MemoryStream(serializedBytes)) {

			return (T)serializer.Deserialize(stream);
		}
	}

	/// <summary>
	/// Non-generic wrappers that fix T to MultiplayerMatchChase.
	/// </summary>
	public static byte[] SerializeObject(MultiplayerMatchChase serializableObject)
	{
		return SerializeObject<MultiplayerMatchChase>(serializableObject);
	}
	
	public static MultiplayerMatchChase DeserializeObject(byte[] serializedBytes)
	{
		return DeserializeObject<MultiplayerMatchChase>(serializedBytes);
	}
}
