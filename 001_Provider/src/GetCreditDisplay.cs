/*
 * Refreshes the credit text the first time on frame 35, then every 34 frames.
 */
using UnityEngine;

public class GetCreditDisplay : MonoBehaviour {

	public int tick = 33;

	void Update()
	{
        if (tick < 0)
        {
            GetComponent<UnityEngine.UI.Text>().text = PlayerData.credits + " CR";
            tick = 33;
        }
        tick--;
	}
}
