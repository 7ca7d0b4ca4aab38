/*
 * Fills a text or a bar from the player's XP, with the mode chosen by en: the raw XP, the XP
 * threshold of the next or current level, the XP still to go, or a bar width. Nothing is drawn
 * until PlayerData.xpa exists and the wait has run down. The level-based modes also wait for the
 * level table to load.
 */
using UnityEngine;

public class GetXPDisplay : MonoBehaviour {

    /// <summary>
    /// Bar mode takes the bar's width at enable as the full 100% width.
    /// </summary>
    float startingWidth;
    public enum XPDisplayEnum
    {
        CurrentXP,
        NextLevelXP,
        PrevXP,
        XpToNextLevel,
        Bar_XpToNextLevel
    }
    public XPDisplayEnum en;

    /// <summary>
    /// Reset to waitTime only in bar mode; other modes keep zero and draw at once.
    /// </summary>
    public float waitTime;
    private float curWaitTime;

    public float lerpSpeed = 0.2f;
    float value, curValue;

	// Use this for initialization
	void OnEnable () {
        // Resetting value and curValue on each enable makes the bar grow again from zero width.
        if(en == XPDisplayEnum.Bar_XpToNextLevel)
        {
            startingWidth = GetComponent<RectTransform>().sizeDelta.x;
            value = 0;
            curValue = 0;
            curWaitTime = waitTime;
        }
        
        
	}
	
	// Update is called once per frame
	void Update () {
        if (PlayerData.xpa != null && curWaitTime <= 0)
        {
            try
            {
                switch (en)
                {
                    case XPDisplayEnum.CurrentXP:
                        GetComponent<UnityEngine.UI.Text>().text = PlayerData.xpa.GetXP() + " XP";
                        break;
                    case XPDisplayEnum.NextLevelXP:
                        if (PlayerData.level.loaded)
                            GetComponent<UnityEngine.UI.Text>().text = PlayerData.level.GetLevelXPReqd(PlayerData.level.GetLevelForXP(PlayerData.xpa.GetXP()) + 1) + " XP";
                        break;
                    case XPDisplayEnum.PrevXP:
                        if (PlayerData.level.loaded)
                            GetComponent<UnityEngine.UI.Text>().text = PlayerData.level.GetLevelXPReqd(PlayerData.level.GetLevelForXP(PlayerData.xpa.GetXP())) + " XP";
                        break;
                    case XPDisplayEnum.XpToNextLevel:
                        if (PlayerData.level.loaded)
                            GetComponent<UnityEngine.UI.Text>().text = PlayerData.level.GetXPToNextLevel(PlayerData.xpa.GetXP()) + " XP";
                        break;
                    case XPDisplayEnum.Bar_XpToNextLevel:
                        if (PlayerData.level.loaded)
                        {
                            float currentXP = PlayerData.xpa.GetXP();
                            int prevLevelXP = PlayerData.level.GetLevelXPReqd(PlayerData.level.GetLevelForXP(PlayerData.xpa.GetXP()));
                            int nextLevelXP = PlayerData.level.GetLevelXPReqd(PlayerData.level.GetLevelForXP(PlayerData.xpa.GetXP()) + 1);

                            // For example, with a width of 200, XP of 150, a current level at 100
                            // and the next at 300: 200 × (50 / 200) = 50. Because currentXP is a
                            // float, the division is not integer division.
                            value = startingWidth * ((currentXP - prevLevelXP) / (nextLevelXP - prevLevelXP));

                            // NOW LERP
                            curValue = Mathf.Lerp(curValue, value, lerpSpeed * Time.deltaTime);
                            // The lerp factor is lerpSpeed × deltaTime, so 0.2 at 60 fps closes
                            // about 0.33% of the gap each frame. Only the width changes; the
                            // height is kept.
                            GetComponent<RectTransform>().sizeDelta = new Vector2(curValue, GetComponent<RectTransform>().sizeDelta.y);

                        }
                        break;

                }
            }

            catch (UnityEngine.UnassignedReferenceException ex) { Debug.LogError(ex.Message); }
        }

        else if (curWaitTime > 0)
            curWaitTime -= Time.deltaTime;
	}
}
