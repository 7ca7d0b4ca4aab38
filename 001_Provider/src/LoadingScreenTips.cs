/*
 * Shows a loading tip picked at random from tips. The tip is kept in a static field, so the same
 * text carries over to the next screen unless a new pick is made.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreenTips : MonoBehaviour
{
    public static string lastString = "Tap and hold down longer for more power in your shot";
    public Text text;
    public string[] tips = { "Tap and hold down longer for more power in your shot",
        "In Amateur difficulty, the ball slows down for you to hit",
        "In Professional difficulty, the bowlers bowl a little faster",
        "In Legend difficulty, timing your shot well is crucial",
        "Play on Professional or Legend difficulty to earn more XP and CR",
        "Found an issue with the game? Email support@game.example and I'll respond",
        "Think something needs changing? Click 'Feedback' in the main screen and tell me",
        "Update the game from Google Play Store to get new game modes and fixes",
        "In Legend difficulty, better batsmen can hit bigger shots",
        "Sign into Google Play Games and Google+ to earn Achievements and more CR",
        "Sign into Google Play Games and Google+ to battle on the Leaderboards"
    };
    float lastTimeChanged;

    void Awake()
    {
        // lastTimeChanged is per instance and starts at 0 in each new component. So the test
        // compares against startup time: an instance awakened more than 5 seconds after startup
        // picks a new tip, and an earlier one reuses lastString.
        if (Time.realtimeSinceStartup - lastTimeChanged > 5)
        {
            // Random.value can be exactly 1, so the clamp keeps the index at most 10. A value of
            // 0.5 gives 5.5, cast to 5.
            lastString = tips[(int)Mathf.Clamp(Random.value * tips.Length, 0, tips.Length - 1)];
            lastTimeChanged = Time.realtimeSinceStartup;
        }
        text.text = lastString;
    }
}
