using UnityEngine;

public class TimeEvolutionManager : MonoBehaviour
{
	public bool isRunning = true;
	public bool playerPaused = false;
	public float deltaSpeed = 1f;

	// The time scale in force when paused (e.g. BatHit's slow motion), given back on Unpause.
	private float pausedTimeScale = 1f;

	void Awake()
	{
		TimeEvolution.manager = this;
	}

	void OnDestroy()
	{
		// Leaving the scene while paused must not leave the next scene frozen.
		if (!isRunning)
			Time.timeScale = 1f;
	}

	public void Pause()
	{
		pausedTimeScale = Time.timeScale;
		Time.timeScale = 0f;
		isRunning = false;
	}

	public void Unpause()
	{
		Time.timeScale = pausedTimeScale;
		isRunning = true;
		playerPaused = false;
	}

	// Scales game time only; the engine's time scale is left to BatHit's slow motion.
	public void SetDeltaSpeed(float speed)
	{
		deltaSpeed = speed;
	}

	public float GameDeltaTime()
	{
		return (isRunning && !playerPaused) ? Time.deltaTime * deltaSpeed : 0f;
	}
}
