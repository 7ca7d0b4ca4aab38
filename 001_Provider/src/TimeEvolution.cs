using UnityEngine;

// Game time: the engine's scaled delta (so slow motion counts), times the manager's speed, and 0 while paused.
public static class TimeEvolution
{
	public static TimeEvolutionManager manager;

	public static float deltaTime
	{
		get { return manager == null ? Time.deltaTime : manager.GameDeltaTime(); }
	}
}
