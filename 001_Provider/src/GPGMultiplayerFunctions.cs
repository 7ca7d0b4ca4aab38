using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine.UI;

using System.Xml.Serialization;
using System.IO;

/// <summary>
/// Runs a two-player, turn-based chase over Google Play Games. The whole match state travels as XML
/// bytes of MultiplayerMatchChase in the match data.
/// </summary>
public class GPGMultiplayerFunctions : MonoBehaviour
{
	/// <summary>
	/// Exactly one opponent, so every match has two players and chasingTeams and participantIDs
	/// each hold two entries with the same index order.
	/// </summary>
	private const int MinOpponents = 1;
	private const int MaxOpponents = 1;
	private const int Variant = 0;

	public Team[] chaseTeams;

	public Text matchDetails;
	/// <summary>
	/// Static so it survives scene loads: OnMatchStarted sets it before the innings scene opens,
	/// and Awake reads it when this scene loads again.
	/// </summary>
	static TurnBasedMatch receivedMatch;

	static MultiplayerMatchChase mmc;
	/// <summary>
	/// The log is static too, so it keeps growing across scene loads instead of starting empty each
	/// time.
	/// </summary>
	static string debuglog = "";

	void P(string text)
	{
		debuglog += text;
		matchDetails.text = debuglog;
	}

	void Awake()
	{
		P("\n CHECK FOR MATCHES: " + PlayerPrefs.GetInt("Multiplayer5overComplete"));

		// The flag is cleared before the turn is sent, so reloading this scene cannot submit the
		// same innings twice.
		if (PlayerPrefs.GetInt("Multiplayer5overComplete") == 1)
		{
			PlayerPrefs.SetInt("Multiplayer5overComplete", 0);
			P("\n LAST MATCH : " + mmc.match.ToString());

			// IF MATCH IS NOT OVER, THEN CONTINUE IT:
			try{

			// Update chase data with stats
			P("\n What's my index? ");
			// This index picks which chasingTeams slot gets this player's innings. The order was
			// fixed by Participants[0] and [1] when the match was created.
			int myIndex = mmc.participantIDs.IndexOf(receivedMatch.SelfParticipantId);
			// An auto-matched opponent who joined after the match was made takes the seat kept for them.
			if (myIndex < 0)
			{
				myIndex = mmc.participantIDs.IndexOf(null);
				mmc.participantIDs[myIndex] = receivedMatch.SelfParticipantId;
			}
			P("\n    my index is " + myIndex);
			P("\n My Chase was as follows: \n" + mmc.match.chasingStats.CalculateTotalScore() + ", balls: " + mmc.match.GetInning().GetBallsBowled());
			P("\n Now set chasing stats");
			mmc.chasingTeams[myIndex] = mmc.match.chasingStats;
			// The next seat chases the same target afresh.
			mmc.match.isMatchStarted = false;
			mmc.match.innings.RemoveAt(mmc.match.innings.Count - 1);
			

			P("\n Get all the mmc data");

			P("\n Now trying to serialize data");
			byte[] myData = SerializeObject<MultiplayerMatchChase>(mmc);

			P("\n\n\n TIME TO TAKE A TURN!");

			// The chase is finished once every seat has played.
			bool finished = !mmc.chasingTeams.Contains(null);

			// TAKE TURN
			string nextParticipantId = finished ? receivedMatch.SelfParticipantId : null;
			// With two players this ends on the one who is not self. A finished match keeps the
			// turn on self, who finishes it; with the opponent still to be auto-matched, null passes
			// the turn to that seat.
			foreach (Participant p in receivedMatch.Participants)
			{
				if (!finished && !p.ParticipantId.Equals(receivedMatch.SelfParticipantId))
				{
					nextParticipantId = p.ParticipantId;
				}
			}
			P("\n Other player: " + nextParticipantId);
			PlayGamesPlatform.Instance.TurnBased.TakeTurn(receivedMatch, myData, nextParticipantId, 
			                                              (bool success) =>
			{
				if (success)
				{
				    P("\n SUCCESSFULLY SUBMITTED TURN!!");
				}
				else
				{
				    P("\nERRR:R SUBMITTING TURN");
				}

				// CHECK IF CHASE IS FINISHED
				P("\n Take Turn complete, now check if chasefinished");
				int winner = 0;
				P("\n chasefinished check complete");

				if(finished)
				{
					// The higher score wins; level scores tie.
					int first = mmc.chasingTeams[0].CalculateTotalScore(), second = mmc.chasingTeams[1].CalculateTotalScore();
					winner = first == second ? -1 : (first > second ? 0 : 1);
					P("\n MATCH OVER! NOW TO UPLOAD DATA");

					// DEFINE SCORES
					MatchOutcome mOutcome = new MatchOutcome();
					// winner is an index into participantIDs, and -1 gives every player a tie.
					for(int i = 0; i < mmc.participantIDs.Count; i++)
					{
						if(i == winner)
						{
							mOutcome.SetParticipantResult(mmc.participantIDs[i], MatchOutcome.ParticipantResult.Win);
						}
						else if(winner == -1)
						{
							mOutcome.SetParticipantResult(mmc.participantIDs[i], MatchOutcome.ParticipantResult.Tie);
						}

						else
						{
							mOutcome.SetParticipantResult(mmc.participantIDs[i], MatchOutcome.ParticipantResult.Loss);
						}
					}
		
					// TELL GOOGLE MATCH IS OVER ----------------------
					PlayGamesPlatform.Instance.TurnBased.Finish(receivedMatch, myData, mOutcome,
				                                            (bool sc) =>
					    {
							if(sc)
							{
					        	P("\n MATCH COMPLETE!: \n" + mmc.chasingTeams[0].ToString() + "\n VERSUS \n" + mmc.chasingTeams[1].ToString());
							}
							else
							{
								P("\n ERROR! MATCH COMPLETE");
							}
					    }
					);
				}

			});

			}catch(System.Exception ex){ P("\n ERROR CALCULATING MATCH TURN DATA FOR REASON: " + ex.Message);
				if (ex.InnerException != null) P ("\n\t InnerException: " + ex.InnerException.Message); }

		}

	}

	public void HostMatch () 
	{
		PlayGamesPlatform.Instance.TurnBased.CreateWithInvitationScreen(MinOpponents, MaxOpponents, Variant, OnMatchStarted);
	}

	public void CheckInvites()
	{
		PlayGamesPlatform.Instance.TurnBased.AcceptFromInbox(OnMatchStarted);
	}

	/// <summary>
	/// Shared callback for hosting and for accepting from the inbox.
	/// </summary>
	void OnMatchStarted(bool success, TurnBasedMatch match) 
	{
		if (success)
		{
			receivedMatch = match;
			P("\n\n\n WE HAVE GOT A MATCH! " + receivedMatch.MatchId + " with " + receivedMatch.Participants.Count + " players");

			// Starts with match set to null, so data that is missing or cannot be read leads to
			// the new-match branch.
			mmc = new MultiplayerMatchChase();
			mmc.match = null;

			P("\n Setup match data");

			// TRY GETTING MFC FROM RECEIVED MATCH DATA:
			try{
			P("\n Try downloading data");
			byte[] dswq = receivedMatch.Data;

			if(dswq != null)
			{
				P("\n MNC has data!");
				
				mmc = (MultiplayerMatchChase)DeserializeObject<MultiplayerMatchChase>(dswq);
			}

			P("\n Loaded data");
			}catch(System.Exception ex){ P("\n Matchdata is null, so it's a new match: " + ex.Message);   }

			if(mmc.match != null)
			{
				P("\n The chasing match is " + mmc.match.ToString());

				P("\n Match status is " + receivedMatch.Status.ToString());
				if(receivedMatch.Status == TurnBasedMatch.MatchStatus.Active)
				{
					P("\n Whose turn is it? " + receivedMatch.TurnStatus.ToString());
					// Resumes only on our turn. Otherwise no scene loads and this screen stays.
					if(receivedMatch.TurnStatus == TurnBasedMatch.MatchTurnStatus.MyTurn)
					{
                        TournamentData.saveData = null;
                        PlayerData.currentTournamentType = PlayerData.TournamentType.Tournament;
                        MatchData.match = mmc.match;
                        UnityEngine.SceneManagement.SceneManager.LoadScene("AdvertisementBeforeGame");
                        return; 
					}
				}

				else if(receivedMatch.Status == TurnBasedMatch.MatchStatus.Complete)
				{
					P("\n turn complete so we acknowledge that");
					
					PlayGamesPlatform.Instance.TurnBased.AcknowledgeFinished(receivedMatch, (bool sc) =>
					                                                         {
						if(sc)
						{
							P("\n MATCH COMPLETE!: \n" + mmc.chasingTeams[0].ToString() + "\n VERSUS \n" + mmc.chasingTeams[1].ToString());
						}
						else
						{
							P("\n ERROR! MATCH COMPLETE");
						}
					});
				}
			}

			else
			{
				P("\n The chasing match is null");

				P("\n Match status is " + receivedMatch.Status.ToString());
				if(receivedMatch.Status == TurnBasedMatch.MatchStatus.Active)
				{
					P("\n Whose turn is it? " + receivedMatch.TurnStatus.ToString());
					if(receivedMatch.TurnStatus == TurnBasedMatch.MatchTurnStatus.MyTurn)
					{
						P("\n\t START A NEW MATCH YO! \n\n");
                        mmc = new MultiplayerMatchChase();
                        // Needs at least two entries in chaseTeams.
                        mmc.match = new Match("Multiplayer_Chase_5", new TournamentTeam(chaseTeams[0]), new TournamentTeam(chaseTeams[1]), 1, 0, 0, true, false, 1, true);
                        mmc.match.difficulty = Match.DifficultyMode.Legend;
                        mmc.chasingTeams = new System.Collections.Generic.List<BattingStats>();
                        // Both slots start with the same chasingStats object. After an innings,
                        // Awake replaces the player's own slot.
                        mmc.chasingTeams.Add(mmc.match.chasingStats);
                        mmc.chasingTeams.Add(mmc.match.chasingStats);
                        mmc.participantIDs = new System.Collections.Generic.List<string>();
                        mmc.participantIDs.Add(match.Participants[0].ParticipantId);
                        // An auto-matched opponent who has not joined yet has no id: their seat is kept as null.
                        mmc.participantIDs.Add(match.Participants.Count > 1 ? match.Participants[1].ParticipantId : null);

                        mmc.match.innings.Add(new Inning(mmc.match.chasing.team, mmc.match.defending.team));

                        TournamentData.saveData = null;
                        PlayerData.currentTournamentType = PlayerData.TournamentType.Tournament;
                        MatchData.match = mmc.match;
                        UnityEngine.SceneManagement.SceneManager.LoadScene("MatchFirstInning");
                        return;
					}
				}
			}
		}

		else
		{
			P("\n couldn't start match for some error reason");
		}
	}

	/// <summary>
	/// XmlSerializer writes the public fields and properties of T. DeserializeObject reads the same
	/// format and throws on malformed bytes.
	/// </summary>
	public static byte[] SerializeObject<T> (T serializableObject) {
		
		T Object = (T)serializableObject;
		using (MemoryStream stream = new MemoryStream()) {
			XmlSerializer serializer = new XmlSerializer(typeof(T));
			serializer.Serialize(stream, Object);
			return stream.ToArray();
		}
	}

	public static T DeserializeObject<T>(byte[] serilizedBytes) {

		XmlSerializer serializer = new XmlSerializer(typeof (T));

		using (MemoryStream stream = new MemoryStream(serilizedBytes)) {

			return (T)serializer.Deserialize(stream);
		}
	}

	/// <summary>
	/// Non-generic wrappers fix T to MultiplayerMatchChase.
	/// </summary>
	public static byte[] SerializeObject(MultiplayerMatchChase serializableObject)
	{
		return SerializeObject<MultiplayerMatchChase>(serializableObject);
	}
	
	public static MultiplayerMatchChase DeserializeObject(byte[] serilizedBytes)
	{
		return DeserializeObject<MultiplayerMatchChase>(serilizedBytes);
	}
}
