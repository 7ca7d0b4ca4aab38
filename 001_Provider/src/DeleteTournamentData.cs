using UnityEngine;

public class DeleteTournamentData : MonoBehaviour
{
    public TournamentStub tournament;
	
	public void Trigger()
	{
		// delete from save data
		PlayerData.DeleteTournament(tournament.pool);

		// delete from tournament data
		TournamentData.saveData = null;
		
		// delete from match data
		MatchData.match = null;
		
		// Saving comes last, so the written file reflects the three cleared references.
		SaveLoad.Save ();
	}
	
	public void DeleteAll()
	{
        SettingsOptions.sDeleteAllTournaments();
	}
	
	public void DeleteTournament(int id)
	{
        SettingsOptions.sDeleteTournament(id);
	}
	
	public void DeleteSequence(string id)
	{
        SettingsOptions.sDeleteSequence(id);
	}
}
