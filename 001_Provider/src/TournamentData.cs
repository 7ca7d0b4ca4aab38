/// <summary>
/// Static slot for the current TournamentSaveData; null until something sets it.
/// </summary>
public static class TournamentData
{
	public static TournamentSaveData saveData = null;
}
